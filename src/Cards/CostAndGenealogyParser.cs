/*
 * Turns a card's 【招雷】 tag into target criteria: cost criteria from a single number, a slash list
 * or a ～ range, or genealogy criteria that hold Card objects found by name. ahk(CardText) scans
 * the effect strings in order and builds criteria only from the first string that matches, trying
 * the cost pattern before the genealogy pattern. ContainsCard later reads this.dha, keeps only the
 * genealogy criteria and checks whether a given card is one of their keys. Cost criteria carry
 * priority 1 and genealogy criteria priority 2, and each kind compares only against its own kind.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Abilities;
using f;

namespace Cards
{
    /// <summary>
    /// 【招雷】の実装クラスです。
    /// </summary>
    class CostAndGenealogyParser : ParserBase<CostAndGenealogyParser.TargetCriterion>
    {
        /// <summary>
        /// コスト指定を判定する正規表現です。
        /// </summary>
        private static Regex cost = new Regex("【招雷：コスト(?<cost>[^】]+)】");

        /// <summary>
        /// 系統指定を判定する正規表現です。
        /// </summary>
        private static Regex jen = new Regex("【招雷：(?<Genealogy>[^】]+)】");

        /// <summary>
        /// 指定したカードが系統の条件に含まれるかどうかを返却します。
        /// </summary>
        /// <param name="card">カードです。</param>
        /// <returns>
        /// 含まれる場合は <b>true</b><br/>
        /// 含まれない場合は <b>false</b>を返却します。
        /// </returns>
        public bool ContainsCard(Card card)
        {
            // Only GenealogyCriterion items take part, so cost criteria never match a card here;
            // with no genealogy criteria the loop is empty and the result is false.
            foreach (TargetCriterion ot in Array.FindAll<TargetCriterion>(this.dha, delegate(TargetCriterion x) { return x is GenealogyCriterion; }))
            {
                // Returns on the first criterion whose Key equals the card under ==.
                if (((GenealogyCriterion)ot).Key == card) return true;
            }
            return false;
        }

        #region override

        /// <summary>
        /// 指定した <see cref="CardText"/> クラス内の
        /// エフェクトパターン一覧から該当する <see cref="AbilityItem"/> クラス配列を取得します。
        /// </summary>
        /// <param name="ef_base">カード情報です。</param>
        /// <returns>
        /// <see cref="AbilityItem"/> クラス配列です。
        /// 該当がなかった場合は空配列を返却します。
        /// </returns>
        protected override TargetCriterion[] ahk(CardText ef_base)
        {
            // One list serves both branches, but only one branch fills it before the method
            // returns.
            List<TargetCriterion> ls = new List<TargetCriterion>();
            Match m;
            int tmp;

            // The first effect string that matches either pattern decides the whole result, and
            // later strings are never examined.
            foreach (string ef in ef_base.afn)
            {
                // The cost pattern must be tried first: the genealogy pattern also matches
                // "【招雷：コスト3】" and would take "コスト3" as a name.
                m = cost.Match(ef);
                if (m.Success)
                {
                    string costs = m.Groups["cost"].Value;
                    // A range is rewritten as a slash list, e.g. "3～5" becomes "3/4/5" and yields
                    // three CostCriterion items.
                    if (costs.Contains("～"))
                    {
                        string[] t = costs.Split('～');
                        List<int> li = new List<int>();
                        // Any other number of parts leaves li empty, so costs becomes an empty
                        // string, no criterion is added and an empty array is still returned here.
                        if (t.Length == 2)
                        {
                            // Both bounds are inclusive; when the first bound is greater than the
                            // second, no numbers are added.
                            for (int i = int.Parse(t[0]); i <= int.Parse(t[1]); i++)
                            {
                                li.Add(i);
                            }
                        }
                        costs = string.Join("/", li.ConvertAll<string>(delegate(int x) { return x.ToString(); }).ToArray());
                    }
                    // Pieces that are not integers are skipped, e.g. "2/X/4" yields costs 2 and 4
                    // only.
                    foreach (string s in costs.Split('/'))
                    {
                        if (int.TryParse(s, out tmp))
                        {
                            ls.Add(new CostCriterion { Cost = tmp });
                        }
                    }
                    return ls.ToArray();
                }

                m = jen.Match(ef);
                if (m.Success)
                {
                    string genealogy = m.Groups["Genealogy"].Value;
                    Card card = null;
                    foreach (string data in genealogy.Split('/'))
                    {
                        // Each name resolves to the first Card whose akf equals it; names with no
                        // such card add nothing, and a name repeated in the text adds a second
                        // criterion for the same card.
                        card = b.AppData.yq.dfi.Find(
                            delegate(Card x) { return x.akf == data; });
                        if (card != null)
                        {
                            ls.Add(new GenealogyCriterion { Key = card });
                        }
                    }
                    // May be empty when none of the names resolved to a card.
                    return ls.ToArray();
                }
            }
            // No matching string gives an empty array, never null.
            return new TargetCriterion[] { };
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new CostAndGenealogyParser();
        }

        #endregion

        /// <summary>
        /// <see cref="AbilityItem"/> クラスです。
        /// </summary>
        internal abstract class TargetCriterion : AbilityItem
        {
            /// <summary>
            /// コンストラクタです。
            /// </summary>
            /// <param name="prior">優先順です。</param>
            public TargetCriterion(int prior)
                : base(prior)
            {
            }
        }

        /// <summary>
        /// コストをキーとした <see cref="AbilityItem"/> の実装クラスです。
        /// </summary>
        private class CostCriterion : TargetCriterion
        {
            /// <summary>
            /// フィールドです。
            /// </summary>
            public int Cost;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public CostCriterion()
                : base(1)
            {
            }

            /// <summary>
            /// このインスタンスを <paramref name="obj"/> と比較し、
            /// 値の大小関係を基に並び順序を比較する比較子を返します。
            /// </summary>
            /// <param name="obj">比較対象のオブジェクト</param>
            /// <returns>
            /// 比較対象の値がこのインスタンスの値より小さい場合は正数、
            /// 比較対象の値がこのインスタンスの値と等しい場合はゼロ、
            /// 比較対象の値がこのインスタンスの値より大きい場合は負数の整数。
            /// </returns>
            public override int wk(AbilityItem obj)
            {
                // obj must be a CostCriterion, otherwise the cast throws InvalidCastException.
                return this.Cost.CompareTo(((CostCriterion)obj).Cost);
            }

            /// <summary>
            /// 説明文です。
            /// </summary>
            public override string dgz
            {
                // For example, Cost 3 gives "コスト3".
                get { return string.Format("コスト{0}", this.Cost.ToString()); }
            }
        }

        /// <summary>
        /// 系統をキーとした <see cref="AbilityItem"/> の実装クラスです。
        /// </summary>
        private class GenealogyCriterion : TargetCriterion
        {
            /// <summary>
            /// フィールドです。
            /// </summary>
            public Card Key;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public GenealogyCriterion()
                : base(2)
            {
            }

            /// <summary>
            /// このインスタンスを <paramref name="obj"/> と比較し、
            /// 値の大小関係を基に並び順序を比較する比較子を返します。
            /// </summary>
            /// <param name="obj">比較対象のオブジェクト</param>
            /// <returns>
            /// 比較対象の値がこのインスタンスの値より小さい場合は正数、
            /// 比較対象の値がこのインスタンスの値と等しい場合はゼロ、
            /// 比較対象の値がこのインスタンスの値より大きい場合は負数の整数。
            /// </returns>
            public override int wk(AbilityItem obj)
            {
                // Orders by the akf strings of both keys; obj must be a GenealogyCriterion and
                // both keys must be non-null.
                return this.Key.akf.CompareTo(((GenealogyCriterion)obj).Key.akf);
            }

            /// <summary>
            /// 説明文です。
            /// </summary>
            public override string dgz
            {
                get { return string.Format("{0}", this.Key.akf.ToString()); }
            }
        }
    }
}
