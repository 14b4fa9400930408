/*
 * Shows the HTML that a CallbackResolver builds for one card in a read-only text box, and copies
 * it to the clipboard on request.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Views
{
    /// <summary>
    /// カードのHTMLコードを表示するユーザーコントロール
    /// </summary>
    partial class HtmlSourcePanel : System.Windows.Forms.UserControl 
    {

        /// <summary>
        /// パネル表示に必要なコンポーネント
        /// </summary>
        private IContainer components;

        /// <summary>
        /// HTMLコードを表示するテキストボックス
        /// </summary>
        private TextBox _HtmlCode;
        private Button _ToClipBord;
        private global::App.Lookup.CallbackResolver source;


        /// <summary>
        /// このウィンドウのアトリビュートになるHtmlデータ管理オブジェクト
        /// </summary>
        public global::App.Lookup.CallbackResolver Source
        {
            get { return source; }
            private set { source = value; }
        }
        /// <summary>
        /// はじめに
        /// </summary>
        public HtmlSourcePanel()
        {
            // コンテナメンバ初期化
            this.InitializeComponent();
            // Source is created once here; its setter is private, so callers can read it but not
            // replace it.
            Source = new global::App.Lookup.CallbackResolver();
        }
        /// <summary>
        /// カードのHTMLコードを表示する
        /// </summary>
        public void SetSource(global::Cards.Card card )
        {
            // A null card clears the text, which also makes the copy button do nothing.
            if (card == null)
            {
                this._HtmlCode.Text = string.Empty;
                return;

            }

            this._HtmlCode.Text = Source.ToHtml(card);
        }
        /// <summary>
        /// HTMLコードをクリップボードへコピーする
        /// </summary>
        private void _ToClipBord_Click(object sender, EventArgs e)
        {
            // クリップボードへ
             if (_HtmlCode.Text.Length == 0) return;
             // The empty-text guard above is needed because Clipboard.SetText throws on an empty
             // string.
             Clipboard.SetText(_HtmlCode.Text);
        }



        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, and is skipped while it is null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
