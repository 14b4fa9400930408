using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【装甲】の実装クラスです。
    /// </summary>
    class ArmorAbility : ColorSplitParser
    {
        /// <summary>
        /// 【装甲】を判定する正規表現です。
        /// </summary>
        private static Regex chain = new Regex("【装甲：(?<color>[^】]+)】");

        /// <summary>
        /// 【装甲】の効果部分を判定する正規表現です。
        /// </summary>
        private static Regex chain_deal = new Regex("【装甲：(?<color>[^】]+)】.*与える。");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ArmorAbility()
        {
            // The tag and the tag followed by "与える。" are kept apart so the base class can tell the
            // effect part.
            base.ahj = chain;
            base.aiz = chain_deal;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new ArmorAbility();
        }
    }
}
