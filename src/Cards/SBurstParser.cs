using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Abilities;
using f;

namespace Cards
{
    /// <summary>
    /// 【Sバースト】の実装クラスです。
    /// </summary>
    class SBurstParser : ParserBase<SBurstParser.BurstEntry>
    {
        /// <summary>
        /// 【バースト】を判定する正規表現です。
        /// </summary>
        private static Regex burst = new Regex("【S?バースト(転召)?：(?<string>[^】]+)】");

        /// <summary>
        /// 指定した <see cref="CardText"/> クラス内の
        /// エフェクトパターン一覧から該当する <see cref="AbilityItem"/> クラス配列を取得します。
        /// </summary>
        /// <param name="ef_base">カード情報です。</param>
        /// <returns>
        /// <see cref="AbilityItem"/> クラス配列です。
        /// 該当がなかった場合は空配列を返却します。
        /// </returns>
        protected override BurstEntry[] ahk(CardText ef_base)
        {
            List<BurstEntry> ls = new List<BurstEntry>();
            BurstEntry entry = this.FindBurst(ef_base);

            // Only the first burst tag's text is kept.
            if (entry != null) ls.Add(entry);

            // An S burst adds a second marker entry alongside the parsed text, so such a card
            // yields two entries.
            if (Array.Exists(ef_base.afn, delegate(string x) { return x.StartsWith("【Sバースト"); }))
            {
                ls.Add(new BurstEntry { Value = "Sバースト" });
            }
            return ls.ToArray();
        }

        /// <summary>
        /// 指定した <see cref="CardText"/> クラス内の
        /// エフェクトパターンから該当する <see cref="AbilityItem"/> クラスを取得します。
        /// </summary>
        /// <param name="ef_base">カード情報です。</param>
        /// <returns>
        /// <see cref="AbilityItem"/> クラスです。
        /// 該当がなかった場合は null を返却します。
        /// </returns>
        private BurstEntry FindBurst(CardText ef_base)
        {
            Match m;

            foreach (string ef in ef_base.afn)
            {
                m = burst.Match(ef);
                if (m.Success)
                {
                    // Value holds only the text after the colon, not the tag type.
                    return new BurstEntry() { Value = m.Groups["string"].Value };
                }
            }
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
            return new SBurstParser();
        }

        /// <summary>
        /// <see cref="AbilityItem"/> クラスです。
        /// </summary>
        internal class BurstEntry : AbilityItem
        {
            /// <summary>
            /// 値です。
            /// </summary>
            public string Value;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public BurstEntry()
                : base(1)
            {
            }
        }
    }
}
