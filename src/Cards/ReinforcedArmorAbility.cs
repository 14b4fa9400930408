using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【重装甲】の実装クラスです。
    /// </summary>
    class ReinforcedArmorAbility : ColorSplitParser
    {
        /// <summary>
        /// 【重装甲】を判定する正規表現です。
        /// </summary>
        private static Regex chain = new Regex("【重装甲：(?<color>[^】]+)】");

        /// <summary>
        /// 【重装甲】の効果部分を判定する正規表現です。
        /// </summary>
        private static Regex chain_deal = new Regex("【重装甲：(?<color>[^】]+)】.*与える。");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ReinforcedArmorAbility()
        {
            // The effect pattern needs the text after the tag to reach "与える。"; the plain pattern
            // does not.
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
            return new ReinforcedArmorAbility();
        }
    }
}
