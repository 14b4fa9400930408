using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【マイユニット】の実装クラスです。
    /// </summary>
    class MyUnitAbility : CountAbilityBase
    {
        /// <summary>
        /// 【マイユニット】を判定する正規表現です。
        /// </summary>
        private static Regex myunit = new Regex("【マイユニット：(?<count>[^】]+)】");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public MyUnitAbility()
        {
            // The base class takes the count from the group named count.
            base.ahj = myunit;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new MyUnitAbility();
        }
    }
}
