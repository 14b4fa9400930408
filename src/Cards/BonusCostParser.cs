using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Abilities;
using f;

namespace Cards
{
    /// <summary>
    /// 【増食】の実装クラスです。
    /// </summary>
    class BonusCostParser : ParserBase<BonusCostParser.BonusCostCriterion>
    {
        /// <summary>
        /// 【増食】を判定する正規表現です。
        /// </summary>
        private static Regex cost = new Regex("【増食：コスト(?<cost>[^】以]+)(?<lower>以下)*】");

        /// <summary>
        /// 指定した <see cref="CardText"/> クラス内の
        /// エフェクトパターン一覧から該当する <see cref="AbilityItem"/> クラス配列を取得します。
        /// </summary>
        /// <param name="ef_base">カード情報です。</param>
        /// <returns>
        /// <see cref="AbilityItem"/> クラス配列です。
        /// 該当がなかった場合は空配列を返却します。
        /// </returns>
        protected override BonusCostCriterion[] ahk(CardText ef_base)
        {
            List<BonusCostCriterion> ls = new List<BonusCostCriterion>();
            Match m;
            int tmp;

            foreach (string ef in ef_base.afn)
            {
                m = cost.Match(ef);
                if (m.Success)
                {
                    string costs = m.Groups["cost"].Value;
                    // An empty lower group means an exact cost rather than an upper limit.
                    bool lower = m.Groups["lower"].Value != string.Empty;

                    foreach (string s in costs.Split('/'))
                    {
                        if (int.TryParse(s, out tmp))
                        {
                            // The flag applies to every cost in the list, such as "2/3以下" giving 2
                            // and 3, both as limits.
                            ls.Add(new BonusCostLimit(lower) { Cost = tmp });
                        }
                    }
                    // Only the first text with this tag is read.
                    return ls.ToArray();
                }
            }
            return new BonusCostCriterion[] { };
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new BonusCostParser();
        }

        /// <summary>
        /// <see cref="AbilityItem"/> クラスです。
        /// </summary>
        internal abstract class BonusCostCriterion : AbilityItem
        {
            /// <summary>
            /// コンストラクタです。
            /// </summary>
            /// <param name="prior">優先順です。</param>
            public BonusCostCriterion(int prior)
                : base(prior)
            {
            }
        }

        /// <summary>
        /// コストをキーとした <see cref="AbilityItem"/> の実装クラスです。
        /// </summary>
        private class BonusCostLimit : BonusCostCriterion
        {
            /// <summary>
            /// フィールドです。
            /// </summary>
            public int Cost;

            /// <summary>
            /// 以下フラグです。
            /// </summary>
            private bool _lower;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public BonusCostLimit(bool lower)
                : base(lower ? 2 : 1)
            {
                this._lower = lower;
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
                // With equal costs, an exact cost sorts before a limit because 1 is less than 2.
                if (this.Cost == ((BonusCostLimit)obj).Cost)
                {
                    // prior で判定
                    return base.dgy.CompareTo(((BonusCostLimit)obj).dgy);
                }
                return this.Cost.CompareTo(((BonusCostLimit)obj).Cost);
            }

            /// <summary>
            /// 説明文です。
            /// </summary>
            public override string dgz
            {
                get
                {
                    return string.Concat(
                        string.Format("コスト{0}", this.Cost.ToString()),
                        this._lower ? "以下" : string.Empty
                        );
                }
            }
        }
    }
}
