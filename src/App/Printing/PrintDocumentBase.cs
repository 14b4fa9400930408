namespace App.Printing
{
	using System.Drawing;
	using global::Printing;
	using App.Favorites;

	partial class PrintDocumentBase : PagePrinter
	{
		private static System.Drawing.Font titleFont = new System.Drawing.Font("ＭＳ Ｐゴシック", 12);
		private static System.Drawing.Font smallFont = new System.Drawing.Font("ＭＳ Ｐゴシック", 7);
		protected static StringFormat leftFormat = new StringFormat(StringFormatFlags.NoWrap)
		{
			Alignment = StringAlignment.Near,
			LineAlignment = StringAlignment.Center,
		};
		protected static StringFormat rightFormat = new StringFormat(StringFormatFlags.NoWrap)
		{
			Alignment = StringAlignment.Far,
			LineAlignment = StringAlignment.Center,
		};
		protected static StringFormat centerFormat = new StringFormat(StringFormatFlags.NoWrap)
		{
			Alignment = StringAlignment.Center,
			LineAlignment = StringAlignment.Center,
			FormatFlags = StringFormatFlags.MeasureTrailingSpaces,
		};
	}

	partial class PrintDocumentBase
	{
		private Deck deck;
		private string deckTitle;
		private string memo;
		protected Deck Deck { get { return deck; } private set { deck = value; } }
		protected string DeckTitle { get { return deckTitle; } private set { deckTitle = value; } }
		protected string Memo { get { return memo; } private set { memo = value; } }

		public PrintDocumentBase(Deck deck, string title, string memo)
		{
			this.Deck = deck;
			this.DeckTitle = title;
			this.Memo = memo;
			Document.DocumentName = "bs_deck Document";
			// Margins are set to zero so page layout is driven entirely by the explicit 20-unit
			// offsets applied in each page's drawing code.
			Document.DefaultPageSettings.Margins.Left = 0;
			Document.DefaultPageSettings.Margins.Right = 0;
			Document.DefaultPageSettings.Margins.Top = 0;
			Document.DefaultPageSettings.Margins.Bottom = 0;
		}

		protected void DrawHeader(Graphics graphics, Rectangle bounds)
		{
			string v_01 = "デッキタイトル";
			// The header is a 20-unit-high strip: a 100-wide label cell followed by a 500-wide
			// title cell, so it spans 600 units from bounds.X.
			var v_02titlerect = new RectangleF(bounds.X, bounds.Y, 100, 20);
			graphics.DrawString(v_01, smallFont, Brushes.Black, v_02titlerect, centerFormat);
			var v_03namerect = new RectangleF(bounds.X + 100, bounds.Y, 100 + 400, 20);
			graphics.DrawString(DeckTitle, titleFont, Brushes.Black, v_03namerect, leftFormat);
			var v_04 = new Pen(Color.Black) { Width = 1 };
			// The underline runs from the label's bottom-left to the title's bottom-right, along y
			// = bounds.Y + 20.
			graphics.DrawLine(v_04, v_02titlerect.X, v_02titlerect.Bottom, v_03namerect.Right, v_03namerect.Bottom);
			v_04.Dispose();
		}

		/// <summary>
		/// Both strings share the same bounds; left and right alignment keep the title/version and
		/// the page address apart on one line.
		/// </summary>
		protected void DrawFooter(Graphics graphics, Rectangle bounds)
		{
			var v_01verason = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			// Only major, minor and build are shown, so the revision number is never printed.
			var v_01verastr = string.Format("Version {0}.{1}.{2}", v_01verason.Major, v_01verason.Minor, v_01verason.Build);
			PrintStyle v_02vapos;
			v_02vapos = new PrintStyle()
			{
				Font = smallFont,
				HasBorder = false,
				Bounds = bounds,
				Format = leftFormat,
				Text = string.Format("{0} {1}", global::App.Settings.AppResources.AppTitle, v_01verastr),
			};
			v_02vapos.Draw(graphics);
			v_02vapos = new PrintStyle()
			{
				Font = smallFont,
				HasBorder = false,
				Bounds = bounds,
				Format = rightFormat,
				Text = global::App.Settings.CardRepository.Urls.GetPage(global::App.Furigana.UrlCatalog.PageKind.HomePage),
			};
			v_02vapos.Draw(graphics);
		}
	}
}
