/*
 * Builds, loads and closes deck-building windows. A static count of open windows means settings
 * are saved and the thread ends only when the last one closes. The constructor wires the status
 * tabs together, restores the window and splitter layout, and increments the count; LoadFile fills
 * the title, memo and card columns from a deck file.
 */
using System;
using System.Windows.Forms;
using App.Favorites;
using App.Settings;
using Configuration;

namespace AboutDialog {
	// 構築画面（ウィンドウの生成・読込・終了）
	internal partial class MainForm {

		// 開いている構築画面の数
		private static int WindowCount;

		// コンストラクタ
		public MainForm() {
			this.InitializeComponent();
			this.AddedConstructor();

			// 表示タブの接続
			this._DeckStatus.Bind( this._AbilityStatus, this._GenealogyStatus );
			this._DrawStatus.SetDataSources( this._AbilityStatus, this._GenealogyStatus );
			this._DrawStatus.SetGraph( this._ProbabilityGraph );
			this._MainTab.Host = this._ColumnSelector;
			this._Version.ShowFileVersions();
			this._KanaEnable.Checked = AppSettings.Instance.KanaEnabled;

			// 窓の位置・大きさと分割位置を覚える
			this.Context = new ControlStateBinder( AppServices.WindowStateStore, "MainForm" );
			this.Context.TrackForm( this );
			this.Context.TrackSplitter( this._Splitter1 );
			this.Context.TrackSplitter( this._Splitter2 );
			this.Context.TrackSplitter( this._ImagePanelSplitter );

			this.RefreshTitle();
			WindowCount++;
		}

		// 新しい構築画面を開く
		public MainForm CreateNewWindow() {
			MainForm Window = new MainForm();
			Window.Show();
			return Window;
		}

		// 構築データファイルを読み込む
		public void LoadFile( string Path ) {
			DeckFile LoadedFile = new DeckFile( Path );
			LoadedFile.Load();
			this.FilePath_ = Path;
			this._Title.Text = LoadedFile.Author;
			this._Memo.Text = LoadedFile.Comment;
			// 列番号（Counts）が保存されていればその番号で列を作る
			for ( int i = 0; i < LoadedFile.Decks.Length; i++ ) {
				// Missing column numbers become 0. Example: with three decks and a Counts of
				// length 1, the first column gets Counts[0] and the second and third get 0.
				this._CardList.AddColumnAt( LoadedFile.Decks[i], false, i < LoadedFile.Counts.Length ? LoadedFile.Counts[i] : 0 );
			}
			// Reset only after all columns are added, so a freshly loaded file starts out
			// unmodified.
			this._CardList.IsChanged = false;
			this.RefreshTitle();
		}

		// 閉じたとき：最後の構築画面なら終了する
		private void MainForm_FormClosed( object sender, FormClosedEventArgs e ) {
			WindowCount--;
			if ( WindowCount == 0 ) {
				AppSettings.Instance.Save();
				Application.ExitThread();
			}
		}
	}
}
