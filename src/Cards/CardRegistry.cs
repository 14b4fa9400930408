/*
 * Keeps one CardEntry per abbreviation in a list, returning the stored entry whose Info.Query
 * matches or creating and appending a new one.
 */
using System.Collections.Generic;

namespace Cards
{
    class CardRegistry
    {
        #region プロパティ //

        /// <summary>
        /// このページで使用されるカードセット略号情報
        /// </summary>
        public List<CardEntry> Entries
        {
            get;
            private set;
        }

        #endregion

        #region コンストラクタ //

        public CardRegistry()
        {
            this.Entries
                = new List<CardEntry>();
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// 新規にカードセット略号情報を定義または取得
        /// </summary>
        public CardEntry GetOrAdd(string abbreviation)
        {
            CardEntry result;

            // Empty input returns null and stores nothing.
            if (abbreviation == string.Empty)
                return null;

            // This is a linear, case-sensitive match, so a second GetOrAdd("BS01") returns the
            // entry the first call added.
            result = this.Entries
                .Find(entry => entry.Info.Query == abbreviation);

            if (result == null)
            {
                result = new CardEntry(abbreviation);

                this.Entries.Add(result);
            }

            return result;
        }

        #endregion
    }
}
