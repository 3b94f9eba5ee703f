using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EldaZa.RALNOVEX.Forms
{
    partial class MainForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.connectButton = new Button();
            this.disconnectButton = new Button();
            this.statusLabel = new Label();
            this.itemName1TextBox = new TextBox();
            this.itemName2TextBox = new TextBox();
            this.itemName3TextBox = new TextBox();
            this.autoSaveCheckBox = new CheckBox();
            this.saveButton = new Button();
            this.openButton = new Button();
            this.dataGridView = new DataGridView();
            this.noColumn = new DataGridViewTextBoxColumn();
            this.userItem1Column = new DataGridViewTextBoxColumn();
            this.userItem2Column = new DataGridViewTextBoxColumn();
            this.userItem3Column = new DataGridViewTextBoxColumn();
            this.lengthColumn = new DataGridViewTextBoxColumn();
            this.unitColumn = new DataGridViewTextBoxColumn();
            this.saveFileDialog = new SaveFileDialog();
            this.openFileDialog = new OpenFileDialog();
            ((ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // connectButton
            // 
            this.connectButton.Location = new Point(12, 12);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new Size(75, 23);
            this.connectButton.Text = "接続";
            this.connectButton.Click += new EventHandler(this.ConnectButton_Click);
            // 
            // disconnectButton
            // 
            this.disconnectButton.Location = new Point(93, 12);
            this.disconnectButton.Name = "disconnectButton";
            this.disconnectButton.Size = new Size(75, 23);
            this.disconnectButton.Text = "切断";
            this.disconnectButton.Click += new EventHandler(this.DisconnectButton_Click);
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new Point(174, 17);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(450, 18);
            this.statusLabel.Text = "未接続";
            // 
            // itemName1TextBox
            // 
            this.itemName1TextBox.Location = new Point(12, 41);
            this.itemName1TextBox.Name = "itemName1TextBox";
            this.itemName1TextBox.Size = new Size(100, 19);
            // 
            // itemName2TextBox
            // 
            this.itemName2TextBox.Location = new Point(118, 41);
            this.itemName2TextBox.Name = "itemName2TextBox";
            this.itemName2TextBox.Size = new Size(100, 19);
            // 
            // itemName3TextBox
            // 
            this.itemName3TextBox.Location = new Point(224, 41);
            this.itemName3TextBox.Name = "itemName3TextBox";
            this.itemName3TextBox.Size = new Size(100, 19);
            // 
            // autoSaveCheckBox
            // 
            this.autoSaveCheckBox.Location = new Point(340, 41);
            this.autoSaveCheckBox.Name = "autoSaveCheckBox";
            this.autoSaveCheckBox.Size = new Size(120, 23);
            this.autoSaveCheckBox.Text = "自動保存";
            // 
            // saveButton
            // 
            this.saveButton.Location = new Point(468, 41);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new Size(75, 23);
            this.saveButton.Text = "保存";
            this.saveButton.Click += new EventHandler(this.SaveButton_Click);
            // 
            // openButton
            // 
            this.openButton.Location = new Point(549, 41);
            this.openButton.Name = "openButton";
            this.openButton.Size = new Size(75, 23);
            this.openButton.Text = "開く";
            this.openButton.Click += new EventHandler(this.OpenButton_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.noColumn,
            this.userItem1Column,
            this.userItem2Column,
            this.userItem3Column,
            this.lengthColumn,
            this.unitColumn});
            this.dataGridView.Location = new Point(12, 70);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.Size = new Size(612, 360);
            // 
            // noColumn
            // 
            this.noColumn.DataPropertyName = "No";
            this.noColumn.Name = "noColumn";
            this.noColumn.ReadOnly = true;
            // 
            // userItem1Column
            // 
            this.userItem1Column.DataPropertyName = "UserItem1";
            this.userItem1Column.Name = "userItem1Column";
            // 
            // userItem2Column
            // 
            this.userItem2Column.DataPropertyName = "UserItem2";
            this.userItem2Column.Name = "userItem2Column";
            // 
            // userItem3Column
            // 
            this.userItem3Column.DataPropertyName = "UserItem3";
            this.userItem3Column.Name = "userItem3Column";
            // 
            // lengthColumn
            // 
            this.lengthColumn.DataPropertyName = "Length";
            this.lengthColumn.Name = "lengthColumn";
            this.lengthColumn.ReadOnly = true;
            // 
            // unitColumn
            // 
            this.unitColumn.DataPropertyName = "Unit";
            this.unitColumn.Name = "unitColumn";
            this.unitColumn.ReadOnly = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "CSVファイル (*.csv)|*.csv";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "CSVファイル (*.csv)|*.csv";
            // 
            // MainForm
            // 
            this.ClientSize = new Size(636, 442);
            this.Controls.Add(this.connectButton);
            this.Controls.Add(this.disconnectButton);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.itemName1TextBox);
            this.Controls.Add(this.itemName2TextBox);
            this.Controls.Add(this.itemName3TextBox);
            this.Controls.Add(this.autoSaveCheckBox);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.dataGridView);
            this.Name = "MainForm";
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            ((ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal Button connectButton;
        internal Button disconnectButton;
        internal Label statusLabel;
        internal TextBox itemName1TextBox;
        internal TextBox itemName2TextBox;
        internal TextBox itemName3TextBox;
        internal CheckBox autoSaveCheckBox;
        private Button saveButton;
        private Button openButton;
        internal DataGridView dataGridView;
        private DataGridViewTextBoxColumn noColumn;
        private DataGridViewTextBoxColumn userItem1Column;
        private DataGridViewTextBoxColumn userItem2Column;
        private DataGridViewTextBoxColumn userItem3Column;
        private DataGridViewTextBoxColumn lengthColumn;
        private DataGridViewTextBoxColumn unitColumn;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;
    }
}
