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

			// Cards whose count is null or zero are dropped once here, so every printed cell has a
			// positive count.
			this.printCards = base.Deck.DeckCards.FindAll(HasCount);
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			// The queue is rebuilt on each BeginPrint so that previewing and then printing both
			// start from the first card.
			this.pendingCards = new Queue<DeckCard>(printCards);
			pageNumber = 0;
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			pageNumber++;

			/// 余白の幅。座標表現で移動するときに使う。
			int v_02marginh = 20;
			/// 余白の幅。座標表現で移動するときに使う。
			int v_03marginv = 20;

			if (Document.PrintController.IsPreview)
			{
				var v_01paperrect = e.PageBounds;
				DrawPageBackground(e.Graphics, v_01paperrect);

				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			}

			var v_04 = GetPrintableBounds(Document.PrintController.IsPreview);
			// The left edge adds both margins (40 in all) while the width subtracts 60, so the
			// header and footer end 20 units short of the right side.
			var v_05titlearearect = new Rectangle
			(
				v_04.X + v_02marginh + v_03marginv,
				v_04.Y + v_02marginh,
				v_04.Width - v_02marginh * 2 - v_03marginv,
				v_04.Height - v_02marginh * 2
			);
			this.DrawHeader(e.Graphics, v_05titlearearect);

			var v_06 = (RectangleF)v_04;
			v_06.X += v_02marginh;
			v_06.Width -= v_02marginh * 2;
			// The grid starts 60 below the printable top and loses 80 of height, leaving 20 at the
			// bottom for the footer strip.
			v_06.Y += 60;
			v_06.Height -= 80;
			this.DrawCardGrid(e.Graphics, v_06);

			// The footer is the last 10 units of the header area, which ends 20 above the
			// printable bottom.
			var v_07pagenormarect = new Rectangle(v_05titlearearect.X, v_05titlearearect.Bottom - 10, v_05titlearearect.Width, 10);
			base.DrawFooter(e.Graphics, v_07pagenormarect);

			// More pages follow only while cards remain queued after this page's grid consumed its
			// share.
			e.HasMorePages = 0 != pendingCards.Count;
		}

		private void DrawCardGrid(Graphics graphics, RectangleF bounds)
		{
			/// 横の枚数
			const int columns = 5;
			/// 縦の枚数
			int v_03 = 6;
			// Decks of up to 25 printable cards use 5 rows; larger decks use 6 rows per page, 30
			// cells, so 31 cards give two pages.
			if (printCards.Count <= columns * 5)
			{
				v_03 = 5;
			}

			var v_04line = new SizeF(bounds.Width / columns, bounds.Height / v_03);
			// Cells fill left to right, then top to bottom; index 7 lands at column 2, row 1.
			for (var v_05index = 0; 0 != pendingCards.Count && v_05index < v_03 * columns; v_05index++)
			{
				var v_06b = pendingCards.Dequeue();

				/// 基準は左上
				var v_07 = v_05index % columns;
				var v_08 = v_05index / columns;
				var v_09rect = new RectangleF(v_04line.Width * v_07, v_04line.Height * v_08, v_04line.Width, v_04line.Height);
				v_09rect.Offset(bounds.Location);

				this.DrawCardCell(graphics, v_09rect, v_06b);
			}
		}

		private void DrawCardCell(Graphics graphics, RectangleF bounds, DeckCard deckCard)
		{
			var v_01 = string.Format("{0}({1}枚)", deckCard.Card.ShortName, deckCard.Quantity.Value.ToString());
			var v_02 = string.Format("{0}", deckCard.Card.Title);
			var v_03stringformat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
			var v_03 = graphics.MeasureString(v_01, cardNameFont);
			var v_04 = graphics.MeasureString(v_02, cardTitleFont);

			var v_05rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, v_03.Height);
			graphics.DrawString(v_01, cardNameFont, Brushes.Black, v_05rect, v_03stringformat);
			v_05rect = new RectangleF(bounds.X, bounds.Y + v_03.Height, bounds.Width, v_04.Height);
			graphics.DrawString(v_02, cardTitleFont, Brushes.Black, v_05rect, v_03stringformat);
			v_03stringformat.Dispose();

			// rectのすべてを使わなくてよい。
			// せっかく文字列を印字してくれたところでカードを表示することが望まれる。
			var v_06cardheight = 125f;
			var v_07cardwidth = v_06cardheight * CardAspectRatio;
			var v_08basesize = new SizeF(v_07cardwidth, v_06cardheight);


			// カードは、まず１枚イメージファイルがある。
			// そのイメージファイルをオフセットさせて複数枚表示しているように見せかける。

			var v_09 = new RectangleF(bounds.Location, v_08basesize);
			// Centers the card plus 20 units of spread for up to two extra offset copies.
			v_09.X += (bounds.Width - (v_09.Width + 10 + 10)) / 2;
			// マジックナンバーによるオフセット
			v_09.Y += v_03.Height + v_04.Height;
			/// ここで、5は、ブッチ画像のオフセット定数だろう。
			v_09.X += 5 * (3 - deckCard.Quantity.Value);

			// Every printed card must have an image in the dictionary, or this lookup throws.
			var v_08image = cardImages[deckCard.Card];
			// At most three pictures are drawn, each offset 10 right and 10 down, even when the
			// count exceeds three.
			for (var v_06index = 0; v_06index < deckCard.Quantity.Value && v_06index < 3; v_06index++)
			{
				/// オフセット基準をディープコピーで保持させておくほう方が、効率がいいかもしれない。
				var v_07 = v_09;
				v_07.Offset(10 * v_06index, 10 * v_06index);
				graphics.DrawImage(v_08image, v_07);
			}
		}

		private static bool HasCount(DeckCard deckCard)
		{
			return null != deckCard.Quantity && 0 < deckCard.Quantity.Value;
		}
	}
}
