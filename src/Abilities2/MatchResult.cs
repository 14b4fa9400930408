using Cards;

namespace Abilities2
{
    /// <summary>
    /// カード名の照合結果
    /// </summary>
    internal class MatchResult
    {
        /// <summary>
        /// 該当カード
        /// </summary>
        public Card Card { get; private set; }

        /// <summary>
        /// 部分一致（カード名の一部だけが一致した）
        /// </summary>
        public bool IsPartial { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MatchResult(Card card, bool isPartial)
        {
            this.Card = card;
            this.IsPartial = isPartial;
        }
    }
}
