using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Views
{
    partial class HtmlCodePanel : UserControl, IEventHandler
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
        private global::CardCatalog.DelegateResolver formatter;

        /// <summary>
        /// 表示対象の本が変わったとき、HTMLコードを更新する。
        /// </summary>
        public void Handle(global::App.Favorites.Deck deck)
        {
            // A null deck clears the text instead of reaching the formatter.
            if (deck == null)
            {
                this._HtmlCode.Text = string.Empty;
                return;

            }
            _HtmlCode.Text = formatter.ToHtml(deck);
        }






        /// <summary>
        /// このウィンドウのアトリビュートになるHtmlデータ管理オブジェクト
        /// </summary>
        public global::CardCatalog.DelegateResolver Formatter
        {
            get { return formatter; }
            // The private setter means the formatter is created once and kept for the panel's
            // lifetime.
            private set { formatter = value; }
        }

        public HtmlCodePanel()
        {
            // コンテナメンバ初期化
            InitializeComponent();
            Formatter = new global::CardCatalog.DelegateResolver();
        }
        /// <summary>
        /// HTMLコードをクリップボードへコピーする
        /// </summary>
        private void _ToClipBord_Click(object sender, EventArgs e)
        {
            // This copies exactly what is shown. Clipboard.SetText throws on an empty string,
            // which is what a null deck leaves here, so an empty text copies nothing.
            if (_HtmlCode.Text.Length == 0) return;
            Clipboard.SetText(_HtmlCode.Text);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
