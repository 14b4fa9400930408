using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【連鎖】の実装クラスです。
    /// </summary>
    class ChainConditionAbility : ColorSplitParser
    {
        /// <summary>
        /// 【連鎖】を判定する正規表現です。
        /// </summary>
        private static Regex chain = new Regex("【連鎖：条件《(?<color>[^】]+)シンボル》】");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ChainConditionAbility()
        {
            // The base class reads the group named color, so the pattern must keep that name.
            base.ahj = chain;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new ChainConditionAbility();
        }
    }
}
