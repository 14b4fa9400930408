/*
 * Shows extra details for one card as formatted text in a read-only RichTextBox. The details are
 * the name, reading, English name, flavor text, printings, campaign distributions and restriction
 * revisions. ShowCard clears the box and appends each section in turn, and every write goes
 * through SetString(msg, indent, font, color). That method sets the selection's format and then
 * replaces the selection, so text lands at the caret in the given style. The font set is chosen
 * once in the constructor, the header link reports the card last shown, and the button copies the
 * plain text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Cards;
using App.Settings;
using CardBrowser;

namespace Views
{
    /// <summary>
    /// カード補足情報の表示を行うユーザーコントロール。
    /// </summary>
    class CardExtraStatus : UserControl
    {
        /// <summary>
        /// These are shared by all instances, and the constructor picks either this Gothic set or
        /// the Meiryo set below.
        /// </summary>
        public static Font GothicHeadingFont = new Font("ＭＳ ゴシック", 9f, FontStyle.Bold);
        public static Font GothicBodyFont = new Font("ＭＳ ゴシック", 11);
        public static Font GothicEmphasisFont = new Font("ＭＳ ゴシック", 10, (FontStyle.Bold));
        public static Font GothicNoteFont = new Font("ＭＳ ゴシック", 9f, (FontStyle.Italic));

        public static Font MeiryoHeadingFont = new Font("メイリオ", 9f, FontStyle.Bold);
        public static Font MeiryoBodyFont = new Font("メイリオ", 11);
        public static Font MeiryoEmphasisFont = new Font("メイリオ", 10, (FontStyle.Bold));
        public static Font MeiryoNoteFont = new Font("メイリオ", 9f, (FontStyle.Italic));

        /// <summary>主たるフォント</summary>
        private Font headingFont;
        /// <summary>文章に利用するフォント</summary>
        private Font bodyFont;
        /// <summary>強調に利用するフォント</summary>
        private Font emphasisFont;
        /// <summary>日付に利用するフォント</summary>
        private Font dateFont;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox Contents;
        private System.Windows.Forms.Button _ToClipBord;
        /// <summary>
        /// The designer sets this up as an Encoded-target link, so a click opens the extra-data
        /// report URL for the card in its Card property.
        /// </summary>
        private ExternalLinkLabel _CardLink6;
        private ToolTip _ToolTip;

        public CardExtraStatus()
        {
            InitializeComponent();

            // When a family is not installed, Font falls back to another family, so comparing the
            // name tells whether Meiryo is present.
            if (MeiryoHeadingFont.FontFamily.Name == "メイリオ")
            {
                headingFont  = MeiryoHeadingFont;
                bodyFont     = MeiryoBodyFont;
                emphasisFont = MeiryoEmphasisFont;
                dateFont     = MeiryoNoteFont;

                // UIFonts is set only on the Meiryo path, and the Gothic path keeps the box's
                // default language options.
                Contents.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            }
            else
            {
                headingFont  = GothicHeadingFont;
                bodyFont     = GothicBodyFont;
                emphasisFont = GothicEmphasisFont;
                dateFont     = GothicNoteFont;
            }
        }

        /// <summary>
        /// 指定したカードの補足情報を表示する。
        /// </summary>
        /// <param name="card">表示するカード</param>
        public void ShowCard(Card card)
        {
            // Clearing the text leaves the caret at the start, so the appends that follow build
            // the text in order.
            Contents.Text = string.Empty;
            // A null card leaves the box empty and returns before the link is updated, so the link
            // keeps the previously shown card.
            if (card == null) return;

            // タイトル
            SetTitle("カード名：");
            // The title is always written, and the other sections appear only when their data is
            // present.
            SetString(card.Title);

            // よみがな
            if (card.AlternateTitle != null)
            {
                SetTitle("読み仮名：");
                SetString(card.AlternateTitle);
            }

            // 英語表記
            if (card.EnglishName != "-")
            {
                // An English name of "-" counts as none, and this heading is then skipped.
                SetTitle("英語表記：");
                SetString(card.EnglishName);
            }

            // フレーバ
            if (card.FlavorText != null)
            {
                SetTitle("フレーバー：");
                // Flavor text is split on CRLF only, so LF-only text stays on one line.
                string[] lines = card.FlavorText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i < lines.Length; i++)
                {
                    // A line starting with "(" becomes a gray note when it opens the text or
                    // follows a blank line. For "Text", "", "(Note)", the third line is a note,
                    // and the empty line itself is dropped.
                    if ((i == 0 || lines[i - 1].Length == 0) && lines[i].StartsWith("("))
                    {
                        SetMemo(lines[i]);
                        continue;
                    }
                    if (lines[i].Length > 0) SetString(lines[i]);
                }
            }
#region 収録状態

            // 収録リスト
            if (card.Copies.Exists(x => ! x.Product.IsDistribution))
            {
                // Only non-distribution printings are listed here, and distributions get their own
                // section below.
                SetTitle("収録：");
                // Walking SetOrder lists sets by ascending set number, and within a set the
                // printings follow the card's Copies order, newest first.
                foreach (var packIndex in CardRepository.Printings.SetOrder)
                {
                    bool first = true;
                    string str;
                    foreach (var copy in card.Copies.FindAll(x => x.Product.IsDistribution == false && x.Product.SetNumber == packIndex))
                    {
                        // The first series segment is written once as a gray heading before the
                        // first printing of each set.
                        if (first)
                        {
                            str = string.Format("{0}\r\n", copy.Product.SeriesPathParts[0]);
                            SetString(str, 7, headingFont, Color.DarkGray);
                            first = false;
                        }

                        str = string.Format("{0}", copy.Rarity.Name);
                        SetString(str, 15, emphasisFont, Color.Blue);
                        str = string.Format("{0} {1}", copy.Product.ProductName, copy.Product.Variant.Length==0 ? string.Empty : "(" + copy.Product.Variant + ")");
                        SetString(str, 15, bodyFont, Color.Black);
                        // When Quantity is null, ToString gives an empty string, so the text
                        // reads as just "枚".
                        str = string.Format("  [{0}]", copy.Product.IsRandom ? "ランダム" : copy.Card.Quantity.ToString() + "枚");
                        SetString(str, 15, emphasisFont, Color.Red);
                        if (copy.Product.ReleaseDate!=null)
                        {
                            str = string.Format ("  ({0})", copy.Product.ReleaseDate.Value.ToString ("yyyy/MM/dd"));
                            SetString(str, 15, dateFont, Color.Green);
                        }
                        SetString("\r\n", 15, bodyFont, Color.Red);
                    }
                }
            }

            // キャンペーン配布情報
            if (card.Copies.Exists(x => x.Product.IsDistribution))
            {
                SetTitle("キャンペーン配布情報：");
                foreach (var copy in card.Copies.FindAll(x => x.Product.IsDistribution))
                {
                    SetString("ブロックアイコン : ", 15, bodyFont, Color.Black);
                    // A rarity with Index 0 is shown as "なし" instead of the entry's name.
                    string rarity = string.Format("{0}", copy.Rarity.Index == 0 ? "なし" : copy.Rarity.Name);
                    SetString(rarity, 15, emphasisFont, Color.Blue);

                    SetString("\r\n", 15, bodyFont, Color.Red);
                }
            }
#endregion
            // 制限改訂情報
            if (card.Restriction != null)
            {
                SetTitle("制限：");
                SetString(card.Restriction);
                // The restriction itself is written first, then each child is written in order as
                // one revision line.
                foreach (GenealogyNode revision in card.Restriction.Children)
                {
                    SetString(revision);
                }
            }

            // 処理カードを設定
            _CardLink6.Card = card;
        }

        /// <summary>
        /// 見出し行のテキストを入力する。
        /// </summary>
        /// <param name="value">設定するテキスト</param>
        private void SetTitle(string value)
        {
            // Headings have no indent, while body lines use an indent of 15.
            SetString(value + "\r\n", 0, headingFont, Color.Blue);
        }

        /// <summary>
        /// 注釈行のテキストを入力する。
        /// </summary>
        /// <param name="value">設定するテキスト</param>
        private void SetMemo(string value)
        {
            // Notes use the heading font in light gray, indented like body text.
            SetString(value + "\r\n", 15, headingFont, Color.LightGray);
        }

        /// <summary>
        /// 文章行のテキストを入力する。
        /// </summary>
        /// <param name="value">設定するテキスト</param>
        private void SetString(string value)
        {
            // Each plain line ends with its own CRLF, so the next write starts on a new line.
            SetString(value + "\r\n", 15, bodyFont, Color.Black);
        }

        /// <summary>
        /// 制限改訂情報を表示する。
        /// </summary>
        /// <param name="target">制限改訂情報</param>
        private void SetString(GenealogyNode target)
        {
            string status = string.Empty;
            // Numbers 0 to 3 map to a status. Any other number leaves status empty, yet the line
            // still prints with only spaces after the revision.
            switch (target.Number)
            {
                case 0:
                    status = "禁止カード";
                    break;

                case 1:
                    status = "制限カード<1>";
                    break;

                case 2:
                    status = "制限カード<2>";
                    break;

                case 3:
                    status = "制限解除";
                    break;
            }

            // 第N回改定
            string text = string.Format("第{0}回改訂", target.Depth);
            // Depth is printed as the revision number, so depth 4 gives "第4回改訂".
            SetString(text, 15, emphasisFont, Color.Black);
            // 解除
            text = string.Format("  {0}", status);
            SetString(text, 15, bodyFont, Color.Red);
            // 年月日
            text = string.Format("  ({0})", target.Date.ToString("yyyy/MM/dd"));
            SetString(text, 15, dateFont, Color.Green);
            SetString("\r\n", 15, bodyFont, Color.Red);
        }


        private void SetString(string msg, int indent, Font font, Color color)
        {
            // Empty text is skipped without changing the selection format.
            if (msg.Length == 0) return;

            // The format must be set before SelectedText, because inserting moves the caret past
            // the new text and the next call appends after it.
            Contents.SelectionIndent = indent;
            Contents.SelectionFont = font;
            Contents.SelectionColor = color;
            Contents.SelectedText = msg;
        }

        private void _ToClipBord_Click(object sender, EventArgs e)
        {
            // Only the plain text is copied; fonts and colors are left behind. An empty box copies
            // nothing, since Clipboard.SetText throws on an empty string.
            if (Contents.Text.Length == 0) return;
            Clipboard.SetText(Contents.Text);
        }

		#region コンポーネント デザイナで生成されたコード

		/// <summary>
		/// Only the designer's components container, which holds the tooltip, is disposed here, and
		/// the child controls are left to base.Dispose.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成コード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._CardLink6 = new CardBrowser.ExternalLinkLabel();
            this._ToClipBord = new System.Windows.Forms.Button();
            this.Contents = new System.Windows.Forms.RichTextBox();
            this._ToolTip = new System.Windows.Forms.ToolTip(this.components);
            System.Windows.Forms.Panel panel2 = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            panel2.Controls.Add(this._CardLink6);
            panel2.Controls.Add(this._ToClipBord);
            panel2.Controls.Add(label6);
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel4";
            panel2.Size = new System.Drawing.Size(511, 21);
            panel2.TabIndex = 11;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            label6.Location = new System.Drawing.Point(3, 3);
            label6.Name = "label5";
            label6.Size = new System.Drawing.Size(104, 15);
            label6.TabIndex = 6;
            label6.Text = "カード付加情報";
            // 
            // _CardLink6
            // 
            this._CardLink6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._CardLink6.AutoSize = true;
            this._CardLink6.Card = null;
            this._CardLink6.CardLinkTarget = CardBrowser.ExternalLinkLabel.LinkTarget.Encoded;
            this._CardLink6.Location = new System.Drawing.Point(379, 6);
            this._CardLink6.Name = "_CardLink6";
            this._CardLink6.Size = new System.Drawing.Size(29, 12);
            this._CardLink6.TabIndex = 9;
            this._CardLink6.TabStop = true;
            this._CardLink6.Text = "報告";
            this._ToolTip.SetToolTip(this._CardLink6, "このカードの付属情報の間違いを開発者に連絡します。");
            // 
            // _ToClipBord
            // 
            this._ToClipBord.Dock = System.Windows.Forms.DockStyle.Right;
            this._ToClipBord.Location = new System.Drawing.Point(414, 0);
            this._ToClipBord.Name = "_ToClipbord";
            this._ToClipBord.Size = new System.Drawing.Size(97, 21);
            this._ToClipBord.TabIndex = 8;
            this._ToClipBord.Text = "クリップボードへ";
            this._ToolTip.SetToolTip(this._ToClipBord, "このテキストをクリップボードへコピーします。");
            this._ToClipBord.UseVisualStyleBackColor = true;
            this._ToClipBord.Click += new System.EventHandler(this._ToClipBord_Click);
            // 
            // Contents
            // 
            this.Contents.BackColor = System.Drawing.SystemColors.Window;
            this.Contents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Contents.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Contents.Location = new System.Drawing.Point(0, 21);
            this.Contents.Name = "_TextCode";
            this.Contents.ReadOnly = true;
            this.Contents.Size = new System.Drawing.Size(511, 224);
            this.Contents.TabIndex = 10;
            this.Contents.Text = "";
            this.Contents.WordWrap = false;
            // 
            // CardExtraStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Contents);
            this.Controls.Add(panel2);
            this.Name = "CardExtraStatus";
            this.Size = new System.Drawing.Size(511, 245);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #endregion


    }
}
