using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
    /// <summary>
    /// 【氷壁】の実装クラスです。
    /// </summary>
    class IceWallAbility : ColorSplitParser
    {
        /// <summary>
        /// 【氷壁】を判定する正規表現です。
        /// </summary>
        private static Regex chain = new Regex("【氷壁：(?<color>[^】]+)】");

        /// <summary>
        /// 【氷壁】の効果部分を判定する正規表現です。
        /// </summary>
        private static Regex chain_deal = new Regex("【氷壁：(?<color>[^】]+)】.*与える。");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public IceWallAbility()
        {
            // The first pattern finds the tag itself; the second needs the text to go on to
            // "与える。", which marks the effect part.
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
            return new IceWallAbility();
        }
    }
}
