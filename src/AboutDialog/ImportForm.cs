/*
 * Hosts a dialog that turns deck-list text into a Deck, taking the text either as a drop onto
 * either list or as a paste from the clipboard. ImportText clears both lists and picks a
 * downloader or a text parser. It then adds one source row and one import row per parsed entry, in
 * the same order, so a row's index links the two lists. Each import row keeps a rotating queue of
 * candidate cards; a double-click advances it, recolors the paired source row and rebuilds Cards
 * from every row. Either add button sets DialogResult from the card total, rebuilds Cards and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Favorites;
using Abilities2;

namespace AboutDialog
{

	/// <summary>
	/// スクロール位置を相手のリストと合わせるリストビュー
	/// </summary>
	internal class SyncedListView : ListView
	{
		/// <summary>
		/// Background-erase message; each one that arrives while this view has focus pushes its top
		/// row to the partner.
		/// </summary>
		private const int WM_ERASEBKGND = 0x0014;

		SyncedListView partner;

		[Browsable( false )]
		public SyncedListView Partner {
			get { return partner; }
			// Assigning a view links both views to each other, so one assignment is enough;
			// assigning null unlinks both. Reassigning the current partner returns early and does
			// nothing.
			set
			{
				if ( partner == value )
					return;

				if ( value == null )
				{
					partner.partner = null;
					partner = null;
				}
				else
				{
					partner = value;
					value.partner = this;
				}

			}
		}

		protected override void WndProc( ref Message m )
		{
			// Only the focused view drives syncing, so the partner's own repaint during the scroll
			// does not push a position back.
			if ( m.Msg == WM_ERASEBKGND
				&& Focused )
				SyncTopItem();

			base.WndProc( ref m );
		}

		public void SyncTopItem()
		{
			if ( partner != null && this.TopItem != null )
				partner.ScrollTopItemTo( TopItem.Index );
		}
		void ScrollTopItemTo( int index )
		{
			if ( index < 0 )
				return;

			// Calls EnsureVisible on rows from index onward until the top row matches or the rows
			// run out. If the target is above the view, the first call brings it to the top. If it
			// is below, each later row pushes the view down until the target reaches the top.
			for ( int i = index ; TopItem.Index != index && i < Items.Count ; i++ )
				EnsureVisible( i );
		}
	}

	/// <summary>
	/// デッキリストのテキストを解析して取り込むダイアログ
	/// </summary>
    internal partial class ImportForm : Form
    {
		/// <summary>
		/// 解析結果
		/// </summary>
		Deck cards;

		/// <summary>
		/// 解析結果を読み出す
		/// </summary>
		public Deck Cards
		{
			get { return cards; }
			private set { cards = value; }
		}

		/// <summary>
		/// 処理をしたかしないか(新しいデッキを作る場合はこちら)
		/// </summary>
		bool asNewDeck;

		/// <summary>
		/// 処理をしたかしないか(新しいデッキを作る場合はこちら)
		/// </summary>
		public bool AsNewDeck
		{
			get { return asNewDeck; }
			private set { asNewDeck = value; }
		}

		/// <summary>
		/// 
		/// </summary>
        public ImportForm()
        {
            InitializeComponent();

			// Must follow InitializeComponent, because the designer code assigns null to both
			// Partner properties.
			this._BaseList.Partner = this._ImportList;

			// Starts as an empty Deck so TotalCount works before anything is imported.
			this.Cards = new Deck();
        }

		/// <summary>
		/// 現在のデッキにインポートする場合
		/// </summary>
		private void _AddColumn_Click( object sender, EventArgs e )
		{
			// The result is chosen from the Cards left by the previous rebuild, before the rebuild
			// below runs; a total of zero reports Cancel.
			if( this.Cards.TotalCount() == 0 )
			{
				this.DialogResult = DialogResult.Cancel;
			}
			else
			{
				this.DialogResult = DialogResult.OK;
			}

			this.RebuildCards();

			this.Close();
		}

		/// <summary>
		/// 新しいデッキにインポートする場合
		/// </summary>
		private void _AddDeck_Click( object sender, EventArgs e )
		{
			if( this.Cards.TotalCount()== 0 )
			{
				this.DialogResult = DialogResult.Cancel;
			}
			else
			{
				this.DialogResult = DialogResult.OK;
			}

			this.RebuildCards();

			// Only this button sets AsNewDeck, so the caller can tell "new deck" from "current
			// deck" even when both report OK.
			this.AsNewDeck = true;

			this.Close();
		}

		/// <summary>
		/// 解析
		/// </summary>
		public void ImportText( string text )
		{
			//テキスト初期化
			this._BaseList.Items.Clear();
			this._ImportList.Items.Clear();

			//インスタンス作り直し
			this.Cards = new Deck();

			// The settings page holds a comma-separated list of prefixes; text starting with any
			// of them is handed to DeckDownloader instead of the text parser.
			string[] importUrls = App.Settings.CardRepository.Urls.GetPage( App.Furigana.UrlCatalog.PageKind.ImportUrls ).Split( ',' );

			DeckEntryBase Analysis;

			if ( Array.Exists( importUrls, _ => text.StartsWith( _ ) ) )//取り込み先のアドレスで始まる場合
			{
				Analysis = new DeckDownloader( text );
			}
			else//純粋なテキスト解析
			{
				Analysis = new DeckTextParser( text );
			}

			// Each entry adds a source row and an import row at the same index, and
			// UpdateHighlight relies on that pairing.
			foreach ( DeckEntryBase.DeckEntry item in Analysis.Entries )
			{
				HighlightItem sourceRow = new HighlightItem( item.Text );
				this._BaseList.Items.Add( sourceRow );

				ImportItem importRow = new ImportItem( item.Cards, item.Count );//取り込んだ行の列
				this._ImportList.Items.Add( importRow );

				this.UpdateHighlight( importRow );
			}

			this.RebuildCards();
		}

		/// <summary>
		/// 解析画面のほう
		/// </summary>
		/// <param name="item"></param>
		private void UpdateHighlight( ImportItem item )
		{
			HighlightItem sourceRow = ( HighlightItem ) this._BaseList.Items[item.Index];

			// Resetting first clears any earlier color, since a row can change state on every
			// double-click and the marks below only set colors.
			sourceRow.MarkDefault();

			// No card gives pink, except for blank source lines, which MarkMissing leaves gray;
			// the early return keeps such a row from also turning yellow.
			if ( item.Card == null )
			{
				sourceRow.MarkMissing();
				return;
			}

			// A shown card with more candidates waiting, such as a partial match, turns yellow.
			if ( item.HasNext )
			{
				sourceRow.MarkPending();
			}
		}

		/// <summary>
		/// 取り込み一覧から解析結果を作り直して合計枚数をラベルに表示する
		/// </summary>
		private void RebuildCards()
		{
			// Starts from a new Deck each time, so only the cards the rows currently show are
			// counted and rows without a card add nothing.
			this.Cards = new Deck();

			foreach ( ImportItem item in this._ImportList.Items )
			{
				if ( item.Card != null )
				{
					this.Cards.Find( _ => _.Card == item.Card.Card ).Quantity = item.Card.Quantity;
				}
			}

			//計算しなおしてラベルに表示してる
			_TotalCount.Text = String.Format( "合計 {0} 枚", this.Cards.TotalCount().ToString() );
		}


		/// <summary>
		/// 行をダブルクリックしたとき、次の候補へ切り替える
		/// </summary>
		private void _ImportList_DoubleClick( object sender, EventArgs e )
		{
			// Maps the cursor into the list's coordinates to find the row under the double-click;
			// a click on empty space changes nothing.
			Point pos = _ImportList.PointToClient( Cursor.Position );

			ListViewHitTestInfo info = _ImportList.HitTest( pos );

			//行が見つからない場合
			if ( info.Item == null )
			{
				return;
			}

			ImportItem item = ( ImportItem ) info.Item;

			item.Advance();

			this.UpdateHighlight( item );

			this.RebuildCards();
		}

		/// <summary>
		/// ドラッグドロップドロップ
		/// </summary>
		private void _Preview_DragDrop( object sender, DragEventArgs e )
		{
			// DragEnter accepts only drops that carry string data, so this cast gets a string.
			string text = ( string ) e.Data.GetData( typeof( string ) );

			this.ImportText( text );

			e.Effect = DragDropEffects.None;
		}
		/// <summary>
		/// ドラッグドロップ入ったとき
		/// </summary>
		private void _Preview_DragEnter( object sender, DragEventArgs e )
		{
			if ( e.Data.GetDataPresent( typeof( string ) ) )
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// クリップボードボタン
		/// </summary>
		private void _InClipBord_Click( object sender, EventArgs e )
		{
			var text = Clipboard.GetText();

			if ( text != null )
			{
				this.ImportText( text );
			}
		}

		/// <summary>
		/// 元テキストの行
		/// </summary>
		private class HighlightItem : ListViewItem
		{
			public HighlightItem( string text )
			{
				this.Text = text;

				this.MarkDefault();
			}

			public void MarkMissing()
			{
				// Blank lines keep the default gray look even when nothing matched.
				if ( Text.Trim().Length != 0 )
				{
					BackColor = Color.Pink;
					ForeColor = Color.Black;
				}
			}
			public void MarkPending()
			{
				BackColor = Color.Yellow;
				ForeColor = Color.Black;
			}
			public void MarkDefault()
			{
				BackColor = Color.White;
				ForeColor = Color.LightGray;
			}
		}

		/// <summary>
		/// 取り込んだカードの行
		/// </summary>
		private class ImportItem : ListViewItem
		{
			/// <summary>
			/// Count from the source line, copied onto whichever candidate card the row shows.
			/// </summary>
			private int quantity;

			/// <summary>
			/// カード情報
			/// </summary>
			public DeckCard Card
			{
				get;
				private set;
			}

			/// <summary>
			/// 他の候補があるか
			/// </summary>
			public bool HasNext
			{
				get;
				private set;
			}

			/// <summary>
			/// 候補のキュー
			/// </summary>
			public Queue<MatchResult> Candidates
			{
				get;
				private set;
			}

			public ImportItem( MatchResult[] matches, int quantity )
			{
				this.quantity = quantity;
				// Creates the second column so that SubItems[1] exists for Advance.
				this.SubItems.Add( string.Empty );

				// For matches A, B and C the queue is A, null, B, C. Advance shows A and moves it
				// to the back, so double-clicks cycle through A, an empty row, B, C and back to A.
				this.Candidates = new Queue<MatchResult>();

				// With no matches the queue holds only null and Advance is not called here, so
				// Card stays null and HasNext false until a double-click.
				if ( matches.Length == 0 )
				{
					this.Candidates.Enqueue( null );
					return;
				}

				this.Candidates.Enqueue( matches[0] );
				this.Candidates.Enqueue( null );

				for ( int i = 1 ; i < matches.Length; i++ )
				{
					this.Candidates.Enqueue( matches[i] );
				}

				Advance();
			}

			public void Advance()
			{
				var match = this.Candidates.Dequeue();

				if ( match == null )
				{
					this.Card = null;
					// UpdateHighlight checks Card first, so this HasNext value never shows as
					// yellow.
					this.HasNext = true;
					this.Text = String.Empty;
					this.SubItems[1].Text = string.Empty;
				}
				else
				{
					DeckCard deckCard = new DeckCard( match.Card );

					deckCard.Quantity = this.quantity;

					this.Card = deckCard;

					this.HasNext = match.IsPartial;

					Text = Card.Card.Title;
					this.SubItems[1].Text = Card.Quantity.Value.ToString() + "枚";
				}

				// Every dequeued value, null included, goes back to the end, so the queue length
				// never changes.
				this.Candidates.Enqueue( match );
			}
		}
	}
}
