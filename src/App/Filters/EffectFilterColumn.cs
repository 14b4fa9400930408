/*
 * Builds the filter menu for a grid column of card effect timings, plus a free-text effect search
 * box. CreateExtraItems reads the repository's effect timing entries and sorts each one into own,
 * opponent, both or this-card submenus by tag prefix or group key. Entries that have related cards
 * also get a second item, grouped by the first three characters of their query. Fixed items for
 * description, fusion, sealed, U trigger, U hand, main and flash are placed around them.
 * FilterItem tests its flags in a fixed order, so the first set flag decides; SearchTextItem fixes
 * its matching cards once, when it is built.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Filters {
	/// <summary>
	/// 効果タイミング
	/// </summary>
	class EffectFilterColumn : ColumnFilterMenuBase {
		public EffectFilterColumn(System.Windows.Forms.DataGridViewColumn column)
			: base(column, false) {
		}

		public EffectFilterColumn(System.Windows.Forms.DataGridViewColumn column, bool rebuild)
			: base(column, rebuild) {
		}

		/// <summary>
		/// Final top-level order: 記述有, 記述無, Uハンド, Uトリガー, 封印中, 合体中, メイン, フラッシュ, then ungrouped
		/// timing entries, then the own, opponent, both, this-card and related submenus.
		/// </summary>
		protected override List<ColumnFilterMenuBase.FilterMenuItem> CreateExtraItems() {
			#region メニューの作成
			FilterItem related = new FilterItem();
			related.Text = "関連カード";
			FilterItem ownStep = new FilterItem();
			ownStep.Text = "自分のステップ";
			FilterItem ownRelated = new FilterItem();
			ownRelated.Text = "自分のステップ";
			FilterItem opponentStep = new FilterItem();
			opponentStep.Text = "相手のステップ";
			FilterItem opponentRelated = new FilterItem();
			opponentRelated.Text = "相手のステップ";
			FilterItem bothStep = new FilterItem();
			bothStep.Text = "お互いのステップ";
			FilterItem bothRelated = new FilterItem();
			bothRelated.Text = "お互いのステップ";
			FilterItem thisCard = new FilterItem();
			thisCard.Text = "このカード";
			FilterItem thisCardRelated = new FilterItem();
			thisCardRelated.Text = "このカード";

			List<ColumnFilterMenuBase.FilterMenuItem> items = new List<global::App.Filters.ColumnFilterMenuBase.FilterMenuItem>();
			items.Add(new FilterItem() { Text = "メイン", IsMain = true });
			items.Add(new FilterItem() { Text = "フラッシュ", IsFlash = true });

			foreach (Cards.EffectEntry entry in global::App.Settings.CardRepository.EffectTimings.Items) {
				FilterItem stepItem = new FilterItem();
				// The caption falls back to the tag when the entry has no query text.
				stepItem.Text = entry.Info.Query.Length != 0 ? entry.Info.Query : entry.Info.Tag;
				stepItem.Step = entry;
				// Appending "/" makes Split return at least one element, even for an empty tag;
				// for example "破壊/相手" gives "破壊" and "BT" gives "BT".
				string groupKey = (entry.Info.Tag + "/").Split('/')[0];

				if (entry.Info.Tag.StartsWith("自"))
					ownStep.DropDownItems.Add(stepItem);
				else if (entry.Info.Tag.StartsWith("相"))
					opponentStep.DropDownItems.Add(stepItem);
				else if (entry.Info.Tag.StartsWith("互"))
					bothStep.DropDownItems.Add(stepItem);
				else {
					// Tags "M" and "F" are left out because the fixed メイン and フラッシュ items already
					// match cards by those tags.
					if (Array.Exists(new string[] { "煌臨", "召喚", "配置", "破壊", "BT", "AT", "BL", "BAT" }, delegate(string x) { return x == groupKey; }))
						thisCard.DropDownItems.Add(stepItem);
					else if (entry.Info.Tag != "M" && entry.Info.Tag != "F")
						items.Add(stepItem);
				}

				// Reading RelatedCards runs the lazy scan over every card the first time, so
				// building this menu triggers that scan for each entry with a non-empty query.
				if (entry.RelatedCards.Length != 0) {
					FilterItem relatedItem = new FilterItem();
					relatedItem.Text = entry.Info.Query.Length != 0 ? entry.Info.Query : entry.Info.Tag;
					relatedItem.Step = entry;
					relatedItem.RelatedCards = entry.RelatedCards;
					// Padding with three spaces keeps Substring(0, 3) from throwing on queries
					// shorter than three characters; for example "『自分の…" gives "『自分". Each matched
					// case uses continue, so the item is not also added to the top-level related
					// menu.
					switch ((entry.Info.Query + "   ").Substring(0, 3)) {
						case "『自分":
							ownRelated.DropDownItems.Add(relatedItem);
							continue;
						case "『相手":
							opponentRelated.DropDownItems.Add(relatedItem);
							continue;
						case "『お互":
							bothRelated.DropDownItems.Add(relatedItem);
							continue;
						case "『この":
							thisCardRelated.DropDownItems.Add(relatedItem);
							continue;
					}
					related.DropDownItems.Add(relatedItem);
				}
			}

			items.Insert(0, new FilterItem() { Text = "合体中", IsFusion = true });
			items.Insert(0, new FilterItem() { Text = "封印中", IsSealed = true });
			items.Insert(0, new FilterItem() { Text = "Uトリガー/WUトリガー/TUトリガー", IsUTrigger = true });
			items.Insert(0, new FilterItem() { Text = "Uハンド", IsUHand = true });

			items.Add(ownStep);
			items.Add(opponentStep);
			items.Add(bothStep);
			items.Add(thisCard);

			// Only related submenus that received items are nested under related; related itself
			// is added even when it is empty.
			foreach (ToolStripMenuItem item in new ToolStripMenuItem[] { ownRelated, opponentRelated, bothRelated, thisCardRelated }) {
				if (item.DropDownItems.Count != 0)
					related.DropDownItems.Add(item);
			}

			items.Add(related);

			// 記述無 sets no flag and no Step, so its Matches falls through to the final branch and
			// selects cards without effect data.
			items.Insert(0, new FilterItem() { Text = "<<記述有>>", HasDescription = true });
			items.Insert(1, new FilterItem() { Text = "<<記述無>>", HasDescription = false });

			return items;
			#endregion
		}

		/// <summary>
		/// Assigned in CreateToolItems and read by the KeyPress handler to get the typed text.
		/// </summary>
		private ToolStripTextBox searchBox;

		protected override ToolStripItem[] CreateToolItems() {
			#region フリーワードを作る
			ToolStripMenuItem searchMenu = new ToolStripMenuItem();
			searchMenu.Text = "効果検索";
			searchBox = new ToolStripTextBox();
			searchBox.Control.ImeMode = System.Windows.Forms.ImeMode.On;
			searchMenu.DropDownItems.Add(searchBox);
			// Only Enter ('\r') acts. Each press adds a new search filter item; unchecking that
			// item later removes it again.
			searchBox.KeyPress += (object sender, KeyPressEventArgs e) => {
				if (e.KeyChar != '\r')
					return;

				SearchTextItem searchItem = new SearchTextItem(searchBox.Text);
				searchItem.Text = "検索 [" + searchBox.Text + "] ";
				AddFilterItem(searchItem);
				// Unchecking a search item removes it from the menu.
				searchItem.CheckedChanged += (object sender1, System.EventArgs e2) => {
					if (!searchItem.Checked)
						RemoveFilterItem(searchItem);
				};
				((ToolStripMenuItem)searchBox.OwnerItem).HideDropDown();
				searchItem.PerformClick();
				// Marking the key handled stops the text box from processing the Enter further.
				e.Handled = true;
			};
			return new ToolStripMenuItem[] { searchMenu };
			#endregion
		}

		protected class FilterItem : ColumnFilterMenuBase.FilterMenuItem {
			public global::Cards.EffectEntry Step;
			public global::Cards.Card[] RelatedCards;

			public bool HasDescription;
			public bool IsFusion;
			public bool IsSealed;
			public bool IsUTrigger;
			public bool IsUHand;
			public bool IsMain;
			public bool IsFlash;

			/// <summary>
			/// Checks run in the same order as Matches, so each item's caption names the condition
			/// that Matches actually tests.
			/// </summary>
			public override string GetCaption() {
				if (HasDescription)
					return "記述有";

				if (IsFusion)
					return "合体中";
				else if (IsSealed)
					return "封印中";
				else if (IsUTrigger)
					return "Uトリガー/WUトリガー/TUトリガー";
				else if (IsUHand)
					return "Uハンド";
				else if (IsMain)
					return "メイン";
				else if (IsFlash)
					return "フラッシュ";

				// The related check comes before Step because related items set both fields.
				if (RelatedCards != null)
					return this.Step.Info.Query + ":[関連]";

				if (Step != null)
					return this.Step.Info.Query;

				return "記述無";
			}

			/// <summary>
			/// Casts the cell to CategoryCell, so this item only works on cells of that type.
			/// Related items compare the row's card by reference and ignore CardData; Step items
			/// look for that exact entry object among the cell's steps.
			/// </summary>
			public override bool Matches(DataGridViewCell cell) {
				global::Cells.CategoryCell categoryCell = (global::Cells.CategoryCell)cell;
				if (HasDescription)
					return categoryCell.CardData != null;
				if (this.IsFusion) {
					return categoryCell.CardData != null && Array.Exists(categoryCell.CardData.BraveLevelFlags, delegate(bool flag) { return flag; });
				}
				else if (IsSealed) {
					return categoryCell.CardData != null && Array.Exists(categoryCell.CardData.SealFlags, delegate(bool flag) { return flag; });
				}
				else if (IsUTrigger) {
					return categoryCell.CardData != null && Array.Exists(categoryCell.CardData.UTriggerFlags, delegate(bool flag) { return flag; });
				}
				else if (IsUHand) {
					return categoryCell.CardData != null && Array.Exists(categoryCell.CardData.UHandFlags, delegate(bool flag) { return flag; });
				}
				else if (IsMain) {
					// Null slots in Steps are skipped. An entry counts as a main-timing step when
					// its tag equals "M", and as a flash step when it equals "F".
					return categoryCell.CardData != null && Array.Exists(categoryCell.CardData.Steps, delegate(global::Cards.EffectEntry step) { return step != null && step.Info.Tag == "M"; });
				}
				else if (IsFlash) {
					return categoryCell.CardData != null && Array.Exists(categoryCell.CardData.Steps, delegate(global::Cards.EffectEntry step) { return step != null && step.Info.Tag == "F"; });
				}
				else if (RelatedCards != null) {
					global::CardBrowser.RecordRow row = (global::CardBrowser.RecordRow)cell.OwningRow;
					return Array.Exists(RelatedCards, delegate(global::Cards.Card related) { return related == row.Card; });
				}
				else if (Step != null) {
					if (categoryCell.CardData != null && Array.Exists(categoryCell.CardData.Steps, delegate(global::Cards.EffectEntry step) { return step == Step; }))
						return true;
					return false;
				}
				else {
					// When no flag, RelatedCards or Step is set, the item selects cards with no
					// effect data.
					return categoryCell.CardData == null;
				}
			}
		}

		/// <summary>
		/// フリーワード検索
		/// </summary>
		protected class SearchTextItem : ColumnFilterMenuBase.FilterMenuItem {
			global::Cards.Card[] cards;
			string searchText;

			/// <summary>
			/// The parser runs once, here. The filter keeps this card array afterwards and never
			/// searches again.
			/// </summary>
			public SearchTextItem(string searchText) {
				Abilities2.AbilityParser parser = new global::Abilities2.AbilityParser(searchText);
				this.cards = parser.Matches;
				this.searchText = searchText;
			}

			public override string GetCaption() {
				return "効果検索 [" + this.searchText + "]";
			}

			/// <summary>
			/// The row's card is matched against the stored array by reference, with a linear scan.
			/// </summary>
			public override bool Matches(DataGridViewCell cell) {
				global::CardBrowser.RecordRow row = (global::CardBrowser.RecordRow)cell.OwningRow;
				foreach (var card in this.cards)
					if (card == row.Card)
						return true;
				return false;
			}
		}
	}
}
