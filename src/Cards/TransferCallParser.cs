using System;
using System.Text.RegularExpressions;
using Abilities;
using f;

namespace Cards
{
    /// <summary>
    /// 【転召】の実装クラスです。
    /// </summary>
    class TransferCallParser : ParserBase<TransferCallParser.TransferTarget>
    {
        /// <summary>
        /// コスト指定の【転召】を判定する正規表現です。
        /// </summary>
        private static Regex convene = new Regex("【転召：コスト(?<cost>[\\d]+)以上/(?<area>[^】]+)】");

        /// <summary>
        /// 系統指定の【転召】を判定する正規表現です。
        /// </summary>
        private static Regex conveneJen = new Regex("【転召：(?<Genealogy>[^/]+)/(?<area>[^】]+)】");

        /// <summary>
        /// 指定したカードが転召の対象に含まれるかどうかを返却します。
        /// </summary>
        /// <param name="card">カードです。</param>
        /// <returns>
        /// 含まれる場合は <b>true</b><br/>
        /// 含まれない場合は <b>false</b>を返却します。
        /// </returns>
        public bool HasTargetCard(Card card)
        {
            // Only named targets are checked; cost targets never make a card match.
            foreach (TransferTarget ot in Array.FindAll<TransferTarget>(this.dha, delegate(TransferTarget x)
            { return x is TransferNamedTarget; }))
            {
                // Compares Card references, so the card must come from the same list used for the
                // lookup.
                if (((TransferNamedTarget)ot).Key == card) return true;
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
        protected override TransferTarget[] ahk(CardText ef_base)
        {
            TransferTarget target = this.FindTarget(ef_base);
            if (target == null) return new TransferTarget[] { };

            TransferTarget[] rtn = { target };
            return rtn;
        }

        /// <summary>
        /// 指定した <see cref="CardText"/> クラス内の
        /// エフェクトパターン一覧から該当する <see cref="AbilityItem"/> クラスを取得します。
        /// </summary>
        /// <param name="ef_base">カード情報です。</param>
        /// <returns>
        /// <see cref="AbilityItem"/> クラスです。
        /// 該当がなかった場合は null を返却します。
        /// </returns>
        private TransferTarget FindTarget(CardText ef_base)
        {
            Match m;
            int cost;
            string culture;
            TransferCostTarget costTarget;
            Card card;
            string area;
            TransferNamedTarget namedTarget;
            GenealogyPredicate predicate;

            foreach (string ef in ef_base.afn)
            {
                // Tried before the genealogy pattern, because "コスト3以上/…" would also match that
                // one.
                m = convene.Match(ef);
                if (m.Success)
                {
                    // Digit runs too large for int fail here, and the text is skipped instead of
                    // throwing.
                    if (!int.TryParse(m.Groups["cost"].Value, out cost)) // 数値化に失敗
                    {
                        continue;
                    }
                    // Area is the text after the first '/' up to '】' and may itself contain '/'.
                    culture = m.Groups["area"].Value;
                    costTarget = new TransferCostTarget();
                    costTarget.Cost = cost;
                    costTarget.Area = culture;
                    return costTarget;
                }

                m = conveneJen.Match(ef);
                if (m.Success)
                {
                    predicate = new GenealogyPredicate();
                    predicate.Genealogy = m.Groups["Genealogy"].Value;
                    // The first card whose akf equals the name is used; without one this text
                    // yields no target.
                    card = b.AppData.yq.dfi.Find(predicate.MatchesGenealogyCard);
                    if (card != null)
                    {
                        area = m.Groups["area"].Value;
                        namedTarget = new TransferNamedTarget();
                        namedTarget.Key = card;
                        namedTarget.Area = area;
                        return namedTarget;
                    }
                }
            }
            // Returns null when nothing matches; ahk turns that into an empty array.
            return null;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new TransferCallParser();
        }

        #endregion

        /// <summary>
        /// <see cref="AbilityItem"/> クラスです。
        /// </summary>
        internal abstract class TransferTarget : AbilityItem
        {
            /// <summary>
            /// コンストラクタです。
            /// </summary>
            /// <param name="prior">優先順です。</param>
            public TransferTarget(int prior)
                : base(prior)
            {
            }
        }

        /// <summary>
        /// コストをキーとした <see cref="AbilityItem"/> の実装クラスです。
        /// </summary>
        private class TransferCostTarget : TransferTarget
        {
            /// <summary>
            /// フィールドです。
            /// </summary>
            public int Cost;

            /// <summary>
            /// フィールドです。
            /// </summary>
            public string Area;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public TransferCostTarget()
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
                if (this.Cost != ((TransferCostTarget)obj).Cost)
                {
                    return this.Cost.CompareTo(((TransferCostTarget)obj).Cost);
                }
                // Equal costs fall back to ordering by area text, so Area must not be null.
                return this.Area.CompareTo(((TransferCostTarget)obj).Area);
            }

            /// <summary>
            /// 説明文です。
            /// </summary>
            public override string dgz
            {
                get { return string.Format("コスト{0}以上/{1}", this.Cost.ToString(), this.Area); }
            }
        }

        /// <summary>
        /// 系統をキーとした <see cref="AbilityItem"/> の実装クラスです。
        /// </summary>
        private class TransferNamedTarget : TransferTarget
        {
            /// <summary>
            /// フィールドです。
            /// </summary>
            public Card Key;

            /// <summary>
            /// フィールドです。
            /// </summary>
            public string Area;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public TransferNamedTarget()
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
                // Reference inequality decides the branch, while the ordering itself compares akf
                // text.
                if (this.Key != ((TransferNamedTarget)obj).Key)
                {
                    return this.Key.akf.CompareTo(((TransferNamedTarget)obj).Key.akf);
                }
                return this.Area.CompareTo(((TransferNamedTarget)obj).Area);
            }

            /// <summary>
            /// 説明文です。
            /// </summary>
            public override string dgz
            {
                get { return string.Format("{0}/{1}", this.Key.akf.ToString(), this.Area); }
            }
        }

        /// <summary>
        /// カードの系統を判定するクラスです。
        /// </summary>
        private class GenealogyPredicate
        {
            /// <summary>
            /// フィールドです。
            /// </summary>
            public string Genealogy;

            /// <summary>
            /// 指定したカードの系統が一致するかどうかを返却します。
            /// </summary>
            /// <param name="g">カードです。</param>
            /// <returns>一致する場合は <b>true</b> です。</returns>
            public bool MatchesGenealogyCard(Card g)
            {
                return g.akf == Genealogy;
            }
        }
    }
}
