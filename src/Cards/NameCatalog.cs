/*
 * Holds the list of NumberedName entries, adding one the first time a code is requested and
 * keeping the list sorted by Category. GetDefault picks, once, the highest-numbered standard set
 * with no scheduled cards and caches it for later calls.
 */
namespace Cards
{
    using System;
    using System.Collections.Generic;

    internal class NameCatalog
    {
        /// <summary>
        /// Filled by GetDefault on its first call and never recomputed, so names added later cannot
        /// change it.
        /// </summary>
        private NumberedName defaultItem;
        private List<NumberedName> items;
        private static Comparison<NumberedName> categoryComparison;
        private static Predicate<NumberedName> standardSetFilter;
        private static Predicate<NumberedName> unscheduledFilter;
        private static Comparison<NumberedName> numberComparison;

        public List<NumberedName> Items
        {
            get
            {
                return this.items;
            }
            private set
            {
                this.items = value;
            }
        }

        public NameCatalog()
        {
            this.Items = new List<NumberedName>();
        }

        /// <summary>
        /// Looks up by exact Code. An empty label creates an entry whose Category is プロモ; any other
        /// label is used as its own Category. The list is resorted after each add, so positions in
        /// Items can shift.
        /// </summary>
        public NumberedName GetOrAdd(string label)
        {
            NumberedName item = this.Items.Find(delegate(NumberedName candidate) {
                return candidate.Code == label;
            });
            if (item != null)
            {
                return item;
            }
            item = new NumberedName(label, label.Length == 0 ? "プロモ" : label);
            this.Items.Add(item);
            if (categoryComparison == null)
            {
                categoryComparison = new Comparison<NumberedName>(CompareByCategory);
            }
            // String CompareTo is culture-sensitive, so this order follows the current culture.
            this.Items.Sort(categoryComparison);
            return item;
        }

        /// <summary>
        /// Keeps codes like BS12, drops any that have a card with a ScheduledDate, then takes the
        /// highest Number. Example: of BS10, BS12 and BS5, BS5 fails the length test and BS12 beats
        /// BS10. If nothing passes, list[0] throws ArgumentOutOfRangeException.
        /// </summary>
        public NumberedName GetDefault()
        {
            if (this.defaultItem == null)
            {
                if (standardSetFilter == null)
                {
                    standardSetFilter = new Predicate<NumberedName>(IsStandardSet);
                }
                List<NumberedName> list = this.Items.FindAll(standardSetFilter);
                if (unscheduledFilter == null)
                {
                    unscheduledFilter = new Predicate<NumberedName>(HasNoScheduledCards);
                }
                list = list.FindAll(unscheduledFilter);
                if (numberComparison == null)
                {
                    numberComparison = new Comparison<NumberedName>(CompareByNumberDescending);
                }
                list.Sort(numberComparison);
                this.defaultItem = list[0];
            }
            return this.defaultItem;
        }

        private static int CompareByCategory(NumberedName x, NumberedName y)
        {
            return (x.Category.CompareTo(y.Category));
        }

        private static bool IsStandardSet(NumberedName item)
        {
            // Requires exactly four characters beginning with BS, so both BS5 and BS123 fail.
            if (item.Code.StartsWith(
                "BS") && (item.Code.Length == 4))
            {
                return (true);
            }
            return (false);
        }

        private static bool HasNoScheduledCards(NumberedName item)
        {
            // Scans every card in the repository for each candidate. A card counts when its
            // Category is this same NumberedName instance and it has a ScheduledDate.
            return (global::App.Settings.CardRepository.Cards.Items.Exists(
                delegate(Card card) {
                    return (card.Category == item) && card.ScheduledDate.HasValue;
                })== false);
        }

        /// <summary>
        /// The arguments are reversed so the highest Number sorts first.
        /// </summary>
        private static int CompareByNumberDescending(NumberedName x, NumberedName y)
        {
            return (y.Number.CompareTo(x.Number));
        }
    }
}
