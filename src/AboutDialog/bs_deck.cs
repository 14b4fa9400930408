using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;

#region コンポーネント //

namespace AboutDialog
{
    public class FilterIcons : System.ComponentModel.Component
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList _FilterIcon;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterIcons));
            this._FilterIcon = new System.Windows.Forms.ImageList(this.components);
            // 
            // _FilterIcon
            // 
            this._FilterIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_FilterIcon.ImageStream")));
            this._FilterIcon.TransparentColor = System.Drawing.Color.Transparent;

            this._FilterIcon.Images.SetKeyName(0, "bullet_blue.png");
            this._FilterIcon.Images.SetKeyName(1, "bullet_blue_collapse.png");
            this._FilterIcon.Images.SetKeyName(2, "bullet_blue_expand.png");
        }

        #endregion

        #region インスタンス //

        public static FilterIcons Instance
        {
            get
            {
                return InstanceHolder.Instance;
            }
        }

        private FilterIcons()
        {
            this.InitializeComponent();
        }

        private FilterIcons(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// The index is the enum value, so IconKind must match the image order set in
        /// InitializeComponent.
        /// </summary>
        public System.Drawing.Image GetIcon(IconKind kind)
        {
            return this._FilterIcon.Images[(int)kind];
        }

        #endregion

        #region 子クラス //

        /// <summary>
        /// The nested holder creates the single instance the first time Instance is read.
        /// </summary>
        private class InstanceHolder
        {
            public static readonly FilterIcons Instance =
                new FilterIcons();
        }

        public enum IconKind : int
        {
            Plain = 0,
            Collapse = 1,
            Expand = 2,
        }

        #endregion
    }
}

#endregion

#region 関連カード検索フィルタ //

namespace App.Filters
{
    class ColumnFilterMenu : ColumnFilterMenu2
    {
        #region コンストラクタ //

        public ColumnFilterMenu(DataGridViewColumn column) : base(column, false)
        {
        }

        public ColumnFilterMenu(DataGridViewColumn column, bool same) : base(column, same)
        {
        }

        #endregion
        #region 作成 //

        protected override List<ColumnFilterMenu2.FilterMenuItem> CreateExtraItems()
        {
            FilterMenuItem relatedRoot;
            string[] kanaRows;
            FilterMenuItem rowItem;

            List<ColumnFilterMenu2.FilterMenuItem> result = new List<ColumnFilterMenu2.FilterMenuItem>();

            relatedRoot = new FilterMenuItem { Text = "関連カード" };

            kanaRows = new string[]
            {
                "あいうえおアイウエオ",
                "かきくけこがぎぐげごカキクケコガギグゲゴ",
                "さしすせそざじずぜぞサシスセソザジズゼゾ",
                "たちつてとだぢづでどタチツテトダヂヅデド",
                "なにぬねのナニヌネノ",
                "はひふへほばびぶべぼぱぴぷぺぽハヒフヘホバビブベボパピプペポ",
                "まみむめもマミムメモ",
                "やゆよヤユヨ",
                "らりるれろラリルレロ",
                "わワ"
            };

            foreach (string prefix in kanaRows)
            {
                rowItem = new FilterMenuItem { Text = prefix.Substring(0, 1) };

                // Cards are placed under a kana row by the first character of Reading, which
                // is the reading. A card whose Reading is empty would throw on Substring here.
                foreach (global::Cards.Tribe card in global::App.Settings.CardRepository.Tribes.Tribes.FindAll(
                    record => prefix.Contains(record.Reading.Substring(0, 1))))
                {
                    rowItem.DropDownItems.Add(new FilterMenuItem
                    {
                        Text = card.Keyword + " ( " + card.Reading + " )",
                        Card = card
                    });
                }
                // Rows with no cards are left out, so no empty submenus appear.
                if (rowItem.DropDownItems.Count != 0)
                    result.Add(rowItem);

                // A second, separate row item is built for the 関連カード submenu. It lists only cards
                // that have matching cards, and sets Tags so that Matches tests the row's own
                // card.
                rowItem = new FilterMenuItem { Text = prefix.Substring(0, 1) };

                foreach (global::Cards.Tribe card in global::App.Settings.CardRepository.Tribes.Tribes.FindAll(
                    record => prefix.Contains(record.Reading.Substring(0, 1))
                        && record.MatchingCards.Length != 0))
                {
                    rowItem.DropDownItems.Add(new FilterMenuItem
                    {
                        Text = card.Keyword + " ( " + card.Reading + " )",
                        Card = card,
                        Tags = card.MatchingCards
                    });
                }
                if (rowItem.DropDownItems.Count != 0)
                    relatedRoot.DropDownItems.Add(rowItem);
            }
            result.Add(relatedRoot);

            // This item matches any row that belongs to two or more tribes.
            result.Add(new FilterMenuItem
            {
                Text = "複数系統",
                IsMultiple = true
            });

            return result;
        }

        #endregion
        #region 子クラス //

        protected class FilterMenuItem : ColumnFilterMenu2.FilterMenuItem
        {
            #region プロパティ //

            /// <summary>
            /// 関連カード一覧 (行のカードが含まれるかで判定)
            /// </summary>
            public global::Cards.Card[] Tags;
            /// <summary>
            /// 複数所属かどうか
            /// </summary>
            public bool IsMultiple;
            /// <summary>
            /// 対象カード
            /// </summary>
            public global::Cards.Tribe Card;

            #endregion
            #region オーバーライド メソッド //

            /// <summary>
            /// This returns the filter label shown for the chosen item; related-card filters get a
            /// ":[関連]" suffix.
            /// </summary>
            public override string Apply()
            {
                if (IsMultiple)
                    return "複数";
                if (Tags == null)
                    return Card.Keyword;
                return Card.Keyword + ":[関連]";
            }

            public override bool Matches(DataGridViewCell cell)
            {
                global::Cells.RelatedCardsCell relatedCell;
                global::Cards.Card rowCard;

                // Without Tags, the cell must be a RelatedCardsCell; any other cell type makes
                // this cast throw.
                if (Tags == null)
                {
                    relatedCell = (global::Cells.RelatedCardsCell)cell;

                    // Only the 複数系統 item sets IsMultiple, so only it matches rows that have two or
                    // more tribes.
                    if (IsMultiple && 2 <= relatedCell.Cards.Length)
                        return true;

                    foreach (var related in relatedCell.Cards)
                    {
                        // This compares references, so the cell must hold the same Tribe
                        // instances that the repository gives out.
                        if (related == Card)
                            return true;
                    }
                    return false;
                }
                // With Tags set, the row's card is looked up instead, and the row must be a
                // RecordRow.
                rowCard = ((global::CardBrowser.RecordRow)cell.OwningRow).Card;

                return System.Array.Exists(Tags, tag => tag == rowCard);
            }

            #endregion
        }

        #endregion
    }
}

#endregion

#region 関連カードセル //

namespace Cells
{
    class RelatedCardsCell : DataGridViewTextBoxCell,
        ICellState
    {
        #region プロパティ //

        public global::Cards.Tribe[] Cards
        {
            get
            {
                return ((global::CardBrowser.CardGridRow)OwningRow).Card.Tribes;
            }
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// Returns null when the row has no tribes, so no tooltip is shown. Otherwise it shows the
        /// value followed by the readings, e.g. "A・B ( a・b )".
        /// </summary>
        public string GetText()
        {
            if (this.Cards == null || Cards.Length == 0)
                return null;
            return Value + string.Format(" ( {0} )",
                string.Join("・",
                    Array.ConvertAll<global::Cards.Tribe, string>(
                        this.Cards,
                        card => card.Reading)));
        }
        public Object GetCellValue()
        {
            return string.Join("・",
                Array.ConvertAll<global::Cards.Tribe, string>(
                    this.Cards,
                    card => card.Keyword));
        }

        #endregion

        #region ICellState //

        public void Reset()
        {
            if (this.Cards == null || this.Cards.Length == 0)
            {
                Value = null;
            }
            else
                Value = this.GetCellValue();

            ToolTipText = this.GetText();
        }
        public void Refresh()
        {
        }

        #endregion
    }
}

#endregion

#region プレビューフォーム //

namespace App.Printing2
{
    partial class PrintPreviewForm : PrintPreviewDialog,
        global::Configuration.ControlStateBinder.IBindable
    {
        private System.ComponentModel.IContainer components;
        private global::Configuration.ControlStateBinder stateBinder;

        #region コンストラクタ //

        public PrintPreviewForm(PrintDocument document)
        {
            this.InitializeComponent(); Document = document;
            this.ReplacePrintButton();
        }

        #endregion
        #region プレビュー画面でのボタン追加 //

        /// <summary>
        /// Swaps the built-in print button for one that asks for a printer first. The button is
        /// found by its text or its Name. If the button is missing, the preview keeps the stock
        /// behaviour; without a toolstrip, the print button of Mono's ToolBar is hooked instead.
        /// </summary>
        public void ReplacePrintButton()
        {
            ToolStrip toolStrip = null;

            ToolStripButton printoldbutton = null;

            foreach (Control control in this.Controls)
            {
                if (control is ToolStrip)
                {
                    toolStrip = (ToolStrip)control;
                    break;
                }
            }
            if (toolStrip == null)
            {
                // Mono's preview has a ToolBar instead, whose print button (ToolTipText "Print") does
                // nothing; its click opens the printer dialog here.
                foreach (Control control in this.Controls)
                {
                    ToolBar toolBar = control as ToolBar;
                    if (toolBar != null)
                        toolBar.ButtonClick += delegate (object sender, ToolBarButtonClickEventArgs e)
                        {
                            if (e.Button.ToolTipText == "Print")
                                this.OnPrintButtonClick(sender, e);
                        };
                }
                return;
            }

            foreach (var item in toolStrip.Items)
            {
                if (item is ToolStripButton)
                {
                    if (item.ToString().StartsWith("印刷")
                        || ((ToolStripButton)item).Name
                        == "printToolStripButton")
                    {
                        printoldbutton = (ToolStripButton)item;
                        break;
                    }
                }
            }
            if (printoldbutton == null)
                return;

            toolStrip.Items.Remove(printoldbutton);

            {
                var newButton = new ToolStripButton();

                // Inserted at index 0, so the new button is always first, whatever the old
                // button's position was.
                toolStrip.Items.Insert(0, newButton);

                newButton.DisplayStyle = printoldbutton.DisplayStyle;
                newButton.ImageIndex = printoldbutton.ImageIndex;
                newButton.Text = printoldbutton.Text;
                newButton.Click += this.OnPrintButtonClick;
            }
        }

        /// <summary>
        /// The dialog opens from a one-shot timer about 10 ms later, after the click has finished,
        /// not inside the toolstrip's click handler.
        /// </summary>
        private void OnPrintButtonClick(object sender, EventArgs e)
        {
            System.Windows.Forms.Timer delayTimer = new System.Windows.Forms.Timer();

            delayTimer.Interval = 10;
            delayTimer.Tick += delegate (object timerSender, EventArgs timerArgs)
            {
                // Stops the timer at once so the dialog opens only once. The timer is never
                // disposed here.
                delayTimer.Enabled = false;

                PrintDialog dialog = new PrintDialog();
                // The dialog edits the document's own PrinterSettings, so the printer chosen in it
                // is used by Print.
                dialog.PrinterSettings = this.Document.PrinterSettings;
                dialog.AllowPrintToFile = false;
                dialog.AllowSomePages = false;
                dialog.UseEXDialog = true;

                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                // Mono's preview leaves its own preview controller on the document.
                this.Document.PrintController = new StandardPrintController();
                this.Document.Print();
            };

            delayTimer.Enabled = true;
        }

        #endregion
        #region フレームワーク生成コード //

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            // 
            // PrintPreviewForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

        #endregion
        #region ユーザ設定の把握 + IBindable //

        /// <summary>
        /// Window state is stored under "report_" plus the header name, so each report keeps its
        /// own size and position.
        /// </summary>
        public void ShowReport(global::Configuration.SettingsBinder dataStorage, string headerName)
        {
            this.stateBinder = new global::Configuration.ControlStateBinder(dataStorage, "report_" + headerName);

            this.stateBinder.TrackForm(this);
            this.stateBinder.TrackBindable(this);
        }

        /// <summary>
        /// 倍率を指定した場合のみ、その倍率を復元します。(0 = 自動)
        /// </summary>
        public void Restore(global::Configuration.SettingsBinder binder)
        {
            double zoom = (double)binder.LoadMember(typeof(double), "Zoom", 0.0);
            if (zoom > 0)
                this.PrintPreviewControl.Zoom = zoom;
        }

        public void Apply(global::Configuration.SettingsBinder binder)
        {
            binder.SaveMember<double>("Zoom", this.PrintPreviewControl.AutoZoom ? 0.0 : this.PrintPreviewControl.Zoom, 0.0);
        }

        #endregion
    }
}

#endregion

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
            List<global::App.Settings.UserSettings.CardSetting>
                columns;
            {
                var list = new List<global::App.Settings.UserSettings.CardSetting>(global::App.Settings.AppServices.Settings.Columns.Values);

                columns = list;
            }
            // The list is shown in Order sequence, not in dictionary order.
            columns.Sort(
                delegate (global::App.Settings.UserSettings.CardSetting a, global::App.Settings.UserSettings.CardSetting b)
                {
                    return a.Order.CompareTo(b.Order);
                }
            );

            #region 項目セットアップ //

            foreach (var item in columns)
            {
                this._ColumnHeaderSetting.Items.Add(
                    item, item.Selected);
            }

            #endregion
            #region 学年フリガナセットアップ //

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
                    KanaGradeItem data = (KanaGradeItem)this._KanaGakunenCombobox.Items[i];
                    if (data.Grade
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
            global::App.Settings.UserSettings.CardSetting data;

            // 保存前に現在の設定内容を読み込む
            for (int i = 0; i
                < this._ColumnHeaderSetting.Items.Count; i++)
            {
                data = (global::App.Settings.UserSettings.CardSetting)
                    this._ColumnHeaderSetting.Items[i];

                data.Selected = this._ColumnHeaderSetting
                    .GetItemChecked(i);
            }

            global::App.Settings.AppServices.Settings.KanaGakunen = ((KanaGradeItem)_KanaGakunenCombobox
                .SelectedItem).Grade;

            // Reapplies the grade filter at once, so the new level takes effect without reloading
            // the reading data.
            global::App.Settings.CardRepository.Readings.SetMinLevel(
                global::App.Settings.AppServices.Settings.KanaGakunen);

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

            public override string ToString()
            {
                return this.Label;
            }
        }

        #endregion
    }
}
#endregion

#region ユーザ設定 //

namespace App.Settings
{
    partial class UserSettings
    {
        #region プロパティ //

        /// <summary>
        /// 学年別フリガナレベル
        /// </summary>
        [global::Configuration.Persist("KanaGakunen")]
        public int KanaGakunen;

        #endregion

        #region イベント定義 //

        /// <summary>
        /// ユーザ設定が操作された際の発行イベント
        /// </summary>
        public event System.EventHandler Changed;

        private void OnChanged(System.EventArgs e)
        {
            if (Changed != null)
                Changed
                    .Invoke(this, e);
        } // end of method

        #endregion

        #region パブリックメソッド //

        #region カラム設定

        /// <summary>
        /// 表示項目設定
        /// </summary>
        public Dictionary<string, CardSetting> Columns
        {
            get;
            private set;
        }

        /// <summary>
        /// 一覧のカラムを表示項目設定に登録し (初回はセーブ内容を読込)、表示状態を設定に合わせます。
        /// </summary>
        public void ApplyColumns(System.Windows.Forms.DataGridViewColumn[] columns)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                CardSetting setting;

                if (!this.Columns.TryGetValue(columns[i].HeaderText, out setting))
                {
                    setting = new CardSetting();
                    setting.Name = columns[i].HeaderText;
                    setting.Order = i;
                    this.dataStorage.LoadSettings(setting, "UserSetting_" + setting.Name);
                    this.Columns.Add(setting.Name, setting);
                }

                columns[i].Visible = setting.Selected;
            }
        }

        #endregion

        /// <summary>
        /// ユーザ設定をセーブし、変更を通知します。
        /// </summary>
        public void Save()
        {
            this.dataStorage.SaveSettings(this, "UserSetting");

            foreach (CardSetting setting in this.Columns.Values)
                this.dataStorage.SaveSettings(setting, "UserSetting_" + setting.Name);

            this.OnChanged(System.EventArgs.Empty);
        }

        #endregion
    }
}
#endregion

#region ユーザ設定ごとのアクティブ設定 //

namespace App.Settings
{
    partial class UserSettings
    {
        #region プロパティ定義 (ファイル未保存) //

        private global::Configuration.SettingsBinder dataStorage;

        #endregion

        #region コンストラクタ //

        public UserSettings(global::Configuration.SettingsBinder dataStorage)
        {
            this.dataStorage = dataStorage;

            this.Columns =
                new Dictionary<string, CardSetting>();

            this.dataStorage.LoadSettings(this, "UserSetting");
        }

        #endregion

        #region 子クラス //

        public class CardSetting
        {
            #region プロパティ //

            /// <summary>
            /// カラム名称
            /// </summary>
            public string Name;
            public int Level;
            /// <summary>
            /// 表示対象として選択されているかどうか
            /// </summary>
            [global::Configuration.Persist("Selected", true)]
            public bool Selected;
            /// <summary>
            /// 表示順位
            /// </summary>
            public int Order;

            #endregion
            #region オーバーライド メソッド //

            public override string ToString()
            {
                return this.Name;
            }

            #endregion
        }

        #endregion
    }
}
#endregion

#region ふりがな機能 //

namespace App.Furigana
{
    class FuriganaAnnotator : global::Cards.CardDataFile,
        global::Cards.ICatalog
    {
        #region 変数宣言 //

        /// <summary>
        /// 学年別ふりがな機能データ
        /// </summary>
        protected List<KanaEntry>
            readings;
        /// <summary>
        /// ふりがな機能データ一覧
        /// </summary>
        protected List<KanaEntry>
            userReadings;

        #endregion
        #region コンストラクタ //

        public FuriganaAnnotator()
            : base(global::App.Settings.MasterFileKind.Variant6)
        {
            this.Title = "読み仮名";
        }

        #endregion

        #region メインメソッド //

        /// <summary>
        /// 配列化結果を用い diclist 本体を初期化
        /// </summary>
        protected void LoadUserEntries(string[] flag)
        {
            // The first two lines of the file are skipped as header lines.
            for (int i = 2; i < flag.Length; i++)
            {
                KanaEntry data = new KanaEntry(flag[i]);

                if (data.Surface != null)
                    this.userReadings.Add(data);
            }
        }

        #endregion

        #region 処理 //

        /// <summary>
        /// デフォルトのモードを指定しふりがな機能の処理を行う
        /// </summary>
        public AnnotationRange[] Annotate(string source, bool all)
        {
            int i = 0;
            string seek = source;
            List<AnnotationRange> result = new List<AnnotationRange>();
            List<KanaEntry> entries = new List<KanaEntry>();

            // "all" uses every loaded entry; otherwise only the entries left after the grade
            // filter in SetMinLevel.
            if (all)
                entries = this.userReadings;
            else
                entries = this.readings;

            while (i < entries.Count)
            {
                KanaEntry seekdata = entries[i];

                int index = seek.IndexOf(seekdata.Surface);

                // The same entry is tried again after a match and moves on only when no occurrence
                // is left, so every occurrence gets annotated.
                if (index == -1)
                {
                    i++;
                    continue;
                }

                // Overwrites each match with '$' of the same length, so later, shorter entries
                // cannot match inside a word that is already annotated. Indexes stay valid because
                // the length does not change.
                seek = seek.Substring(0, index)
                    + new string('$', seekdata.Surface.Length)
                    + seek.Substring(index + seekdata.Surface.Length);

                // Length is computed as index + Offset - TrailingLength. Example: index 3, Offset
                // 1, TrailingLength 1 gives Start 4 and Length 3.
                result.Add(new AnnotationRange
                {
                    Start = index + seekdata.Offset,
                    Ruby = seekdata.Remainder,
                    Length = (index + seekdata.Offset
                        - seekdata.TrailingLength)
                });
            }

            // Sorted by Start in descending order, so a caller inserting ruby text works from the
            // end and earlier positions do not move.
            result.Sort(
                delegate (AnnotationRange a, AnnotationRange b)
                {
                    return b.Start.CompareTo(a.Start);
                }
            );

            return result.ToArray();
        }

        #endregion

        #region ICatalog //

        /// <summary>
        /// 学年用ふりがな機能のリフレッシュ
        /// </summary>
        public void SetMinLevel(int seed)
        {
            // Keeps the entries whose Level is at least the chosen grade. Grade 0 ("すべて") keeps
            // every entry with a non-negative level. Card entries get level 7, so they pass every
            // grade from 0 to 6.
            this.readings = userReadings.FindAll(entry => seed <= entry.Level);
        }

        /// <summary>
        /// カードデータごとふりがな機能情報更新
        /// </summary>
        public bool Load()
        {
            string[] flag;

            // LoadIfCurrent returns null when the file is not usable, and then the existing lists
            // are kept unchanged.
            if ((flag = base.LoadIfCurrent()) == null)
                return false;

            // Rebuilt on each Load, so reloading never duplicates entries. This must happen before
            // LoadUserEntries, which adds to the list.
            this.userReadings = new List<KanaEntry>();

            this.LoadUserEntries(flag);               // 手動流し込み情報

            foreach (global::Cards.Tribe card in
                global::App.Settings.CardRepository.Tribes.Tribes)
            {
                // Cards whose keyword already equals its reading need no ruby and are skipped.
                if (card.Keyword == card.Reading)
                    continue;

                KanaEntry data = new KanaEntry(card.Keyword
                    + "\t" + card.Reading + "\t7");

                userReadings.Add(data);
            }

            // Longest surfaces first, so a compound is annotated before any shorter word inside
            // it. Annotate relies on this order.
            userReadings.Sort(
                delegate (KanaEntry a, KanaEntry b)
                {
                    return b.Surface.Length.CompareTo(a.Surface.Length);
                }
            );

            this.SetMinLevel(global::App.Settings.AppServices.Settings.KanaGakunen);

            return true;
        }

        #endregion

        #region 子クラス

        protected class KanaEntry
        {
            public readonly string Surface,
                Reading;
            public readonly int Level,
                Offset,
                TrailingLength;
            public readonly string Remainder;

            public KanaEntry(string data)
            {
                string[] flag = data.Split(
                    '\t');

                // Lines with fewer than three tab-separated fields leave Surface null, and callers
                // skip such entries by testing Surface for null.
                if (flag.Length < 3)
                    return;

                this.Surface = flag[0];
                this.Reading = flag[1];

                // The third field must be an integer, or int.Parse throws and the whole load
                // stops.
                this.Level = int.Parse(flag[2]);

                Offset = 0;
                string backup1 = this.Surface;
                this.Remainder = this.Reading;

                // Strips the characters the surface and the reading share at the front; Offset
                // counts them. Example: surface "読み", reading "よみ" share no first character, so
                // Offset stays 0. Both loops stop when either string runs out, as with a surface
                // equal to its reading.
                while (backup1.Length != 0 && this.Remainder.Length != 0
                    && backup1[0]
                    == this.Remainder[0])
                {
                    this.Offset++;

                    backup1 = backup1
                        .Substring(1);

                    this.Remainder = this.Remainder
                        .Substring(1);
                }

                // Strips the characters shared at the back, so only the kanji part and its kana
                // remain. Example: "読み"/"よみ" both end in "み", leaving "読" and Remainder "よ".
                while (backup1.Length != 0 && this.Remainder.Length != 0
                    && backup1
                    [backup1.Length - 1]
                    == this.Remainder
                    [this.Remainder.Length - 1])
                {
                    backup1 = backup1
                        .Substring(0,
                        backup1.Length - 1);

                    this.Remainder = this.Remainder
                        .Substring(0,
                        this.Remainder.Length - 1);
                }

                // After this, Offset is the index just past the kanji part, and TrailingLength is
                // that part's length. For "読み" that gives Offset 1 and TrailingLength 1.
                Offset += backup1.Length;

                this.TrailingLength = backup1.Length;
            } // end of method
        }

        public class AnnotationRange
        {
            public int Start;
            public string Ruby;
            public int Length;
        }

        #endregion
    }
}
#endregion

#region カードタイトル一覧 //

namespace App.Lookup
{
    partial class CardTitleList : global::Formatting.SectionedTemplate<CardFieldContext>
    {
    }
}
#endregion

#region お気に入り保存 //

namespace App.Favorites
{
    class FavoritesSaver
    {
        public readonly Deck Store;
        private bool dirty;

        #region プロパティ //

        public static FavoritesSaver Instance
        {
            get
            {
                return InstanceHolder.Instance;
            }
        }

        #endregion

        #region イベント定義 //

        /// <summary>
        /// お気に入り情報が操作された際の発行イベント
        /// </summary>
        public event System.EventHandler Changed;

        private void OnChanged(System.EventArgs e)
        {
            if (Changed != null)
                Changed
                    .Invoke(this, e);
        } // end of method

        #endregion

        #region 追加項目 //

        public bool IsDirty
        {
            get
            {
                return dirty;
            }
            private set
            {
                dirty = value;
            }
        }

        #endregion

        #region パブリックメソッド //

        public void SaveIfDirty()
        {
            if (!this.IsDirty)
                return;

            var answer = MessageBox.Show(
                "お気に入りリストを保存しますか？",
                "保存確認",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            // Answering No keeps IsDirty set, so the same question comes back on the next call.
            if (answer == DialogResult.No)
                return;

            DeckFile file;

            {
                // Always writes to the path for UserFileKind.On, as a single-deck file with no
                // indexes.
                var created = new DeckFile(global::App.Settings.AppPaths.GetUserFilePath(
                    global::App.Settings.UserFileKind.On));

                file = created;
            }

            var target = file;
            {
                var decks = new Deck[] { Store };

                target.Decks = decks;
            }

            file.Counts = new int[] { };

            file.Save();

            this.IsDirty = false;
        }

        #endregion

        #region イベントメソッド //

        /// <summary>
        /// Any cost change marks the favorites as needing a save and raises Changed.
        /// </summary>
        private void OnCostChanged(object sender, DeckCard.QuantityChangedEventArgs e)
        {
            this.OnChanged(EventArgs.Empty);

            this.IsDirty = true;
        }

        #endregion

        #region コンストラクタ //

        /// <summary>
        /// お気に入りファイル (user/favorites.txt) を読み込む
        /// </summary>
        private FavoritesSaver()
        {
            string path = global::App.Settings.AppPaths.GetUserFilePath(global::App.Settings.UserFileKind.On);
            var file = new DeckFile(path);
            file.LoadIfExists();
            this.Store = file.Decks.Length != 0 ? file.Decks[0] : new Deck();
            foreach (var item in this.Store)
                item.QuantityChanged += this.OnCostChanged;
        }

        #endregion

        #region 子クラス //

        private class InstanceHolder
        {
            public static readonly FavoritesSaver Instance =
                new FavoritesSaver();
        }

        #endregion
    }
}

namespace Cards
{
    class CardRegistry
    {
        #region プロパティ //

        /// <summary>
        /// このページで使用されるカードセット略号情報
        /// </summary>
        public List<CardEntry> Entries
        {
            get;
            private set;
        }

        #endregion

        #region コンストラクタ //

        public CardRegistry()
        {
            this.Entries
                = new List<CardEntry>();
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// 新規にカードセット略号情報を定義または取得
        /// </summary>
        public CardEntry GetOrAdd(string index)
        {
            CardEntry result;

            // An empty abbreviation gives null and is not registered.
            if (index == string.Empty)
                return null;

            // Returns the existing entry for a known abbreviation, so each one is registered only
            // once.
            result = this.Entries
                .Find(entry => entry.Info.Query == index);

            if (result == null)
            {
                result = new CardEntry(index);

                this.Entries.Add(result);
            }

            return result;
        }

        #endregion
    }
}
#endregion

#region 略号登録 //

namespace Cards
{
    class CardEntry
    {
        #region プロパティ //

        public readonly global::App.Favorites.LookupEntry Info;

        #endregion

        #region コンストラクタ //

        public CardEntry(string abbreviation)
        {
            // The label uses the first two characters, so an abbreviation must be at least two
            // characters long, or Substring throws.
            this.Info = new global::App.Favorites.LookupEntry(abbreviation,
                "[" + abbreviation.Substring(0, 2) + "]");
        }

        #endregion
    }
}
#endregion

#region カードセットへの参照

namespace Cards
{
    class CardGroup
    {
        #region プロパティ //

        public string Key
        {
            get;
            private set;
        }

        /// <summary>
        /// カードセット情報
        /// </summary>
        public List<ILabeled> Items
        {
            get;
            private set;
        }

        #endregion

        #region コンストラクタ //

        /// <summary>
        /// カードが収録されている系列を管理するクラス
        /// </summary>
        public CardGroup(string key)
        {
            this.Key = key;

            this.Items = new
                List<ILabeled>();
        }

        #endregion
    }

    class NamedItem : ILabeled
    {
        private string name;

        #region プロパティ //

        public string Label
        {
            get
            {
                return this.name;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        #endregion

        #region コンストラクタ //

        public NamedItem(string name)
        {
            this.name = name;
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// Comparing against a different ILabeled type gives 0, so mixed lists sort those items as
        /// equal.
        /// </summary>
        public int CompareTo(ILabeled another)
        {
            NamedItem other
                = another as NamedItem;

            if (other == null)
                return 0;

            return this.name
                .CompareTo(other.name);
        }

        public bool EqualsName(string b)
        {
            return this.name == b;
        }

        #endregion
    }
}
#endregion
