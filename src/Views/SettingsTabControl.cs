using System;
using System.Collections.Generic;

namespace Views
{
    /// <summary>
    /// Hands the shared deck only to controls on the selected page, and moves Host into that page's
    /// ContainerPanel. Switching tabs repeats both steps for the new page.
    /// </summary>
    class SettingsTabControl : System.Windows.Forms.TabControl
    {
        global::App.Favorites.Deck deck;

        /// <summary>
        /// 現在選択しているページのホームウィンドウ
        /// </summary>
        global::CardBrowser.ColumnSelector home_;
        /// <summary>
        /// 現在選択しているページのホームウィンドウ
        /// </summary>
        public global::CardBrowser.ColumnSelector Host
        {
            get { return home_; }
            set { home_ = value; }
        }


        /// <summary>
        /// 全ページに共有表示用の本を渡す。
        /// </summary>
        public void ApplySettings(global::App.Favorites.Deck inBook)
        {
            this.deck = inBook;
            this.InvokeControllEachPage();
        }


        /// <summary>
        /// 開いているページに現在表示している本を渡す。
        /// </summary>
        private void InvokeControllEachPage()
        {

            System.Windows.Forms.TabPage sel = this.SelectedTab;     // 選択されたページ
            FlaggedTabPage p;

            // 全ページでループを回す
            foreach (System.Windows.Forms.TabPage page in this.TabPages)
            {
                p = page as FlaggedTabPage; 
                if (p == null) continue;
                // Only the selected FlaggedTabPage ends up flagged. With no selection, every page
                // is cleared before returning.
                p.IsFlagged = page == sel;
            }


            // 選択中のページが無い場合は終了する。
            if (sel == null) return;

            #region ・選択中ページの本表示コントロールに本を渡す

            // This is a breadth-first walk, so IEventHandler controls nested at any depth are
            // reached, not just direct children of the page.
            Queue<System.Windows.Forms.Control> que = new Queue<System.Windows.Forms.Control>();
            que.Enqueue(sel);

            // 選択中のページに限定して、IEventHandlerインターフェースを持ったコントローラに本を渡す。
            System.Windows.Forms.Control c;
            while (que.Count != 0)
            {
                c = que.Dequeue();
                foreach (System.Windows.Forms.Control curol in c.Controls)
                {
                    IEventHandler bc = curol as IEventHandler;
                    // A null deck is never passed on, so handlers keep their old content until a
                    // deck has been applied.
                    if (bc != null && deck != null) bc.Handle(deck);
                    que.Enqueue(curol);
                }
            }

            #endregion

            //Bookページ関係
            if (this.Host != null)
            {
                // The first walk always leaves the queue empty, so it can be reused here.
                que.Enqueue(sel);

                // 選択中のページに限定して、ContainerPanelにホームウィンドウを配置する。
                System.Windows.Forms.Control ch;
                while (que.Count != 0)
                {
                    ch = que.Dequeue();
                    foreach (System.Windows.Forms.Control curol_ in ch.Controls)
                    {
                        global::CardBrowser.ContainerPanel hb = curol_ as global::CardBrowser.ContainerPanel;
                        if (hb != null)
                        {
                           // If the page holds several ContainerPanels, Host ends up in the last
                           // one visited.
                           Host.Parent = hb;

                        }
                        que.Enqueue(curol_);
                    }
                }

            }

        }



        /// <summary>
        /// ページ変更
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            // This skips the handler walk while the control is hosted in the designer.
            if (this.DesignMode) return;

            InvokeControllEachPage();
        }
    }
}
