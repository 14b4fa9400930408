/*
 * Builds a column filter menu over card names grouped by the first character of their reading, and
 * adds fuzzy-search and related-card filters. CreateExtraItems walks the special-card-name groups
 * from CardRepository once per kana row. For each row it makes a plain submenu that matches cell
 * text against the group's names, and a parallel "関連カード" submenu whose items instead match rows
 * whose card is in the group's card list. CreateFilterItem offers a related-card item per card,
 * and CreateToolItems adds a text box whose Enter key creates a FuzzySearchItem. FilterItem
 * handles both modes and switches between them on whether targetCards is null.
 */
namespace App.Filters
{
    using Abilities2;
    using App.Settings;
    using CardBrowser;
    using Cards;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class KanaMenuFilter : ColumnFilterMenuBase
    {
        /// <summary>
        /// Created in CreateToolItems and read and cleared by OnSearchKeyPress, so it stays null
        /// until CreateToolItems has run.
        /// </summary>
        private ToolStripTextBox searchBox;

        public KanaMenuFilter(DataGridViewColumn column)
            : base(column, false)
        {
            base.ShowRowItem = true;
        }

        protected override List<ColumnFilterMenuBase.FilterMenuItem> CreateExtraItems()
        {
            List<ColumnFilterMenuBase.FilterMenuItem> items = new List<ColumnFilterMenuBase.FilterMenuItem>();
            // Collects the related-card counterpart of each initial submenu; it is appended at the
            // end even when no group has cards.
            FilterItem relatedRoot = new FilterItem();
            relatedRoot.Text = "関連カード";
            // Each string is one row of initial characters, with plain and voiced forms in both
            // scripts, and the last row is digits. A group lands in a row when any of its readings
            // begins with one of these characters, so a group whose readings start in different
            // rows appears in each of them.
            foreach (string initials in new string[] { "あいうえおアイウエオヴ", "かきくけこがぎぐげごカキクケコガギグゲゴ", "さしすせそざじずぜぞサシスセソザジズゼゾ", "たちつてとだぢづでどタチツテトダヂヅデド", "なにぬねのナニヌネノ", "はひふへほばびぶべぼぱぴぷぺぽハヒフヘホバビブベボパピプペポ", "まみむめもマミムメモ", "やゆよヤユヨ", "らりるれろラリルレロ", "わワ", "0123456789" })
            {
                FilterItem initialItem = new FilterItem();
                initialItem.Text = initials.Substring(0, 1);
                // The digit row is labelled "数字" instead of "0"; every other row is labelled with
                // its first character, e.g. the か row shows "か".
                initialItem.Text = (initialItem.Text == "0") ? "数字" : initialItem.Text;
                foreach (SpecialCardName group in this.FindByInitial(initials))
                {
                    FilterItem groupItem = new FilterItem();
                    // The caption shows each pair through FormatPair, joined by "/", while names
                    // keeps only the keys, which Matches searches for in the cell text.
                    groupItem.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(group.Pairs, FormatPair));
                    groupItem.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(group.Pairs, GetKey);
                    initialItem.DropDownItems.Add(groupItem);
                }
                // Rows with no matching group are left out rather than shown as empty submenus.
                if (initialItem.DropDownItems.Count != 0)
                {
                    items.Add(initialItem);
                }
                FilterItem relatedInitialItem = new FilterItem();
                relatedInitialItem.Text = initials.Substring(0, 1);
                relatedInitialItem.Text = (relatedInitialItem.Text == "0") ? "数字" : relatedInitialItem.Text;
                // The same groups, filtered to those with at least one card; setting targetCards
                // switches FilterItem.Matches from text search to card comparison.
                foreach (SpecialCardName relatedGroup in this.FindByInitial(initials).FindAll(HasCards))
                {
                    FilterItem relatedGroupItem = new FilterItem();
                    relatedGroupItem.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(relatedGroup.Pairs, FormatPair));
                    relatedGroupItem.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(relatedGroup.Pairs, GetKey);
                    relatedGroupItem.targetCards = relatedGroup.Cards;
                    relatedInitialItem.DropDownItems.Add(relatedGroupItem);
                }
                if (relatedInitialItem.DropDownItems.Count != 0)
                {
                    relatedRoot.DropDownItems.Add(relatedInitialItem);
                }
            }
            FilterItem otherItem = new FilterItem();
            otherItem.Text = "他";
            // Groups with an empty reading can't be placed by InitialMatcher, so they are gathered
            // under "他". A group with both an empty and a non-empty reading shows up here and also
            // under its initial.
            foreach (SpecialCardName group in CardRepository.SpecialCardNames.SpecialCards.FindAll(HasEmptyReading))
            {
                FilterItem otherGroupItem = new FilterItem();
                otherGroupItem.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(group.Pairs, FormatPair));
                otherGroupItem.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(group.Pairs, GetKey);
                otherItem.DropDownItems.Add(otherGroupItem);
            }
            if (otherItem.DropDownItems.Count != 0)
            {
                items.Add(otherItem);
            }
            FilterItem relatedOtherItem = new FilterItem();
            relatedOtherItem.Text = "他";
            // Related version of "他", limited to groups that also have cards.
            foreach (SpecialCardName group in CardRepository.SpecialCardNames.SpecialCards.FindAll(HasEmptyReadingAndCards))
            {
                FilterItem relatedOtherGroupItem = new FilterItem();
                relatedOtherGroupItem.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(group.Pairs, FormatPair));
                relatedOtherGroupItem.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(group.Pairs, GetKey);
                relatedOtherGroupItem.targetCards = group.Cards;
                relatedOtherItem.DropDownItems.Add(relatedOtherGroupItem);
            }
            if (relatedOtherItem.DropDownItems.Count != 0)
            {
                relatedRoot.DropDownItems.Add(relatedOtherItem);
            }
            // The result lists the initial rows first, then "他", with the related root always
            // last.
            items.Add(relatedRoot);
            return items;
        }

        /// <summary>
        /// Returns every special-name group with at least one reading that starts with a character
        /// of initials; the list is rebuilt from the repository on each call.
        /// </summary>
        private List<SpecialCardName> FindByInitial(string initials)
        {
            InitialMatcher matcher = new InitialMatcher();
            matcher.initialChars = initials;
            return CardRepository.SpecialCardNames.SpecialCards.FindAll(new Predicate<SpecialCardName>(matcher.MatchesInitial));
        }

        protected override ColumnFilterMenuBase.FilterMenuItem CreateFilterItem(Card card)
        {
            // Cards with no related cards yield null instead of an item.
            if (card.RelatedCards.Length == 0)
            {
                return null;
            }
            FilterItem item = new FilterItem();
            // names holds only the card's title, but because targetCards is set, matching goes by
            // the related cards, not by text.
            item.Text = "効果に [" + card.Title + "] を含むカード";
            item.names = new string[] { card.Title };
            item.targetCards = card.RelatedCards;
            return item;
        }

        protected override ToolStripItem[] CreateToolItems()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            // The text box sits inside this submenu with the IME switched on, so kana can be typed
            // directly.
            item.Text = "あいまい検索";
            this.searchBox = new ToolStripTextBox();
            this.searchBox.Control.ImeMode = ImeMode.On;
            item.DropDownItems.Add(this.searchBox);
            this.searchBox.KeyPress += new KeyPressEventHandler(this.OnSearchKeyPress);
            return new ToolStripItem[] { item };
        }

        /// <summary>
        /// Enter turns the typed text into a new checked search item; unchecking it later asks the
        /// base menu to remove it (RemoveFilterItem).
        /// </summary>
        private void OnSearchKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // The box text is read here, before it is cleared below.
                FuzzySearchItem searchItem = new FuzzySearchItem(this.searchBox.Text);
                searchItem.Text = "検索 [" + this.searchBox.Text + "] ";
                base.AddFilterItem(searchItem);
                // Unchecking the item at any later time removes it from the menu; checking it does
                // nothing extra.
                searchItem.CheckedChanged += delegate (object source, EventArgs args) {
                    if (!searchItem.Checked)
                    {
                        this.RemoveFilterItem(searchItem);
                    }
                };
                this.searchBox.Text = string.Empty;
                ((ToolStripMenuItem) this.searchBox.OwnerItem).HideDropDown();
                // PerformClick raises the item's Click as if the user had chosen it, so the new
                // search applies at once.
                searchItem.PerformClick();
                // Marking the key handled keeps the Enter character out of the text box.
                e.Handled = true;
            }
        }

        private static string FormatPair(SpecialCardName.TokenPair pair)
        {
            // Example: Key "A" with Value "a" gives "A ( a )"; when both are "A", only "A" is
            // shown.
            if (pair.Key != pair.Value)
            {
                return string.Format("{0} ( {1} )", pair.Key, pair.Value);
            }
            return pair.Key;
        }

        private static string GetKey(SpecialCardName.TokenPair pair)
        {
            return pair.Key;
        }

        private static bool HasCards(SpecialCardName group)
        {
            return (group.Cards.Length != 0);
        }

        private static bool HasEmptyReading(SpecialCardName group)
        {
            // True when any pair's reading is empty, which are exactly the pairs InitialMatcher
            // rejects.
            return Array.Exists<SpecialCardName.TokenPair>(group.Pairs, delegate (SpecialCardName.TokenPair pair) {
                return pair.Value.Length == 0;
            });
        }

        private static bool HasEmptyReadingAndCards(SpecialCardName group)
        {
            return Array.Exists<SpecialCardName.TokenPair>(group.Pairs, delegate (SpecialCardName.TokenPair pair) {
                return pair.Value.Length == 0;
            }) && (group.Cards.Length != 0);
        }

        protected class FilterItem : ColumnFilterMenuBase.FilterMenuItem
        {
            public Card[] targetCards;
            public string[] names;

            /// <summary>
            /// Example: names {"X","Y"} give "X・Y", or "X・Y:[関連]" for a related item.
            /// </summary>
            public override string GetCaption()
            {
                if (this.targetCards == null)
                {
                    return string.Join("・", this.names);
                }
                return (string.Join("・", this.names) + ":[関連]");
            }

            public override bool Matches(DataGridViewCell cell)
            {
                // Text mode is true if the cell string contains any name as a substring, e.g. name
                // "Dragon" matches "Red Dragon".
                if (this.targetCards == null)
                {
                    string text = (string) cell.Value;
                    foreach (string name in this.names)
                    {
                        if (text.Contains(name))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                // Related mode compares the row's card against targetCards with ==, not by title.
                SameCardMatcher matcher = new SameCardMatcher();
                matcher.card = ((RecordRow) cell.OwningRow).Card;
                return Array.Exists<Card>(this.targetCards, new Predicate<Card>(matcher.IsSame));
            }

            private sealed class SameCardMatcher
            {
                public Card card;

                internal bool IsSame(Card other)
                {
                    return (other == this.card);
                }
            }
        }

        protected class FuzzySearchItem : ColumnFilterMenuBase.FilterMenuItem
        {
            private Card[] cards;
            private string keyword;

            public FuzzySearchItem(string keyword)
            {
                // The third argument is true only for a one-character keyword; the resolved card
                // list is fixed when the item is created.
                ReadingResolver resolver = new ReadingResolver(keyword, true, keyword.Length == 1, false);
                this.cards = Array.ConvertAll<MatchResult, Card>(resolver.Matches, delegate (MatchResult result) {
                    return result.Card;
                });
                this.keyword = keyword;
            }

            public override string GetCaption()
            {
                return ("あいまい検索 [" + this.keyword + "]");
            }

            public override bool Matches(DataGridViewCell cell)
            {
                // Titles must equal the cell text exactly and case-sensitively; a partial title
                // does not match here.
                string title = (string) cell.Value;
                foreach (Card card in this.cards)
                {
                    if (card.Title == title)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private sealed class InitialMatcher
        {
            public string initialChars;

            internal bool MatchesInitial(SpecialCardName group)
            {
                return Array.Exists<SpecialCardName.TokenPair>(group.Pairs, new Predicate<SpecialCardName.TokenPair>(this.MatchesInitialOf));
            }

            internal bool MatchesInitialOf(SpecialCardName.TokenPair pair)
            {
                // Only the first character of the reading is tested; an empty reading never
                // matches, so such groups fall under "他".
                return ((pair.Value.Length != 0) && this.initialChars.Contains(pair.Value.Substring(0, 1)));
            }
        }
    }
}
