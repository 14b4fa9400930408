/*
 * Loads the favorites deck from the user file into one shared instance and watches every card
 * entry for quantity changes. Each change raises Changed and marks the favorites dirty.
 * SaveIfDirty asks the user, then writes the deck back to the same file and clears the flag.
 */
using System;
using System.Windows.Forms;

#region お気に入り保存 //

namespace App.Favorites
{
    class FavoritesSaver
    {
        public readonly Deck Store;
        private bool dirty;

        #region プロパティ //

        /// <summary>
        /// Reads a static field on a nested holder class, so the constructor and its file load run
        /// once, no later than the first read of Instance.
        /// </summary>
        public static FavoritesSaver Instance
        {
            get
            {
                return InstanceHolder.Instance;
            }
        }

        #endregion

        #region イベント定義 //

        /// <summary>
        /// お気に入り情報が操作された際の発行イベント
        /// </summary>
        public event System.EventHandler Changed;

        private void OnChanged(System.EventArgs e)
        {
            if (Changed != null)
                Changed
                    .Invoke(this, e);
        } // end of method

        #endregion

        #region 追加項目 //

        public bool IsDirty
        {
            get
            {
                return dirty;
            }
            private set
            {
                dirty = value;
            }
        }

        #endregion

        #region パブリックメソッド //

        public void SaveIfDirty()
        {
            if (!this.IsDirty)
                return;

            var answer = MessageBox.Show(
                "お気に入りリストを保存しますか？",
                "保存確認",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            // Answering No keeps IsDirty set, so the same question comes back on the next call.
            if (answer == DialogResult.No)
                return;

            // Always writes to the path for UserFileKind.On, as a single-deck file with no
            // indexes.
            DeckFile file = new DeckFile(global::App.Settings.AppPaths.GetUserFilePath(
                global::App.Settings.UserFileKind.On));

            file.Decks = new Deck[] { Store };

            file.Counts = new int[] { };

            file.Save();

            // This runs only after Save returns, so if Save throws, the favorites stay dirty.
            this.IsDirty = false;
        }

        #endregion

        #region イベントメソッド //

        /// <summary>
        /// Any quantity change marks the favorites as needing a save and raises Changed.
        /// </summary>
        private void OnQuantityChanged(object sender, DeckCard.QuantityChangedEventArgs e)
        {
            // Changed is raised before IsDirty is set, so handlers see the earlier IsDirty value.
            this.OnChanged(EventArgs.Empty);

            this.IsDirty = true;
        }

        #endregion

        #region コンストラクタ //

        /// <summary>
        /// お気に入りファイル (user/favorites.txt) を読み込む
        /// </summary>
        private FavoritesSaver()
        {
            string path = global::App.Settings.AppPaths.GetUserFilePath(global::App.Settings.UserFileKind.On);
            var file = new DeckFile(path);
            file.LoadIfExists();
            // When the loaded file holds no deck, a new Deck is used, with one entry per
            // repository card and no quantities.
            this.Store = file.Decks.Length != 0 ? file.Decks[0] : new Deck();
            // Only the entries present now are subscribed, so entries added to Store later never
            // raise Changed or set IsDirty.
            foreach (var item in this.Store)
                item.QuantityChanged += this.OnQuantityChanged;
        }

        #endregion

        #region 子クラス //

        private class InstanceHolder
        {
            public static readonly FavoritesSaver Instance =
                new FavoritesSaver();
        }

        #endregion
    }
}
#endregion
