/*
 * Print preview dialog that replaces the stock print button with one that asks for a printer
 * before printing, and saves its zoom setting. The constructor sets Document and then calls
 * ReplacePrintButton, which wires OnPrintButtonClick into the ToolStrip or, failing that, the
 * ToolBar. The click handler opens a PrintDialog on the next timer tick and prints with a
 * StandardPrintController. TrackWindowState registers the form and its IBindable Restore/Apply
 * pair with a ControlStateBinder, which stores Zoom with 0 standing for auto zoom.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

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

            ToolStripButton oldPrintButton = null;

            // Only the first ToolStrip among the direct child controls is used.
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
                    // There is no break, so every ToolBar among the controls gets the handler.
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
                    // ToolStripItem.ToString returns the item's Text, so this matches a caption
                    // starting with 印刷 as well as the standard button name.
                    if (item.ToString().StartsWith("印刷")
                        || ((ToolStripButton)item).Name
                        == "printToolStripButton")
                    {
                        oldPrintButton = (ToolStripButton)item;
                        break;
                    }
                }
            }
            if (oldPrintButton == null)
                return;

            // The replacement is inserted at the start of the strip, not at the old button's
            // position.
            toolStrip.Items.Remove(oldPrintButton);

            {
                var newButton = new ToolStripButton();

                toolStrip.Items.Insert(0, newButton);

                // Only the style, image index and text are copied. The image therefore comes from
                // the strip's image list through ImageIndex.
                newButton.DisplayStyle = oldPrintButton.DisplayStyle;
                newButton.ImageIndex = oldPrintButton.ImageIndex;
                newButton.Text = oldPrintButton.Text;
                newButton.Click += this.OnPrintButtonClick;
            }
        }

        private void OnPrintButtonClick(object sender, EventArgs e)
        {
            // A new timer is created on each click. The dialog opens on its first Tick, about 10
            // ms later and outside the click handler.
            System.Windows.Forms.Timer delayTimer = new System.Windows.Forms.Timer();

            delayTimer.Interval = 10;
            delayTimer.Tick += delegate (object timerSender, EventArgs timerArgs)
            {
                // The timer is disabled first so the Tick body runs once.
                delayTimer.Enabled = false;

                PrintDialog dialog = new PrintDialog();
                // The dialog edits the document's own PrinterSettings, so the chosen printer and
                // options apply to the Print call below.
                dialog.PrinterSettings = this.Document.PrinterSettings;
                dialog.AllowPrintToFile = false;
                dialog.AllowSomePages = false;
                dialog.UseEXDialog = true;

                // Cancelling the dialog prints nothing.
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

        public void TrackWindowState(global::Configuration.SettingsBinder dataStorage, string headerName)
        {
            // Each preview's state is kept under its own key, "report_" plus headerName.
            this.stateBinder = new global::Configuration.ControlStateBinder(dataStorage, "report_" + headerName);

            this.stateBinder.TrackForm(this);
            this.stateBinder.TrackBindable(this);
        }

        /// <summary>
        /// 倍率を指定した場合のみ、その倍率を復元します。(0 = 自動)
        /// </summary>
        public void Restore(global::Configuration.SettingsBinder binder)
        {
            // A missing value reads as 0.0, and only a positive value is applied. Setting
            // PrintPreviewControl.Zoom also turns AutoZoom off.
            double zoom = (double)binder.LoadMember(typeof(double), "Zoom", 0.0);
            if (zoom > 0)
                this.PrintPreviewControl.Zoom = zoom;
        }

        public void Apply(global::Configuration.SettingsBinder binder)
        {
            // Auto zoom is saved as 0.0, so Restore leaves the control in auto mode next time.
            binder.SaveMember<double>("Zoom", this.PrintPreviewControl.AutoZoom ? 0.0 : this.PrintPreviewControl.Zoom, 0.0);
        }

        #endregion
    }
}

#endregion
