/*
 * Drives MainForm directly on a shown window, with the stub Bluetooth classes turning lines read
 * from Console.In into device notifications. The constructor gives each test a fresh empty current
 * folder, so no settings or CSV files exist and defaults apply. Work that the form posts with
 * BeginInvoke only runs while messages are pumped, so WaitFor polls with Application.DoEvents
 * until a condition holds or ten seconds pass. Rows flattens the grid into comma-joined strings so
 * expected rows can be written as plain text.
 */
using EldaZa.RALNOVEX.CS;
using EldaZa.RALNOVEX.Forms;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// フォーム・標準入力・カレントディレクトリを共有するため、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldaZa.RALNOVEX.Tests
{
    public class MainFormTests
    {
        // テストごとに空の作業フォルダ(設定ファイル・一時ファイルの置き場)を使う
        public MainFormTests()
        {
            // A random name gives a new folder each time, so no settings file or TempData.csv left
            // by another test is found through relative paths.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
        }

        // 端末に打ち込まれる行の代わり
        private class TypedInput : TextReader
        {
            /// <summary>
            /// BlockingCollection makes ReadLine wait for the next typed line; after End, ReadLine
            /// returns null once the queue is empty, which the stub's reader takes as end of input
            /// and then disconnects.
            /// </summary>
            private readonly BlockingCollection<string> lines = new BlockingCollection<string>();
            public void Type(string line) => lines.Add(line);
            public void End() => lines.CompleteAdding();
            public override string ReadLine() => lines.TryTake(out string line, Timeout.Infinite) ? line : null;
        }

        private static void WaitFor(Func<bool> condition)
        {
            DateTime limit = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < limit)
            {
                // DoEvents lets queued BeginInvoke callbacks run on this thread; without it rows
                // and status text would not change while waiting.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The condition is checked once more after the loop, so a timeout fails the test here.
            Assert.True(condition());
        }

        private static string[] Rows(MainForm form)
        {
            // Each row becomes its cell values joined by commas, so a row with no item values
            // reads 1,,,,12.5,mm; null cells join as empty text.
            return form.dataGridView.Rows.Cast<DataGridViewRow>()
                .Select(row => string.Join(",", row.Cells.Cast<DataGridViewCell>().Select(cell => cell.Value))).ToArray();
        }

        private static MainForm ShowMainForm()
        {
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        [Fact]
        public void StartShowsHeadersAndItemNameRenamesColumn()
        {
            using (MainForm form = ShowMainForm())
            {
                // These are the defaults, since the fresh folder has no settings file.
                Assert.Equal("新規測定", form.Text);
                Assert.Equal(new[] { "No.", "項目1", "項目2", "項目3", "測定値", "単位" },
                    form.dataGridView.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText));
                // Columns[2] is the second item column, because index 0 is No; the binding renames
                // it as soon as the text changes.
                form.itemName2TextBox.Text = "部位";
                Assert.Equal("部位", form.dataGridView.Columns[2].HeaderText);
            }
        }

        [Fact]
        public void ConnectReceiveMeasurementsAndDisconnect()
        {
            TypedInput input = new TypedInput();
            // The stub's reader thread reads Console.In, so the input is replaced before
            // connecting.
            Console.SetIn(input);
            using (MainForm form = ShowMainForm())
            {
                form.connectButton.PerformClick();
                // The address appears only after OnNext reports Success, in the colon form built
                // by AdvertisementWatcher_Received.
                WaitFor(() => form.statusLabel.Text.Contains("E4:A1:C2:B3:D4:F5"));
                input.Type("12.5mm");
                input.Type("30 cm");
                // The empty line fails ReceiveData's pattern and adds no row, so only two rows are
                // expected.
                input.Type("");
                input.End();
                WaitFor(() => form.statusLabel.Text == "Disconnect");
                Assert.Equal(new[] { "1,,,,12.5,mm", "2,,,,30,cm" }, Rows(form));

                // A second round checks that the same form can connect again after disconnecting
                // and that numbering goes on at 3.
                form.disconnectButton.PerformClick();
                input = new TypedInput();
                Console.SetIn(input);
                form.connectButton.PerformClick();
                WaitFor(() => form.statusLabel.Text.StartsWith("接続中"));
                input.Type("7mm");
                WaitFor(() => Rows(form).Length == 3);
                Assert.Equal("3,,,,7,mm", Rows(form)[2]);
                input.End();
                WaitFor(() => form.statusLabel.Text == "Disconnect");
            }
        }

        [Fact]
        public void DeviceNotFoundShowsPreprocessingError()
        {
            using (MainForm form = ShowMainForm())
            {
                // Address 1 matches no device, so FromBluetoothAddressAsync gives null and the
                // status is expected to become PreprocessingError.
                form.bluetoothLE.ConnectDevice(new AdvertisementWatcherInformation { BluetoothDeviceAddress_ulong = 1 });
                WaitFor(() => form.statusLabel.Text == "PreprocessingError");
            }
        }

        [Fact]
        public void SaveThenOpenBringsBackRowsAndItemNames()
        {
            string[] saved;
            using (MainForm form = ShowMainForm())
            {
                form.ReceiveData("12.5mm");
                // The trailing CR LF is trimmed by ReceiveData, giving 30 and cm.
                form.ReceiveData("30 cm\r\n");
                WaitFor(() => Rows(form).Length == 2);
                form.itemName1TextBox.Text = "部位";
                // A value holding a comma and quotes checks that the text survives saving and
                // reopening unchanged.
                form.dataGridView.Rows[0].Cells[1].Value = "左,\"上\"腕";
                form.SaveCsv("list.csv");
                saved = Rows(form);
            }
            using (MainForm form = ShowMainForm())
            {
                form.OpenCsv("list.csv");
                Assert.Equal("list.csv", form.Text);
                Assert.Equal("部位", form.itemName1TextBox.Text);
                // The comma inside the cell makes the joined first row look like seven fields;
                // what matters is that the reopened rows equal these.
                Assert.Equal(new[] { "1,左,\"上\"腕,,,12.5,mm", "2,,,,30,cm" }, saved);
                Assert.Equal(saved, Rows(form));
            }
        }

        [Fact]
        public void AutoSaveWritesEveryRowAfterEachMeasurement()
        {
            using (MainForm form = ShowMainForm())
            {
                // Auto-save starts checked when no settings file exists.
                Assert.True(form.autoSaveCheckBox.Checked);
                form.ReceiveData("12.5mm");
                WaitFor(() => Rows(form).Length == 1);
                // One header line plus one data row in the temp file.
                Assert.Equal(2, File.ReadAllLines("TempData.csv").Length);
                form.ReceiveData("30 cm");
                WaitFor(() => Rows(form).Length == 2);
                // Every field is written in double quotes; index 2 is the second data row after
                // the header.
                Assert.Equal("\"2\",\"\",\"\",\"\",\"30\",\"cm\"", File.ReadAllLines("TempData.csv")[2]);
            }
        }

        [Fact]
        public void SettingsAreKeptAcrossClose()
        {
            using (MainForm form = ShowMainForm())
            {
                form.itemName3TextBox.Text = "測定者";
                form.autoSaveCheckBox.Checked = false;
                // Close raises FormClosed, which writes the settings file that the next form
                // reads.
                form.Close();
            }
            using (MainForm form = ShowMainForm())
            {
                Assert.Equal("測定者", form.itemName3TextBox.Text);
                Assert.Equal("測定者", form.dataGridView.Columns[3].HeaderText);
                // Item names that were not changed keep their defaults.
                Assert.Equal("項目1", form.itemName1TextBox.Text);
                Assert.False(form.autoSaveCheckBox.Checked);
            }
        }

        [Fact]
        public void LoadCsvFileRules()
        {
            Encoding shiftJis = Encoding.GetEncoding("Shift_JIS");
            CsvDataOperation csv = new CsvDataOperation();
            File.WriteAllText("empty.csv", "", shiftJis);
            // An empty file gives null rather than an empty list.
            Assert.Null(csv.LoadCsvFile("empty.csv"));

            // The # line is expected to be skipped as a comment, and the header row comes back as
            // the first row like any other.
            File.WriteAllText("plain.csv", "No,名前\r\n#コメント\r\n1,\"a\"b\r\n", shiftJis);
            Assert.Equal(new[] { new[] { "No", "名前" }, new[] { "1", "\"a\"b" } }, csv.LoadCsvFile("plain.csv"));
        }
    }
}
