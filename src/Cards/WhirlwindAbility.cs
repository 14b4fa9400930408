using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【旋風】の実装クラスです。
    /// </summary>
    class WhirlwindAbility : CountAbilityBase
    {
        /// <summary>
        /// 【旋風】を判定する正規表現です。
        /// </summary>
        private static Regex gust = new Regex("【旋風：(?<count>[^】]+)】");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public WhirlwindAbility()
        {
            // The base class reads the count group from this pattern.
            base.ahj = gust;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new WhirlwindAbility();
        }
    }
}
