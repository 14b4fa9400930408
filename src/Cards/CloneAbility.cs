using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【分身】の実装クラスです。
    /// </summary>
    class CloneAbility : CountAbilityBase
    {
        /// <summary>
        /// 【分身】を判定する正規表現です。
        /// </summary>
        private static Regex illusion = new Regex("【分身：(?<count>[^】]+)】");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CloneAbility()
        {
            // The base class reads the count from this pattern.
            base.ahj = illusion;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new CloneAbility();
        }
    }
}
