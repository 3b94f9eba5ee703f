/*
 * Holds one measurement row as strings for the bound grid: list number, three user items, the
 * measured value and its unit. Every property setter stores the value and raises PropertyChanged
 * with the property's name, even when the value is unchanged, so a bound view refreshes that cell.
 * The parameterless constructor gives a row of empty strings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EldaZa.RALNOVEX.CS
{
    /// <summary>
    ///  測定データのDataGridViewのデータソース
    /// </summary>
    class MeasurementData : System.ComponentModel.INotifyPropertyChanged
    {
        // コンストラクタ
        public MeasurementData() : this("", "", "", "", "", "")
        {
        }

        // コンストラクタ
        public MeasurementData(string _no, string _userItem1, string _userItem2, string _userItem3, string _length, string _unit)
        {
            // Assigning through the properties raises PropertyChanged, but a new object has no
            // subscribers yet, so nothing sees these events.
            No = _no;
            UserItem1 = _userItem1;
            UserItem2 = _userItem2;
            UserItem3 = _userItem3;
            Length = _length;
            Unit = _unit;
        }

        //一覧番号
        private string _no = "";
        public string No
        {
            get => _no;
            set
            {
                _no = value;
                NotifyPropertyChanged("No");
            }
        }

        //ユーザーアイテム1
        private string _userItem1 = "";
        public string UserItem1
        {
            get => _userItem1;
            set
            {
                _userItem1 = value;
                NotifyPropertyChanged("UserItem1");
            }
        }

        //ユーザーアイテム2
        private string _userItem2 = "";
        public string UserItem2
        {
            get => _userItem2;
            set
            {
                _userItem2 = value;
                NotifyPropertyChanged("UserItem2");
            }
        }

        //ユーザーアイテム3
        private string _userItem3 = "";
        public string UserItem3
        {
            get => _userItem3;
            set
            {
                _userItem3 = value;
                NotifyPropertyChanged("UserItem3");
            }
        }

        //長さ（データ）
        private string _length = "";
        public string Length
        {
            get => _length;
            set
            {
                // The value is kept as text; nothing here parses or checks it as a number.
                _length = value;
                NotifyPropertyChanged("Length");
            }
        }

        //単位
        public string _unit = "";
        public string Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        //public event
        public event PropertyChangedEventHandler PropertyChanged;

        //private function
        private void NotifyPropertyChanged([CallerMemberName] string PropertyName = "")
        {
            // Raising with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
    }
}
