/*
 * Reads the step labels of a card's text and turns the first bracketed 招雷 condition it finds into
 * filter items. Each label is tried against the cost pattern before the looser genealogy pattern.
 * A cost condition becomes one CostItem per cost, with a range such as 2～4 expanded first. A
 * genealogy condition becomes one GenealogyItem per slash-separated name found in
 * CardRepository.Tribes. ContainsTribe then answers questions against the Items held by the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using Abilities;
using App.Settings;
using Cards;

namespace AbilityText
{
    /// <summary>【招雷】の条件を表すフィルター。</summary>
    class CostAndGenealogyParser : RuleBase<CostAndGenealogyParser.FilterItem>
    {
        /// <summary>【招雷】の条件を表すフィルター。</summary>
        public CostAndGenealogyParser()
        {
        }

        /// <summary>指定した系統が条件に含まれるか判定する。</summary>
        /// <param name="tribe">判定する系統</param>
        /// <returns>条件に含まれれば真。</returns>
        public bool ContainsTribe(Tribe tribe)
        {
            // Only genealogy conditions count here. Cost conditions, whether from a list or a range,
            // never make this true.
            return Array.FindAll(Items, item => item is GenealogyItem).ToList().Exists(item => ((GenealogyItem)item).Tribe == tribe);
        }

        /// <summary>
        /// Captures everything after コスト up to the closing bracket, for example "3", "2/5" or
        /// "2～4".
        /// </summary>
        private static System.Text.RegularExpressions.Regex CostPattern = new System.Text.RegularExpressions.Regex("【招雷：コスト(?<cost>[^】]+)】");

        /// <summary>テキスト検索条件の解析を行います。</summary>
        /// <param name="cardText">解析するカードのテキスト。</param>
        /// <returns>抽出された条件。</returns>
        protected override FilterItem[] ToEffect(CardText cardText)
        {
            System.Collections.Generic.List<FilterItem> items = new System.Collections.Generic.List<FilterItem>();
            foreach (var text in cardText.StepLabels)
            {
                // The cost pattern must be tried first. GenealogyPattern would also match
                // "【招雷：コスト3】" and capture "コスト3" as a tribe name.
                var match = CostPattern.Match(text);
                if (match.Success)
                {

                    string cost = match.Groups["cost"].Value;
                    // A range is rewritten as a slash list so it goes through the same split
                    // below. For example, "2～4" becomes "2/3/4" and yields costs 2, 3 and 4. With
                    // other than two parts, or a start above the end, the range is empty, cost
                    // becomes "", and no items are added. A bound that is not a number makes
                    // int.Parse throw.
                    if (cost.Contains("～"))
                    {
                        string[] costs = cost.Split('～');
                        List<int> range = new List<int>();
                        if (costs.Length == 2)
                        {
                            for (int i = int.Parse(costs[0]); i <= int.Parse(costs[1]); i++)
                            {
                                range.Add(i);
                            }
                        }
                        cost = string.Join("/", range.ConvertAll(value => value.ToString()).ToArray());
                    }

                    // Pieces that do not parse as integers are skipped, so "1/x/3" gives costs 1
                    // and 3.
                    foreach (string str in cost.Split('/'))
                    {
                        int n;
                        if (int.TryParse(str, out n))
                        {
                            items.Add(new CostItem() { Cost = n });
                        }
                    }

                    // Returns at the first label that matches, even if no item was produced. Later
                    // labels are never read.
                    return items.ToArray();
                }
                
                match = GenealogyPattern.Match(text);
                if (match.Success)
                {
                    string genealogy = match.Groups["Genealogy"].Value;
                    Tribe record = null;
                    // Each name must equal a Tribe.Keyword exactly. Names with no matching record
                    // are dropped without error.
                    foreach (string name in genealogy.Split('/'))
                    {
                        record = System.Linq.Enumerable.FirstOrDefault(CardRepository.Tribes.Tribes, r => r.Keyword == name);
                        if(record != null) items.Add(new GenealogyItem(){ Tribe=record });
                    }
                    return items.ToArray();
                }
            }


            // Reached only when no label matches either pattern.
            return (new List<FilterItem>()).ToArray();
        }

        /// <summary>同じ条件のフィルターを新しく作成する。</summary>
        protected override Skill Resolve()
        {
            // Returns a new parser built with the default constructor. No items are passed to it
            // here.
            return new CostAndGenealogyParser();
        }

        /// <summary>
        /// Captures everything between the colon and the closing bracket.
        /// </summary>
        private static Regex GenealogyPattern = new Regex("【招雷：(?<Genealogy>[^】]+)】");

        internal abstract class FilterItem : OrderedItem
        {
            /// <summary>
            /// The order value separates the kinds: cost items pass 1 and genealogy items pass 2.
            /// </summary>
            public FilterItem(int order) : base(order) { }
        }

        /// <summary>コストの条件。</summary>
        class CostItem : FilterItem
        {
            public int Cost;
            /// <summary>コストの条件。</summary>
            public CostItem() : base(1) { }

            /// <summary>処理順序を比較する。</summary>
            /// <param name="other">比較する条件。</param>
            /// <returns>比較結果。</returns>
            public override int CompareKind(OrderedItem other)
            {
                // The cast assumes other is also a CostItem. Costs compare in ascending order, so
                // 2 comes before 5.
                return Cost.CompareTo(((CostItem)other).Cost);
            }

            /// <summary>条件の文字列表現。</summary>
            public override string Format
            {
                // For Cost = 3 this gives "コスト3".
                get { return string.Format("コスト{0}", Cost.ToString()); }
            }
        }

        /// <summary>系統の条件。</summary>
        class GenealogyItem : FilterItem
        {
            public Tribe Tribe;
            /// <summary>系統の条件。</summary>
            public GenealogyItem(): base(2) { }

            /// <summary>処理順序を比較する。</summary>
            /// <param name="other">比較する条件。</param>
            /// <returns>比較結果。</returns>
            public override int CompareKind(OrderedItem other)
            {
                // other must be a GenealogyItem. Tribe is never null for items built in ToEffect.
                return Tribe.Keyword.CompareTo(((GenealogyItem)other).Tribe.Keyword);
            }

            /// <summary>条件の文字列表現。</summary>
            public override string Format
            {
                // Only the tribe keyword is shown, with no prefix.
                get { return string.Format("{0}", Tribe.Keyword); }
            }
        }
    }
}
