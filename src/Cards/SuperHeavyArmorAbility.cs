using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【超重装甲】の実装クラスです。
    /// </summary>
    class SuperHeavyArmorAbility : ColorSplitParser
    {
        /// <summary>
        /// 【超重装甲】を判定する正規表現です。
        /// </summary>
        private static Regex chain = new Regex("【超重装甲：(?<color>[^】]+)】");

        /// <summary>
        /// 【超重装甲】の効果部分を判定する正規表現です。
        /// </summary>
        private static Regex chain_deal = new Regex("【超重装甲：(?<color>[^】]+)】.*与える。");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public SuperHeavyArmorAbility()
        {
            // Separate patterns let the base class tell the bare tag from the one with an effect
            // part.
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
            return new SuperHeavyArmorAbility();
        }
    }
}
