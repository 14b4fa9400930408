using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【暴風】の実装クラスです。
    /// </summary>
    class StormAbility : CountAbilityBase
    {
        /// <summary>
        /// 【暴風】を判定する正規表現です。
        /// </summary>
        private static Regex gust = new Regex("【暴風：(?<count>[^】]+)】");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public StormAbility()
        {
            // The base class reads the group named count.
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
            return new StormAbility();
        }
    }
}
