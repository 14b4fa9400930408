/*
 * Four grid cell types, each reading its data from the card of the owning row. Reset stores Value
 * (and in some types a tooltip), then Refresh applies colours or fonts based on that data.
 * CodeCell marks codes containing "?", AttributeCell draws secondary colours as labelled circles,
 * InfoCell shows rarity, and AttackCell picks one cost entry by its column index.
 */
using System;
using System.Linq;

namespace Cells {
	class CodeCell : System.Windows.Forms.DataGridViewTextBoxCell, ICellState {
		/// <summary>
		/// Set only by Reset; GetText and Refresh read it, so Reset must run first.
		/// </summary>
		private string code;

		public string GetText() {
			if (code.Contains("?"))
				return Value.ToString() + "(コード未定)";
			return Value.ToString();
		}

		public object GetValue() {
			return ((global::CardBrowser.CardGridRow)OwningRow).Card.FullName;
		}

		public void Refresh() {
			// Only sets red; the colour is never reset here when the code has no "?".
			if (code.Contains("?"))
				Style.ForeColor = System.Drawing.Color.Red;
		}

		public void Reset() {
			code = ((global::CardBrowser.CardGridRow)OwningRow).Card.ShortName;
			Value = code;
			ToolTipText = GetText();
			Refresh();
		}
	}

	class AttributeCell : System.Windows.Forms.DataGridViewTextBoxCell, ICustomPaintedCell, ICellState {
		public Cards.Card.Element[] Attributes {
			get {
				return ((global::CardBrowser.CardGridRow)OwningRow).Card.SecondaryColors;
			}
		}

		public string GetText() {
			return null;
		}

		/// <summary>
		/// The value is the number of secondary colours, or null when there are none.
		/// </summary>
		public object GetValue() {
			if (!Attributes.Any())
				return null;
			return Attributes.Length;
		}

		public void Reset() {
			Value = GetValue();
			Refresh();
		}

		public void Refresh() {
			// Two or more secondary colours make the cell bold and red.
			if (2 <= Attributes.Length) {
				Style.Font = new System.Drawing.Font(global::App.Settings.AppResources.NormalFont, System.Drawing.FontStyle.Bold);
				Style.ForeColor = System.Drawing.Color.Red;
			}
		}

		public bool IsCustomPainted {
			get {
				return true;
			}
		}

		private static System.Drawing.Font labelFont = new System.Drawing.Font("ＭＳ ゴシック", 7F);
		/// <summary>
		/// Draws one circle per secondary colour in a square inset 4 px, with side min(height,
		/// width) − 8, and steps size − 3 px to the right for each. For a 20×60 cell, size is 20:
		/// circles are 12×12, the first at (4,4) and the next 17 px to its right.
		/// </summary>
		public void PaintCell(System.Windows.Forms.DataGridViewCellPaintingEventArgs e) {
			e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, e.CellBounds);
			int size = Math.Min(e.CellBounds.Height, e.CellBounds.Width);
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(4, 4, size - 8, size - 8);
			rect.Offset(e.CellBounds.Location);
			System.Drawing.StringFormat fmt = new System.Drawing.StringFormat();
			fmt.Alignment = System.Drawing.StringAlignment.Center;
			fmt.LineAlignment = System.Drawing.StringAlignment.Center;
			foreach (var element in Attributes) {
				e.Graphics.FillEllipse(global::Cards.Card.BrushFor(element), rect);
				e.Graphics.DrawEllipse(System.Drawing.Pens.Black, rect);
				e.Graphics.DrawString(global::Cards.Card.ElementsToText(new global::Cards.Card.Element[] { element }), labelFont, System.Drawing.SystemBrushes.WindowText, rect, fmt);
				rect.Offset(size - 3, 0);
			}
			// Only the border is left for the default painter, so the circles are not painted
			// over. Handled then stops the grid's own painting of the cell.
			System.Windows.Forms.DataGridViewPaintParts paintPart = e.PaintParts & System.Windows.Forms.DataGridViewPaintParts.Border;
			e.Paint(e.ClipBounds, paintPart);
			e.Handled = true;
		}
	}

	class InfoCell : System.Windows.Forms.DataGridViewTextBoxCell, ICellState {
		public global::Cards.RarityEntry Info {
			get {
				return ((global::CardBrowser.CardGridRow)OwningRow).Card.Rarity;
			}
		}

		public string GetText() {
			return Info.Label;
		}

		public object GetValue() {
			return Info.ShortName;
		}

		public void Reset() {
			Value = GetValue();
			ToolTipText = GetText();
		}

		public void Refresh() {
		}
	}

	class AttackCell : System.Windows.Forms.DataGridViewTextBoxCell, ICellState {
		/// <summary>
		/// Zero-based column position, matched against Slot as Index + 1 when slots do not start at
		/// 1.
		/// </summary>
		private int index;
		public int Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		/// <summary>
		/// If the first cost has Slot 1, the array is read by position: Index 2 gives costs[2], or
		/// null when past the end. Otherwise the entry whose Slot is Index + 1 is searched for, and
		/// null is returned if there is none.
		/// </summary>
		public System.Nullable<Cards.Card.CostEntry> Entry {
			get {
				global::Cards.Card.CostEntry[] costs = ((global::CardBrowser.CardGridRow)OwningRow).Card.Costs;
				if (!costs.Any())
					return null;

				if (costs[0].Slot == 1) {
					if (Index < costs.Length)
						return costs[Index];
					return null;
				}

				return Array.Find(costs, delegate(global::Cards.Card.CostEntry entry) { return entry.Slot == Index + 1; });
			}
		}

		public string GetText() {
			return Convert.ToString(Value);
		}

		public object GetValue() {
			if (Entry != null)
				return Entry.Value.Modifier;
			return null;
		}

		public void Reset() {
			Value = GetValue();
			Refresh();
		}

		/// <summary>
		/// A modifier of 4000 or less turns red; 10000 or more turns bold, small and blue. Values
		/// in between keep the current style.
		/// </summary>
		public void Refresh() {
			if (Entry != null && Entry.Value.Modifier != null) {
				int modifier = Entry.Value.Modifier.Value;
				if (modifier <= 4000)
					Style.ForeColor = System.Drawing.Color.Red;
				if (10000 <= modifier) {
					Style.Font = new System.Drawing.Font(global::App.Settings.AppResources.SmallFont, System.Drawing.FontStyle.Bold);
					Style.ForeColor = System.Drawing.Color.Blue;
				}
			}
		}
	}
}
