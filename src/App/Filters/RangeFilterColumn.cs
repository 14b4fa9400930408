/*
 * Supplies the filter menu and sort order for a card cost column. CreateExtraItems builds
 * exact-value items 0 to 6, a multi-colour item, a colour submenu built from every element, and
 * upper-bound (0–5) and lower-bound (1–6) submenus. Compare orders rows by total colour cost,
 * breaks ties by Cost, and reverses the result for a descending sort. RangeFilterItem matches a
 * cell by the first field that is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Filters {
	class RangeFilterColumn : ColumnFilterMenuBase, System.Collections.IComparer {
		public RangeFilterColumn(System.Windows.Forms.DataGridViewColumn column)
			: base(column, false) {
		}

		protected override List<ColumnFilterMenuBase.FilterMenuItem> CreateExtraItems() {
			RangeFilterItem lower = new RangeFilterItem();
			lower.Text = "下限";
			RangeFilterItem upper = new RangeFilterItem();
			upper.Text = "上限";

			List<ColumnFilterMenuBase.FilterMenuItem> items = new List<global::App.Filters.ColumnFilterMenuBase.FilterMenuItem>();
			// Each pass adds the exact item for i. Lower bounds skip 0 and upper bounds skip 6, so
			// lower runs 1–6 and upper runs 0–5.
			for (int i = 0; i <= 6; i++) {
				RangeFilterItem valueItem = new RangeFilterItem();
				valueItem.Text = i.ToString();
				valueItem.ExactValue = i;
				if (i != 0) {
					lower.DropDownItems.Add(new RangeFilterItem() {
						Text = i.ToString(),
						MinValue = i
					});
				}
				if (i != 6) {
					upper.DropDownItems.Add(new RangeFilterItem() {
						Text = i.ToString(),
						MaxValue = i
					});
				}
				items.Add(valueItem);
			}
			items.Add(new RangeFilterItem() { Text = "多色", IsMultiColor = true });

			RangeFilterItem color = new RangeFilterItem();
			color.Text = "色";
			items.Add(color);

			foreach (Cards.Card.Element element in global::Cards.Card.AllElements()) {
				RangeFilterItem elementItem = new RangeFilterItem();
				elementItem.AttributeValue = element;
				// The caption is the element's own text, built from a one-element array.
				elementItem.Text = global::Cards.Card.ElementsToText(new global::Cards.Card.Element[] { element });
				color.DropDownItems.Add(elementItem);
			}

			if (upper.DropDownItems.Count != 0)
				items.Add(upper);

			if (lower.DropDownItems.Count != 0)
				items.Add(lower);

			return items;
		}

		/// <summary>
		/// A row with no card compares equal to any other row.
		/// </summary>
		public int Compare(object x, object y) {
			global::CardBrowser.RecordRow rowX = (global::CardBrowser.RecordRow)x;
			global::CardBrowser.RecordRow rowY = (global::CardBrowser.RecordRow)y;
			if (rowX.Card == null || rowY.Card == null)
				return 0;

			// Scaling by 1000 keeps Total as the primary key while Cost stays below 1000. For
			// example, Total 3 with Cost 2 gives 3002, and Total 2 with Cost 9 gives 2009, so the
			// first sorts after the second in ascending order.
			int cost1 = rowX.Card.ColorCost.Total * 1000 + rowX.Card.Cost;
			int cost2 = rowY.Card.ColorCost.Total * 1000 + rowY.Card.Cost;
			int result = cost1.CompareTo(cost2);

			if (SortDirection == System.ComponentModel.ListSortDirection.Ascending) //昇順
				return result;
			else //降順
				return -result;
		}

		protected class RangeFilterItem : ColumnFilterMenuBase.FilterMenuItem {
			public int? ExactValue;
			public global::Cards.Card.Element? AttributeValue;
			public int? MinValue;
			public int? MaxValue;
			public bool IsMultiColor;

			public override string GetCaption() {
				if (IsMultiColor)
					return "多色";

				if (ExactValue.HasValue) {
					return ExactValue.Value.ToString();
				}
				else if (MinValue.HasValue) {
					return MinValue.Value.ToString() + "以上";
				}
				else if (MaxValue.HasValue) {
					return MaxValue.Value.ToString() + "以下";

				}
				else if (AttributeValue.HasValue) {
					return this.Text;
				}
				return string.Empty;
			}

			public override bool Matches(DataGridViewCell cell) {
				global::Cards.Card.CardCost cost = (global::Cards.Card.CardCost)cell.Value;
				// A cost with more than one element counts as multi-colour.
				if (IsMultiColor) {
					if (1 < cost.Elements.Length)
						return true;
				}
				if (ExactValue.HasValue) {
					return ExactValue.Equals(cost.Total);
				}
				else if (MinValue.HasValue) {
					// A null cell value counts as total 0. Every 以上 item has a minimum of at least
					// 1, so none of them match it, while every 以下 item does.
					return MinValue.Value <= (cell.Value == null ? 0 : cost.Total);
				}
				else if (MaxValue.HasValue) {
					return (cell.Value == null ? 0 : cost.Total) <= MaxValue.Value;
				}
				else if (AttributeValue.HasValue) {
					// A colour item requires a non-zero total, and the element must be among the
					// cost's elements.
					return cost.Total != 0 && Array.Exists(cost.Elements, delegate(global::Cards.Card.Element element) { return element == AttributeValue.Value; });
				}
				return cell.Value == null;
			}
		}
	}
}
