/*
 * Prints a deck as a grid of card images, split over as many pages as needed. The constructor
 * keeps only cards with a positive quantity and hooks the document's BeginPrint and PrintPage
 * events. BeginPrint refills a queue from that list, so each print or preview run starts again
 * from the first card. Each PrintPage draws the header, then a grid that dequeues cards up to one
 * page's worth, then the footer, and asks for another page while cards remain in the queue.
 */
namespace App.Printing
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Printing;

	using App.Favorites;
	using Cards;

	partial class DeckPrinter : PrintDocumentBase
	{
		private static Font cardTitleFont = new System.Drawing.Font("ＭＳ Ｐゴシック", 7);
		private static Font cardNameFont = new System.Drawing.Font("ＭＳ Ｐゴシック", 7);
	}

	partial class DeckPrinter
	{
		/// <summary>
		/// ブッチ画像は125pxであり、
		/// ベスピタ画像は86pxであり、
		/// これは86/125=0.686である。
		/// </summary>
		private const float CardAspectRatio = 0.686f;

		private Dictionary<Card, Image> cardImages;
		private List<DeckCard> printCards;
		private Queue<DeckCard> pendingCards;
		private int pageNumber;

		public DeckPrinter(Deck deck, string title, string memo, Dictionary<Card, Image> images)
			: base(deck, title, memo)
		{
			this.cardImages = images;
			Document.PrintPage += this.OnPrintPage;
			Document.BeginPrint += this.OnBeginPrint;
			Document.DefaultPageSettings.Landscape = false;

			// Cards with a missing or zero quantity are left out here, before any page is counted.
			this.printCards = base.Deck.DeckCards.FindAll(HasCount);
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			this.pendingCards = new Queue<DeckCard>(printCards);
			pageNumber = 0;
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			pageNumber++;

			/// 余白の幅。座標表現で移動するときに使う。
			int margin = 20;
			/// 余白の幅。座標表現で移動するときに使う。
			int gutter = 20;

			// Only a preview gets the page background and high-quality smoothing.
			if (Document.PrintController.IsPreview)
			{
				var paperBounds = e.PageBounds;
				DrawPageBackground(e.Graphics, paperBounds);

				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			}

			var printable = GetPrintableBounds(Document.PrintController.IsPreview);
			var titleArea = new Rectangle
			(
				printable.X + margin + gutter,
				printable.Y + margin,
				printable.Width - margin * 2 - gutter,
				printable.Height - margin * 2
			);
			this.DrawHeader(e.Graphics, titleArea);

			var gridArea = (RectangleF)printable;
			gridArea.X += margin;
			gridArea.Width -= margin * 2;
			// The grid starts 60 below the printable top and ends 20 above its bottom, which
			// together make the 80 taken from the height.
			gridArea.Y += 60;
			gridArea.Height -= 80;
			this.DrawCardGrid(e.Graphics, gridArea);

			// The footer is the bottom 10 units of the title area.
			var footerArea = new Rectangle(titleArea.X, titleArea.Bottom - 10, titleArea.Width, 10);
			base.DrawFooter(e.Graphics, footerArea);

			e.HasMorePages = 0 != pendingCards.Count;
		}

		private void DrawCardGrid(Graphics graphics, RectangleF bounds)
		{
			/// 横の枚数
			const int columns = 5;
			/// 縦の枚数
			int rows = 6;
			// The row count is chosen from the whole card list, not from the cards still queued,
			// so every page uses the same grid: 25 cards give 5 rows and one page, while 26 give 6
			// rows and 30 slots per page.
			if (printCards.Count <= columns * 5)
			{
				rows = 5;
			}

			var cellSize = new SizeF(bounds.Width / columns, bounds.Height / rows);
			for (var index = 0; 0 != pendingCards.Count && index < rows * columns; index++)
			{
				var deckCard = pendingCards.Dequeue();

				/// 基準は左上
				var column = index % columns;
				// Cells fill left to right, then top to bottom: for example, index 7 lands in
				// column 2 of row 1.
				var row = index / columns;
				var cellBounds = new RectangleF(cellSize.Width * column, cellSize.Height * row, cellSize.Width, cellSize.Height);
				cellBounds.Offset(bounds.Location);

				this.DrawCardCell(graphics, cellBounds, deckCard);
			}
		}

		private void DrawCardCell(Graphics graphics, RectangleF bounds, DeckCard deckCard)
		{
			var nameText = string.Format("{0}({1}枚)", deckCard.Card.ShortName, deckCard.Quantity.Value.ToString());
			var titleText = string.Format("{0}", deckCard.Card.Title);
			var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
			var nameSize = graphics.MeasureString(nameText, cardNameFont);
			var titleSize = graphics.MeasureString(titleText, cardTitleFont);

			var textBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, nameSize.Height);
			graphics.DrawString(nameText, cardNameFont, Brushes.Black, textBounds, format);
			textBounds = new RectangleF(bounds.X, bounds.Y + nameSize.Height, bounds.Width, titleSize.Height);
			graphics.DrawString(titleText, cardTitleFont, Brushes.Black, textBounds, format);
			format.Dispose();

			// rectのすべてを使わなくてよい。
			// せっかく文字列を印字してくれたところでカードを表示することが望まれる。
			var cardHeight = 125f;
			var cardWidth = cardHeight * CardAspectRatio;
			var cardSize = new SizeF(cardWidth, cardHeight);


			// カードは、まず１枚イメージファイルがある。
			// そのイメージファイルをオフセットさせて複数枚表示しているように見せかける。

			var cardBounds = new RectangleF(bounds.Location, cardSize);
			// The card is centred as if it were 20 wider, leaving room for two more copies each
			// offset by 10.
			cardBounds.X += (bounds.Width - (cardBounds.Width + 10 + 10)) / 2;
			// マジックナンバーによるオフセット
			cardBounds.Y += nameSize.Height + titleSize.Height;
			/// ここで、5は、ブッチ画像のオフセット定数だろう。
			cardBounds.X += 5 * (3 - deckCard.Quantity.Value);

			// The images dictionary must hold every printed card, because its indexer throws for a
			// missing key.
			var image = cardImages[deckCard.Card];
			// At most three copies are drawn, whatever the quantity.
			for (var index = 0; index < deckCard.Quantity.Value && index < 3; index++)
			{
				/// オフセット基準をディープコピーで保持させておくほう方が、効率がいいかもしれない。
				var copyBounds = cardBounds;
				copyBounds.Offset(10 * index, 10 * index);
				graphics.DrawImage(image, copyBounds);
			}
		}

		private static bool HasCount(DeckCard deckCard)
		{
			return null != deckCard.Quantity && 0 < deckCard.Quantity.Value;
		}
	}
}
