using System.Collections.Generic;

using App.Settings;

namespace Abilities2
{
    /// <summary>
    /// デッキリスト
    /// </summary>
    internal abstract class DeckEntryBase
    {
        /// <summary>
        /// カードの集合
        /// </summary>
        public List<DeckEntry> Entries { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected DeckEntryBase()
        {
            // Starts empty and is only ever appended to by subclass constructors, so a failed
            // download or an empty text leaves a valid, empty list.
            this.Entries = new List<DeckEntry>();
        }

        /// <summary>
        /// 一行のデッキリストを表す
        /// </summary>
        public class DeckEntry
        {
            /// <summary>
            /// この行に入るカードの集合
            /// </summary>
            public MatchResult[] Cards { get; private set; }

            /// <summary>
            /// カードの集合の数
            /// </summary>
            public int Count { get; private set; }

            /// <summary>
            /// この行の文字列
            /// </summary>
            public string Text { get; private set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="cards">カードの集合</param>
            /// <param name="text">この行の文字列表現</param>
            /// <param name="count">カードの集合の数</param>
            public DeckEntry(MatchResult[] cards, string text, int count)
            {
                // Cards may be an empty array when nothing matched; callers should check its
                // length rather than rely on a first element.
                this.Cards = cards;
                // Text is what gets displayed: the raw line or match for unmatched entries, the
                // card title otherwise.
                this.Text = text;
                // Count is zero for entries whose code had no matching card.
                this.Count = count;
            }
        }
    }
}
