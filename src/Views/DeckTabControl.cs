/*
 * Passes the current deck to the selected tab page. It flags that page among the FlaggedTabPage
 * pages, hands the deck to every IEventHandler control nested in it, and moves Host into a
 * ContainerPanel on that page. SetDeck and every page change run the same pass, so only the
 * visible page is updated.
 */
using System;
using System.Collections.Generic;

namespace Views
{
    class DeckTabControl : System.Windows.Forms.TabControl
    {
        global::App.Favorites.Deck deck;

        /// <summary>
        /// 現在選択しているページのホームウィンドウ
        /// </summary>
        global::CardBrowser.ColumnSelector host;
        /// <summary>
        /// 現在選択しているページのホームウィンドウ
        /// </summary>
        public global::CardBrowser.ColumnSelector Host
        {
            get { return host; }
            // Setting Host does not move it; it is placed on the next SetDeck call or page change.
            set { host = value; }
        }


        /// <summary>
        /// 全ページに共有表示用の本を渡す。
        /// </summary>
        public void SetDeck(global::App.Favorites.Deck deck)
        {
            this.deck = deck;
            this.ApplyToSelectedPage();
        }


        /// <summary>
        /// 開いているページに現在表示している本を渡す。
        /// </summary>
        private void ApplyToSelectedPage()
        {

            System.Windows.Forms.TabPage selected = this.SelectedTab;     // 選択されたページ
            FlaggedTabPage flaggedPage;

            // 全ページでループを回す
            foreach (System.Windows.Forms.TabPage page in this.TabPages)
            {
                flaggedPage = page as FlaggedTabPage; 
                if (flaggedPage == null) continue;
                // Every other FlaggedTabPage is reset to false, and pages of other types are
                // skipped.
                flaggedPage.IsFlagged = page == selected;
            }


            // 選択中のページが無い場合は終了する。
            if (selected == null) return;

            #region ・選択中ページの本表示コントロールに本を渡す

            // This is a breadth-first walk over every descendant of the selected page, not just
            // its direct children.
            Queue<System.Windows.Forms.Control> queue = new Queue<System.Windows.Forms.Control>();
            queue.Enqueue(selected);

            // 選択中のページに限定して、IEventHandlerインターフェースを持ったコントローラに本を渡す。
            System.Windows.Forms.Control parent;
            while (queue.Count != 0)
            {
                parent = queue.Dequeue();
                foreach (System.Windows.Forms.Control child in parent.Controls)
                {
                    IEventHandler handler = child as IEventHandler;
                    // With a null deck no handler is called, so controls keep what they showed
                    // before.
                    if (handler != null && deck != null) handler.Handle(deck);
                    queue.Enqueue(child);
                }
            }

            #endregion

            //Bookページ関係
            if (this.Host != null)
            {
                // The queue is empty after the first walk, so it is reused for a second walk of
                // the same page.
                queue.Enqueue(selected);

                // 選択中のページに限定して、ContainerPanelにホームウィンドウを配置する。
                System.Windows.Forms.Control container;
                while (queue.Count != 0)
                {
                    container = queue.Dequeue();
                    foreach (System.Windows.Forms.Control child in container.Controls)
                    {
                        global::CardBrowser.ContainerPanel panel = child as global::CardBrowser.ContainerPanel;
                        if (panel != null)
                        {
                           // Setting Parent moves Host into the panel. If the page holds several
                           // ContainerPanels, Host ends up in the last one visited.
                           Host.Parent = panel;

                        }
                        queue.Enqueue(child);
                    }
                }

            }

        }



        /// <summary>
        /// ページ変更
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // The base call raises SelectedIndexChanged before the deck is applied. The pass is
            // skipped at design time.
            base.OnSelectedIndexChanged(e);

            if (this.DesignMode) return;

            ApplyToSelectedPage();
        }
    }
}
