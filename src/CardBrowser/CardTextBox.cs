/*
 * Renders one Card as styled rich text: the title, a cost and attribute summary, per-level cost
 * lines, the summon condition, effect steps with decorated labels, symbol images and the reprint
 * source. Most text goes through Parse, which splits it into TextRun pieces by regex rules, and
 * AppendRuns then writes each piece by setting the selection style and inserting at the caret.
 * Images are pasted in through the clipboard. SetCard either reloads RTF cached in CardTextStore
 * or arms refreshTimer, whose tick calls Render, and Render fills that cache. The font set is
 * chosen from AppSettings KanaEnabled on construction and again in RefreshDisplay; when it is on,
 * Parse adds furigana readings that are inserted after the kanji.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;

using AbilityText;
using App.Furigana;
using App.Settings;
using Cards;

namespace CardBrowser
{
	/// <summary>
	/// 採取データ表示用 RichTextBox
	/// </summary>
	partial class CardTextBox : RichTextBox
	{
		/// <summary>
		/// MS P Gothic / MS Gothic fonts. The static constructor copies them into the Meiryo fields
		/// when Meiryo is not installed.
		/// </summary>
		public static Font LegacyBoldSmallFont;
		public static Font LegacyBoldMediumFont;
		/// <summary>ゴシック系UIフォント.  通常の文章部分</summary>
		public static Font LegacySmallFont;
		public static Font LegacyTinyFont;
		public static Font LegacyBoldLargeFont;
		public static Font LegacyGothicSmallFont;
		public static Font LegacySymbolFont;
		public static Font LegacyDefaultSmallFont;
		public static Font LegacyFooterFont;

		/// <summary>
		/// Meiryo fonts that back standardFonts and give the family and style for kanaFonts. Each
		/// is replaced by its legacy counterpart when Meiryo is missing.
		/// </summary>
		public static Font MeiryoBoldSmallFont;
		public static Font MeiryoBoldMediumFont;
		/// <summary>Meiryoフォント.  通常の文章部分</summary>
		public static Font MeiryoSmallFont;
		public static Font MeiryoTinyFont;
		public static Font MeiryoBoldLargeFont;
		public static Font MeiryoValueFont;
		public static Font GothicSymbolFont;
		public static Font MeiryoNoteFont;
		public static Font MeiryoFooterFont;
		
		/// <summary>Meiryoフォントのリソース</summary>
		static FontSet standardFonts;
		
		/// <summary>
		/// Container that owns the image lists and the timer created in InitializeComponent.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Larger font set chosen instead of standardFonts while KanaEnabled is on.
		/// </summary>
		static FontSet kanaFonts;

		/// <summary>
		/// Image lists loaded from resources. Symbol indices from AppendSymbol and from the bracket
		/// rules index straight into them, so their image order is part of the mapping.
		/// </summary>
		ImageList symbolImagesLarge;
		ImageList reducedSymbolImages;
		ImageList symbolImagesSmall;
		ImageList coreImages;

		/// <summary>
		/// Applied to every instance's LanguageOption. It is set to UIFonts only when Meiryo was
		/// found; otherwise it keeps the enum's zero default.
		/// </summary>
		static RichTextBoxLanguageOptions languageOption;

		/// <summary>
		/// Font set read by every append during Render. It changes only in the constructor and in
		/// RefreshDisplay, so a KanaEnabled change shows only after RefreshDisplay.
		/// </summary>
		FontSet fontSet;

		/// <summary>表示中のデータ</summary>
		Card card;

		/// <summary>
		/// Per-card cache of rendered RTF, read by SetCard and written at the end of Render.
		/// </summary>
		CardTextStore textStore;

		/// <summary>
		/// Defers rendering after a cache miss in SetCard. Its tick handler is wired in
		/// InitializeComponent.
		/// </summary>
		Timer refreshTimer;
		
		/// <summary>フォント群リソース</summary>
		class FontSet
		{
			/// <summary>
			/// Each field is set once by the static constructor and shared by every instance, so no
			/// per-control font objects are created.
			/// </summary>
			public Font NameFont;
			public Font TitleFont;
			/// <summary>通常の文章部分</summary>
			public Font BodyFont;
			public Font SmallBodyFont;
			public Font HeaderFont;
			public Font ValueFont;
			public Font SymbolFont;
			public Font NoteFont;
			public Font FooterFont;
		}

		/// <summary>
		/// Builds the two shared font sets once per process. The Meiryo fields fall back to the
		/// legacy fonts before either set is assembled, so both sets use whichever family is
		/// available.
		/// </summary>
		static CardTextBox()
		{
			CardTextBox.LegacyBoldSmallFont		= new Font("ＭＳ Ｐゴシック", 9.0f, FontStyle.Bold);
			CardTextBox.LegacyBoldMediumFont	= new Font("ＭＳ Ｐゴシック", 12.0f, FontStyle.Bold);
			CardTextBox.LegacySmallFont			= new Font("ＭＳ Ｐゴシック", 9.0f);
			CardTextBox.LegacyTinyFont			= new Font("ＭＳ Ｐゴシック", 6.0f);
			CardTextBox.LegacyBoldLargeFont		= new Font("ＭＳ Ｐゴシック", 14.0f, FontStyle.Bold);
			CardTextBox.LegacyGothicSmallFont	= new Font("ＭＳ ゴシック", 9.0f);
			CardTextBox.LegacySymbolFont	= new Font("ＭＳ ゴシック", 9.0f);
			CardTextBox.LegacyDefaultSmallFont	= new Font("ＭＳ Ｐゴシック", 9.0f);
			CardTextBox.LegacyFooterFont	= new Font("ＭＳ Ｐゴシック", 9.0f);


			CardTextBox.MeiryoBoldSmallFont		= new Font("メイリオ", 9.0f, FontStyle.Bold);
			CardTextBox.MeiryoBoldMediumFont	= new Font("メイリオ", 12.0f, FontStyle.Bold);
			CardTextBox.MeiryoSmallFont			= new Font("メイリオ", 9.0f);
			CardTextBox.MeiryoTinyFont			= new Font("メイリオ", 6.0f);
			CardTextBox.MeiryoBoldLargeFont		= new Font("メイリオ", 14.0f, FontStyle.Bold);
			CardTextBox.MeiryoValueFont		= new Font("メイリオ", 9.0f);
			CardTextBox.GothicSymbolFont	= new Font("ＭＳ ゴシック", 9.0f);
			CardTextBox.MeiryoNoteFont		= new Font("メイリオ", 9.0f);
			CardTextBox.MeiryoFooterFont		= new Font("メイリオ", 9.0f);

			// When a requested family is not installed, GDI+ substitutes another one, so a family
			// name other than Meiryo shows that Meiryo is unavailable.
			if (CardTextBox.MeiryoBoldSmallFont.FontFamily.Name != "メイリオ")
			{
				CardTextBox.MeiryoBoldSmallFont		= CardTextBox.LegacyBoldSmallFont;
				CardTextBox.MeiryoBoldMediumFont	= CardTextBox.LegacyBoldMediumFont;
				CardTextBox.MeiryoSmallFont			= CardTextBox.LegacySmallFont;
				CardTextBox.MeiryoTinyFont			= CardTextBox.LegacyTinyFont;
				CardTextBox.MeiryoBoldLargeFont		= CardTextBox.LegacyBoldLargeFont;
				CardTextBox.MeiryoValueFont		= CardTextBox.LegacyGothicSmallFont;
				CardTextBox.GothicSymbolFont	= CardTextBox.LegacySymbolFont;
				CardTextBox.MeiryoNoteFont		= CardTextBox.LegacyDefaultSmallFont;
				CardTextBox.MeiryoFooterFont		= CardTextBox.LegacyFooterFont;
			}
			else
			{
				CardTextBox.languageOption = RichTextBoxLanguageOptions.UIFonts;
			}

			// Standard set used when KanaEnabled is off. It points at the shared static fonts
			// rather than creating new ones.
			CardTextBox.standardFonts = new FontSet()
			{
				NameFont = CardTextBox.MeiryoBoldSmallFont,
				TitleFont = CardTextBox.MeiryoBoldMediumFont,
				BodyFont = CardTextBox.MeiryoSmallFont,
				SmallBodyFont = CardTextBox.MeiryoTinyFont,
				HeaderFont = CardTextBox.MeiryoBoldLargeFont,
				ValueFont = CardTextBox.MeiryoValueFont,
				SymbolFont = CardTextBox.GothicSymbolFont,
				NoteFont = CardTextBox.MeiryoNoteFont,
				FooterFont = CardTextBox.MeiryoFooterFont
			};

			// The kana set is used while KanaEnabled is on. It has larger sizes because ruby
			// readings are inserted inline. FooterFont stays the shared 9pt font.
			CardTextBox.kanaFonts = new FontSet()
			{
				NameFont = new Font(CardTextBox.MeiryoBoldSmallFont.FontFamily, 11.25f, FontStyle.Bold),
				TitleFont = new Font(CardTextBox.MeiryoBoldSmallFont.FontFamily, 14.0f, FontStyle.Bold),
				BodyFont = new Font(CardTextBox.MeiryoSmallFont.FontFamily, 11.25f),
				SmallBodyFont = new Font(CardTextBox.MeiryoSmallFont.FontFamily, 8.0f),
				HeaderFont = new Font(CardTextBox.MeiryoBoldLargeFont.FontFamily, 16.0f, FontStyle.Bold),
				ValueFont = new Font(CardTextBox.MeiryoValueFont.FontFamily, 11.25f),
				SymbolFont = new Font(CardTextBox.GothicSymbolFont.FontFamily, 11.25f),
				NoteFont = new Font(CardTextBox.MeiryoNoteFont.FontFamily, 11.25f),
				FooterFont = CardTextBox.MeiryoFooterFont
			};
		}

		/// <summary>
		/// InitializeComponent has to run first, because it creates the timer and image lists that
		/// SetCard and Render use.
		/// </summary>
		public CardTextBox()
		{
			this.InitializeComponent();
			this.textStore = new CardTextStore();
			
			this.LanguageOption = CardTextBox.languageOption;
			
			if (AppSettings.Instance.KanaEnabled)
			{
				this.fontSet = CardTextBox.kanaFonts;
			}
			else
			{
				this.fontSet = CardTextBox.standardFonts;
			}
		}

		/// <summary>
		/// Picks up a changed KanaEnabled setting and renders at once, bypassing the cache and the
		/// timer. Any exception from Render is swallowed, so a failed render leaves whatever text
		/// was written before the failure.
		/// </summary>
		public void RefreshDisplay()
		{
			if (AppSettings.Instance.KanaEnabled)
			{
				this.fontSet = CardTextBox.kanaFonts;
			}
			else
			{
				this.fontSet = CardTextBox.standardFonts;
			}
			try
			{
				this.Render();
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// On a cache hit the stored RTF is shown immediately. On a miss the render is deferred to
		/// the timer tick, so SetCard returns quickly.
		/// </summary>
		public void SetCard(Card card)
		{
			this.card = card;
			var cachedText = this.textStore.Load(this.card);
			if (cachedText != null)
			{
				this.Rtf = cachedText;
			}
			else
			{
				// Turning the timer off and on restarts its countdown. Several SetCard calls in
				// quick succession therefore produce one render, for the card set last.
				this.refreshTimer.Enabled = false;
				this.refreshTimer.Enabled = true;
			}
		}

		void OnRefreshTimerTick(object sender, EventArgs e)
		{
			// Stops the timer first, so each arming gives exactly one render.
			this.refreshTimer.Enabled = false;
			try
			{
				this.Render();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds the whole display from this.card in a fixed order. Every piece is inserted at the
		/// caret, which stays at the end of the text, so the order of the calls here is the order
		/// on screen.
		/// </summary>
		void Render()
		{
			this.Clear();
			// A null card leaves the box empty and writes no cache entry.
			if (this.card == null)
				return;

			// AppendSymbolImage overwrites and then clears the clipboard for each image. The
			// user's clipboard text is saved here and put back after all images are drawn.
			var clipboardText = Clipboard.GetText();

			var effect = this.card.Effect;

			var braves = this.card.Braves;

			if (this.card.AlternateTitle != null)
			{
				// The alternate title, when there is one, goes above the main title in the small
				// footer font in blue.
				this.AppendStyled(string.Format("({0})\r\n", this.card.AlternateTitle), this.fontSet.FooterFont, Color.Blue, Color.White);
			}
			this.AppendStyled(string.Format("{0}\r\n", this.card.Title), this.fontSet.HeaderFont, Color.Black, Color.White);

			var attributes = new List<string>();
			// The attribute list always starts with the colours. Tribes are added only when
			// present, and the rarity name always comes last.
			attributes.Add(Card.ElementsToText(this.card.Colors));
			if (this.card.Tribes.Length > 0)
			{
				attributes.Add(string.Join("・", Array.ConvertAll<Tribe, string>(this.card.Tribes, GetTribeKeyword)));
			}
			attributes.Add(this.card.Rarity.Name);
			// Example layout: "cost(colour cost) / colours / tribes / rarity  [full name]", where
			// the tribes part appears only for a card with tribes. It goes through Parse, so
			// digits in it become bold and bracketed element names become icons.
			var summary = string.Format("{0}({1}) / {2}  [{3}]\r\n", this.card.Cost, this.card.ColorCost.GetPlainText(), string.Join(" / ", attributes.ToArray()), this.card.FullName);
			this.AppendRuns(this.Parse(summary, this.fontSet.ValueFont));

			foreach (var entry in this.card.Costs)
			{
				// The amount is wrapped in angle brackets and left-padded to four characters, then
				// the level follows. For example, amount 3 at slot 1 gives " <3> Lv1". For spirit,
				// brave and ultimate cards the modifier is appended padded to six characters, e.g.
				// " <3> Lv1/  5000", so that the lines align in the fixed-width symbol font.
				var costLine = string.Format("{1} Lv{0}", entry.Slot, ("<" + entry.Amount + ">").PadLeft(4));
				if ((this.card.CardType == Card.CardKind.Spirit) || (this.card.CardType == Card.CardKind.Brave) || (this.card.CardType == Card.CardKind.Ultimate))
				{
					costLine += string.Format("/{0}", entry.Modifier.ToString().PadLeft(6));
				}
				this.AppendStyled(costLine + "\r\n", this.fontSet.SymbolFont, Color.Black, Color.White);
			}

			// Only the first brave's Index is shown. It is padded the same way as the cost lines
			// so it lines up beneath them.
			if (braves.Length > 0)
			{
				var braveLine = " <0>合体";
				braveLine += string.Format("/{0}", ("+" + braves[0].Index).PadLeft(6));
				this.AppendStyled(braveLine + "\r\n", this.fontSet.SymbolFont, Color.Black, Color.White);
			}
                
            if (card.SummonCondition != null)
            {
                this.AppendStyled("\r\n", this.fontSet.BodyFont, Color.Black, Color.White);
                string cond = card.SummonCondition.KeyLabels;
                this.AppendStyled(string.Format(" 《召喚条件：{0}》 ", cond), this.fontSet.NameFont, Color.Gold, Color.Black);
            }
            this.AppendStyled("\r\n", this.fontSet.BodyFont, Color.Black, Color.White);

			// Steps not flagged as brave are printed first. Each brave then gets a red header
			// followed by only the brave steps that match its Note characters.
			if (effect != null)
			{
				this.AppendEffect(effect, false, null);
			}
			foreach (var brave in braves)
			{
				var condition = brave.Path;
				this.AppendStyled(" ", this.fontSet.NameFont, Color.Black, Color.White);
				this.AppendStyled(string.Format(" {0}合体条件 ： {1} ", brave.Note, condition), this.fontSet.NameFont, Color.White, Color.Red);
				if (effect != null)
				{
					this.AppendStyled("\r\n", this.fontSet.BodyFont, Color.Black, Color.White);
					this.AppendEffect(effect, true, brave.Note);
				}
			}
			this.AppendText("\r\n");

			this.AppendRuns(this.Parse(" シンボル ： ", this.fontSet.ValueFont));
			// Each secondary colour is drawn as an image after the label; an element outside the
			// image range is written as text instead.
			Array.ForEach(this.card.SecondaryColors, this.AppendSymbol);
			this.AppendRuns(this.Parse("\r\n", this.fontSet.ValueFont));

			if (this.card.BaseCard != null)
			{
				this.AppendStyled("\r\n", this.fontSet.ValueFont, Color.Black, Color.White);
				this.AppendRuns(this.Parse(string.Format(" 再録元　 ： {0} ", this.card.BaseCard.FullName), this.fontSet.ValueFont));
			}

			// Puts back only non-empty text saved at the start. Anything else the clipboard held
			// before is gone, because AppendSymbolImage cleared it.
			if (clipboardText != null)
				if (clipboardText.Length > 0)
					Clipboard.SetText(clipboardText);

			// The RTF is cached only after a complete render. An exception partway through leaves
			// no cache entry, so the next SetCard for that card renders again. It is cached only
			// if it reads back to the same text: Mono's RichTextBox writes Japanese as escapes it
			// cannot read, so there every showing renders.
			var rtf = this.Rtf;
			// A temporary control parses the RTF back, so the cache stores only RTF that
			// reproduces the same plain text. The using block disposes that control.
			using (var readBack = new RichTextBox())
			{
				readBack.Rtf = rtf;
				if (readBack.Text == this.Text)
					this.textStore.Save(this.card, rtf);
			}
		}
		
		/// <summary>
		/// Walks the parallel arrays StepLabels, Texts and BraveFlags by index. Steps whose label
		/// and text are both empty are skipped, and so are steps whose brave flag differs from
		/// braveOnly. Each printed step shows its decorated label, if it has one, and then its body
		/// text in the body font.
		/// </summary>
		void AppendEffect(CardText effect, bool braveOnly, string braveCodes)
		{
			bool inBrave = false;
			for (var index = 0; index < effect.StepLabels.Length; index++)
			{
				if ((effect.StepLabels[index].Length > 0) || (effect.Texts[index].Length > 0))
				{
					if (effect.BraveFlags[index] == braveOnly)
					{
						if (braveOnly)
						{
							var stepLabel = effect.StepLabels[index];
							// For a brave, steps are printed from the first label that matches
							// every code up to the next brave label that does not match. That
							// non-matching step is dropped, and printing resumes only at a later
							// matching label.
							var isBraveLabel = stepLabel.Contains("合体中】") || stepLabel.Contains("合体時】");
							var matches = true;
							// Each character of braveCodes must appear as "<char>合体中" in a label
							// that starts with 【. For example, codes "AB" need both "A合体中" and
							// "B合体中". With an empty string every label counts as matching.
							foreach (var code in braveCodes)
							{
								matches &= (stepLabel.StartsWith("【") && (stepLabel.Contains(string.Format("{0}合体中", code))));
							}
							if (inBrave)
							{
								if (isBraveLabel && !matches)
								{
									inBrave = false;
									continue;
								}
							}
							else
							{
								if (!matches)
									continue;
								inBrave = true;
							}
						}
						if (effect.StepLabels[index].Length > 0)
						{
							// The lambdas below capture stepCount itself, not its current value.
							// Reassigning it in the trigger branch therefore changes yellowRamp's
							// divisor too.
							var stepCount = 6;
							// With six steps, redRampUp goes from black at step 0 to pure red at
							// step 6; redRampDown runs the other way.
							Converter<int, Color> redRampUp = step => Color.FromArgb(step * 255 / stepCount, 0, 0);
							Converter<int, Color> redRampDown = step => Color.FromArgb(255 - step * 255 / stepCount, 0, 0);
							// Math.Max keeps the divisor at least 1 when stepCount has been set to
							// 0. For example, with stepCount 8, step 4 gives (110,110,0), and step
							// 8 gives black.
							Converter<int, Color> yellowRamp = step => Color.FromArgb(220 - step * 220 / Math.Max(1, stepCount), 220 - step * 220 / Math.Max(1, stepCount), 0);

							var label = effect.StepLabels[index];

							var width = 1;
							var drawn = false;

							if ((CardText.IsBurst(effect.StepLabels[index])) || (CardText.IsBurstSummon(effect.StepLabels[index])))
							{
								// The gradient is drawn only with kana off and a label longer than
								// 12 characters. That leaves six characters for each edge and at
								// least one for the middle.
								if ((!AppSettings.Instance.KanaEnabled)
									&& (stepCount * 2 < label.Length))
								{
									Converter<int, Color> ramp;
									if (CardText.IsBurst(effect.StepLabels[index]))
									{
										ramp = redRampUp;
									}
									else
									{
										ramp = redRampDown;
									}

									// The brackets are replaced by spaces, not removed, so the
									// label length and the slice positions stay the same.
									label = label.Replace("【", " ").Replace("】", " ");
									this.AppendStyled(" ", this.fontSet.NameFont, Color.Black, Color.White);
									for (var step = 0; step < stepCount; step++)
									{
										this.AppendStyled(label.Substring(step * width, width), this.fontSet.NameFont, Color.White, ramp(step));
									}
									// The middle takes every character that is not in an edge and
									// uses ramp(6). For example, a 14-character label gives 6 + 2
									// + 6: a burst has black edges and a red centre, and a burst
									// summon has red edges and a black centre.
									this.AppendStyled(label.Substring(stepCount * width, label.Length - (stepCount * width * 2)), this.fontSet.NameFont, Color.White, ramp(6));
									for (var step = stepCount - 1; 0 <= step; step--)
									{
										// Counting step from 5 down to 0 takes the characters from
										// Length-6 to the last one, so the right edge mirrors the
										// colours of the left edge.
										this.AppendStyled(label.Substring(label.Length - ((step + 1) * width), width), this.fontSet.NameFont, Color.White, ramp(step));
									}
									this.AppendText("\r\n");
									drawn = true;
								}
							}
							if (!drawn)
							{
								if ((CardText.IsUTrigger(effect.StepLabels[index]))
									&& (!AppSettings.Instance.KanaEnabled)
									&& (stepCount * 2 < label.Length))
								{
									// body stays empty when the trigger tag is not one of the
									// forms below or the hand pattern fails. Then stepCount
									// becomes 0, no label text is printed, and only the line break
									// is added.
									var body = string.Empty;
									if ((label.Contains("【合体中】【Uトリガー】")) || (label.Contains("【合体時】【Uトリガー】")))
									{
										this.AppendRuns(this.Parse("【合体中】", this.fontSet.NameFont));
										body = " " + label.Replace("【合体中】【Uトリガー】", string.Empty).Replace("【合体時】【Uトリガー】", string.Empty);
										this.AppendStyled(" U", this.fontSet.TitleFont, Color.Gold, Color.Black);
										this.AppendStyled("トリガー ", this.fontSet.NameFont, Color.Gold, Color.Black);
									}
									else if (label.Contains("【Uトリガー】"))
									{
										body = " " + label.Replace("【Uトリガー】", string.Empty);
										this.AppendStyled(" U", this.fontSet.TitleFont, Color.Gold, Color.Black);
										this.AppendStyled("トリガー ", this.fontSet.NameFont, Color.Gold, Color.Black);
									}
									else if (label.Contains("【WUトリガー】"))
									{
										body = " " + label.Replace("【WUトリガー】", string.Empty);
										this.AppendStyled(" W", this.fontSet.TitleFont, Color.Gold, Color.Black);
										this.AppendStyled("トリガー ", this.fontSet.NameFont, Color.Gold, Color.Black);
									}
									else if (label.Contains("【TUトリガー】"))
									{
										body = " " + label.Replace("【TUトリガー】", string.Empty);
										this.AppendStyled(" T", this.fontSet.TitleFont, Color.Gold, Color.Black);
										this.AppendStyled("トリガー ", this.fontSet.NameFont, Color.Gold, Color.Black);
									}
									else if (label.Contains("【Uハンド："))
									{
										// Matches a colour list made of single colour characters,
										// slashes or 全色. The captured group is printed after the
										// gold "U" badge.
										var handPattern = new Regex("【Uハンド：(?<color>([赤紫緑白黄青極神/]|全色)+)】");

										var handMatch = handPattern.Match(label);
										if (handMatch.Success)
										{
											body = " " + label.Replace(handMatch.Value, string.Empty);
											this.AppendStyled(" U", this.fontSet.TitleFont, Color.Gold, Color.Black);
											this.AppendStyled(string.Format("ハンド：{0} ", handMatch.Groups["color"].Value), this.fontSet.NameFont, Color.Gold, Color.Black);
										}
									}
									else if (label.Contains("【U抜刀】"))
									{
										body = " " + label.Replace("【U抜刀】", string.Empty);
										this.AppendStyled(" U", this.fontSet.TitleFont, Color.Gold, Color.Black);
										this.AppendStyled("抜刀 ", this.fontSet.NameFont, Color.Gold, Color.Black);
									}

									width = 1;
									// At most 12 characters fade from yellow to black. For
									// example, a 20-character body gets 12 graded characters and 8
									// more at ramp(stepCount), which is black.
									stepCount = Math.Max(0, Math.Min(12, body.Length));
									var ramp = yellowRamp;
									for (var step = 0; step < stepCount; step++)
									{
										this.AppendStyled(body.Substring(step * width, width), this.fontSet.NameFont, Color.White, ramp(step));
									}
									this.AppendStyled(body.Substring(stepCount * width, body.Length - (stepCount * width)), this.fontSet.NameFont, Color.White, ramp(stepCount));
									this.AppendText("\r\n");
								}
								else if (CardText.IsFever(label) == true)
								{
									// Both 《煌臨： (four characters, skipped by the +4) and a later 》
									// are expected. If either is missing, Substring throws and the
									// render ends in the caller's catch.
									var position = label.IndexOf("《煌臨：");
									var prefix = label.Substring(0, position);
									label = label.Substring(position + 4, label.Length - position - 4);
									this.AppendRuns(this.Parse(prefix, this.fontSet.NameFont));
									this.AppendStyled(" 煌臨 ", this.fontSet.TitleFont, Color.White, Color.Red);
									position = label.IndexOf("》");
									prefix = label.Substring(0, position);
									label = label.Substring(position + 1, label.Length - position - 1);
									// Text between the markers is shown yellow on black, and
									// whatever follows 》 is shown white on black.
									this.AppendStyled(" " + prefix, this.fontSet.NameFont, Color.Yellow, Color.Black);
									this.AppendStyled(label, this.fontSet.NameFont, Color.White, Color.Black);
									this.AppendText("\r\n");
								}
								else if (CardText.IsAccel(label) == true)
								{
									int accelCost;
									Card.CardCost accelColors;

									// Fills accelCost and accelColors from the label, passing the
									// card's first colour as the last argument.
									AccelCostEffect.ParseAccelCost(label, out accelCost, out accelColors, this.card.Colors[0]);

									int position = label.IndexOf("【アクセル】");
									var prefix = label.Substring(0, position);
									// Skips the six-character 【アクセル】 marker. Text before it is
									// printed as normal parsed label text.
									label = label.Substring(position + 6, label.Length - position - 6);
									this.AppendRuns(this.Parse(prefix, this.fontSet.NameFont));
									this.AppendStyled(" A", this.fontSet.TitleFont, Color.SkyBlue, Color.Blue);
									this.AppendStyled("アクセル ", this.fontSet.NameFont, Color.White, Color.Blue);
									this.AppendStyled(" ", this.fontSet.NameFont, Color.Black, Color.White);
									this.AppendStyled(" コスト", this.fontSet.NameFont, Color.White, Color.Blue);
									this.AppendStyled(accelCost.ToString() + " ", this.fontSet.TitleFont, Color.White, Color.Blue);
									var costText = string.Empty;
									for (var element = 0; element < accelColors.Elements.Length; element++)
									{
										for (var count = 0; count < accelColors.Amounts[element]; count++)
										{
											// Writes one 〔colour〕 per unit of each colour. For
											// example, two of one colour gives two bracketed
											// entries, and FullWidthBracketRule turns each into an
											// icon image.
											costText += string.Format("〔{0}〕", Card.ElementsToText(new Card.Element[] { (Card.Element)accelColors.Elements[element] }));
										}
									}
									this.AppendRuns(this.Parse(costText, this.fontSet.NameFont));
									// Only the part from the last "(" onward is kept and shown in
									// the small body font. A label with no "(" makes Substring
									// throw.
									position = label.LastIndexOf("(");
									label = label.Substring(position, label.Length - position);
									this.AppendRuns(this.Parse(" " + label, this.fontSet.SmallBodyFont));
									this.AppendText("\r\n");
								}
								else
								{
									this.AppendRuns(this.Parse(label, this.fontSet.NameFont));
									this.AppendText("\r\n");
								}
							}
						}
						// The step's body text is always printed, even when the label was empty.
						this.AppendRuns(this.Parse(effect.Texts[index], this.fontSet.BodyFont));
						this.AppendText("\r\n");
					}
				}
			}
		}

		/// <summary>
		/// Splits text into styled runs with a stack. Each unresolved run is offered to all rules,
		/// and the rule whose match starts earliest wins. The text before the match goes to the
		/// result, and the match is handled next, followed by the text after it. Matched runs are
		/// resolved and never parsed again, so a number inside parentheses stays in the shrunk run
		/// and is not made bold.
		/// </summary>
		TextRun[] Parse(string text, Font font)
		{
			var root = new TextRun(font);
			root.Text = text;
			var first = root;
			var pending = new Stack<TextRun>();
			pending.Push(first);
			var result = new List<TextRun>();

			// PlainTextRule is first and always reports int.MaxValue. Because only a strictly
			// smaller Position replaces the current best, it wins whenever no other rule matches,
			// and a failed rule's leftover output is never used.
			ParseRule[] rules =
				{
					new PlainTextRule(),
					new SymbolRule(),
					new ColorRule(),
					new NumberRule(),
					new ParenthesisRule(),
					new SquareBracketRule(),
					new FullWidthBracketRule(),
					new TrailingTextRule()
				};

			while (pending.Count > 0)
			{
				var run = pending.Pop();
				if (run.IsResolved == true)
				{
					result.Add(run);
				}
				else
				{
					ParseRule best = null;
					foreach (var rule in rules)
					{
						rule.Parse(run);
						if (best == null)
						{
							best = rule;
						}
						else if (rule.Position < best.Position)
						{
							best = rule;
						}
					}
					// Example: for "コスト3(軽減)" the number matches at 3 and the parenthesis at 4, so
					// NumberRule wins. "コスト" is output, bold "3" comes next, and "(軽減)" is parsed
					// in the next round.
					result.AddRange(best.Output);
					// Pieces are pushed in reverse and Pending last, so the pops come in text
					// order: the match first, then the following pieces.
					for (var piece = best.Pieces.Length - 1; 0 <= piece; piece--)
					{
						pending.Push(best.Pieces[piece]);
					}
					if (best.Pending != null)
					{
						pending.Push(best.Pending);
					}
				}
			}
            // With kana on, readings are annotated after parsing, so the rules always see
            // the raw text.
            if (AppSettings.Instance.KanaEnabled)
            {
                foreach (var run in result)
                {
                    // Readings are looked up per finished run, so a word split across two runs is
                    // annotated as two separate pieces.
                    run.Annotations = CardRepository.Readings.Annotate(run.Text, false);
                }
            }
            return result.ToArray();
		}
		/// <summary>
		/// Non-empty runs are written as styled text. Empty runs are drawn as images from whichever
		/// index a rule set, and empty runs with no index add nothing.
		/// </summary>
		void AppendRuns(TextRun[] runs)
		{
			foreach (var run in runs)
			{
				if (run.Text.Length != 0)
				{
					this.AppendStyled(run.Text, run.Font, run.ForeColor, run.BackColor, run.Annotations);
				}
				else if (run.IconIndex.HasValue == true)
				{
					this.AppendSymbolImage(run.IconIndex.Value, SymbolSet.IcoSymbols);
				}
				else if (run.SmallSymbolIndex.HasValue == true)
				{
					this.AppendSymbolImage(run.SmallSymbolIndex.Value, SymbolSet.SmallPngSymbols);
				}
				else if (run.CoreIndex.HasValue == true)
				{
					this.AppendSymbolImage(run.CoreIndex.Value, SymbolSet.CoreSymbols);
				}
			}
		}

		/// <summary>
		/// Writes the run, then goes back to each annotated range relative to where this run
		/// started. It turns the kanji silver and inserts the reading in parentheses after it in
		/// red NoteFont. Finally it moves the caret back to the end so that later appends continue
		/// there.
		/// </summary>
		void AppendStyled(string text, Font font, Color foreColor, Color backColor, FuriganaAnnotator.AnnotationRange[] annotations)
		{
			var start = this.SelectionStart;
			this.AppendStyled(text, font, foreColor, backColor);
			if (annotations != null)
			{
				foreach (var range in annotations)
				{
					this.SelectionStart = start + range.KanjiStart;
					this.SelectionLength = (range.KanjiEnd - range.KanjiStart);
					this.SelectionColor = Color.Silver;

					this.SelectionStart = start + range.KanjiEnd;
					this.SelectionLength = 0;
					this.SelectionFont = this.fontSet.NoteFont;
					this.SelectionColor = Color.Red;
					this.SelectedText = "(" + range.Ruby + ")";
					this.SelectionStart = this.Text.Length;
				}
			}
		}
		/// <summary>
		/// With an empty selection at the caret, setting SelectedText inserts the text there in the
		/// selection style. Empty text changes only the style that later insertions at the caret
		/// inherit.
		/// </summary>
		void AppendStyled(string text, Font font, Color foreColor, Color backColor)
		{
			this.SelectionFont = font;
			this.SelectionColor = foreColor;
			this.SelectionBackColor = backColor;
			if (text.Length > 0)
			{
				this.SelectedText = text;
			}
		}

		void AppendSymbol(Card.Element element)
		{
			this.AppendSymbol(element, SymbolSet.PngSymbols);
		}
		void AppendSymbol(Card.Element element, SymbolSet set)
		{
			// Element values 1 to 7 map to image indices 0 to 6; any other value falls back to
			// writing all of the card's secondary colours as text.
			var index = ((int)element) - 1;
			if ((index < 0) || (6 < index))
			{
				string symbolText;
				if (card.SecondaryColors.Length > 0)
				{
					symbolText = string.Join("", Array.ConvertAll<Card.Element, string>(card.SecondaryColors, ElementToText));
				}
				else
				{
					symbolText = "なし";
				}
				this.AppendRuns(this.Parse(string.Format("{0} \r\n", symbolText), this.fontSet.ValueFont));
			}
			else
			{
				this.AppendSymbolImage(index, set);
			}
		}
		/// <summary>
		/// Copies the image into a new Bitmap, places it on the clipboard and pastes it at the
		/// caret. ReadOnly is lifted for the paste and set again afterwards, so the control is left
		/// read-only. The clipboard is cleared after each image, which is why Render saves and
		/// restores the text.
		/// </summary>
		void AppendSymbolImage(int index, SymbolSet set)
		{
			var image = default(Image);
			switch (set)
			{
				case SymbolSet.PngSymbols:
					image = new Bitmap(symbolImagesLarge.Images[index]);
					break;
				case SymbolSet.SmallPngSymbols:
					image = new Bitmap(symbolImagesSmall.Images[index]);
					break;
				case SymbolSet.IcoSymbols:
					image = new Bitmap(reducedSymbolImages.Images[index]);
					break;
				case SymbolSet.CoreSymbols:
					image = new Bitmap(coreImages.Images[index]);
					break;
				default:
					return;
			}
			Clipboard.SetDataObject(image);
			var format = DataFormats.GetFormat(DataFormats.Bitmap);
			this.ReadOnly = false;
			this.Paste(format);
			this.ReadOnly = true;
			Clipboard.Clear();
		}
		/// <summary>
		/// Chooses the image list: PngSymbols the large list, SmallPngSymbols the small list,
		/// IcoSymbols the reduced list with eight entries, and CoreSymbols the single core image.
		/// </summary>
		enum SymbolSet
		{
			PngSymbols,
			SmallPngSymbols,
			IcoSymbols,
			CoreSymbols
		}

		#region

		/// <summary>
		/// Loads the four image lists from the embedded resource streams, names their entries in
		/// index order, and connects the timer tick to OnRefreshTimerTick.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(CardTextBox));
			
			this.symbolImagesLarge = new System.Windows.Forms.ImageList(this.components);
			this.reducedSymbolImages = new System.Windows.Forms.ImageList(this.components);
			this.symbolImagesSmall = new System.Windows.Forms.ImageList(this.components);
			this.coreImages = new System.Windows.Forms.ImageList(this.components);
			this.refreshTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// _SymbolImage_L
			// 
			this.symbolImagesLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_SymbolImage_L.ImageStream")));
			this.symbolImagesLarge.TransparentColor = System.Drawing.Color.Transparent;
			this.symbolImagesLarge.Images.SetKeyName(0, "Symbol_R.png");
			this.symbolImagesLarge.Images.SetKeyName(1, "Symbol_A.png");
			this.symbolImagesLarge.Images.SetKeyName(2, "Symbol_G.png");
			this.symbolImagesLarge.Images.SetKeyName(3, "Symbol_D.png");
			this.symbolImagesLarge.Images.SetKeyName(4, "Symbol_T.png");
			this.symbolImagesLarge.Images.SetKeyName(5, "Symbol_S.png");
			this.symbolImagesLarge.Images.SetKeyName(6, "symbol_G.png");
			// 
			// _ReducesImage_S
			// 
			this.reducedSymbolImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ReducesImage_S.ImageStream")));
			this.reducedSymbolImages.TransparentColor = System.Drawing.Color.Transparent;
			this.reducedSymbolImages.Images.SetKeyName(0, "Symbol_R.ico");
			this.reducedSymbolImages.Images.SetKeyName(1, "Symbol_A.ico");
			this.reducedSymbolImages.Images.SetKeyName(2, "Symbol_E.ico");
			this.reducedSymbolImages.Images.SetKeyName(3, "Symbol_D.ico");
			this.reducedSymbolImages.Images.SetKeyName(4, "Symbol_T.ico");
			this.reducedSymbolImages.Images.SetKeyName(5, "Symbol_S.ico");
			this.reducedSymbolImages.Images.SetKeyName(6, "Symbol_G.ico");
			this.reducedSymbolImages.Images.SetKeyName(7, "Symbol_God.ico");
			// 
			// _SymbolImage_S
			// 
			this.symbolImagesSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_SymbolImage_S.ImageStream")));
			this.symbolImagesSmall.TransparentColor = System.Drawing.Color.Transparent;
			this.symbolImagesSmall.Images.SetKeyName(0, "Symbol_R_S.png");
			this.symbolImagesSmall.Images.SetKeyName(1, "Symbol_A_S.png");
			this.symbolImagesSmall.Images.SetKeyName(2, "Symbol_E_S.png");
			this.symbolImagesSmall.Images.SetKeyName(3, "Symbol_D_S.png");
			this.symbolImagesSmall.Images.SetKeyName(4, "Symbol_T_S.png");
			this.symbolImagesSmall.Images.SetKeyName(5, "Symbol_S_S.png");
			this.symbolImagesSmall.Images.SetKeyName(6, "Symbol_G_S.png");
			// 
			// _Core_S
			// 
			this.coreImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_Core_S.ImageStream")));
			this.coreImages.TransparentColor = System.Drawing.Color.Transparent;
			this.coreImages.Images.SetKeyName(0, "icon_soulcore.gif");
			// 
			// _Timer
			// 
			this.refreshTimer.Tick += new System.EventHandler(this.OnRefreshTimerTick);

			this.ResumeLayout(false);
		}

		#endregion

        /// <summary>
        /// Converter used with Array.ConvertAll to build the tribe part of the summary line.
        /// </summary>
        static string GetTribeKeyword(Tribe tribe)
        {
            return tribe.Keyword;
        }

		/// <summary>
		/// Converter that turns a single element into the text that Card.ElementsToText produces
		/// for a one-element array.
		/// </summary>
		static string ElementToText(Card.Element element)
		{
			return Card.ElementsToText(new Card.Element[] { element });
		}

		#region

		/// <summary>
		/// Contract of a rule: after Parse, Position is the match index or int.MaxValue. Output
		/// holds the resolved text before the match, Pending the resolved matched run, and Pieces
		/// the unresolved rest. One instance is reused for every run in a Parse call.
		/// </summary>
		private abstract class ParseRule
		{
			public TextRun[] Output { get; protected set; }
			public TextRun Pending { get; protected set; }
			public TextRun[] Pieces { get; protected set; }
			public int Position { get; protected set; }

			public abstract void Parse(TextRun run);

			/// <summary>
			/// 一致した部分を Pending、その前を Output、後ろを Pieces に分ける。一致しなければ
			/// Position を最大値にして null を返す。
			/// </summary>
			protected TextRun Split(TextRun run, Match match)
			{
				// Position and Pending are reset before testing the match, so a failed rule can
				// never outrank the winning rule or leave a Pending behind.
				this.Position = int.MaxValue;
				this.Pending = null;
				if (!match.Success)
				{
					return null;
				}
				this.Position = match.Index;
				// The pieces copy the source run's font and colours but not its annotations or
				// image indices; only the remainder is marked unresolved for further parsing.
				this.Output = new TextRun[] { new TextRun(run, run.Text.Substring(0, match.Index), true) };
				this.Pending = new TextRun(run, match.Value, true);
				this.Pieces = new TextRun[] { new TextRun(run, run.Text.Substring(match.Index + match.Length), false) };
				return this.Pending;
			}
		}

		/// <summary>
		/// A piece of text with its own font and colours, plus optional image indices and reading
		/// annotations. Its style methods change only this run.
		/// </summary>
		class TextRun
		{
			public FuriganaAnnotator.AnnotationRange[] Annotations
				{
				get;
				set;
			}
			public Font Font { get; private set; }
			public Color ForeColor { get; private set; }
			public Color BackColor { get; private set; }
			public void MakeBold()
			{
				this.Font = new Font(this.Font, FontStyle.Bold);
			}
			public void InvertColors()
			{
				this.BackColor = this.ForeColor;
				// Swaps to the old foreground as background with white text. For example, black on
				// white becomes white on black.
				this.ForeColor = Color.White;
			}
			public void ShrinkFont()
			{
				// Scales the size by 0.8, e.g. 9pt becomes 7.2pt, keeping the family.
				this.Font = new Font(this.Font.FontFamily, this.Font.Size * 0.8f);
			}
			public void UseBlueText()
			{
				this.ForeColor = Color.Blue;
			}

			public string Text { get; set; }
			public bool IsResolved { get; set; }
			public int? SmallSymbolIndex { get; set; }
			public int? IconIndex { get; set; }
			public int? CoreIndex { get; set; }

			public TextRun(TextRun source, string text, bool resolved)
			{
				this.Font = source.Font;
				this.ForeColor = source.ForeColor;
				this.BackColor = source.BackColor;
				this.Text = text;
				this.IsResolved = resolved;
			}
			public TextRun(Font font)
			{
				this.Font = font;
				this.ForeColor = System.Drawing.Color.Black;
				this.BackColor = System.Drawing.Color.White;
			}
		}

		abstract partial class BracketRule : ParseRule
		{
			/// <summary>
			/// Builds one entry per element in Card.AllElements() order: open, then the element
			/// text, then close. Each entry's position is used directly as the image index.
			/// </summary>
			protected static List<string> CreateBracketEntries(string open, string close)
			{
				var entries = new List<string>();
                foreach (Card.Element element in Card.AllElements())
				{
					entries.Add(open + Card.ElementsToText(new Card.Element[] { element }) + close);
				}
				return entries;
			}

			/// <summary>
			/// open から close までの語のうち entries にある最初のものを、文字を持たない Pending に
			/// 切り出して entries 内の番号を返す。［カード名］のように entries にない語は飛ばす。
			/// </summary>
			protected int? MatchBracket(TextRun run, List<string> entries, string open, string close)
			{
				// The body excludes the closing bracket, so each candidate ends at the first
				// closing bracket after its opening one.
				var match = Regex.Match(run.Text, Regex.Escape(open) + "[^" + Regex.Escape(close) + "]*" + Regex.Escape(close));
				while (match.Success && !entries.Contains(match.Value))
				{
					match = match.NextMatch();
				}
				if (this.Split(run, match) == null)
				{
					return null;
				}
				// The matched text is cleared so that AppendRuns draws an image for the run
				// instead of text.
				this.Pending.Text = string.Empty;
				return entries.IndexOf(match.Value);
			}
		}

		class SquareBracketRule : BracketRule
		{
			static readonly List<string> entries;
			static SquareBracketRule()
			{
				SquareBracketRule.entries = BracketRule.CreateBracketEntries("［", "］");
			}
			public override void Parse(TextRun run)
			{
				var value = base.MatchBracket(run, SquareBracketRule.entries, "［", "］");
				if (value != null)
				{
					// Maps to the small PNG symbol list.
					this.Pending.SmallSymbolIndex = value;
				}
			}
		}
		class FullWidthBracketRule : BracketRule
		{
			static readonly List<string> entries;
			static FullWidthBracketRule()
			{
				FullWidthBracketRule.entries = BracketRule.CreateBracketEntries("〔", "〕");
			}
			public override void Parse(TextRun run)
			{
				var value = base.MatchBracket(run, FullWidthBracketRule.entries, "〔", "〕");
				if (value != null)
				{
					// Maps to the reduced icon list.
					this.Pending.IconIndex = value;
				}
			}
		}

		/// <summary>どの規則も一致しないときに選ばれ (同順位は先の規則)、残りをそのまま出す</summary>
		partial class PlainTextRule : ParseRule
		{
			public override void Parse(TextRun run)
			{
				this.Position = int.MaxValue;
				// Passes the run through unchanged. It is added to the result and not pushed back,
				// so the parse loop always ends.
				this.Output = new TextRun[] { run };
				this.Pending = null;
				this.Pieces = new TextRun[0];
			}
		}
		/// <summary>［ソウルコア］をコアの画像にする</summary>
		partial class SymbolRule : ParseRule
		{
			static readonly Regex pattern = new Regex("［ソウルコア］");
			public override void Parse(TextRun run)
			{
				if (this.Split(run, SymbolRule.pattern.Match(run.Text)) != null)
				{
					this.Pending.Text = string.Empty;
					// Index 0 is the only image in the core list.
					this.Pending.CoreIndex = 0;
				}
			}
		}
		/// <summary>「の」が続く色名 (赤のスピリット、紫／緑の など) を白抜きにする</summary>
		partial class ColorRule : ParseRule
		{
			/// <summary>
			/// The lookahead checks for the following の without including it, so の stays in the
			/// next piece. For example, in "赤/青のスピリット" only "赤/青" is inverted.
			/// </summary>
			static readonly Regex pattern = new Regex("[赤紫緑白黄青極神]([/／・][赤紫緑白黄青極神])*(?=の)");
			public override void Parse(TextRun run)
			{
				if (this.Split(run, ColorRule.pattern.Match(run.Text)) != null)
				{
					this.Pending.InvertColors();
				}
			}
		}
		/// <summary>数字を太字にする</summary>
		partial class NumberRule : ParseRule
		{
			/// <summary>
			/// Matches half-width and full-width digits. A run of consecutive digits becomes one
			/// bold run.
			/// </summary>
			static readonly Regex pattern = new Regex("[0-9０-９]+");
			public override void Parse(TextRun run)
			{
				if (this.Split(run, NumberRule.pattern.Match(run.Text)) != null)
				{
					this.Pending.MakeBold();
				}
			}
		}
		/// <summary>括弧書き（…）を小さい字にする</summary>
		partial class ParenthesisRule : ParseRule
		{
			/// <summary>
			/// Either kind of parenthesis can open or close, and the match stops at the first
			/// closing one; text inside is not parsed further.
			/// </summary>
			static readonly Regex pattern = new Regex("[（(][^）)]*[）)]");
			public override void Parse(TextRun run)
			{
				if (this.Split(run, ParenthesisRule.pattern.Match(run.Text)) != null)
				{
					this.Pending.ShrinkFont();
				}
			}
		}
		/// <summary>※ から行末までの注記を青字にする</summary>
		partial class TrailingTextRule : ParseRule
		{
			/// <summary>
			/// The match stops before the line break, so the break stays in the following piece.
			/// </summary>
			static readonly Regex pattern = new Regex("※[^\r\n]*");
			public override void Parse(TextRun run)
			{
				if (this.Split(run, TrailingTextRule.pattern.Match(run.Text)) != null)
				{
					this.Pending.UseBlueText();
				}
			}
		}

		#endregion
	}
}
