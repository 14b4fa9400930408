namespace App.Filters
{
    using Abilities2;
    using App.Settings;
    using CardBrowser;
    using Cards;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Column filter menu for the card-name column: kana-initial groups, related-card groups, and
    /// typed fuzzy searches.
    /// </summary>
    internal class KanaMenuFilter : ColumnFilterMenu2
    {
        private ToolStripTextBox searchBox;

        public KanaMenuFilter(DataGridViewColumn a)
            : base(a, false)
        {
            base.ShowRowItem = true;
        }

        /// <summary>
        /// Builds two parallel trees per initial row: a top-level menu matching names by text, and
        /// a "関連カード" submenu whose items match by card identity. Only initials that yield at least
        /// one group get a menu, so empty rows never show.
        /// </summary>
        protected override List<ColumnFilterMenu2.FilterMenuItem> CreateExtraItems()
        {
            List<ColumnFilterMenu2.FilterMenuItem> list = new List<ColumnFilterMenu2.FilterMenuItem>();
            FilterItem item = new FilterItem();
            item.Text = "関連カード";
            // Each string lists every character (plain, voiced, half-voiced, hiragana and
            // katakana) that counts as one initial row; the first character becomes the menu
            // label.
            foreach (string str in new string[] { "あいうえおアイウエオヴ", "かきくけこがぎぐげごカキクケコガギグゲゴ", "さしすせそざじずぜぞサシスセソザジズゼゾ", "たちつてとだぢづでどタチツテトダヂヅデド", "なにぬねのナニヌネノ", "はひふへほばびぶべぼぱぴぷぺぽハヒフヘホバビブベボパピプペポ", "まみむめもマミムメモ", "やゆよヤユヨ", "らりるれろラリルレロ", "わワ", "0123456789" })
            {
                FilterItem w4 = new FilterItem();
                w4.Text = str.Substring(0, 1);
                // The digit row is labelled "数字" instead of "0".
                w4.Text = (w4.Text == "0") ? "数字" : w4.Text;
                foreach (SpecialCardName r in this.FindByInitial(str))
                {
                    FilterItem w5 = new FilterItem();
                    w5.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(r.Pairs, FormatPair));
                    w5.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(r.Pairs, GetKey);
                    w4.DropDownItems.Add(w5);
                }
                if (w4.DropDownItems.Count != 0)
                {
                    list.Add(w4);
                }
                FilterItem w8 = new FilterItem();
                w8.Text = str.Substring(0, 1);
                w8.Text = (w8.Text == "0") ? "数字" : w8.Text;
                // The related submenu only takes groups that actually have cards, since its items
                // match by card list rather than by name text.
                List<SpecialCardName> list2 = this.FindByInitial(str);
                foreach (SpecialCardName r2 in list2.FindAll(HasCards))
                {
                    FilterItem w9 = new FilterItem();
                    w9.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(r2.Pairs, FormatPair));
                    w9.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(r2.Pairs, GetKey);
                    w9.targetCards = r2.Cards;
                    w8.DropDownItems.Add(w9);
                }
                if (w8.DropDownItems.Count != 0)
                {
                    item.DropDownItems.Add(w8);
                }
            }
            // Groups with an empty reading can never match an initial row, so they are gathered
            // under "他"; a group can appear both here and under an initial if its other pairs have
            // readings.
            FilterItem w = new FilterItem();
            w.Text = "他";
            List<SpecialCardName> list3 = CardRepository.SpecialCardNames.SpecialCards;
            foreach (SpecialCardName r3 in list3.FindAll(HasEmptyReading))
            {
                FilterItem w11 = new FilterItem();
                w11.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(r3.Pairs, FormatPair));
                w11.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(r3.Pairs, GetKey);
                w.DropDownItems.Add(w11);
            }
            if (w.DropDownItems.Count != 0)
            {
                list.Add(w);
            }
            FilterItem w13 = new FilterItem();
            w13.Text = "他";
            List<SpecialCardName> list4 = CardRepository.SpecialCardNames.SpecialCards;
            foreach (SpecialCardName r4 in list4.FindAll(HasEmptyReadingAndCards))
            {
                FilterItem w14 = new FilterItem();
                w14.Text = string.Join("/", Array.ConvertAll<SpecialCardName.TokenPair, string>(r4.Pairs, FormatPair));
                w14.names = Array.ConvertAll<SpecialCardName.TokenPair, string>(r4.Pairs, GetKey);
                w14.targetCards = r4.Cards;
                w13.DropDownItems.Add(w14);
            }
            if (w13.DropDownItems.Count != 0)
            {
                item.DropDownItems.Add(w13);
            }
            // The related-card parent is always appended, even when it has no children.
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Returns groups where any pair's reading starts with one of the characters in the given
        /// row.
        /// </summary>
        private List<SpecialCardName> FindByInitial(string a)
        {
            InitialMatcher z = new InitialMatcher();
            z.initialChars = a;
            return CardRepository.SpecialCardNames.SpecialCards.FindAll(new Predicate<SpecialCardName>(z.MatchesInitial));
        }

        /// <summary>
        /// Per-card entry offered only for cards that have related cards; null means no item for
        /// this card.
        /// </summary>
        protected override ColumnFilterMenu2.FilterMenuItem CreateFilterItem(Card a)
        {
            if (a.RelatedCards.Length == 0)
            {
                return null;
            }
            FilterItem item = new FilterItem();
            item.Text = "効果に [" + a.Title + "] を含むカード";
            FilterItem w = item;
            w.names = new string[] { a.Title };
            w.targetCards = a.RelatedCards;
            return item;
        }

        protected override ToolStripItem[] CreateToolItems()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = "あいまい検索";
            ToolStripMenuItem item2 = item;
            this.searchBox = new ToolStripTextBox();
            this.searchBox.Control.ImeMode = ImeMode.On;
            item2.DropDownItems.Add(this.searchBox);
            this.searchBox.KeyPress += new KeyPressEventHandler(this.OnSearchKeyPress);
            return new ToolStripItem[] { item2 };
        }

        /// <summary>
        /// Enter turns the typed text into a new checked search item; unchecking it later asks the
        /// base menu to rebuild when next opened.
        /// </summary>
        private void OnSearchKeyPress(object a, KeyPressEventArgs b)
        {
            if (b.KeyChar == '\r')
            {
                FuzzySearchItem y = new FuzzySearchItem(this.searchBox.Text);
                y.Text = "検索 [" + this.searchBox.Text + "] ";
                base.AddFilterItem(y);
                y.CheckedChanged += delegate (object A_1, EventArgs A_2) {
                    if (!y.Checked)
                    {
                        this.RebuildOnOpen(y);
                    }
                };
                this.searchBox.Text = string.Empty;
                ((ToolStripMenuItem) this.searchBox.OwnerItem).HideDropDown();
                y.PerformClick();
                b.Handled = true;
            }
        }

        /// <summary>
        /// Shows "key ( reading )" only when the reading differs, e.g. key A with reading B gives
        /// "A ( B )", while A with A gives just "A".
        /// </summary>
        private static string FormatPair(SpecialCardName.TokenPair a)
        {
            if (a.Key != a.Value)
            {
                return string.Format("{0} ( {1} )", a.Key, a.Value);
            }
            return a.Key;
        }

        private static string GetKey(SpecialCardName.TokenPair a)
        {
            return a.Key;
        }

        private static bool HasCards(SpecialCardName a)
        {
            return (a.Cards.Length != 0);
        }

        private static bool HasEmptyReading(SpecialCardName a)
        {
            return Array.Exists<SpecialCardName.TokenPair>(a.Pairs, delegate (SpecialCardName.TokenPair p) {
                return p.Value.Length == 0;
            });
        }

        private static bool HasEmptyReadingAndCards(SpecialCardName a)
        {
            return Array.Exists<SpecialCardName.TokenPair>(a.Pairs, delegate (SpecialCardName.TokenPair p) {
                return p.Value.Length == 0;
            }) && (a.Cards.Length != 0);
        }

        protected class FilterItem : ColumnFilterMenu2.FilterMenuItem
        {
            public Card[] targetCards;
            public string[] names;

            /// <summary>
            /// Filter caption joins names with "・"; related-card items add ":[関連]" so the two kinds
            /// stay distinguishable.
            /// </summary>
            public override string Apply()
            {
                if (this.targetCards == null)
                {
                    return string.Join("・", this.names);
                }
                return (string.Join("・", this.names) + ":[関連]");
            }

            /// <summary>
            /// Without target cards the cell text must contain any of the names as a substring;
            /// with them the row's card must be one of the targets by reference. The cell value is
            /// cast to string, so a non-string value throws.
            /// </summary>
            public override bool Matches(DataGridViewCell a)
            {
                if (this.targetCards == null)
                {
                    string str = (string) a.Value;
                    foreach (string str2 in this.names)
                    {
                        if (str.Contains(str2))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                SameCardMatcher x = new SameCardMatcher();
                x.card = ((RecordRow) a.OwningRow).Card;
                return Array.Exists<Card>(this.targetCards, new Predicate<Card>(x.IsSame));
            }

            private sealed class SameCardMatcher
            {
                public Card card;

                internal bool IsSame(Card a)
                {
                    return (a == this.card);
                }
            }
        }

        /// <summary>
        /// Search results are resolved once at construction; later changes to the card set are not
        /// reflected.
        /// </summary>
        protected class FuzzySearchItem : ColumnFilterMenu2.FilterMenuItem
        {
            private Card[] cards;
            private string keyword;

            public FuzzySearchItem(string a)
            {
                // A single-character keyword is passed with a different flag than longer ones, so
                // one-letter searches resolve differently.
                ReadingResolver c = new ReadingResolver(a, true, a.Length == 1, false);
                this.cards = Array.ConvertAll<MatchResult, Card>(c.Matches, delegate (MatchResult r) {
                    return r.Card;
                });
                this.keyword = a;
            }

            public override string Apply()
            {
                return ("あいまい検索 [" + this.keyword + "]");
            }

            /// <summary>
            /// Matches by exact title equality against the resolved cards, not by substring.
            /// </summary>
            public override bool Matches(DataGridViewCell a)
            {
                string str = (string) a.Value;
                foreach (Card s2 in this.cards)
                {
                    if (s2.Title == str)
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

            internal bool MatchesInitial(SpecialCardName a)
            {
                return Array.Exists<SpecialCardName.TokenPair>(a.Pairs, new Predicate<SpecialCardName.TokenPair>(this.MatchesInitialOf));
            }

            internal bool MatchesInitialOf(SpecialCardName.TokenPair a)
            {
                return ((a.Value.Length != 0) && this.initialChars.Contains(a.Value.Substring(0, 1)));
            }
        }
    }
}
