/*
 * Derives deck statistics from a Deck: per-skill and per-tribe tallies, labeled report columns and
 * a color-by-kind count table. Every figure weights a card by its quantity and ignores entries
 * whose quantity is null or zero. Each tally method makes a Count pass over the deck's cards, then
 * a Total pass driven by each group's MatchingCards list, then sorts by Count. Report columns
 * either count with a card filter through Deck.CountMatching or call a formatter, three of which
 * go through AverageCost, which can lower each card's cost by the color symbols elsewhere in the
 * deck.
 */
using Abilities;
using Cards;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Favorites
{
    class DeckAnalysis
    {
        #region 継承別属性
        /// <summary>
        /// One row of the skill tally: Count is filled by the first pass, Total by the second.
        /// </summary>
        public class SkillTally
        {
            public Skill Source;
            public int Count;
            public int Total;
        }
        public static SkillTally[] TallyBySkill(Deck deck)
        {
            // A null deck gives an empty array, never null.
            if (deck == null) return new SkillTally[0];
            var tallies = new List<SkillTally>();

            // Only cards with a non-zero quantity and a Skills list count; Count sums the
            // quantity once per matching component, so a card listing the same Base twice adds its
            // quantity twice.
            foreach (var entry in deck.FindAll(i => i.Quantity.HasValue && i.Quantity != 0 && i.Card.Skills != null))
                foreach (var skill in entry.Card.Skills)
                {
                    // Linear search over the tallies made so far; the first occurrence creates a
                    // tally holding that quantity and later ones add to it.
                    var tally = tallies.Find(t => t.Source.Base == skill.Base);
                    if (tally == null)
                        tallies.Add(new SkillTally { Source = skill.Base, Count = entry.Quantity.Value });
                    else
                        tally.Count += entry.Quantity.Value;
                }

            // Total is a second pass: the quantity of every deck card that appears in the Base's
            // card list, whether or not it was counted in Count.
            foreach (var tally in tallies)
                foreach (var entry in from i in deck
                                      where i.Quantity.HasValue && i.Quantity.Value != 0
                                      where Array.Exists(tally.Source.MatchingCards, j => j == i.Card)
                                      select i)
                    tally.Total += entry.Quantity.Value;

            // Sorted by Count, highest first; List.Sort is unstable, so equal Count values may
            // come out in any order.
            tallies.Sort((x, y) => y.Count.CompareTo(x.Count));

            return tallies.ToArray();
        }
        #endregion

        #region 種類別属性
        public class TribeTally
        {
            public Tribe Record;
            public int Count;
            public int Total;
        }
        public static TribeTally[] TallyByTribe(Deck deck)
        {
            if (deck == null) return new TribeTally[0];
            var tallies = new List<TribeTally>();

            // Only Spirit, Brave and Ultimate cards contribute their tribes to Count.
            foreach (var entry in deck.FindAll(i => i.Quantity.HasValue && i.Quantity != 0 &&
                (i.Card.CardType == Card.CardKind.Spirit || i.Card.CardType == Card.CardKind.Brave || i.Card.CardType == Card.CardKind.Ultimate)))
                foreach (var record in entry.Card.Tribes)
                {
                    // Tribe declares no equality operator, so this groups by object identity: two
                    // Tribe instances with the same Keyword get separate tallies.
                    var tally = tallies.Find(t => t.Record == record);
                    if (tally == null)
                        tallies.Add(new TribeTally { Record = record, Count = entry.Quantity.Value });
                    else
                        tally.Count += entry.Quantity.Value;
                }

            // Total uses the Tribe's MatchingCards, which is built on first use and does not
            // filter by card kind, so Total and Count can differ.
            foreach (var tally in tallies)
                foreach (var entry in from i in deck
                                      where i.Quantity.HasValue && i.Quantity.Value != 0
                                      where Array.Exists(tally.Record.MatchingCards, j => j == i.Card)
                                      select i)
                    tally.Total += entry.Quantity.Value;

            // Sorted by Count, highest first.
            tallies.Sort((x, y) => y.Count.CompareTo(x.Count));

            return tallies.ToArray();
        }
        #endregion

        #region 文字列属性
        /// <summary>
        /// A report column: a Label, a Formatter for the main value and a RatioFormatter for a
        /// second value, each taking the Deck and returning null for an empty cell.
        /// </summary>
        public class ReportColumn
        {
            public readonly string Label;
            private readonly Predicate<DeckCard> filter;
            public readonly Converter<Deck, string> Formatter;
            public readonly Converter<Deck, string> RatioFormatter;

            /// <summary>
            /// With a filter, the main value counts matching copies and the ratio compares that
            /// count with the Spirit, Brave and Ultimate total.
            /// </summary>
            public ReportColumn(string label, Predicate<DeckCard> filter)
            {
                Label = label;
                this.filter = filter;
                Formatter = this.FormatCount;
                RatioFormatter = this.FormatRatio;
            }
            /// <summary>
            /// A formatter column has no second value; its RatioFormatter always yields null.
            /// </summary>
            public ReportColumn(string label, Converter<Deck, string> formatter)
            {
                Label = label;
                Formatter = formatter;
                RatioFormatter = FormatNothing;
            }

            private string FormatCount(Deck deck)
            {
                // A null deck prints as a zero count.
                return (deck == null ? 0 : deck.CountMatching(filter)).ToString() + "枚";
            }
            private string FormatRatio(Deck deck)
            {
                int count = deck == null ? 0 : deck.CountMatching(filter);
                int total = deck == null ? 0 : deck.CountMatching(i =>
                    i.Card.CardType == Card.CardKind.Spirit || i.Card.CardType == Card.CardKind.Brave || i.Card.CardType == Card.CardKind.Ultimate);
                // Integer division truncates: 7 matching of 20 gives 35%, 1 of 3 gives 33%; with
                // no Spirit, Brave or Ultimate copies there is no ratio and null is returned.
                if (total != 0)
                    return (count * 100 / total).ToString() + "%";
                return null;
            }
            private static string FormatNothing(Deck deck)
            {
                return null;
            }
        }

        /// <summary>
        /// 文字列属性一覧を生成します。
        /// </summary>
        public static ReportColumn[] BuildReportColumns()
        {
            var columns = new List<ReportColumn>();

            // Each filter below applies this first, so only Spirit, Brave and Ultimate cards are
            // ever counted by these columns.
            Predicate<DeckCard> isSummonable = i =>
                i.Card.CardType == Card.CardKind.Spirit || i.Card.CardType == Card.CardKind.Brave || i.Card.CardType == Card.CardKind.Ultimate;

            // Modifier is nullable, so a card whose first cost has no Modifier compares false and
            // is left out; every summonable card needs at least one Costs entry here.
            columns.Add(new ReportColumn("Lv1 PB3000以下", i => isSummonable(i) && i.Card.Costs[0].Modifier <= 3000));
            columns.Add(new ReportColumn("Lv1 PB5000以下", i => isSummonable(i) && i.Card.Costs[0].Modifier <= 5000));
            // Counts cards with exactly three cost entries.
            columns.Add(new ReportColumn("Lv3 スピリット", i => isSummonable(i) && i.Card.Costs.Length == 3));
            columns.Add(new ReportColumn("バニラスピリット", i => isSummonable(i) && i.Card.Effect == null));
            columns.Add(new ReportColumn("コスト2", i => isSummonable(i) && i.Card.Cost == 2));
            columns.Add(new ReportColumn("コスト3以下", i => isSummonable(i) && i.Card.Cost <= 3));
            columns.Add(new ReportColumn("コスト4以下", i => isSummonable(i) && i.Card.Cost <= 4));
            columns.Add(new ReportColumn("コスト5以上", i => isSummonable(i) && i.Card.Cost >= 5));
            columns.Add(new ReportColumn("コスト6以上", i => isSummonable(i) && i.Card.Cost >= 6));
            // The last four columns use formatters, so their RatioFormatter gives null.
            columns.Add(new ReportColumn("最大BP", MaxBattlePoint));
            columns.Add(new ReportColumn("平均召還コスト(軽減無し)", AverageCostNoReduction));
            columns.Add(new ReportColumn("平均召還コスト(展開２枚)", AverageCostSpread2));
            columns.Add(new ReportColumn("平均召還コスト(展開４枚)", AverageCostSpread4));

            return columns.ToArray();
        }

        /// <summary>
        /// 現在のBPから軽減した平均コスト
        /// </summary>
        /// <param name="deck"></param>
        /// <returns></returns>
        private static string AverageCostNoReduction(Deck deck)
        {
            // Spread 0 skips the symbol reduction, giving the plain average printed cost.
            float? average = AverageCost(deck, 0, Card.CardKind.Spirit, Card.CardKind.Brave, Card.CardKind.Ultimate);
            if (average.HasValue)
                return average.Value.ToString("0.00");
            return null;
        }
        /// <summary>
        /// 現在のBPから軽減した平均コスト
        /// </summary>
        /// <param name="deck"></param>
        /// <returns></returns>
        private static string AverageCostSpread2(Deck deck)
        {
            // The spread argument sets ratio = spread / fieldCount in SymbolReduction, so spread 4
            // reduces at least as much as spread 2, up to each color cost's limit.
            float? average = AverageCost(deck, 2, Card.CardKind.Spirit, Card.CardKind.Brave, Card.CardKind.Ultimate);
            if (average.HasValue)
                return average.Value.ToString("0.00");
            return null;
        }
        /// <summary>
        /// 現在のBPから軽減した平均コスト
        /// </summary>
        /// <param name="deck"></param>
        /// <returns></returns>
        private static string AverageCostSpread4(Deck deck)
        {
            float? average = AverageCost(deck, 4, Card.CardKind.Spirit, Card.CardKind.Brave, Card.CardKind.Ultimate);
            if (average.HasValue)
                return average.Value.ToString("0.00");
            return null;
        }
        /// <summary>
        /// 最大BPを返します。
        /// </summary>
        private static string MaxBattlePoint(Deck deck)
        {
            // Takes the largest Modifier over every cost level of every card with a nonzero
            // quantity, skipping levels without one; a result of 0 is treated as none found and
            // gives null.
            int max = 0;
            if (deck != null)
                foreach (var cost in from i in deck
                                     where i.Quantity.HasValue
                                     where i.Quantity.Value != 0
                                     from j in i.Card.Costs
                                     where j.Modifier.HasValue
                                     select j)
                    max = Math.Max(max, cost.Modifier.Value);
            if (max != 0)
                return "BP " + max.ToString();
            return null;
        }
        #endregion

        /// <summary>
        /// Average cost per copy over cards of the given kinds, weighted by quantity; null when no
        /// such card has a nonzero quantity. With spread 0, three cost-2 copies and one cost-6 copy
        /// give (6 + 6) / 4 = 3.00.
        /// </summary>
        public static float? AverageCost(Deck deck, int spread, params Card.CardKind[] types)
        {
            int fieldCount = 0;
            int count = 0;
            float sum = 0f;

            if (deck != null)
            {
                int[] symbols = CountSymbols(deck);
                List<DeckCard> targets = deck.FindAll(i => i.Quantity.HasValue && i.Quantity != 0 && Array.Exists(types, j => j == i.Card.CardType));

                // fieldCount also counts Nexus cards, though Nexus is not among the kinds averaged
                // here.
                fieldCount = deck.CountByType(Card.CardKind.Spirit) + deck.CountByType(Card.CardKind.Nexus)
                    + deck.CountByType(Card.CardKind.Brave) + deck.CountByType(Card.CardKind.Ultimate);
                foreach (var target in targets)
                {
                    if (spread != 0)
                    {
                        float reduction = SymbolReduction(fieldCount, spread, symbols, target);
                        // The reduction is worked out for one copy and applied to each copy.
                        sum += (target.Card.Cost - reduction) * target.Quantity.Value;
                    }
                    else
                        sum += target.Card.Cost * target.Quantity.Value;
                    count += target.Quantity.Value;
                }
            }

            if (count != 0)
                return sum / count;
            return null;
        }

        private static int[] CountSymbols(Deck deck)
        {
            // Indexed by the Element value, so every element value must be below 100.
            int[] symbols = new int[100];
            // Each secondary color adds the card's quantity, so two copies of a card listing Red
            // twice add 4 to the Red slot.
            foreach (var entry in deck.FindAll(i => i.Quantity.HasValue && i.Quantity != 0))
                foreach (var element in entry.Card.SecondaryColors)
                    symbols[(int)element] += entry.Quantity.Value;
            return symbols;
        }

        private static float SymbolReduction(int fieldCount, int spread, int[] symbols, DeckCard target)
        {
            // spread / fieldCount capped at 1: spread 2 with 20 field cards gives 0.1, spread 4
            // with 3 gives 1.
            float ratio = Math.Min((float)spread / fieldCount, 1f);
            float reduction = 0f;

            foreach (var element in Card.AllElements())
            {
                int index = Array.FindIndex(target.Card.ColorCost.Elements, e => e == element);
                if (index != -1)
                {
                    int limit = target.Card.ColorCost.Amounts[index];
                    // The card's own symbols are subtracted once, not per copy. With limit 2, 15
                    // red symbols in the deck, 1 of them on this card and ratio 0.1, the reduction
                    // is min(2, 14 * 0.1) = 1.4 per copy.
                    int available = symbols[(int)element] - Array.FindAll(target.Card.SecondaryColors, e => e == element).Length;
                    reduction += Math.Min(limit, available * ratio);
                }
            }
            return reduction;
        }

        /// <summary>
        /// Returns a grid with one row per listed element and one column per kind from
        /// CardTypeOrder, plus a sum row and column and a percentage row and column; counts are
        /// boxed ints, percentages are strings and zero cells hold null.
        /// </summary>
        public static object[,] BuildCostTable(Deck deck)
        {
            Card.CardKind[] types = Card.CardTypeOrder();
            Card.Element[] elements = new Card.Element[]
            {
                Card.Element.Red,
                Card.Element.Purple,
                Card.Element.Green,
                Card.Element.White,
                Card.Element.Yellow,
                Card.Element.Blue,
                Card.Element.Mixed,
            };
            var table = new object[elements.Length + 2, types.Length + 2];

            for (int row = 0; row < elements.Length; row++)
                for (int column = 0; column < types.Length; column++)
                {
                    int count = deck == null ? 0 : deck.CountByTypeAndColor(types[column], elements[row]);
                    // Zero counts are stored as null so they show blank; the sum loops below read
                    // null as 0.
                    table[row, column] = count == 0 ? null : (object)count;
                }

            int total = deck == null ? 0 : deck.TotalCount();
            for (int row = 0; row < elements.Length; row++)
            {
                int sum = 0;
                for (int column = 0; column < types.Length; column++)
                    sum += table[row, column] != null ? (int)table[row, column] : 0;
                table[row, types.Length] = sum == 0 ? null : (object)sum;
                // Percentages of TotalCount truncate like the report ratios: 7 of 40 gives 17%.
                table[row, types.Length + 1] = sum == 0 ? null : (sum * 100 / total).ToString() + "%";
            }
            for (int column = 0; column < types.Length; column++)
            {
                int sum = 0;
                for (int row = 0; row < elements.Length; row++)
                    sum += table[row, column] != null ? (int)table[row, column] : 0;
                table[elements.Length, column] = sum == 0 ? null : (object)sum;
                table[elements.Length + 1, column] = sum == 0 ? null : (sum * 100 / total).ToString() + "%";
            }
            // The corner cell takes TotalCount rather than a sum of the cells; the other three
            // corner cells stay null.
            table[elements.Length, types.Length] = total;

            return table;
        }
    }
}
