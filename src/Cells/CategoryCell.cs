/*
 * A grid cell showing a card's effect timing labels, reached through the owning row's card.
 * CardData is null when the card has no effect data. Reset fills the value and tooltip with the
 * non-empty step labels, one per line. GetCategories instead joins the distinct step tags with
 * "・".
 */
using System;
using System.Collections.Generic;

namespace Cells {
	class CategoryCell : System.Windows.Forms.DataGridViewTextBoxCell, ICellState {
		public global::Cards.CardText CardData {
			get {
				return ((global::CardBrowser.CardGridRow)OwningRow).Card.Effect;
			}
		}

		public string GetText() {
			if (CardData == null)
				return null;

			// Null and empty labels are dropped before joining with CRLF.
			return string.Join("\r\n", Array.FindAll(CardData.StepLabels, new Predicate<string>(CategoryCell.IsNotEmpty)));
		}
		private static bool IsNotEmpty(string x) {
			return x != null && 0 < x.Length;
		}

		public object GetCategories() {
			if (CardData == null)
				return null;

			Cards.EffectEntry[] steps = Array.FindAll(CardData.Steps, new Predicate<global::Cards.EffectEntry>(CategoryCell.IsNotNull));
			List<Cards.EffectEntry> distinct = new List<global::Cards.EffectEntry>();
			foreach (Cards.EffectEntry step in steps) {
				// De-duplicates by reference and keeps the first occurrence, so the tags stay in
				// the same order as Steps.
				if (!distinct.Exists(delegate(Cards.EffectEntry x) { return x == step; })) {
					distinct.Add(step);
				}
			}
			List<string> tags = distinct.ConvertAll<string>(delegate(global::Cards.EffectEntry x) { return x.Info.Tag; });
			if (global::App.Settings.AppSettings.Instance.UseLongName)
				return string.Join("・", tags.ToArray());
			else {
				return string.Join("・", tags.ToArray());
			}
		}
		private static bool IsNotNull(global::Cards.EffectEntry x) {
			return x != null;
		}

		/// <summary>
		/// Value and tooltip both show the same label text.
		/// </summary>
		public void Reset() {
			this.Value = this.GetText();
			this.ToolTipText = this.GetText();
		}

		public void Refresh() {
		}
	}
}
