/*
 * Prints a deck as a tabled report, in portrait or landscape. BeginPrint resets the paging state,
 * and each PrintPage insets the printable area by a margin and draws the header. The first page
 * adds the cost, summary, tribe and ability tables and the memo beside the card list; later pages
 * show only the card list. The list draws from a queue of nonzero-quantity cards that survives
 * between pages, so rows that don't fit carry over and set HasMorePages. Every table is drawn by
 * DrawTable, which lays cells out left to right with a cursor and frames the result.
 */
namespace App.Printing
{
	using Abilities;
	using App.Favorites;
	using Cards;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Linq;

	internal class DeckListPrinter : PrintDocumentBase
	{
		/// <summary>
		/// Height of every table row, header included; used both for drawing and for the fit check
		/// in DrawCardRows.
		/// </summary>
		private const int RowHeight = 17;

		/// <summary>
		/// Minimum rows in the landscape card list, padded with blanks; portrait pads to 14.
		/// </summary>
		private const int LandscapeRowCount = 40;

		private bool hasMorePages;

		/// <summary>
		/// Cards not yet drawn; null means the next card list starts from the full deck.
		/// </summary>
		private Queue<DeckCard> pendingCards;

		/// <summary>
		/// True only for the first PrintPage call of a job; decides whether the summary tables and
		/// memo are drawn.
		/// </summary>
		private bool isFirstPage;

		private static Font headerFont;

		private static Font smallFont;

		private static Font bodyFont;

		private static Font narrowFont;

		private static Font fixedFont;

		public DeckListPrinter(Deck deck, string title, string memo, bool landscape) : base(deck, title, memo)
		{
			// BeginPrint fires before the first page of every print or preview, so each job
			// restarts from page one.
			this.Document.PrintPage += this.OnPrintPage;
			this.Document.BeginPrint += this.OnBeginPrint;
			this.Document.DefaultPageSettings.Landscape = landscape;
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			// Clearing the queue keeps a new job from resuming with cards left over from an
			// interrupted one.
			this.hasMorePages = false;
			this.pendingCards = null;
			this.isFirstPage = true;
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			int margin = 20;
			int gutter = 0;
			if (this.Document.PrintController.IsPreview)
			{
				this.DrawPageBackground(e.Graphics, e.PageBounds);
			}
			Rectangle printable = this.GetPrintableBounds(this.Document.PrintController.IsPreview);
			// Insets 20 on every side. Example: printable 0,0,800,1100 gives an area of
			// 20,20,760,1060.
			Rectangle area = new Rectangle(printable.X + margin + gutter, printable.Y + margin, printable.Width - margin * 2 - gutter, printable.Height - margin * 2);
			if (this.Document.DefaultPageSettings.Landscape)
			{
				this.DrawLandscapePage(area, e.Graphics);
			}
			else
			{
				this.DrawPortraitPage(area, e.Graphics);
			}
			// Copied from the flag DrawCardList set for this page, so PrintPage keeps being called
			// until the queue is empty.
			e.HasMorePages = this.hasMorePages;
			this.isFirstPage = false;
		}

		private void DrawPortraitPage(Rectangle area, Graphics g)
		{
			int spacing = 15;
			Rectangle bounds = area;
			this.DrawHeader(g, bounds);
			if (this.isFirstPage)
			{
				bounds.Y += 30;

				Rectangle costTable = this.DrawCostTable(g, bounds);
				// The memo sits right of the cost table at the same height and stops 20 short of
				// the right edge.
				Rectangle memoBounds = new Rectangle(costTable.Right + spacing, bounds.Y, bounds.Right - (costTable.Right + spacing) - 20, costTable.Height);
				this.DrawMemo(g, memoBounds);
				bounds.Y = costTable.Bottom + spacing;
				Rectangle summaryTable = this.DrawSummaryTable(g, bounds);
				// The summary, tribe and ability tables run left to right in one band, each
				// shifted by the previous table's width plus 15.
				bounds.X += summaryTable.Width + spacing;
				Rectangle tribeTable = this.DrawTribeTable(g, bounds);
				bounds.X += tribeTable.Width + spacing;
				this.DrawAbilityTable(g, bounds);
				bounds.Y = summaryTable.Bottom + spacing;
				bounds.X = summaryTable.X;
				// A fixed list height on the first page; DrawCardRows stops once the next row
				// would pass it.
				bounds.Height = 697;
				this.DrawCardList(g, bounds, 14);
			}
			else
			{
				bounds.Y += 30;
				bounds.Height = area.Bottom - bounds.Y - 10;
				this.DrawCardList(g, bounds, 14);
			}
			bounds = new Rectangle(area.X, area.Bottom - 10, area.Width, 10);
			base.DrawFooter(g, bounds);
		}

		private void DrawLandscapePage(Rectangle area, Graphics g)
		{
			int spacing = 20;
			Rectangle bounds = area;
			this.DrawHeader(g, bounds);
			// Header height 17 plus a gap of 23 puts the list 40 below the top of the area.
			bounds.Y += 17 + 23;
			bounds.Height = 697;
			// Drawn on every landscape page; on the first, its width places the tables to its
			// right.
			Rectangle listBounds = this.DrawCardList(g, bounds, LandscapeRowCount);
			if (this.isFirstPage)
			{
				bounds.X += listBounds.Width + spacing;
				Rectangle costTable = this.DrawCostTable(g, bounds);
				bounds.Y += costTable.Height + spacing;
				Rectangle summaryTable = this.DrawSummaryTable(g, bounds);
				bounds.Y += summaryTable.Height + spacing;
				Rectangle tribeTable = this.DrawTribeTable(g, bounds);
				bounds.X += tribeTable.Width + spacing;
				this.DrawAbilityTable(g, bounds);
				// The memo fills the bottom 110 of the list's height, from the list's right edge
				// plus spacing to the cost table's right edge.
				bounds = new Rectangle(listBounds.Right + spacing, listBounds.Bottom - 110, costTable.Right - (listBounds.Right + spacing), 110);
				this.DrawMemo(g, bounds);
			}
			// 20 / 4 is 5, so the footer sits 5 below the card list rather than at the bottom of
			// the area.
			bounds = new Rectangle(area.X, listBounds.Bottom + (20 / 4), area.Width, 10);
			base.DrawFooter(g, bounds);
		}

		private void DrawMemo(Graphics g, Rectangle bounds)
		{
			// The title and print date share the first row: a bordered title 95 wide at the left,
			// and the current date right-aligned across the full width.
			PrintStyle titleStyle = new PrintStyle
			{
				Font = DeckListPrinter.headerFont,
				HasBorder = true,
				BorderWidth = 1f,
				Bounds = new Rectangle(bounds.X, bounds.Y, 95, RowHeight),
				Format = centerFormat,
				Text = "メモ"
			};
			titleStyle.Draw(g);
			PrintStyle dateStyle = new PrintStyle
			{
				Font = DeckListPrinter.headerFont,
				HasBorder = false,
				Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, RowHeight),
				Format = rightFormat,
				Text = DateTime.Now.ToString("yyyy/MM/dd")
			};
			dateStyle.Draw(g);
			StringFormat format = new StringFormat
			{
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Near
			};
			// The body fills the rest below that row, with 5 of padding on each side, and places
			// the memo text from the top left.
			PrintStyle bodyStyle = new PrintStyle
			{
				Font = DeckListPrinter.bodyFont,
				HasBorder = true,
				BorderWidth = 1f,
				Bounds = new Rectangle(bounds.X, bounds.Y + RowHeight, bounds.Width, bounds.Height - RowHeight),
				Format = format,
				Text = this.Memo,
				Padding = new Margins(5, 5, 5, 5)
			};
			bodyStyle.Draw(g);
			format.Dispose();
		}

		private Rectangle DrawAbilityTable(Graphics g, Rectangle bounds)
		{
			List<ColumnSpec> columns = new List<ColumnSpec>();
			columns.Add(new ColumnSpec("能力", DeckListPrinter.headerFont, 40, DeckListPrinter.bodyFont, centerFormat));
			columns.Add(new ColumnSpec("枚数", DeckListPrinter.headerFont, 40, DeckListPrinter.bodyFont, rightFormat));
			columns.Add(new ColumnSpec("関連", DeckListPrinter.headerFont, 40, DeckListPrinter.bodyFont, rightFormat));
			List<List<string>> rows = new List<List<string>>();
			DeckAnalysis.SkillTally[] tallies = DeckAnalysis.TallyBySkill(this.Deck);
			// Always ten rows: the first ten tallies, then null rows drawn as empty cells, so the
			// table keeps a fixed height. Tallies beyond ten are not printed.
			for (int index = 0; index < 10; index++)
			{
				if (index < tallies.Length)
				{
					List<string> cells = new List<string>();
					cells.Add(tallies[index].Source.Entry.Query);
					cells.Add(tallies[index].Count.ToString());
					// A total of 0 prints as a blank cell rather than 0.
					cells.Add((tallies[index].Total == 0) ? string.Empty : tallies[index].Total.ToString());
					rows.Add(cells);
				}
				else
				{
					rows.Add(null);
				}
			}
			return this.DrawTable(g, bounds.Location, columns, rows, RowHeight);
		}

		private Rectangle DrawTribeTable(Graphics g, Rectangle bounds)
		{
			List<ColumnSpec> columns = new List<ColumnSpec>();
			columns.Add(new ColumnSpec("系統", DeckListPrinter.headerFont, 40, DeckListPrinter.bodyFont, centerFormat));
			columns.Add(new ColumnSpec("枚数", DeckListPrinter.headerFont, 40, DeckListPrinter.bodyFont, rightFormat));
			columns.Add(new ColumnSpec("関連", DeckListPrinter.headerFont, 40, DeckListPrinter.bodyFont, rightFormat));
			List<List<string>> rows = new List<List<string>>();
			DeckAnalysis.TribeTally[] tallies = DeckAnalysis.TallyByTribe(this.Deck);
			for (int index = 0; index < 10; index++)
			{
				if (index < tallies.Length)
				{
					List<string> cells = new List<string>();
					cells.Add(tallies[index].Record.Keyword);
					cells.Add(tallies[index].Count.ToString());
					cells.Add((tallies[index].Total == 0) ? string.Empty : tallies[index].Total.ToString());
					rows.Add(cells);
				}
				else
				{
					rows.Add(null);
				}
			}
			return this.DrawTable(g, bounds.Location, columns, rows, RowHeight);
		}

		private Rectangle DrawSummaryTable(Graphics g, Rectangle bounds)
		{
			List<ColumnSpec> columns = new List<ColumnSpec>();
			columns.Add(new ColumnSpec("項目", DeckListPrinter.headerFont, 150, DeckListPrinter.bodyFont, leftFormat));
			columns.Add(new ColumnSpec("データ", DeckListPrinter.headerFont, 60, DeckListPrinter.bodyFont, rightFormat));
			columns.Add(new ColumnSpec("比率", DeckListPrinter.headerFont, 40, DeckListPrinter.bodyFont, rightFormat));
			List<List<string>> rows = new List<List<string>>();
			DeckAnalysis.ReportColumn[] reportColumns = DeckAnalysis.BuildReportColumns();
			for (int i = 0; i < reportColumns.Length; i++)
			{
				DeckAnalysis.ReportColumn item = reportColumns[i];
				List<string> cells = new List<string>();
				cells.Add(item.Label);
				cells.Add(item.Formatter(this.Deck));
				cells.Add(item.RatioFormatter(this.Deck));
				rows.Add(cells);
			}
			return this.DrawTable(g, bounds.Location, columns, rows, RowHeight);
		}

		private Rectangle DrawCostTable(Graphics g, Rectangle bounds)
		{
			List<ColumnSpec> columns = new List<ColumnSpec>();
			columns.Add(new ColumnSpec(string.Empty, DeckListPrinter.headerFont, 55, DeckListPrinter.bodyFont, centerFormat));
			columns.Add(new ColumnSpec("赤", DeckListPrinter.headerFont, 30, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("紫", DeckListPrinter.headerFont, 30, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("緑", DeckListPrinter.headerFont, 30, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("白", DeckListPrinter.headerFont, 30, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("黄", DeckListPrinter.headerFont, 30, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("青", DeckListPrinter.headerFont, 30, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("混色", DeckListPrinter.headerFont, 40, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("枚数", DeckListPrinter.headerFont, 40, DeckListPrinter.fixedFont, rightFormat));
			columns.Add(new ColumnSpec("比率", DeckListPrinter.headerFont, 40, DeckListPrinter.fixedFont, rightFormat));
			// Indexed [column, row], so the loops below take rows from dimension 1 and columns
			// from dimension 0.
			object[,] table = DeckAnalysis.BuildCostTable(this.Deck);
			List<string> rowLabels = new List<string>();
			Card.CardKind[] cardTypes = Card.CardTypeOrder();
			rowLabels.AddRange(Array.ConvertAll(cardTypes, DeckListPrinter.GetCardTypeName));
			rowLabels.Add("枚数");
			// Row labels are the card types in CardTypeOrder followed by the count and ratio rows;
			// there must be at least as many labels as the table has rows.
			rowLabels.Add("比率");
			List<List<string>> rows = new List<List<string>>();
			for (int rowIndex = 0; rowIndex <= table.GetUpperBound(1); rowIndex++)
			{
				List<string> cells = new List<string>();
				cells.Add(rowLabels[rowIndex]);
				for (int columnIndex = 0; columnIndex <= table.GetUpperBound(0); columnIndex++)
				{
					cells.Add((table[columnIndex, rowIndex] == null) ? string.Empty : table[columnIndex, rowIndex].ToString());
				}
				rows.Add(cells);
			}
			return this.DrawTable(g, bounds.Location, columns, rows, RowHeight);
		}

		private Rectangle DrawCardList(Graphics g, Rectangle bounds, int minRows)
		{
			List<ColumnSpec> columns = new List<ColumnSpec>();
			StringFormat levelFormat = rightFormat;
			levelFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			columns.Add(new ColumnSpec("コード", DeckListPrinter.headerFont, 55, DeckListPrinter.fixedFont, centerFormat));
			columns.Add(new ColumnSpec("色", DeckListPrinter.headerFont, 35, DeckListPrinter.bodyFont, centerFormat));
			columns.Add(new ColumnSpec("タイプ", DeckListPrinter.headerFont, 50, DeckListPrinter.narrowFont, centerFormat));
			columns.Add(new ColumnSpec("系統", DeckListPrinter.headerFont, 60, DeckListPrinter.narrowFont, centerFormat));
			columns.Add(new ColumnSpec("Lv1", DeckListPrinter.headerFont, 55, DeckListPrinter.fixedFont, levelFormat));
			columns.Add(new ColumnSpec("Lv2", DeckListPrinter.headerFont, 55, DeckListPrinter.fixedFont, levelFormat));
			columns.Add(new ColumnSpec("Lv3", DeckListPrinter.headerFont, 60, DeckListPrinter.fixedFont, levelFormat));
			columns.Add(new ColumnSpec("Lv4", DeckListPrinter.headerFont, 60, DeckListPrinter.fixedFont, levelFormat));
			columns.Add(new ColumnSpec("能力", DeckListPrinter.headerFont, 60, DeckListPrinter.bodyFont, centerFormat));
			columns.Add(new ColumnSpec("コスト", DeckListPrinter.headerFont, 40, DeckListPrinter.fixedFont, centerFormat));
			columns.Add(new ColumnSpec("名前", DeckListPrinter.headerFont, 170, DeckListPrinter.bodyFont, leftFormat));
			columns.Add(new ColumnSpec("枚数", DeckListPrinter.smallFont, 30, DeckListPrinter.fixedFont, rightFormat));
			// The first list of a job builds the queue from cards with a nonzero quantity; later
			// pages reuse what the previous page left.
			Queue<DeckCard> queue = (this.pendingCards != null) ? this.pendingCards : new Queue<DeckCard>(this.Deck.DeckCards.FindAll(DeckListPrinter.HasCount));
			Rectangle drawn = this.DrawCardRows(g, bounds, columns, queue, minRows);
			// Anything left in the queue means another page is needed, and the remainder is kept
			// for it.
			if (queue.Count != 0)
			{
				this.hasMorePages = true;
				this.pendingCards = queue;
			}
			else
			{
				this.hasMorePages = false;
				this.pendingCards = null;
			}
			return drawn;
		}

		private Rectangle DrawCardRows(Graphics g, Rectangle bounds, List<ColumnSpec> columns, Queue<DeckCard> queue, int minRows)
		{
			int usedHeight = RowHeight;
			List<List<string>> rows = new List<List<string>>();
			// Runs while cards remain or until minRows rows exist, so short lists are padded with
			// blank rows; the height check inside can stop it sooner.
			for (int index = 0; index < minRows || queue.Count != 0; index++)
			{
				List<string> row;
				if (queue.Count != 0)
				{
					DeckCard deckCard = queue.Dequeue();
					string abilityText = string.Empty;
					Card.CardKind cardType = deckCard.Card.CardType;
					// Spirits list their skill names joined by "/". Magic shows F when its second
					// text is empty and M / F when only the third is, otherwise nothing. Other
					// types stay blank.
					if (cardType == Card.CardKind.Spirit)
					{
						string skillSeparator = "/";
						Skill[] skills = deckCard.Card.Skills;
						abilityText = string.Join(skillSeparator, Array.ConvertAll(skills, DeckListPrinter.GetSkillLabel));
					}
					else if (cardType == Card.CardKind.Magic)
					{
						if (deckCard.Card.Effect.Texts[1].Length == 0)
						{
							abilityText = "F";
						}
						else if (deckCard.Card.Effect.Texts[2].Length == 0)
						{
							abilityText = "M / F";
						}
					}
					List<string> cells = new List<string>();
					// Padded to 8 so short codes line up in the fixed-width font.
					cells.Add(deckCard.Card.ShortName.PadRight(8));
					cells.Add(Card.ElementsToText(deckCard.Card.Colors));
					cells.Add(Card.CardTypeName(deckCard.Card.CardType));
					string tribeSeparator = "/";
					Tribe[] tribes = deckCard.Card.Tribes;
					cells.Add(string.Join(tribeSeparator, Array.ConvertAll(tribes, DeckListPrinter.GetTribeKeyword)));
					cells.Add(Card.FormatCostLabel(deckCard.Card, 1));
					cells.Add(Card.FormatCostLabel(deckCard.Card, 2));
					cells.Add(Card.FormatCostLabel(deckCard.Card, 3));
					cells.Add(Card.FormatCostLabel(deckCard.Card, 4));
					cells.Add(abilityText);
					// The cost is padded to two characters, then the colour cost follows in
					// brackets. Example: cost 5 and colour cost 2 give " 5(2)".
					cells.Add(string.Format("{0}({1})", deckCard.Card.Cost.ToString().PadLeft(2), deckCard.Card.ColorCost.ToString()));
					cells.Add(deckCard.Card.Title);
					// Only cards with a nonzero quantity enter the queue, so Quantity holds a
					// value here.
					cells.Add(deckCard.Quantity.Value.ToString());
					row = cells;
				}
				else
				{
					row = null;
				}
				rows.Add(row);
				usedHeight += RowHeight;
				// Stops when one more row would exceed the height. Example: with height 697, after
				// the 40th row usedHeight is 697; 697 < 714 breaks, so the header plus 40 rows
				// fill exactly 697.
				if (bounds.Height < usedHeight + RowHeight)
				{
					break;
				}
			}
			return this.DrawTable(g, bounds.Location, columns, rows, RowHeight);
		}

		private Rectangle DrawTable(Graphics g, Point origin, List<ColumnSpec> columns, List<List<string>> rows, int rowHeight)
		{
			PrintCursor cursor = new PrintCursor(origin.X, origin.Y);
			// Remembers the starting X so that each row returns to the left edge after advancing
			// across the columns.
			cursor.PushX();
			cursor.Mode = PrintCursor.MoveFlags.MoveX;
			foreach (ColumnSpec column in columns)
			{
				// Header cells copy the column's style but use the header font, centred format and
				// header text.
				PrintStyle header = new PrintStyle(column)
				{
					Font = column.HeaderFont,
					Format = centerFormat,
					Text = column.HeaderText
				};
				header.Bounds = cursor.Advance(column.ColumnWidth, rowHeight);
				header.Draw(g);
			}
			cursor.PopX();
			cursor.Y += rowHeight;
			foreach (List<string> row in rows)
			{
				cursor.PushX();
				int i;
				for (i = 0; i < columns.Count; i++)
				{
					string text;
					// Null rows, and rows shorter than the column list, draw as empty bordered
					// cells.
					if (row != null && i < row.Count)
					{
						text = row[i];
					}
					else
					{
						text = string.Empty;
					}
					PrintStyle cell = new PrintStyle(columns[i])
					{
						Text = text
					};
					cell.Bounds = cursor.Advance(columns[i].ColumnWidth, rowHeight);
					cell.Draw(g);
				}
				cursor.PopX();
				cursor.Y += rowHeight;
			}
			int totalWidth = 0;
			// The header plus one row per entry. Example: ten rows at 17 give 187.
			int totalHeight = (rows.Count + 1) * rowHeight;
			columns.ForEach(spec => totalWidth += spec.ColumnWidth);
			Rectangle frame = new Rectangle(origin.X, origin.Y, totalWidth, rowHeight);
			Pen pen = new Pen(Color.Black);
			pen.Width = 1f;
			// Frames the header row, then reuses the rectangle to frame the whole table, which
			// leaves a line under the header and an outer border.
			g.DrawRectangle(pen, frame);
			frame.Height = (rows.Count + 1) * rowHeight;
			g.DrawRectangle(pen, frame);
			pen.Dispose();
			return new Rectangle(origin.X, origin.Y, totalWidth, totalHeight);
		}

		static DeckListPrinter()
		{
			headerFont = new Font("ＭＳ Ｐゴシック", 7f);
			smallFont = new Font("ＭＳ Ｐゴシック", 5f);
			bodyFont = new Font("ＭＳ Ｐゴシック", 8f);
			narrowFont = new Font("ＭＳ Ｐゴシック", 7f);
			fixedFont = new Font("ＭＳ ゴシック", 8f);
		}

		private static string GetCardTypeName(Card.CardKind cardType)
		{
			return Card.CardTypeName(cardType);
		}

		private static bool HasCount(DeckCard deckCard)
		{
			// A null quantity counts as 0, so such cards are left off the list.
			return deckCard.Quantity.GetValueOrDefault() != 0;
		}

		private static string GetSkillLabel(Skill skill)
		{
			return skill.Entry.Query;
		}

		private static string GetTribeKeyword(Tribe tribe)
		{
			return tribe.Keyword;
		}

		/// <summary>
		/// A PrintStyle carrying a column's body font, format and 0.5 border, plus the header text,
		/// header font and width that DrawTable reads.
		/// </summary>
		private class ColumnSpec : PrintStyle
		{
			private string headerText;

			private Font headerFont;

			private int columnWidth;

			public string HeaderText
			{
				get
				{
					return this.headerText;
				}
				private set
				{
					this.headerText = value;
				}
			}

			public Font HeaderFont
			{
				get
				{
					return this.headerFont;
				}
				private set
				{
					this.headerFont = value;
				}
			}

			public int ColumnWidth
			{
				get
				{
					return this.columnWidth;
				}
				private set
				{
					this.columnWidth = value;
				}
			}

			public ColumnSpec(string headerText, Font headerFont, int columnWidth, Font font, StringFormat format)
			{
				this.HeaderText = headerText;
				this.HeaderFont = headerFont;
				this.ColumnWidth = columnWidth;
				this.Font = font;
				this.Format = format;
				this.HasBorder = true;
				this.BorderWidth = 0.5f;
			}
		}
	}
}
