/*
 * Base for deck print documents. It keeps the deck, title and memo given to the constructor and
 * zeros the document's default margins. It gives subclasses a header drawing routine and a footer
 * drawing routine. The static fonts and string formats are shared by every instance and page.
 */
namespace App.Printing
{
	using System.Drawing;
	using global::Printing;
	using App.Favorites;

	partial class PrintDocumentBase : PagePrinter
	{
		private static System.Drawing.Font titleFont = new System.Drawing.Font("ＭＳ Ｐゴシック", 12);
		private static System.Drawing.Font smallFont = new System.Drawing.Font("ＭＳ Ｐゴシック", 7);
		/// <summary>
		/// NoWrap keeps each label on one line inside its box.
		/// </summary>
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
			// With zero default margins, all spacing comes from the offsets the drawing code adds
			// itself.
			Document.DefaultPageSettings.Margins.Left = 0;
			Document.DefaultPageSettings.Margins.Right = 0;
			Document.DefaultPageSettings.Margins.Top = 0;
			Document.DefaultPageSettings.Margins.Bottom = 0;
		}

		protected void DrawHeader(Graphics graphics, Rectangle bounds)
		{
			string label = "デッキタイトル";
			// The header uses fixed sizes from the bounds' top-left corner: a 100-wide label box
			// and a 500-wide title box, both 20 high. The bounds' width and height are not used.
			var labelBounds = new RectangleF(bounds.X, bounds.Y, 100, 20);
			graphics.DrawString(label, smallFont, Brushes.Black, labelBounds, centerFormat);
			var titleBounds = new RectangleF(bounds.X + 100, bounds.Y, 100 + 400, 20);
			graphics.DrawString(DeckTitle, titleFont, Brushes.Black, titleBounds, leftFormat);
			var pen = new Pen(Color.Black) { Width = 1 };
			// The line runs along the bottom edge of both boxes, underlining the label and title
			// together.
			graphics.DrawLine(pen, labelBounds.X, labelBounds.Bottom, titleBounds.Right, titleBounds.Bottom);
			pen.Dispose();
		}

		protected void DrawFooter(Graphics graphics, Rectangle bounds)
		{
			var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			var versionText = string.Format("Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
			PrintStyle style = new PrintStyle()
			{
				Font = smallFont,
				HasBorder = false,
				Bounds = bounds,
				Format = leftFormat,
				Text = string.Format("{0} {1}", global::App.Settings.AppResources.AppTitle, versionText),
			};
			style.Draw(graphics);
			// The second text shares the same bounds but is right-aligned. The app name and
			// version sit at the left end of the footer, and the home page address sits at the
			// right.
			style = new PrintStyle()
			{
				Font = smallFont,
				HasBorder = false,
				Bounds = bounds,
				Format = rightFormat,
				Text = global::App.Settings.CardRepository.Urls.GetPage(global::App.Furigana.UrlCatalog.PageKind.HomePage),
			};
			style.Draw(graphics);
		}
	}
}
