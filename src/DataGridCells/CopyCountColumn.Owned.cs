/*
 * Context-menu handlers that add this column's card counts to, or subtract them from, the owned
 * deck returned by GetCountSource.
 */
using System;
using App.Favorites;

namespace DataGridCells
{
    partial class CopyCountColumn
    {
        /// <summary>
        /// 保有数へ加算
        /// </summary>
        void Cards_AddToOwned_Click(object sender, EventArgs e)
        {
            AddToOwned(1);
        }

        /// <summary>
        /// 保有数から減算
        /// </summary>
        void Cards_SubtractFromOwned_Click(object sender, EventArgs e)
        {
            AddToOwned(-1);
        }

        /// <summary>
        /// この列の枚数を保有数（GetCountSource の保有デッキ）に sign 倍して足す。0 以下は空にする。
        /// </summary>
        private void AddToOwned(int sign)
        {
            Deck owned = GetCountSource();
            foreach (DeckCard item in CountSource)
            {
                // Cards without a quantity in this column are skipped.
                if (item.Quantity.HasValue)
                {
                    // This step relies on the owned deck holding an entry for every card in
                    // CountSource.
                    DeckCard target = owned.Find(x => x.Card == item.Card);
                    // For example, an owned count of 2 with sign -1 and a quantity of 3 gives -1,
                    // which is stored as null.
                    int count = (target.Quantity.HasValue ? target.Quantity.Value : 0) + sign * item.Quantity.Value;
                    target.Quantity = 0 < count ? (int?)count : null;
                }
            }
        }
    }
}
