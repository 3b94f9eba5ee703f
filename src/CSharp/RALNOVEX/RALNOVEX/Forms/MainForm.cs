/*
 * Finds a measuring device over Bluetooth LE, lists each value it sends as a numbered row, and
 * saves or loads that list as CSV. The constructor binds the three item-name boxes to headerData
 * and the grid to measurementDatas, loads saved settings, then creates bluetoothLE with
 * ReceiveData as its data callback and subscribes this form to its connection status. Pressing
 * connect starts a scan; the first advertisement carrying the service UUID stops it and hands the
 * address to bluetoothLE. ReceiveData, OnNext and OnError post their changes with BeginInvoke, so
 * the grid and label are only touched on the UI thread. Item names and the auto-save choice are
 * written to a settings XML file when the form closes.
 */
using EldaZa.RALNOVEX.CS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Windows.Devices.Bluetooth.Advertisement;

namespace EldaZa.RALNOVEX.Forms
{
    /// <summary>
    /// メイン画面
    /// </summary>
    partial class MainForm : Form, IObserver<int>
    {
        #region 内部コード
        /// <summary>
        /// 一覧のヘッダー
        /// </summary>
        private readonly HeaderData headerData = new HeaderData();

        /// <summary>
        /// 測定データ一覧(DataGridViewのデータソース)
        /// </summary>
        private readonly BindingList<MeasurementData> measurementDatas = new BindingList<MeasurementData>();

        private readonly CsvDataOperation csvDataOperation = new CsvDataOperation();
        /// <summary>
        /// Set once in the constructor; its connection status values arrive in OnNext and its
        /// errors in OnError.
        /// </summary>
        internal readonly BluetoothLE bluetoothLE;
        /// <summary>
        /// Filled by AdvertisementWatcher_Received with the device found by the scan, read by
        /// OnNext to show its name and address, and cleared on disconnect.
        /// </summary>
        private readonly AdvertisementWatcherInformation advertisementWatcherInformation = new AdvertisementWatcherInformation();
        #endregion

        #region コンストラクタ
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            Text = AppDefData.Title;

            // The No, measured-value and unit headers are set only here; only the three item
            // columns follow headerData, through HeaderData_PropertyChanged.
            noColumn.HeaderText = headerData.NoLabel;
            lengthColumn.HeaderText = headerData.LengthDataLabel;
            unitColumn.HeaderText = headerData.UnitDataLabel;
            // Subscribed before the saved labels are assigned below, so those assignments can
            // reach the item column headers.
            headerData.PropertyChanged += HeaderData_PropertyChanged;
            // OnPropertyChanged pushes each keystroke into headerData at once rather than when the
            // box loses focus, so the column header renames while typing.
            itemName1TextBox.DataBindings.Add("Text", headerData, "ItemLabel1", false, DataSourceUpdateMode.OnPropertyChanged);
            itemName2TextBox.DataBindings.Add("Text", headerData, "ItemLabel2", false, DataSourceUpdateMode.OnPropertyChanged);
            itemName3TextBox.DataBindings.Add("Text", headerData, "ItemLabel3", false, DataSourceUpdateMode.OnPropertyChanged);
            // Columns come only from the designer; each is tied to a MeasurementData property by
            // its DataPropertyName.
            dataGridView.AutoGenerateColumns = false;
            dataGridView.DataSource = measurementDatas;

            // ユーザー設定の読み込み(ファイル・要素がなければ既定値)
            XElement setting = File.Exists(AppDefData.userSettingFileName) ? XElement.Load(AppDefData.userSettingFileName) : new XElement("UserSetting");
            // A missing element casts to a null string, so the AppDefData default is used; an
            // element that is present but empty keeps the empty text.
            headerData.ItemLabel1 = (string)setting.Element("ItemName1") ?? AppDefData.ItemName1;
            headerData.ItemLabel2 = (string)setting.Element("ItemName2") ?? AppDefData.ItemName2;
            headerData.ItemLabel3 = (string)setting.Element("ItemName3") ?? AppDefData.ItemName3;
            // bool.Parse accepts only true or false, ignoring case and surrounding white space,
            // and throws FormatException on any other stored text.
            autoSaveCheckBox.Checked = bool.Parse((string)setting.Element("AutoSaveChecked") ?? AppDefData.AutoSaveChecked);

            // ReceiveData receives each text value the device sends; Subscribe routes connection
            // status to OnNext and errors to OnError.
            bluetoothLE = new BluetoothLE(ReceiveData);
            bluetoothLE.Subscribe(this);
        }
        #endregion

        #region 内部関数
        // 項目名の変更を一覧の列名に反映する
        private void HeaderData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            userItem1Column.HeaderText = headerData.ItemLabel1;
            userItem2Column.HeaderText = headerData.ItemLabel2;
            userItem3Column.HeaderText = headerData.ItemLabel3;
            // Mono のバインディングは PropertyChanged を受けないため、テキストボックスに読み直させる
            foreach (TextBox textBox in new[] { itemName1TextBox, itemName2TextBox, itemName3TextBox })
            {
                // Index 0 is the only binding each box has, the Text binding added in the
                // constructor.
                textBox.DataBindings[0].ReadValue();
            }
        }

        // 接続ボタン　（測定器を検索する）
        private void ConnectButton_Click(object sender, EventArgs e)
        {
            // A new watcher is made on each click; it is stopped only by the handler below, once a
            // matching advertisement arrives.
            BluetoothLEAdvertisementWatcher watcher = new BluetoothLEAdvertisementWatcher();
            watcher.Received += AdvertisementWatcher_Received;
            watcher.Start();
        }

        // アドバタイズ受信時のイベント　（最初に見つかった測定器に接続する）
        private void AdvertisementWatcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            // Advertisements without the service UUID are skipped and the scan goes on.
            if (!args.Advertisement.ServiceUuids.Contains(bluetoothLE.UUID_SERVICE))
            {
                return;
            }
            sender.Stop();
            advertisementWatcherInformation.BluetoothDeviceAddress_ulong = args.BluetoothAddress;
            // Formats the address as twelve upper-case hex digits joined in pairs; the lookahead
            // (?!$) keeps a colon off the end, so 1 gives 00:00:00:00:00:01.
            advertisementWatcherInformation.BluetoothDeviceAddress_string = Regex.Replace(args.BluetoothAddress.ToString("X12"), "(..)(?!$)", "$1:");
            advertisementWatcherInformation.Name = args.Advertisement.LocalName;
            advertisementWatcherInformation.ServiceUuid = bluetoothLE.UUID_SERVICE;
            bluetoothLE.ConnectDevice(advertisementWatcherInformation);
        }

        // 切断ボタン
        private void DisconnectButton_Click(object sender, EventArgs e)
        {
            bluetoothLE.DisconnectBleDevice();
            advertisementWatcherInformation.Clear();
            statusLabel.Text = "切断しました";
        }

        /// <summary>
        /// データ受信　（数値と単位を一覧に追加する）
        /// </summary>
        /// <param name="rcvData">受信データ(例: 12.5mm)</param>
        internal void ReceiveData(string rcvData)
        {
            // The value is an optional minus sign and digits with an optional decimal part; the
            // unit is whatever follows optional spaces. "12.5mm" gives 12.5 and mm, "30 cm" gives
            // 30 and cm; empty text, "abc" or ".5" do not match and are dropped.
            Match match = Regex.Match(rcvData.Trim(), @"^(-?\d+(?:\.\d+)?)\s*(.*)$");
            if (!match.Success)
            {
                return;
            }
            BeginInvoke((Action)(() =>
            {
                // No is the current row count plus one, so after opening a file of two rows the
                // next value gets 3; the three item cells start empty for the user to fill.
                measurementDatas.Add(new MeasurementData((measurementDatas.Count + 1).ToString(), "", "", "", match.Groups[1].Value, match.Groups[2].Value));
                if (autoSaveCheckBox.Checked)
                {
                    // Rewrites the whole list, header included, to the temp file after each added
                    // row.
                    SaveCsv(AppDefData.TempFileName + ".csv");
                }
            }));
        }

        // 保存ボタン
        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveCsv(saveFileDialog.FileName);
                // The window title becomes the saved file's name, as OpenCsv does for opened
                // files.
                Text = Path.GetFileName(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// 一覧をヘッダー行付きでCSVファイルに保存する
        /// </summary>
        internal void SaveCsv(string fileName)
        {
            // The first line holds the six header labels, which is where OpenCsv takes the item
            // names back from.
            List<string> lines = new List<string>
            {
                csvDataOperation.CreateCsvField(new[] { headerData.NoLabel, headerData.ItemLabel1, headerData.ItemLabel2, headerData.ItemLabel3, headerData.LengthDataLabel, headerData.UnitDataLabel })
            };
            foreach (MeasurementData data in measurementDatas)
            {
                lines.Add(csvDataOperation.CreateCsvField(new[] { data.No, data.UserItem1, data.UserItem2, data.UserItem3, data.Length, data.Unit }));
            }
            csvDataOperation.SaveCsvFile(lines, fileName, false);
        }

        // 開くボタン
        private void OpenButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                OpenCsv(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// CSVファイルを開き、ヘッダー行の項目名と一覧を読み込む
        /// </summary>
        internal void OpenCsv(string fileName)
        {
            List<string[]> rows = csvDataOperation.LoadCsvFile(fileName);
            // A null result means an empty file; the list and item names are then left as they
            // were.
            if (rows == null)
            {
                MessageBox.Show("ファイルにデータがありません。");
                return;
            }
            // Only fields 1 to 3 of the header row are used; fields are read by index, so a data
            // row with fewer than six fields throws IndexOutOfRangeException.
            headerData.ItemLabel1 = rows[0][1];
            headerData.ItemLabel2 = rows[0][2];
            headerData.ItemLabel3 = rows[0][3];
            // Existing rows are replaced, not merged; the No values are taken from the file as
            // stored.
            measurementDatas.Clear();
            foreach (string[] row in rows.Skip(1))
            {
                measurementDatas.Add(new MeasurementData(row[0], row[1], row[2], row[3], row[4], row[5]));
            }
            Text = Path.GetFileName(fileName);
        }

        // 画面を閉じる時にユーザー設定を保存する
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Overwrites the file on every close; the bool is written as true or false, which the
            // constructor's bool.Parse reads back.
            new XElement("UserSetting",
                new XElement("ItemName1", headerData.ItemLabel1),
                new XElement("ItemName2", headerData.ItemLabel2),
                new XElement("ItemName3", headerData.ItemLabel3),
                new XElement("AutoSaveChecked", autoSaveCheckBox.Checked)).Save(AppDefData.userSettingFileName);
        }
        #endregion

        #region 接続状態の通知　※IObserver
        public void OnNext(int value)
        {
            // Any status other than Success is shown as its ConnectionProcessStatus name, or as
            // the bare number if the enum has no such member; only the label update is posted to
            // the UI thread.
            string status = value == (int)BluetoothLE.ConnectionProcessStatus.Success
                ? $"接続中: {advertisementWatcherInformation.Name} ({advertisementWatcherInformation.BluetoothDeviceAddress_string})"
                : ((BluetoothLE.ConnectionProcessStatus)value).ToString();
            BeginInvoke((Action)(() => statusLabel.Text = status));
        }

        /// <summary>
        /// Only the status label changes; the connection and the list are left as they are.
        /// </summary>
        public void OnError(Exception error)
        {
            BeginInvoke((Action)(() => statusLabel.Text = error.Message));
        }

        /// <summary>
        /// Nothing is done when bluetoothLE ends its notifications.
        /// </summary>
        public void OnCompleted()
        {
        }
        #endregion
    }
}
