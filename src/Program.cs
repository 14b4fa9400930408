/*
 * Starts the application: it sets up rendering, initializes services, stops if no card data
 * loaded, creates the inventory and favorites singletons, and then shows the first MainForm on a
 * message loop that is not tied to any one form.
 */
using System;
using System.Windows.Forms;
using AboutDialog;
using App.Favorites;
using App.Settings;

namespace App {
	static class Program {
		/// <summary>
		/// 起動：設定とサービス、カード情報、保有数とお気に入りを読み、最初の構築画面を開く
		/// </summary>
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );

			AppServices.Initialize();
			if ( CardRepository.Cards == null ) {
				return;
			}
			// 保有数とお気に入りを user/ から読む
			_ = CardInventory.Instance;
			_ = FavoritesSaver.Instance;

			new MainForm().Show();
			// 最後の構築画面が閉じられるまで (MainForm_FormClosed)
			Application.Run();
		}
	}
}
