/*
 * Wraps a set abbreviation in a lookup entry, with a label in square brackets.
 */
#region 略号登録 //

namespace Cards
{
    class CardEntry
    {
        #region プロパティ //

        public readonly global::App.Favorites.LookupEntry Info;

        #endregion

        #region コンストラクタ //

        public CardEntry(string abbreviation)
        {
            // The label takes the first two characters, so "BS01" gives "[BS]"; input shorter than
            // two characters makes Substring throw.
            this.Info = new global::App.Favorites.LookupEntry(abbreviation,
                "[" + abbreviation.Substring(0, 2) + "]");
        }

        #endregion
    }
}
#endregion
