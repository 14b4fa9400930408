using System.Text.RegularExpressions;
using Abilities;
using f;

namespace Cards
{
    /// <summary>
    /// 【アクセル】の実装クラスです。
    /// </summary>
    class AccelerateAbility : CountAbilityBase
    {
        /// <summary>
        /// 【アクセル】を判定する正規表現です。
        /// </summary>
        private static Regex acc = new Regex("【アクセル】コスト(?<count>[^(]+)\\((?<reduce>[^\\)]+)\\)");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public AccelerateAbility()
        {
            // The base class matches card text with this pattern, so it must keep a group named
            // count.
            base.ahj = acc;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            return new AccelerateAbility();
        }

        /// <summary>
        /// アクセルを調べて必要コストと減少数を返却します。
        /// </summary>
        /// <param name="effect">効果文字列</param>
        /// <param name="cost">アクセルの必要コストです。</param>
        /// <param name="useCost">軽減されるコストです。</param>
        /// <param name="orderType">軽減コストの解釈に使う色の指定です。</param>
        public static void ParseAccelCost(
            string effect, out int cost, out CardData.CostReducer useCost, CardData.CardColor orderType)
        {
            // Defaults are set first so a text without the accel tag yields cost 0 and an empty
            // reducer.
            cost = 0;
            useCost = new CardData.CostReducer();
            Match m = acc.Match(effect);

            if (m.Success)
            {
                // int.Parse throws when the count group is not numeric; the group only stops at
                // '('.
                cost = int.Parse(m.Groups["count"].Value);
                string colors = m.Groups["reduce"].Value.ToString();
                // The text inside the parentheses is passed on together with the colour used to
                // read it.
                useCost.adq(colors, orderType);
            }
        }
    }
}
