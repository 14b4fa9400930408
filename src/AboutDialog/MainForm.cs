/*
 * Runs one deck-building window: a card list of deck columns whose events feed card details,
 * status tabs and a column selector, plus saving, loading, importing, searching and printing of
 * decks. Card selections from the list, the deck status, the draw test and the probability view
 * all go through ShowCard, while column changes push the chosen Deck into the status tabs.
 * FilePath_ and the card list's IsChanged flag are the shared state: they decide the window title,
 * whether saving asks for a file name, and whether closing prompts. AddedConstructor reads
 * controls that InitializeComponent creates, so it can only run after it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.Favorites;
using App.Images;
using App.Printing;
using App.Printing2;
using App.Settings;
using CardBrowser;
using Cards;
using Configuration;
using Views;
using CardList = CardBrowser.CardList;

namespace AboutDialog {
	// 構築画面
	internal partial class MainForm : Form {

		/// <summary>
		/// Null until a path is chosen in SaveCheck or set through FilePath; null shows an untitled
		/// window in RefreshTitle and lets SelectWithOpenFileDialog reuse this window.
		/// </summary>
		private string FilePath_;
		public ControlStateBinder Context;

		/// <summary>
		/// Designer container that owns toolTip1; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private CardList _CardList;
		private Button _AddNewColumn;
		private Button _Save;
		private Button _Load;
		private CardTextBox _KoukaText;
		private Splitter _Splitter1;
		private Splitter _Splitter2;
		private Label _ReserveCountLabel;
		private ExternalLinkLabel _CardLink1;
		private Button _Create;
		private TextBox _Title;
		private TextBox _Memo;
		private CardUpdatePanel _Version;
		private ExternalLinkLabel _CardLink2;
		private DeckStatus _DeckStatus;
		private DeckTabControl _StatusTab2;
		private DeckTabControl _StatusTab1;
		private HtmlCodePanel _HtmlStatus;
		private DeckTabControl _MainTab;
		private ColumnSelector _ColumnSelector;
		private Button _Copy;
		private ExternalLinkLabel _CardLink3;
		private ExternalLinkLabel _CardLink4;
		private HtmlSourcePanel _CardHtmlStatus;
		private TabPage tabPage11;
		private ReserveStatusControl _ReserveStatus;
		private CheckBox _KanaEnable;
		private ImagePanel _ImagePanel;
		private Splitter _ImagePanelSplitter;
		private Button _Print3;
		private AbilityStatusControl _AbilityStatus;
		private GenealogyStatusView _GenealogyStatus;
		private DeckGraphPanel _DeckGraph;
		private Button _Import;
		private ExternalLinkLabel _CardLink6;
		private DrawStatusView _DrawStatus;
		private ContainerPanel _ColumnSelectorOwner1;
		private ContainerPanel _ColumnSelectorOwner2;
		private ProbabilityGraphControl _ProbabilityGraph;
		private ToolTip toolTip1;
		private TabPage tabPage13;
		private CardExtraStatus _CardExtraStatus;
		private Button _OpenSearchWindow;
		private Button _ActionButton;

		/// <summary>現在編集中のデッキ.xmlへのパス</summary>
		public string FilePath {
			get {
				return this.FilePath_;
			}
			// Assigning does not store the string here; it is passed to LoadFile, so setting
			// FilePath loads that file.
			set {
				this.LoadFile( value );
			}
		}

		//--------------------
		//
		// コントロールイベント ハンドラ (1)
		//
		//--------------------

		// コンストラクタ
		private void AddedConstructor() {

			// 初期化
			this._CardList.LoadCards();
			// Every window subscribes to the shared inventory, so a change made in any window
			// updates the count label in all of them.
			CardInventory.Instance.Changed += new EventHandler( this._ReserveChangedEvent );

			// 保持数表示する
			this.RefreshReserveCount();

			// 保有Tab
			this._ReserveStatus.LoadGroups();

		}

		// 保持情報の表示
		private void RefreshReserveCount() {
			// With 120 owned cards in total the label reads "保有数 120枚".
			this._ReserveCountLabel.Text = string.Format( "保有数 {0}枚", CardInventory.Instance.OwnedCards.TotalCount().ToString() );
		}

		// 保持情報の変更時
		private void _ReserveChangedEvent( object sender, EventArgs e ) {
			this.RefreshReserveCount();
		}

		// 保存確認
		private bool SaveCheck() {

			// ファイル名が未設定
			if ( !File.Exists( this.FilePath_ ) ) {

				// ファイル名を作る
				string DeckTitle = this._Title.Text;
				// The deck title becomes the suggested file name, with each character that is
				// invalid in file names turned into a space, so "A/B" is offered as "A B".
				string FileName = string.Empty;
				foreach ( char Char in DeckTitle ) {
					if ( Array.Exists<char>( Path.GetInvalidFileNameChars(), p => p == Char ) ) {
						FileName += " ";
					}
					else {
						FileName += Char;
					}
				}

				// 保存ダイアログ
				SaveFileDialog SaveFileDialog = new SaveFileDialog();
				SaveFileDialog.FileName = FileName;
				SaveFileDialog.Filter = "構築データファイル(*.txt)|*.txt";
				// Only Cancel aborts, returning false with FilePath_ unchanged; any other result
				// is treated as a chosen file.
				DialogResult Ret = SaveFileDialog.ShowDialog();
				if ( Ret == DialogResult.Cancel ) {
					return false;
				}
				// Storing the path before saving means later saves write straight to this file
				// without showing the dialog.
				this.FilePath_ = SaveFileDialog.FileName;
			}

			// 保存する
			DeckFile SaveFile = new DeckFile( this.FilePath_ );
			SaveFile.Author = this._Title.Text;
			SaveFile.Comment = this._Memo.Text;
			SaveFile.Decks = this._CardList.GetCardLists();
			SaveFile.Counts = this._CardList.GetColumnSettings();
			SaveFile.Save();

			// 保持更新
			CardInventory.Instance.PromptSave();
			// Inventory and favorites are written along with the deck; IsChanged is cleared next
			// so the title loses its "*" and closing no longer prompts.
			FavoritesSaver.Instance.SaveIfDirty();

			// 変更フラグを下げる
			this._CardList.IsChanged = false;

			// タイトルを更新する
			this.RefreshTitle();

			// 完了
			return true;
		}

		// ファイル選択ダイアログで読み込む
		private bool SelectWithOpenFileDialog() {

			// ファイル選択ダイアログ
			OpenFileDialog OpenFileDialog = new OpenFileDialog();
			OpenFileDialog.Filter = "構築データファイル(*.txt)|*.txt";
			DialogResult Ret = OpenFileDialog.ShowDialog();
			if ( Ret == DialogResult.Cancel ) {
				return false;
			}

			// 未使用の場合、スキップしてこの画面に読み込む
			if ( ( this.FilePath_ == null ) && ( 0 == this._CardList.GetCardLists().Length ) ) {
				// A window that has no path and no columns is reused for the file; any other
				// window keeps its deck and the file opens in a new window.
				this.FilePath = OpenFileDialog.FileName;
			}
			else {// 使用済みの場合、新規画面を開いて読み込む
				MainForm NewWindow = this.CreateNewWindow();
				NewWindow.FilePath = OpenFileDialog.FileName;
			}

			// 終了
			return true;
		}

		// タイトルを更新する
		private void RefreshTitle() {
			if ( this.FilePath_ == null ) {
				// Unsaved windows show "AppTitle *" once edited; saved ones show the path in
				// brackets, as in "AppTitle [deck.txt]*".
				this.Text = string.Format( "{0} {1}", AppResources.AppTitle, this._CardList.IsChanged ? "*" : "" );
			}
			else {
				this.Text = string.Format( "{0} [{1}]{2}", AppResources.AppTitle, this.FilePath_, this._CardList.IsChanged ? "*" : "" );
			}
		}

		// 終了するとき
		private void _ClosingEvent( object sender, FormClosingEventArgs e ) {

			// 変更フラグが下がっている場合続行
			if ( !this._CardList.IsChanged ) {
				// No unsaved edits, so the close proceeds without asking.
				return;
			}

			// 保存ダイアログ
			while ( true ) {
				// Cancel keeps the form open; No closes without saving; Yes saves, and if the save
				// dialog is cancelled the question is asked again instead of closing.
				DialogResult Ret = MessageBox.Show( "構築データを保存しますか？", "保存確認", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question );
				if ( Ret == DialogResult.Cancel ) {
					e.Cancel = true;
					return;
				}
				else if ( Ret == DialogResult.Yes ) {
					if ( !this.SaveCheck() ) {
						continue;
					}
				}
				return;
			}

		}

		// 列追加ボタン
		private void _AddNewColumn_Click( object sender, EventArgs e ) {
			this._CardList.AddEmptyColumn();
		}

		// 保存
		private void _Save_Click( object sender, EventArgs e ) {
			this.SaveCheck();
		}

		// 読出
		private void _Load_Click( object sender, EventArgs e ) {
			this.SelectWithOpenFileDialog();
		}

		// 新規
		private void _Create_Click( object sender, EventArgs e ) {
			this.CreateNewWindow();
		}

		// 複製
		private void _Copy_Click( object sender, EventArgs e ) {
			MainForm NewWindow = this.CreateNewWindow();

			// 情報をコピーする
			foreach ( Deck Deck in this._CardList.GetCardLists() ) {
				// Only the deck columns are copied; the title and memo of this window are not
				// passed to the new one.
				NewWindow._CardList.AddColumn( Deck, false );
			}
		}

		// カードリスト変更時
		private void _CardListChangedEvent( object sender, EventArgs e ) {

			// タイトルを更新する
			this.RefreshTitle();

		}

		// 列の選択
		private void _CardList_ColumnClicked( object sender, CardList.IndexArgs e ) {
			// Clicking a column updates the two lower status tabs only; _MainTab is updated only
			// through the column selector.
			Deck SelectedDeck = this._CardList.GetDeck( e.Index );
			this._StatusTab1.SetDeck( SelectedDeck );
			this._StatusTab2.SetDeck( SelectedDeck );
		}

		// 列番号の変更
		private void _CardList_ColumnIndexChanged( object sender, CardList.ColumnIndexArgs e ) {
			Deck SelectedDeck = this._CardList.GetDeck( e.Index );
			this._StatusTab1.SetDeck( SelectedDeck );
			this._StatusTab2.SetDeck( SelectedDeck );
		}

		// カード選択
		private void _CardList_CardSelected( object sender, CardList.CardArgs e ) {
			this.ShowCard( e.Card );
		}

		// 列追加時
		private void _CardList_ColumnAdded( object sender, CardList.IndexArgs e ) {
			// Mirrors each new card-list column into the column selector by index, number and
			// title so printing and status views can pick it.
			this._ColumnSelector.AddColumn( e.Index, this._CardList.GetColumnNumber( e.Index ), this._CardList.GetColumnTitle( e.Index ) );
		}

		// 列削除時
		private void _CardList_ColumnRemoved( object sender, CardList.IndexArgs e ) {
			this._ColumnSelector.RemoveColumn( e.Index );
		}

		// テキストの取り込み
		private void _CardList_TextDropped( object sender, CardList.TextArgs e ) {
			// Text dropped on the card list opens the import dialog prefilled with that text.
			this.ShowImportForm( e.Text );
		}

		// デッキ情報からのカード選択
		private void _DeckStatus_CardSelected( object sender, DeckStatus.CardSelectedArgs e ) {
			this.ShowCard( e.Card );
		}

		// ドローテストからのカード選択
		private void _RandomDraw_ItemSelected( object sender, RandomDrawControl.CardSelectedArgs e ) {
			this.ShowCard( e.Card );
		}

		// 確率計算からのカード選択
		private void _DrawStatus_CardSelected( object sender, DrawStatusView.CardSelectedArgs e ) {
			this.ShowCard( e.Card );
		}

		// カードの表示
		private void ShowCard( Card Card ) {
			// Sends one card to every detail panel; each external link label gets the same card
			// and opens its own target.
			this._KoukaText.SetCard( Card );
			this._CardLink1.Card = Card;
			this._CardLink2.Card = Card;
			this._CardLink3.Card = Card;
			this._CardLink4.Card = Card;
			this._CardLink6.Card = Card;
			this._CardHtmlStatus.SetSource( Card );
			this._CardExtraStatus.ShowCard( Card );
			this._ImagePanel.SetSource( Card );
		}

		// 編集列 選択式の変更時
		private void _ColumnSelector_IndexChanged( object sender, ColumnSelector.IndexChangedEventArgs e ) {
			Deck SelectedDeck = this._CardList.GetDeck( e.ColumnIndex );
			this._MainTab.SetDeck( SelectedDeck );
			this._StatusTab1.SetDeck( SelectedDeck );
			this._StatusTab2.SetDeck( SelectedDeck );
		}

		// かな表示チェックボックス
		private void _KanaEnable_CheckedChanged( object sender, EventArgs e ) {
			// Returns when the box already matches the global setting, so setting the box from
			// code causes no second toggle; otherwise the shared setting flips and the card text
			// redraws.
			if ( this._KanaEnable.Checked == AppSettings.Instance.KanaEnabled ) {
				return;
			}
			AppSettings.Instance.KanaEnabled = !AppSettings.Instance.KanaEnabled;
			this._KoukaText.RefreshDisplay();
		}

		//--------------------
		//
		// コントロールイベント ハンドラ (2)
		//
		//--------------------

		// 印刷ボタン
		private void _Print1_Click( object sender, EventArgs e ) {
			// No pre-check is passed, so PrintDeck goes straight from the selected deck to the
			// portrait list printer.
			this.PrintDeck( new Converter<Deck, PrintDocumentBase>( this.CreatePortraitPrinter ), null );
		}

		// 印刷ボタン
		private void _Print2_Click( object sender, EventArgs e ) {
			this.PrintDeck( new Converter<Deck, PrintDocumentBase>( this.CreateLandscapePrinter ), null );
		}

		// 印刷ボタン
		private void _Print3_Click( object sender, EventArgs e ) {
			// PrintDeck runs the CanPrint lambda first, which shows the image dialog for the deck;
			// only if IsComplete is true does it build the DeckPrinter, which then reads the
			// images that dialog loaded.
			ImageLoadForm LoadForm = new ImageLoadForm();
			this.PrintDeck(
				deck => new DeckPrinter( deck, this._Title.Text, this._Memo.Text, LoadForm.LoadedImages ),
				deck => {
					LoadForm.Deck = deck;
					LoadForm.ShowDialog( this );
					return LoadForm.IsComplete;
				} );
		}

		// 特殊処理
		private void _ActionButton_Click( object sender, EventArgs e ) {

			// CardNumの取得
			this._ColumnSelector.GetSelectedColumnNumber();

		}

		// 選択されているデッキを印刷する
		private void PrintDeck( Converter<Deck, PrintDocumentBase> CreatePrinter, Predicate<Deck> CanPrint ) {
			// Nothing is printed when the selector has no column selected.
			int? SelectedNumber = this._ColumnSelector.GetSelectedColumnNumber();
			if ( !SelectedNumber.HasValue ) {
				return;
			}
			Deck TargetDeck = this._CardList.GetDeck( SelectedNumber.Value );
			// A null CanPrint skips the check; a false result cancels printing before any printer
			// is built.
			if ( ( CanPrint != null ) && !CanPrint( TargetDeck ) ) {
				return;
			}
			PrintDocumentBase Printer = CreatePrinter( TargetDeck );
			// The preview is modal, so the printer's document stays in use until it closes and is
			// disposed right after.
			PrintPreviewForm Preview = new PrintPreviewForm( Printer.Document );
			// Preview size and position are kept in the window-state store under the key
			// "DeckStatus".
			Preview.TrackWindowState( AppServices.WindowStateStore, "DeckStatus" );
			Preview.ShowIcon = false;
			Preview.ShowDialog();
			Preview.Dispose();
			Printer.Document.Dispose();
		}

		// インポートForm
		private void _Import_Click( object sender, EventArgs e ) {
			this.ShowImportForm( null );
		}

		// インポートFormを開く
		private void ShowImportForm( string SourceText ) {
			ImportForm Dialog = new ImportForm();
			// The Import button passes null and gets an empty dialog; a text drop prefills it.
			if ( SourceText != null ) {
				Dialog.ImportText( SourceText );
			}
			DialogResult Ret = Dialog.ShowDialog( this );
			// A closed modal dialog is not disposed by itself; Cards and AsNewDeck stay readable.
			Dialog.Dispose();
			// Any result other than OK adds nothing, in either this window or a new one.
			if ( Ret != DialogResult.OK ) {
				return;
			}
			Deck ImportedDeck = Dialog.Cards;

			// 選択されているデッキのコーナーに追加
			CardList TargetList;
			// AsNewDeck sends the imported deck to a new window; otherwise it is added as a column
			// here.
			if ( Dialog.AsNewDeck ) {
				MainForm NewWindow = this.CreateNewWindow();
				TargetList = NewWindow._CardList;// 追加するデッキを開く
			}
			else {
				TargetList = this._CardList;// このデッキに追加する
			}

			// 追加
			TargetList.AddColumn( ImportedDeck, true );
		}

		// 検索Formを開く
		private void _OpenSearchWindow_Click( object sender, EventArgs e ) {
			SearchForm NewForm = new SearchForm();
			// The search window is modeless; its results highlight cards in this list, and closing
			// it clears the highlight.
			NewForm.SearchCompleted += new SearchForm.SearchResultsHandler( this.SearchForm_SearchCompleted );
			NewForm.FormClosed += new FormClosedEventHandler( this.SearchForm_FormClosed );
			NewForm.Show();
		}

		protected override void Dispose( bool disposing ) {
			// Child controls are released by the base class; only the designer container needs
			// releasing here.
			if ( disposing && ( this.components != null ) ) {
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer-built layout: creates every control, suspends layout while nesting panels, tab
		/// pages and splitters, hooks the card list, selector, status and form closing events to
		/// the handlers above, then resumes layout.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Panel panel1;
			System.Windows.Forms.Label label2;
			System.Windows.Forms.Panel panel2;
			Views.FlaggedTabPage tabPage2;
			Views.ColorStatusPanel _ColorStatus;
			Views.FlaggedTabPage tabPage3;
			Views.CostStatusControl _CostStatus;
			Views.FlaggedTabPage tabPage6;
			Views.RandomDrawControl _RandomDraw;
			Views.FlaggedTabPage tabPage8;
			System.Windows.Forms.TabPage tabPage10;
			Views.FlaggedTabPage tabPage4;
			Views.FlaggedTabPage tabPage5;
			System.Windows.Forms.Panel panel3;
			System.Windows.Forms.Panel panel5;
			System.Windows.Forms.Panel panel6;
			System.Windows.Forms.TabPage tabPage1;
			Views.FlaggedTabPage tabPage7;
			System.Windows.Forms.Panel panel4;
			System.Windows.Forms.Label label4;
			System.Windows.Forms.Splitter splitter2;
			System.Windows.Forms.Panel panel11;
			System.Windows.Forms.Panel panel12;
			System.Windows.Forms.Button _Print2;
			System.Windows.Forms.Label label6;
			System.Windows.Forms.Button _Print1;
			System.Windows.Forms.TabPage tabPage12;
			System.Windows.Forms.Splitter splitter1;
			System.Windows.Forms.Panel panel9;
			System.Windows.Forms.Panel panel10;
			System.Windows.Forms.Label label5;
			System.Windows.Forms.TabPage tabPage9;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MainForm ) );
			this._OpenSearchWindow = new System.Windows.Forms.Button();
			this._Import = new System.Windows.Forms.Button();
			this._Copy = new System.Windows.Forms.Button();
			this._Create = new System.Windows.Forms.Button();
			this._Load = new System.Windows.Forms.Button();
			this._Save = new System.Windows.Forms.Button();
			this._Title = new System.Windows.Forms.TextBox();
			this._AddNewColumn = new System.Windows.Forms.Button();
			this._StatusTab1 = new Views.DeckTabControl();
			this._HtmlStatus = new Views.HtmlCodePanel();
			this._CardHtmlStatus = new Views.HtmlSourcePanel();
			this.tabPage13 = new System.Windows.Forms.TabPage();
			this._CardExtraStatus = new Views.CardExtraStatus();
			this._StatusTab2 = new Views.DeckTabControl();
			this._GenealogyStatus = new Views.GenealogyStatusView();
			this._AbilityStatus = new Views.AbilityStatusControl();
			this._Splitter2 = new System.Windows.Forms.Splitter();
			this._KoukaText = new CardBrowser.CardTextBox();
			this._KanaEnable = new System.Windows.Forms.CheckBox();
			this._CardLink1 = new CardBrowser.ExternalLinkLabel();
			this._CardLink4 = new CardBrowser.ExternalLinkLabel();
			this._CardLink2 = new CardBrowser.ExternalLinkLabel();
			this._CardLink3 = new CardBrowser.ExternalLinkLabel();
			this._CardLink6 = new CardBrowser.ExternalLinkLabel();
			this._ImagePanelSplitter = new System.Windows.Forms.Splitter();
			this._ImagePanel = new App.Images.ImagePanel();
			this._CardList = new CardBrowser.CardList();
			this._DeckGraph = new Views.DeckGraphPanel();
			this._Memo = new System.Windows.Forms.TextBox();
			this._DeckStatus = new Views.DeckStatus();
			this._ActionButton = new System.Windows.Forms.Button();
			this._Print3 = new System.Windows.Forms.Button();
			this._ColumnSelectorOwner1 = new CardBrowser.ContainerPanel();
			this._ColumnSelector = new CardBrowser.ColumnSelector();
			this._ProbabilityGraph = new Views.ProbabilityGraphControl();
			this._DrawStatus = new Views.DrawStatusView();
			this._ColumnSelectorOwner2 = new CardBrowser.ContainerPanel();
			this._Version = new CardBrowser.CardUpdatePanel();
			this._Splitter1 = new System.Windows.Forms.Splitter();
			this._ReserveCountLabel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this._MainTab = new Views.DeckTabControl();
			this.tabPage11 = new System.Windows.Forms.TabPage();
			this._ReserveStatus = new Views.ReserveStatusControl();
			panel1 = new System.Windows.Forms.Panel();
			label2 = new System.Windows.Forms.Label();
			panel2 = new System.Windows.Forms.Panel();
			tabPage2 = new Views.FlaggedTabPage();
			_ColorStatus = new Views.ColorStatusPanel();
			tabPage3 = new Views.FlaggedTabPage();
			_CostStatus = new Views.CostStatusControl();
			tabPage6 = new Views.FlaggedTabPage();
			_RandomDraw = new Views.RandomDrawControl();
			tabPage8 = new Views.FlaggedTabPage();
			tabPage10 = new System.Windows.Forms.TabPage();
			tabPage4 = new Views.FlaggedTabPage();
			tabPage5 = new Views.FlaggedTabPage();
			panel3 = new System.Windows.Forms.Panel();
			panel5 = new System.Windows.Forms.Panel();
			panel6 = new System.Windows.Forms.Panel();
			tabPage1 = new System.Windows.Forms.TabPage();
			tabPage7 = new Views.FlaggedTabPage();
			panel4 = new System.Windows.Forms.Panel();
			label4 = new System.Windows.Forms.Label();
			splitter2 = new System.Windows.Forms.Splitter();
			panel11 = new System.Windows.Forms.Panel();
			panel12 = new System.Windows.Forms.Panel();
			_Print2 = new System.Windows.Forms.Button();
			label6 = new System.Windows.Forms.Label();
			_Print1 = new System.Windows.Forms.Button();
			tabPage12 = new System.Windows.Forms.TabPage();
			splitter1 = new System.Windows.Forms.Splitter();
			panel9 = new System.Windows.Forms.Panel();
			panel10 = new System.Windows.Forms.Panel();
			label5 = new System.Windows.Forms.Label();
			tabPage9 = new System.Windows.Forms.TabPage();
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			this._StatusTab1.SuspendLayout();
			tabPage2.SuspendLayout();
			tabPage3.SuspendLayout();
			tabPage6.SuspendLayout();
			tabPage8.SuspendLayout();
			tabPage10.SuspendLayout();
			this.tabPage13.SuspendLayout();
			this._StatusTab2.SuspendLayout();
			tabPage4.SuspendLayout();
			tabPage5.SuspendLayout();
			panel3.SuspendLayout();
			panel5.SuspendLayout();
			panel6.SuspendLayout();
			tabPage1.SuspendLayout();
			tabPage7.SuspendLayout();
			panel4.SuspendLayout();
			panel11.SuspendLayout();
			panel12.SuspendLayout();
			this._ColumnSelectorOwner1.SuspendLayout();
			tabPage12.SuspendLayout();
			panel9.SuspendLayout();
			panel10.SuspendLayout();
			tabPage9.SuspendLayout();
			this._MainTab.SuspendLayout();
			this.tabPage11.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			panel1.Controls.Add( this._OpenSearchWindow );
			panel1.Controls.Add( this._Import );
			panel1.Controls.Add( this._Copy );
			panel1.Controls.Add( this._Create );
			panel1.Controls.Add( this._Load );
			panel1.Controls.Add( this._Save );
			panel1.Controls.Add( this._Title );
			panel1.Controls.Add( this._AddNewColumn );
			panel1.Controls.Add( label2 );
			panel1.Dock = System.Windows.Forms.DockStyle.Top;
			panel1.Location = new System.Drawing.Point( 0, 0 );
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size( 1001, 34 );
			panel1.TabIndex = 4;
			// 
			// _OpenSearchWindow
			// 
			this._OpenSearchWindow.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._OpenSearchWindow.Location = new System.Drawing.Point( 766, 4 );
			this._OpenSearchWindow.Name = "_OpenSearchWindow";
			this._OpenSearchWindow.Size = new System.Drawing.Size( 75, 27 );
			this._OpenSearchWindow.TabIndex = 8;
			this._OpenSearchWindow.Text = "検索窓";
			this.toolTip1.SetToolTip( this._OpenSearchWindow, "カード名検索用のウィンドウを表示します" );
			this._OpenSearchWindow.UseVisualStyleBackColor = true;
			this._OpenSearchWindow.Click += new System.EventHandler( this._OpenSearchWindow_Click );
			// 
			// _Import
			// 
			this._Import.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._Import.Location = new System.Drawing.Point( 845, 4 );
			this._Import.Name = "_Import";
			this._Import.Size = new System.Drawing.Size( 75, 27 );
			this._Import.TabIndex = 7;
			this._Import.Text = "インポート";
			this.toolTip1.SetToolTip( this._Import, "公式ページのマイデッキやデッキレシピを取り込みます。" );
			this._Import.UseVisualStyleBackColor = true;
			this._Import.Click += new System.EventHandler( this._Import_Click );
			// 
			// _Copy
			// 
			this._Copy.Location = new System.Drawing.Point( 246, 4 );
			this._Copy.Name = "_Copy";
			this._Copy.Size = new System.Drawing.Size( 75, 27 );
			this._Copy.TabIndex = 6;
			this._Copy.Text = "複製";
			this.toolTip1.SetToolTip( this._Copy, "このデッキ情報をコピーして新しい構築画面を開きます。" );
			this._Copy.UseVisualStyleBackColor = true;
			this._Copy.Click += new System.EventHandler( this._Copy_Click );
			// 
			// _Create
			// 
			this._Create.Location = new System.Drawing.Point( 165, 4 );
			this._Create.Name = "_Create";
			this._Create.Size = new System.Drawing.Size( 75, 27 );
			this._Create.TabIndex = 5;
			this._Create.Text = "新規";
			this.toolTip1.SetToolTip( this._Create, "新しい構築画面を開きます。" );
			this._Create.UseVisualStyleBackColor = true;
			this._Create.Click += new System.EventHandler( this._Create_Click );
			// 
			// _Load
			// 
			this._Load.Location = new System.Drawing.Point( 4, 4 );
			this._Load.Name = "_Load";
			this._Load.Size = new System.Drawing.Size( 75, 27 );
			this._Load.TabIndex = 3;
			this._Load.Text = "読出";
			this.toolTip1.SetToolTip( this._Load, "保存されている構築情報を読み出します。" );
			this._Load.UseVisualStyleBackColor = true;
			this._Load.Click += new System.EventHandler( this._Load_Click );
			// 
			// _Save
			// 
			this._Save.Location = new System.Drawing.Point( 84, 4 );
			this._Save.Name = "_Save";
			this._Save.Size = new System.Drawing.Size( 75, 27 );
			this._Save.TabIndex = 2;
			this._Save.Text = "保存";
			this.toolTip1.SetToolTip( this._Save, "この構築情報をファイルへ保存します。" );
			this._Save.UseVisualStyleBackColor = true;
			this._Save.Click += new System.EventHandler( this._Save_Click );
			// 
			// _Title
			// 
			this._Title.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._Title.Font = new System.Drawing.Font( "ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			this._Title.Location = new System.Drawing.Point( 427, 6 );
			this._Title.Name = "_Title";
			this._Title.Size = new System.Drawing.Size( 333, 22 );
			this._Title.TabIndex = 1;
			// 
			// _AddNewColumn
			// 
			this._AddNewColumn.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._AddNewColumn.Location = new System.Drawing.Point( 922, 4 );
			this._AddNewColumn.Name = "_AddNewColumn";
			this._AddNewColumn.Size = new System.Drawing.Size( 75, 27 );
			this._AddNewColumn.TabIndex = 1;
			this._AddNewColumn.Text = "列追加";
			this.toolTip1.SetToolTip( this._AddNewColumn, "デッキ構築用の編集列を追加します。" );
			this._AddNewColumn.UseVisualStyleBackColor = true;
			this._AddNewColumn.Click += new System.EventHandler( this._AddNewColumn_Click );
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Font = new System.Drawing.Font( "ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			label2.Location = new System.Drawing.Point( 327, 9 );
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size( 94, 15 );
			label2.TabIndex = 0;
			label2.Text = "デッキタイトル";
			// 
			// panel2
			// 
			panel2.Controls.Add( this._StatusTab1 );
			panel2.Controls.Add( this._StatusTab2 );
			panel2.Controls.Add( this._Splitter2 );
			panel2.Controls.Add( panel3 );
			panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			panel2.Location = new System.Drawing.Point( 0, 381 );
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size( 1001, 216 );
			panel2.TabIndex = 5;
			// 
			// _StatusTab1
			// 
			this._StatusTab1.Host = null;
			this._StatusTab1.Controls.Add( tabPage2 );
			this._StatusTab1.Controls.Add( tabPage3 );
			this._StatusTab1.Controls.Add( tabPage6 );
			this._StatusTab1.Controls.Add( tabPage8 );
			this._StatusTab1.Controls.Add( tabPage10 );
			this._StatusTab1.Controls.Add( this.tabPage13 );
			this._StatusTab1.Dock = System.Windows.Forms.DockStyle.Fill;
			this._StatusTab1.Location = new System.Drawing.Point( 564, 0 );
			this._StatusTab1.Name = "_StatusTab1";
			this._StatusTab1.SelectedIndex = 0;
			this._StatusTab1.Size = new System.Drawing.Size( 277, 216 );
			this._StatusTab1.TabIndex = 3;
			// 
			// tabPage2
			// 
			tabPage2.Controls.Add( _ColorStatus );
			tabPage2.Location = new System.Drawing.Point( 4, 22 );
			tabPage2.Name = "tabPage2";
			tabPage2.Padding = new System.Windows.Forms.Padding( 3 );
			tabPage2.Size = new System.Drawing.Size( 269, 190 );
			tabPage2.IsFlagged = false;
			tabPage2.TabIndex = 0;
			tabPage2.Text = "分布";
			tabPage2.UseVisualStyleBackColor = true;
			// 
			// _ColorStatus
			// 
			_ColorStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			_ColorStatus.Location = new System.Drawing.Point( 3, 3 );
			_ColorStatus.Name = "_ColorStatus";
			_ColorStatus.Size = new System.Drawing.Size( 263, 184 );
			_ColorStatus.TabIndex = 0;
			// 
			// tabPage3
			// 
			tabPage3.Controls.Add( _CostStatus );
			tabPage3.Location = new System.Drawing.Point( 4, 22 );
			tabPage3.Name = "tabPage3";
			tabPage3.Padding = new System.Windows.Forms.Padding( 3 );
			tabPage3.Size = new System.Drawing.Size( 269, 190 );
			tabPage3.IsFlagged = false;
			tabPage3.TabIndex = 1;
			tabPage3.Text = "コストBP";
			tabPage3.UseVisualStyleBackColor = true;
			// 
			// _CostStatus
			// 
			_CostStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			_CostStatus.Location = new System.Drawing.Point( 3, 3 );
			_CostStatus.Name = "_CostStatus";
			_CostStatus.Size = new System.Drawing.Size( 263, 184 );
			_CostStatus.TabIndex = 0;
			// 
			// tabPage6
			// 
			tabPage6.Controls.Add( _RandomDraw );
			tabPage6.Location = new System.Drawing.Point( 4, 22 );
			tabPage6.Name = "tabPage6";
			tabPage6.Size = new System.Drawing.Size( 269, 190 );
			tabPage6.IsFlagged = false;
			tabPage6.TabIndex = 2;
			tabPage6.Text = "ドローテスト";
			tabPage6.UseVisualStyleBackColor = true;
			// 
			// _RandomDraw
			// 
			_RandomDraw.BackColor = System.Drawing.SystemColors.Control;
			_RandomDraw.Dock = System.Windows.Forms.DockStyle.Fill;
			_RandomDraw.Location = new System.Drawing.Point( 0, 0 );
			_RandomDraw.Name = "_RandomDraw";
			_RandomDraw.Size = new System.Drawing.Size( 269, 190 );
			_RandomDraw.TabIndex = 0;
			_RandomDraw.ItemSelected += new Views.RandomDrawControl.ItemSelectedHandler( this._RandomDraw_ItemSelected );
			// 
			// tabPage8
			// 
			tabPage8.BackColor = System.Drawing.Color.Transparent;
			tabPage8.Controls.Add( this._HtmlStatus );
			tabPage8.Location = new System.Drawing.Point( 4, 22 );
			tabPage8.Name = "tabPage8";
			tabPage8.Size = new System.Drawing.Size( 269, 190 );
			tabPage8.IsFlagged = false;
			tabPage8.TabIndex = 3;
			tabPage8.Text = "デッキHTML";
			tabPage8.UseVisualStyleBackColor = true;
			// 
			// _HtmlStatus
			// 
			this._HtmlStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._HtmlStatus.Location = new System.Drawing.Point( 0, 0 );
			this._HtmlStatus.Name = "_HtmlStatus";
			this._HtmlStatus.Size = new System.Drawing.Size( 269, 190 );
			this._HtmlStatus.TabIndex = 0;
			// 
			// tabPage10
			// 
			tabPage10.Controls.Add( this._CardHtmlStatus );
			tabPage10.Location = new System.Drawing.Point( 4, 22 );
			tabPage10.Name = "tabPage10";
			tabPage10.Size = new System.Drawing.Size( 269, 190 );
			tabPage10.TabIndex = 4;
			tabPage10.Text = "カードHtml";
			tabPage10.UseVisualStyleBackColor = true;
			// 
			// _CardHtmlStatus
			// 
			this._CardHtmlStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._CardHtmlStatus.Location = new System.Drawing.Point( 0, 0 );
			this._CardHtmlStatus.Name = "_CardHtmlStatus";
			this._CardHtmlStatus.Size = new System.Drawing.Size( 269, 190 );
			this._CardHtmlStatus.TabIndex = 0;
			// 
			// tabPage13
			// 
			this.tabPage13.Controls.Add( this._CardExtraStatus );
			this.tabPage13.Location = new System.Drawing.Point( 4, 22 );
			this.tabPage13.Name = "tabPage13";
			this.tabPage13.Size = new System.Drawing.Size( 269, 190 );
			this.tabPage13.TabIndex = 5;
			this.tabPage13.Text = "情報";
			this.tabPage13.UseVisualStyleBackColor = true;
			// 
			// _CardExtraStatus
			// 
			this._CardExtraStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._CardExtraStatus.Location = new System.Drawing.Point( 0, 0 );
			this._CardExtraStatus.Name = "_CardExtraStatus";
			this._CardExtraStatus.Size = new System.Drawing.Size( 269, 190 );
			this._CardExtraStatus.TabIndex = 0;
			// 
			// _StatusTab2
			// 
			this._StatusTab2.Host = null;
			this._StatusTab2.Controls.Add( tabPage4 );
			this._StatusTab2.Controls.Add( tabPage5 );
			this._StatusTab2.Dock = System.Windows.Forms.DockStyle.Right;
			this._StatusTab2.Location = new System.Drawing.Point( 841, 0 );
			this._StatusTab2.Name = "_StatusTab2";
			this._StatusTab2.SelectedIndex = 0;
			this._StatusTab2.Size = new System.Drawing.Size( 160, 216 );
			this._StatusTab2.TabIndex = 4;
			// 
			// tabPage4
			// 
			tabPage4.Controls.Add( this._GenealogyStatus );
			tabPage4.Location = new System.Drawing.Point( 4, 22 );
			tabPage4.Name = "tabPage4";
			tabPage4.Padding = new System.Windows.Forms.Padding( 3 );
			tabPage4.Size = new System.Drawing.Size( 152, 190 );
			tabPage4.IsFlagged = false;
			tabPage4.TabIndex = 0;
			tabPage4.Text = "系統";
			tabPage4.UseVisualStyleBackColor = true;
			// 
			// _GenealogyStatus
			// 
			this._GenealogyStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._GenealogyStatus.Location = new System.Drawing.Point( 3, 3 );
			this._GenealogyStatus.Name = "_GenealogyStatus";
			this._GenealogyStatus.Size = new System.Drawing.Size( 146, 184 );
			this._GenealogyStatus.TabIndex = 0;
			// 
			// tabPage5
			// 
			tabPage5.Controls.Add( this._AbilityStatus );
			tabPage5.Location = new System.Drawing.Point( 4, 22 );
			tabPage5.Name = "tabPage5";
			tabPage5.Padding = new System.Windows.Forms.Padding( 3 );
			tabPage5.Size = new System.Drawing.Size( 152, 190 );
			tabPage5.IsFlagged = false;
			tabPage5.TabIndex = 1;
			tabPage5.Text = "能力";
			tabPage5.UseVisualStyleBackColor = true;
			// 
			// _AbilityStatus
			// 
			this._AbilityStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._AbilityStatus.Location = new System.Drawing.Point( 3, 3 );
			this._AbilityStatus.Name = "_AbilityStatus";
			this._AbilityStatus.Size = new System.Drawing.Size( 146, 184 );
			this._AbilityStatus.TabIndex = 0;
			// 
			// _Splitter2
			// 
			this._Splitter2.Location = new System.Drawing.Point( 558, 0 );
			this._Splitter2.Name = "_Splitter2";
			this._Splitter2.Size = new System.Drawing.Size( 6, 216 );
			this._Splitter2.TabIndex = 2;
			this._Splitter2.TabStop = false;
			// 
			// panel3
			// 
			panel3.Controls.Add( panel5 );
			panel3.Dock = System.Windows.Forms.DockStyle.Left;
			panel3.Location = new System.Drawing.Point( 0, 0 );
			panel3.Name = "panel3";
			panel3.Size = new System.Drawing.Size( 558, 216 );
			panel3.TabIndex = 1;
			// 
			// panel5
			// 
			panel5.Controls.Add( this._KoukaText );
			panel5.Controls.Add( panel6 );
			panel5.Controls.Add( this._ImagePanelSplitter );
			panel5.Controls.Add( this._ImagePanel );
			panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			panel5.Location = new System.Drawing.Point( 0, 0 );
			panel5.Name = "panel5";
			panel5.Size = new System.Drawing.Size( 558, 216 );
			panel5.TabIndex = 8;
			// 
			// _KoukaText
			// 
			this._KoukaText.BackColor = System.Drawing.SystemColors.Window;
			this._KoukaText.Dock = System.Windows.Forms.DockStyle.Fill;
			this._KoukaText.Font = new System.Drawing.Font( "ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			this._KoukaText.Location = new System.Drawing.Point( 114, 20 );
			this._KoukaText.Name = "_KoukaText";
			this._KoukaText.ReadOnly = true;
			this._KoukaText.Size = new System.Drawing.Size( 444, 196 );
			this._KoukaText.TabIndex = 0;
			this._KoukaText.Text = "";
			// 
			// panel6
			// 
			panel6.Controls.Add( this._KanaEnable );
			panel6.Controls.Add( this._CardLink1 );
			panel6.Controls.Add( this._CardLink4 );
			panel6.Controls.Add( this._CardLink2 );
			panel6.Controls.Add( this._CardLink3 );
			panel6.Controls.Add( this._CardLink6 );
			panel6.Dock = System.Windows.Forms.DockStyle.Top;
			panel6.Location = new System.Drawing.Point( 114, 0 );
			panel6.Name = "panel6";
			panel6.Size = new System.Drawing.Size( 444, 20 );
			panel6.TabIndex = 8;
			// 
			// _KanaEnable
			// 
			this._KanaEnable.AutoSize = true;
			this._KanaEnable.Location = new System.Drawing.Point( 6, 3 );
			this._KanaEnable.Name = "_KanaEnable";
			this._KanaEnable.Size = new System.Drawing.Size( 68, 16 );
			this._KanaEnable.TabIndex = 7;
			this._KanaEnable.Text = "かな表示";
			this._KanaEnable.UseVisualStyleBackColor = true;
			this._KanaEnable.CheckedChanged += new System.EventHandler( this._KanaEnable_CheckedChanged );
			// 
			// _CardLink1
			// 
			this._CardLink1.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._CardLink1.AutoSize = true;
			this._CardLink1.Card = null;
			this._CardLink1.CardLinkTarget = CardBrowser.ExternalLinkLabel.LinkTarget.Reading;
			this._CardLink1.Location = new System.Drawing.Point( 377, 4 );
			this._CardLink1.Name = "_CardLink1";
			this._CardLink1.Size = new System.Drawing.Size( 26, 12 );
			this._CardLink1.TabIndex = 2;
			this._CardLink1.TabStop = true;
			this._CardLink1.Text = "Wiki";
			this.toolTip1.SetToolTip( this._CardLink1, "BattleSpiritsWikiのこのカードのページを表示します。" );
			// 
			// _CardLink4
			// 
			this._CardLink4.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._CardLink4.AutoSize = true;
			this._CardLink4.Card = null;
			this._CardLink4.CardLinkTarget = CardBrowser.ExternalLinkLabel.LinkTarget.Discussion;
			this._CardLink4.Location = new System.Drawing.Point( 250, 4 );
			this._CardLink4.Name = "_CardLink4";
			this._CardLink4.Size = new System.Drawing.Size( 40, 12 );
			this._CardLink4.TabIndex = 5;
			this._CardLink4.TabStop = true;
			this._CardLink4.Text = "ヤフオク";
			this.toolTip1.SetToolTip( this._CardLink4, "Yahoo!オークションからこのカードの出品を検索します。" );
			// 
			// _CardLink2
			// 
			this._CardLink2.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._CardLink2.AutoSize = true;
			this._CardLink2.Card = null;
			this._CardLink2.CardLinkTarget = CardBrowser.ExternalLinkLabel.LinkTarget.Rules;
			this._CardLink2.Location = new System.Drawing.Point( 345, 4 );
			this._CardLink2.Name = "_CardLink2";
			this._CardLink2.Size = new System.Drawing.Size( 28, 12 );
			this._CardLink2.TabIndex = 3;
			this._CardLink2.TabStop = true;
			this._CardLink2.Text = "Q&&A";
			this.toolTip1.SetToolTip( this._CardLink2, "バトルスピリッツ公式ページでこのカードのQ&Aページを表示します。" );
			// 
			// _CardLink3
			// 
			this._CardLink3.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._CardLink3.AutoSize = true;
			this._CardLink3.Card = null;
			this._CardLink3.CardLinkTarget = CardBrowser.ExternalLinkLabel.LinkTarget.RandomCard;
			this._CardLink3.Location = new System.Drawing.Point( 296, 4 );
			this._CardLink3.Name = "_CardLink3";
			this._CardLink3.Size = new System.Drawing.Size( 43, 12 );
			this._CardLink3.TabIndex = 4;
			this._CardLink3.TabStop = true;
			this._CardLink3.Text = "シングル";
			this.toolTip1.SetToolTip( this._CardLink3, "楽天市場でこのカードを検索します。" );
			// 
			// _CardLink6
			// 
			this._CardLink6.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._CardLink6.AutoSize = true;
			this._CardLink6.Card = null;
			this._CardLink6.CardLinkTarget = CardBrowser.ExternalLinkLabel.LinkTarget.LatestSet;
			this._CardLink6.Location = new System.Drawing.Point( 407, 4 );
			this._CardLink6.Name = "_CardLink6";
			this._CardLink6.Size = new System.Drawing.Size( 29, 12 );
			this._CardLink6.TabIndex = 8;
			this._CardLink6.TabStop = true;
			this._CardLink6.Text = "報告";
			this.toolTip1.SetToolTip( this._CardLink6, "このカードの情報の間違いを開発者に連絡します。" );
			// 
			// _ImagePanelSplitter
			// 
			this._ImagePanelSplitter.Location = new System.Drawing.Point( 108, 0 );
			this._ImagePanelSplitter.Name = "_ImagePanelSplitter";
			this._ImagePanelSplitter.Size = new System.Drawing.Size( 6, 216 );
			this._ImagePanelSplitter.TabIndex = 1;
			this._ImagePanelSplitter.TabStop = false;
			// 
			// _ImagePanel
			// 
			this._ImagePanel.Dock = System.Windows.Forms.DockStyle.Left;
			this._ImagePanel.Location = new System.Drawing.Point( 0, 0 );
			this._ImagePanel.Name = "_ImagePanel";
			this._ImagePanel.Size = new System.Drawing.Size( 108, 216 );
			this._ImagePanel.TabIndex = 0;
			// 
			// tabPage1
			// 
			tabPage1.BackColor = System.Drawing.Color.Transparent;
			tabPage1.Controls.Add( this._CardList );
			tabPage1.Location = new System.Drawing.Point( 4, 22 );
			tabPage1.Name = "tabPage1";
			tabPage1.Padding = new System.Windows.Forms.Padding( 3 );
			tabPage1.Size = new System.Drawing.Size( 993, 315 );
			tabPage1.TabIndex = 0;
			tabPage1.Text = "カード一覧";
			tabPage1.UseVisualStyleBackColor = true;
			// 
			// _CardList
			// 
			this._CardList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._CardList.IsChanged = false;
			this._CardList.Location = new System.Drawing.Point( 3, 3 );
			this._CardList.Name = "_CardList";
			this._CardList.Size = new System.Drawing.Size( 987, 309 );
			this._CardList.TabIndex = 0;
			this._CardList.Changed += new System.EventHandler( this._CardListChangedEvent );
			this._CardList.ColumnClicked += new CardBrowser.CardList.IndexHandler( this._CardList_ColumnClicked );
			this._CardList.ColumnIndexChanged += new CardBrowser.CardList.ColumnIndexHandler( this._CardList_ColumnIndexChanged );
			this._CardList.CardSelected += new CardBrowser.CardList.CardSelectedHandler( this._CardList_CardSelected );
			this._CardList.ColumnAdded += new CardBrowser.CardList.IndexHandler( this._CardList_ColumnAdded );
			this._CardList.ColumnRemoved += new CardBrowser.CardList.IndexHandler( this._CardList_ColumnRemoved );
			this._CardList.TextDropped += new CardBrowser.CardList.TextHandler( this._CardList_TextDropped );
			// 
			// tabPage7
			// 
			tabPage7.BackColor = System.Drawing.SystemColors.Control;
			tabPage7.Controls.Add( this._DeckGraph );
			tabPage7.Controls.Add( panel4 );
			tabPage7.Controls.Add( splitter2 );
			tabPage7.Controls.Add( panel11 );
			tabPage7.Location = new System.Drawing.Point( 4, 22 );
			tabPage7.Name = "tabPage7";
			tabPage7.Size = new System.Drawing.Size( 993, 315 );
			tabPage7.IsFlagged = false;
			tabPage7.TabIndex = 1;
			tabPage7.Text = "構築デッキ情報";
			// 
			// _DeckGraph
			// 
			this._DeckGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this._DeckGraph.Location = new System.Drawing.Point( 696, 120 );
			this._DeckGraph.Name = "_DeckGraph";
			this._DeckGraph.Size = new System.Drawing.Size( 297, 195 );
			this._DeckGraph.TabIndex = 12;
			// 
			// panel4
			// 
			panel4.Controls.Add( label4 );
			panel4.Controls.Add( this._Memo );
			panel4.Dock = System.Windows.Forms.DockStyle.Top;
			panel4.Location = new System.Drawing.Point( 696, 0 );
			panel4.Name = "panel4";
			panel4.Size = new System.Drawing.Size( 297, 120 );
			panel4.TabIndex = 7;
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Font = new System.Drawing.Font( "ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			label4.Location = new System.Drawing.Point( 6, 5 );
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size( 31, 15 );
			label4.TabIndex = 4;
			label4.Text = "メモ";
			// 
			// _Memo
			// 
			this._Memo.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._Memo.Font = new System.Drawing.Font( "ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			this._Memo.Location = new System.Drawing.Point( 24, 23 );
			this._Memo.Multiline = true;
			this._Memo.Name = "_Memo";
			this._Memo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._Memo.Size = new System.Drawing.Size( 270, 89 );
			this._Memo.TabIndex = 5;
			// 
			// splitter2
			// 
			splitter2.Location = new System.Drawing.Point( 690, 0 );
			splitter2.Name = "splitter2";
			splitter2.Size = new System.Drawing.Size( 6, 315 );
			splitter2.TabIndex = 23;
			splitter2.TabStop = false;
			// 
			// panel11
			// 
			panel11.Controls.Add( this._DeckStatus );
			panel11.Controls.Add( panel12 );
			panel11.Dock = System.Windows.Forms.DockStyle.Left;
			panel11.Location = new System.Drawing.Point( 0, 0 );
			panel11.Name = "panel11";
			panel11.Size = new System.Drawing.Size( 690, 315 );
			panel11.TabIndex = 13;
			// 
			// _DeckStatus
			// 
			this._DeckStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._DeckStatus.Location = new System.Drawing.Point( 0, 25 );
			this._DeckStatus.Name = "_DeckStatus";
			this._DeckStatus.Size = new System.Drawing.Size( 690, 290 );
			this._DeckStatus.TabIndex = 6;
			this._DeckStatus.CardSelected += new Views.DeckStatus.DeckSelectedHandler( this._DeckStatus_CardSelected );
			// 
			// panel12
			// 
			panel12.Controls.Add( this._ActionButton );
			panel12.Controls.Add( this._Print3 );
			panel12.Controls.Add( _Print2 );
			panel12.Controls.Add( this._ColumnSelectorOwner1 );
			panel12.Controls.Add( label6 );
			panel12.Controls.Add( _Print1 );
			panel12.Dock = System.Windows.Forms.DockStyle.Top;
			panel12.Location = new System.Drawing.Point( 0, 0 );
			panel12.Name = "panel12";
			panel12.Size = new System.Drawing.Size( 690, 25 );
			panel12.TabIndex = 7;
			// 
			// _ActionButton
			// 
			this._ActionButton.Location = new System.Drawing.Point( 596, 4 );
			this._ActionButton.Name = "_ActionButton";
			this._ActionButton.Size = new System.Drawing.Size( 90, 20 );
			this._ActionButton.TabIndex = 15;
			this._ActionButton.Text = "特殊処理";
			this._ActionButton.UseVisualStyleBackColor = true;
			this._ActionButton.Visible = false;
			this._ActionButton.Click += new System.EventHandler( this._ActionButton_Click );
			// 
			// _Print3
			// 
			this._Print3.Location = new System.Drawing.Point( 248, 4 );
			this._Print3.Name = "_Print3";
			this._Print3.Size = new System.Drawing.Size( 114, 20 );
			this._Print3.TabIndex = 10;
			this._Print3.Text = "画像 印刷";
			this._Print3.UseVisualStyleBackColor = true;
			this._Print3.Click += new System.EventHandler( this._Print3_Click );
			// 
			// _Print2
			// 
			_Print2.Location = new System.Drawing.Point( 480, 4 );
			_Print2.Name = "_Print2";
			_Print2.Size = new System.Drawing.Size( 114, 20 );
			_Print2.TabIndex = 11;
			_Print2.Text = "一覧表 印刷 A4横";
			_Print2.UseVisualStyleBackColor = true;
			_Print2.Click += new System.EventHandler( this._Print2_Click );
			// 
			// _ColumnSelectorOwner1
			// 
			this._ColumnSelectorOwner1.Controls.Add( this._ColumnSelector );
			this._ColumnSelectorOwner1.Location = new System.Drawing.Point( 80, 3 );
			this._ColumnSelectorOwner1.Name = "_ColumnSelectorOwner1";
			this._ColumnSelectorOwner1.Size = new System.Drawing.Size( 166, 20 );
			this._ColumnSelectorOwner1.TabIndex = 12;
			// 
			// _ColumnSelector
			// 
			this._ColumnSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ColumnSelector.Location = new System.Drawing.Point( 0, 0 );
			this._ColumnSelector.Name = "_ColumnSelector";
			this._ColumnSelector.Size = new System.Drawing.Size( 166, 20 );
			this._ColumnSelector.TabIndex = 8;
			this._ColumnSelector.IndexChanged += new CardBrowser.ColumnSelector.IndexChangedHandler( this._ColumnSelector_IndexChanged );
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.Font = new System.Drawing.Font( "ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			label6.Location = new System.Drawing.Point( 5, 5 );
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size( 76, 15 );
			label6.TabIndex = 14;
			label6.Text = "デッキ番号";
			// 
			// _Print1
			// 
			_Print1.Location = new System.Drawing.Point( 364, 4 );
			_Print1.Name = "_Print1";
			_Print1.Size = new System.Drawing.Size( 114, 20 );
			_Print1.TabIndex = 9;
			_Print1.Text = "一覧表 印刷 A4縦";
			_Print1.UseVisualStyleBackColor = true;
			_Print1.Click += new System.EventHandler( this._Print1_Click );
			// 
			// tabPage12
			// 
			tabPage12.BackColor = System.Drawing.SystemColors.Control;
			tabPage12.Controls.Add( this._ProbabilityGraph );
			tabPage12.Controls.Add( splitter1 );
			tabPage12.Controls.Add( panel9 );
			tabPage12.Location = new System.Drawing.Point( 4, 22 );
			tabPage12.Name = "tabPage12";
			tabPage12.Size = new System.Drawing.Size( 993, 315 );
			tabPage12.TabIndex = 4;
			tabPage12.Text = "確率計算";
			// 
			// _ProbabilityGraph
			// 
			this._ProbabilityGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ProbabilityGraph.Location = new System.Drawing.Point( 598, 0 );
			this._ProbabilityGraph.Name = "_ProbabilityGraph";
			this._ProbabilityGraph.Size = new System.Drawing.Size( 395, 315 );
			this._ProbabilityGraph.TabIndex = 23;
			// 
			// splitter1
			// 
			splitter1.Location = new System.Drawing.Point( 592, 0 );
			splitter1.Name = "splitter1";
			splitter1.Size = new System.Drawing.Size( 6, 315 );
			splitter1.TabIndex = 22;
			splitter1.TabStop = false;
			// 
			// panel9
			// 
			panel9.Controls.Add( this._DrawStatus );
			panel9.Controls.Add( panel10 );
			panel9.Dock = System.Windows.Forms.DockStyle.Left;
			panel9.Location = new System.Drawing.Point( 0, 0 );
			panel9.Name = "panel9";
			panel9.Size = new System.Drawing.Size( 592, 315 );
			panel9.TabIndex = 21;
			// 
			// _DrawStatus
			// 
			this._DrawStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._DrawStatus.Location = new System.Drawing.Point( 0, 25 );
			this._DrawStatus.Name = "_DrawStatus";
			this._DrawStatus.Size = new System.Drawing.Size( 592, 290 );
			this._DrawStatus.TabIndex = 0;
			this._DrawStatus.CardSelected += new Views.DrawStatusView.CardSelectedHandler( this._DrawStatus_CardSelected );
			// 
			// panel10
			// 
			panel10.Controls.Add( this._ColumnSelectorOwner2 );
			panel10.Controls.Add( label5 );
			panel10.Dock = System.Windows.Forms.DockStyle.Top;
			panel10.Location = new System.Drawing.Point( 0, 0 );
			panel10.Name = "panel10";
			panel10.Size = new System.Drawing.Size( 592, 25 );
			panel10.TabIndex = 1;
			// 
			// _ColumnSelectorOwner2
			// 
			this._ColumnSelectorOwner2.Location = new System.Drawing.Point( 80, 3 );
			this._ColumnSelectorOwner2.Name = "_ColumnSelectorOwner2";
			this._ColumnSelectorOwner2.Size = new System.Drawing.Size( 202, 20 );
			this._ColumnSelectorOwner2.TabIndex = 13;
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Font = new System.Drawing.Font( "ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 128 ) ) );
			label5.Location = new System.Drawing.Point( 5, 5 );
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size( 76, 15 );
			label5.TabIndex = 14;
			label5.Text = "デッキ番号";
			// 
			// tabPage9
			// 
			tabPage9.Controls.Add( this._Version );
			tabPage9.Location = new System.Drawing.Point( 4, 22 );
			tabPage9.Name = "tabPage9";
			tabPage9.Size = new System.Drawing.Size( 993, 315 );
			tabPage9.TabIndex = 2;
			tabPage9.Text = "バージョン情報";
			tabPage9.UseVisualStyleBackColor = true;
			// 
			// _Version
			// 
			this._Version.BackColor = System.Drawing.SystemColors.Control;
			this._Version.Dock = System.Windows.Forms.DockStyle.Fill;
			this._Version.Location = new System.Drawing.Point( 0, 0 );
			this._Version.Name = "_Version";
			this._Version.Size = new System.Drawing.Size( 993, 315 );
			this._Version.TabIndex = 0;
			// 
			// _Splitter1
			// 
			this._Splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._Splitter1.Location = new System.Drawing.Point( 0, 375 );
			this._Splitter1.Name = "_Splitter1";
			this._Splitter1.Size = new System.Drawing.Size( 1001, 6 );
			this._Splitter1.TabIndex = 6;
			this._Splitter1.TabStop = false;
			// 
			// _ReserveCountLabel
			// 
			this._ReserveCountLabel.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this._ReserveCountLabel.Location = new System.Drawing.Point( 880, 37 );
			this._ReserveCountLabel.Name = "_ReserveCountLabel";
			this._ReserveCountLabel.Size = new System.Drawing.Size( 117, 15 );
			this._ReserveCountLabel.TabIndex = 4;
			this._ReserveCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _MainTab
			// 
			this._MainTab.Host = null;
			this._MainTab.Controls.Add( tabPage1 );
			this._MainTab.Controls.Add( tabPage7 );
			this._MainTab.Controls.Add( tabPage12 );
			this._MainTab.Controls.Add( this.tabPage11 );
			this._MainTab.Controls.Add( tabPage9 );
			this._MainTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this._MainTab.Location = new System.Drawing.Point( 0, 34 );
			this._MainTab.Name = "_MainTab";
			this._MainTab.SelectedIndex = 0;
			this._MainTab.Size = new System.Drawing.Size( 1001, 341 );
			this._MainTab.TabIndex = 3;
			// 
			// tabPage11
			// 
			this.tabPage11.Controls.Add( this._ReserveStatus );
			this.tabPage11.Location = new System.Drawing.Point( 4, 22 );
			this.tabPage11.Name = "tabPage11";
			this.tabPage11.Size = new System.Drawing.Size( 993, 315 );
			this.tabPage11.TabIndex = 3;
			this.tabPage11.Text = "保有数";
			this.tabPage11.UseVisualStyleBackColor = true;
			// 
			// _ReserveStatus
			// 
			this._ReserveStatus.BackColor = System.Drawing.SystemColors.Control;
			this._ReserveStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ReserveStatus.Location = new System.Drawing.Point( 0, 0 );
			this._ReserveStatus.Name = "_ReserveStatus";
			this._ReserveStatus.Size = new System.Drawing.Size( 993, 315 );
			this._ReserveStatus.TabIndex = 0;
			// 
			// Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 1001, 597 );
			this.Controls.Add( this._ReserveCountLabel );
			this.Controls.Add( this._MainTab );
			this.Controls.Add( this._Splitter1 );
			this.Controls.Add( panel2 );
			this.Controls.Add( panel1 );
			this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ) );
			this.Name = "Main";
			this.Text = "BSデッキメーカー";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this._ClosingEvent );
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler( this.MainForm_FormClosed );
			panel1.ResumeLayout( false );
			panel1.PerformLayout();
			panel2.ResumeLayout( false );
			this._StatusTab1.ResumeLayout( false );
			tabPage2.ResumeLayout( false );
			tabPage3.ResumeLayout( false );
			tabPage6.ResumeLayout( false );
			tabPage8.ResumeLayout( false );
			tabPage10.ResumeLayout( false );
			this.tabPage13.ResumeLayout( false );
			this._StatusTab2.ResumeLayout( false );
			tabPage4.ResumeLayout( false );
			tabPage5.ResumeLayout( false );
			panel3.ResumeLayout( false );
			panel5.ResumeLayout( false );
			panel6.ResumeLayout( false );
			panel6.PerformLayout();
			tabPage1.ResumeLayout( false );
			tabPage7.ResumeLayout( false );
			panel4.ResumeLayout( false );
			panel4.PerformLayout();
			panel11.ResumeLayout( false );
			panel12.ResumeLayout( false );
			panel12.PerformLayout();
			this._ColumnSelectorOwner1.ResumeLayout( false );
			tabPage12.ResumeLayout( false );
			panel9.ResumeLayout( false );
			panel10.ResumeLayout( false );
			panel10.PerformLayout();
			tabPage9.ResumeLayout( false );
			this._MainTab.ResumeLayout( false );
			this.tabPage11.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		// デッキタイトル
		private string GetDeckTitle() {
			return this._Title.Text;
		}

		// 一覧表 A4縦
		private PrintDocumentBase CreatePortraitPrinter( Deck Deck ) {
			// The last argument is the only difference from CreateLandscapePrinter; this one
			// passes false.
			return new DeckListPrinter( Deck, this._Title.Text, this._Memo.Text, false );
		}

		// 一覧表 A4横
		private PrintDocumentBase CreateLandscapePrinter( Deck Deck ) {
			return new DeckListPrinter( Deck, this._Title.Text, this._Memo.Text, true );
		}

		// 検索結果
		private void SearchForm_SearchCompleted( object sender, SearchForm.SearchResultsEventArgs e ) {
			// Marks the search results as selected in the card list.
			this._CardList.SetSelectedCards( e.Results );
		}

		// 検索Formを閉じたとき
		private void SearchForm_FormClosed( object sender, FormClosedEventArgs e ) {
			// Passing null clears the selection marks left by the closed search window.
			this._CardList.SetSelectedCards( null );
		}

	}
}
