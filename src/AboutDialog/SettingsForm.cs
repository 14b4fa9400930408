/*
 * Shows and saves user settings: which card-list columns are visible, and the grade level for
 * furigana readings. SetupItems fills the checked list from the shared column settings, sorted by
 * Order, and fills the grade combo with grades 0 to 6, selecting the saved grade. On OK, the check
 * states are copied back onto the column settings, the chosen grade is stored and applied to the
 * readings data, settings are saved, and the form closes. Cancel changes nothing here.
 */
using System.Collections.Generic;
using System.Windows.Forms;

#region ユーザ設定ダイアログ //

namespace AboutDialog
{
    public class SettingsForm : Form
    {
        #region メンバ宣言 //

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckedListBox _ColumnHeaderSetting;
        private System.Windows.Forms.Button _Cancel;
        private System.Windows.Forms.Button _Ok;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox _KanaGakunenCombobox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton _ReportLandscape_True;
        private System.Windows.Forms.RadioButton _ReportLandscape_False;
        private System.Windows.Forms.Label label3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region コンストラクタ //

        public SettingsForm()
        {
            this.InitializeComponent();
            this.SetupItems();
        }

        #endregion

        #region メインメソッド //

        private void SetupItems()
        {
            // Copies the dictionary values into a list so they can be sorted by Order.
            List<global::App.Settings.UserSettings.ColumnSetting>
                columns = new List<global::App.Settings.UserSettings.ColumnSetting>(global::App.Settings.AppServices.Settings.Columns.Values);
            // The list is shown in Order sequence, not in dictionary order.
            columns.Sort(
                delegate (global::App.Settings.UserSettings.ColumnSetting a, global::App.Settings.UserSettings.ColumnSetting b)
                {
                    // Ascending by Order. Example: settings with Order 2, 0, 1 appear as 0, 1, 2.
                    // List.Sort is unstable, so entries with equal Order may appear in either
                    // order.
                    return a.Order.CompareTo(b.Order);
                }
            );

            #region 項目セットアップ //

            foreach (var item in columns)
            {
                // Adds each setting object itself, so the list shows its ToString text and
                // OnOkClick can cast the items back. The second argument pre-checks the columns
                // already marked Selected.
                this._ColumnHeaderSetting.Items.Add(
                    item, item.Selected);
            }

            #endregion
            #region 学年フリガナセットアップ //

            // Grade 0 carries the label for all levels and 1 to 6 one school year each. The stored
            // value is the Grade number, not the list position.
            this._KanaGakunenCombobox.Items.Add(
                new KanaGradeItem("すべて", 0));

            this._KanaGakunenCombobox.Items.Add(
                new KanaGradeItem("小学１年生", 1));

            this._KanaGakunenCombobox.Items.Add(
                new KanaGradeItem("小学２年生", 2));

            this._KanaGakunenCombobox.Items.Add(
                new KanaGradeItem("小学３年生", 3));

            this._KanaGakunenCombobox.Items.Add(
                new KanaGradeItem("小学４年生", 4));

            this._KanaGakunenCombobox.Items.Add(
                new KanaGradeItem("小学５年生", 5));

            this._KanaGakunenCombobox.Items.Add(
                new KanaGradeItem("小学６年生", 6));

            {
                // Selects the item matching the saved grade. If no item matches, nothing is
                // selected, and OnOkClick would then fail on the null SelectedItem.
                for (int i = 0;
                    i < this._KanaGakunenCombobox.Items.Count; i++)
                {
                    KanaGradeItem gradeItem = (KanaGradeItem)this._KanaGakunenCombobox.Items[i];
                    // The loop runs to the end without breaking; with distinct grades, at most one
                    // index is selected.
                    if (gradeItem.Grade
                        == global::App.Settings.AppServices.Settings.KanaGakunen)
                        this._KanaGakunenCombobox.SelectedIndex = i;
                }
            }

            #endregion
        }

        #endregion
        #region フォームイベント //

        private void OnOkClick(object sender
            , System.EventArgs e)
        {
            global::App.Settings.UserSettings.ColumnSetting setting;

            // 保存前に現在の設定内容を読み込む
            for (int i = 0; i
                < this._ColumnHeaderSetting.Items.Count; i++)
            {
                setting = (global::App.Settings.UserSettings.ColumnSetting)
                    this._ColumnHeaderSetting.Items[i];

                // Writes each check state back by index, which relies on the list still holding
                // the items in the order SetupItems added them.
                setting.Selected = this._ColumnHeaderSetting
                    .GetItemChecked(i);
            }

            global::App.Settings.AppServices.Settings.KanaGakunen = ((KanaGradeItem)_KanaGakunenCombobox
                .SelectedItem).Grade;

            // Reapplies the grade filter at once, so the new level takes effect without reloading
            // the reading data.
            global::App.Settings.CardRepository.Readings.SetMinLevel(
                global::App.Settings.AppServices.Settings.KanaGakunen);

            // Saved only after both the column flags and the grade are updated, so one save covers
            // both changes.
            global::App.Settings.AppServices.Settings.Save();

            this.Close();
        }

        private void OnPrintGroupEnter(object sender
            , System.EventArgs e)
        {

        }

        #endregion

        #region フレームワーク //

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this._ColumnHeaderSetting = new System.Windows.Forms.CheckedListBox();
            this._Cancel = new System.Windows.Forms.Button();
            this._Ok = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._KanaGakunenCombobox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._ReportLandscape_True = new System.Windows.Forms.RadioButton();
            this._ReportLandscape_False = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._ColumnHeaderSetting);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(177, 379);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "カード一覧";
            // 
            // _ColumnHeaderSetting
            // 
            this._ColumnHeaderSetting.FormattingEnabled = true;
            this._ColumnHeaderSetting.Location = new System.Drawing.Point(16, 32);
            this._ColumnHeaderSetting.Name = "_ColumnHeaderSetting";
            this._ColumnHeaderSetting.Size = new System.Drawing.Size(141, 326);
            this._ColumnHeaderSetting.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "表示項目";
            // 
            // _Cancel
            // 
            this._Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._Cancel.Location = new System.Drawing.Point(305, 360);
            this._Cancel.Name = "_Cancel";
            this._Cancel.Size = new System.Drawing.Size(88, 30);
            this._Cancel.TabIndex = 4;
            this._Cancel.Text = "キャンセル";
            this._Cancel.UseVisualStyleBackColor = true;
            // 
            // _Ok
            // 
            this._Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._Ok.Location = new System.Drawing.Point(211, 360);
            this._Ok.Name = "_Ok";
            this._Ok.Size = new System.Drawing.Size(88, 30);
            this._Ok.TabIndex = 5;
            this._Ok.Text = "OK";
            this._Ok.UseVisualStyleBackColor = true;
            this._Ok.Click += new System.EventHandler(this.OnOkClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._KanaGakunenCombobox);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Location = new System.Drawing.Point(195, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(197, 68);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "フリガナ機能";
            // 
            // _KanaGakunenCombobox
            // 
            this._KanaGakunenCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._KanaGakunenCombobox.FormattingEnabled = true;
            this._KanaGakunenCombobox.Location = new System.Drawing.Point(65, 35);
            this._KanaGakunenCombobox.Name = "_KanaGakunenCombobox";
            this._KanaGakunenCombobox.Size = new System.Drawing.Size(116, 20);
            this._KanaGakunenCombobox.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "レベル";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._ReportLandscape_True);
            this.groupBox3.Controls.Add(this._ReportLandscape_False);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Location = new System.Drawing.Point(196, 86);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(197, 68);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "印刷";
            this.groupBox3.Visible = false;
            this.groupBox3.Enter += new System.EventHandler(this.OnPrintGroupEnter);
            // 
            // _ReportLandscape_True
            // 
            this._ReportLandscape_True.AutoSize = true;
            this._ReportLandscape_True.Location = new System.Drawing.Point(64, 38);
            this._ReportLandscape_True.Name = "_ReportLandscape_True";
            this._ReportLandscape_True.Size = new System.Drawing.Size(35, 16);
            this._ReportLandscape_True.TabIndex = 5;
            this._ReportLandscape_True.Text = "横";
            this._ReportLandscape_True.UseVisualStyleBackColor = true;
            // 
            // _ReportLandscape_False
            // 
            this._ReportLandscape_False.AutoSize = true;
            this._ReportLandscape_False.Checked = true;
            this._ReportLandscape_False.Location = new System.Drawing.Point(130, 38);
            this._ReportLandscape_False.Name = "_ReportLandscape_False";
            this._ReportLandscape_False.Size = new System.Drawing.Size(35, 16);
            this._ReportLandscape_False.TabIndex = 4;
            this._ReportLandscape_False.TabStop = true;
            this._ReportLandscape_False.Text = "縦";
            this._ReportLandscape_False.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 3;
            this.label3.Text = "用紙方向";
            // 
            // Setting
            // 
            this.AcceptButton = this._Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._Cancel;
            this.ClientSize = new System.Drawing.Size(405, 402);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._Ok);
            this.Controls.Add(this._Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Setting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "設定";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        #region 子クラス //

        private class KanaGradeItem
        {
            public string Label;
            public int Grade;

            public KanaGradeItem(string label, int grade)
            {
                this.Label = label;
                this.Grade = grade;
            }

            /// <summary>
            /// The combo box displays ToString, so this returns the grade label rather than the
            /// type name.
            /// </summary>
            public override string ToString()
            {
                return this.Label;
            }
        }

        #endregion
    }
}
#endregion
