/*
 * Supplies the column header texts for the measurement grid. The three item labels can be set, and
 * each set raises PropertyChanged with that property's name so a bound view can refresh the
 * header. The No., value and unit labels are fixed get-only strings and never raise the event.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EldaZa.RALNOVEX.CS
{
    class HeaderData : System.ComponentModel.INotifyPropertyChanged
    {
        public string NoLabel { get; } = "No.";

        private string _ItemLabel1 = @"項目1";
        public string ItemLabel1
        {
            get => _ItemLabel1;
            set
            {
                _ItemLabel1 = value;
                // The name is passed explicitly and matches the property, so the CallerMemberName
                // default is never used.
                NotifyPropertyChanged("ItemLabel1");
            }
        }

        private string _ItemLabel2 = @"項目2";
        public string ItemLabel2
        {
            get => _ItemLabel2;
            set
            {
                _ItemLabel2 = value;
                NotifyPropertyChanged("ItemLabel2");
            }
        }

        private string _ItemLabel3 = @"項目3";
        public string ItemLabel3
        {
            get => _ItemLabel3;
            set
            {
                _ItemLabel3 = value;
                NotifyPropertyChanged("ItemLabel3");
            }
        }

        public string LengthDataLabel { get; } = "測定値";
        public string UnitDataLabel { get; } = "単位";

        //public event
        public event PropertyChangedEventHandler PropertyChanged;

        //private function
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Raising with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
