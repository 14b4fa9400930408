using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cards;
using Cells;
using DataGridCells;
using CardBrowser;
using App.Favorites;

namespace Views
{
	/// <summary>
	/// カードプール表示コンポーネント
	/// </summary>
	class DrawStatusView : UserControl, IEventHandler
	{
		/// <summary>
		/// イベントデリゲート
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">イベントパラメータ</param>
		public delegate void CardSelectedHandler(object sender, CardSelectedArgs e);

		/// <summary>
		/// イベントパラメータ
		/// </summary>
		public class CardSelectedArgs
		{
			/// <summary>
			/// 参照中カード
			/// </summary>
			public readonly Card Card;

			/// <summary>
			/// パラメータ作成
			/// </summary>
			/// <param name="card">参照中カード</param>
			public CardSelectedArgs(Card card)
			{
				Card = card;
			}
		}

		/// <summary>
		/// 選択状態変更イベント
		/// </summary>
		public event CardSelectedHandler CardSelected;

		/// <summary>
		/// コンポーネント
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// 色列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn frozenColorColumn;

		/// <summary>
		/// 種別列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn frozenTypeColumn;

		/// <summary>
		/// 系統列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn frozenGenealogyColumn;

		/// <summary>
		/// Lv1列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn frozenLevel1Column;

		/// <summary>
		/// Lv2列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn frozenLevel2Column;

		/// <summary>
		/// Lv3列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn frozenLevel3Column;

		/// <summary>
		/// 能力列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn frozenAbilityColumn;

		/// <summary>
		/// バニラ列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn vanillaColumn;

		/// <summary>
		/// コスト列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn costTextColumn;

		/// <summary>
		/// 名前列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn nameTextColumn;

		/// <summary>
		/// リストビュー
		/// </summary>
		private System.Windows.Forms.DataGridView listGrid;

		/// <summary>
		/// 色列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn colorColumn;

		/// <summary>
		/// 種別列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn cardTypeColumn;

		/// <summary>
		/// 系統列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn genealogyColumn;

		/// <summary>
		/// 能力列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn abilityColumn;

		/// <summary>
		/// コスト列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn costColumn;

		/// <summary>
		/// 名前列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn nameColumn;

		/// <summary>
		/// 枚数列
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn countColumn;

		/// <summary>
		/// グループA列
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn groupAColumn;

		/// <summary>
		/// グループB列
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn groupBColumn;

		/// <summary>
		/// グループC列
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn groupCColumn;

		/// <summary>
		/// グループA列
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn spareGroupAColumn;

		/// <summary>
		/// グループB列
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn spareGroupBColumn;

		/// <summary>
		/// グループC列
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn spareGroupCColumn;

		/// <summary>
		/// 能力タイプ検索条件
		/// </summary>
		private AbilityStatusControl abilityStatus;

		/// <summary>
		/// 系統検索条件
		/// </summary>
		private GenealogyStatusView genealogyStatus;

		/// <summary>
		/// グループAのカード
		/// </summary>
		private List<Card> groupA;

		/// <summary>
		/// グループBのカード
		/// </summary>
		private List<Card> groupB;

		/// <summary>
		/// グループCのカード
		/// </summary>
		private List<Card> groupC;

		/// <summary>
		/// グラフコンポーネント
		/// </summary>
		private ProbabilityGraphControl graph;

		/// <summary>
		/// デッキ
		/// </summary>
		private Deck deck;

		/// <summary>
		/// 初期化中フラグ
		/// </summary>
		private bool initializing;

		/// <summary>
		/// イベント送出メソッド
		/// </summary>
		/// <param name="e">イベントパラメータ</param>
		private void RaiseCardSelected(CardSelectedArgs e)
		{
			if(CardSelected != null)
				CardSelected(this, e);
		}

		/// <summary>
		/// リストビューの行
		/// </summary>
		class CardRow : DataGridViewRow, CardBrowser.CardGridRow
		{
			/// <summary>
			/// カードの状態情報
			/// </summary>
			private DeckCard deckCard;

			/// <summary>
			/// カードの状態情報
			/// </summary>
			public DeckCard DeckCard
			{
				get { return deckCard; }
				set { deckCard = value; }
			}

			/// <summary>
			/// 参照中カード
			/// </summary>
			public Card Card
			{ get { return DeckCard.Card; } }
		}

		/// <summary>
		/// 破棄
		/// </summary>
		/// <param name="disposing">マネージリソース削除フラグ</param>
		protected override void Dispose(bool disposing)
		{
			//	マネージリソース破棄処理
			if(disposing && components != null)
				components.Dispose();

			//	アンマネージリソース破棄処理
			base.Dispose(disposing);
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			listGrid = new DataGridView();
			colorColumn = new DataGridViewTextBoxColumn();
			cardTypeColumn = new DataGridViewTextBoxColumn();
			genealogyColumn = new DataGridViewTextBoxColumn();
			abilityColumn = new DataGridViewTextBoxColumn();
			costColumn = new DataGridViewTextBoxColumn();
			this.nameColumn = new DataGridViewTextBoxColumn();
			countColumn = new DataGridViewTextBoxColumn();
			groupAColumn = new DataGridViewCheckBoxColumn();
			groupBColumn = new DataGridViewCheckBoxColumn();
			groupCColumn = new DataGridViewCheckBoxColumn();
			this.frozenColorColumn = new DataGridViewTextBoxColumn();
			this.frozenTypeColumn = new DataGridViewTextBoxColumn();
			this.frozenGenealogyColumn = new DataGridViewTextBoxColumn();
			this.frozenLevel1Column = new DataGridViewTextBoxColumn();
			this.frozenLevel2Column = new DataGridViewTextBoxColumn();
			this.frozenLevel3Column = new DataGridViewTextBoxColumn();
			this.frozenAbilityColumn = new DataGridViewTextBoxColumn();
			this.spareGroupAColumn = new DataGridViewCheckBoxColumn();
			this.spareGroupBColumn = new DataGridViewCheckBoxColumn();
			this.spareGroupCColumn = new DataGridViewCheckBoxColumn();
			this.vanillaColumn = new DataGridViewTextBoxColumn();
			this.costTextColumn = new DataGridViewTextBoxColumn();
			this.nameTextColumn = new DataGridViewTextBoxColumn();
			((ISupportInitialize)(listGrid)).BeginInit();
			SuspendLayout();
			// 
			// _List
			// 
			this.listGrid.AllowUserToAddRows = false;
			this.listGrid.AllowUserToDeleteRows = false;
			this.listGrid.AllowUserToOrderColumns = true;
			this.listGrid.AllowUserToResizeColumns = false;
			this.listGrid.AllowUserToResizeRows = false;
			this.listGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.listGrid.Columns.AddRange(new DataGridViewColumn[] { this.colorColumn, this.cardTypeColumn, this.genealogyColumn, this.abilityColumn, this.costColumn, this.nameColumn, this.countColumn, this.groupAColumn, this.groupBColumn, this.groupCColumn });
			this.listGrid.Dock = DockStyle.Fill;
			this.listGrid.ImeMode = ImeMode.Disable;
			this.listGrid.Location = new Point(0, 0);
			this.listGrid.Name = "_List";
			this.listGrid.RowHeadersVisible = false;
			this.listGrid.RowTemplate.Height = 21;
			this.listGrid.Size = new Size(595, 262);
			this.listGrid.TabIndex = 1;
			this.listGrid.CellValueChanged += new DataGridViewCellEventHandler(this.OnCellValueChanged);
			this.listGrid.CellPainting += new DataGridViewCellPaintingEventHandler(this.OnCellPainting);
			this.listGrid.DataError += new DataGridViewDataErrorEventHandler(this.OnDataError);
			this.listGrid.KeyDown += new KeyEventHandler(this.OnKeyDown);
			this.listGrid.SelectionChanged += new EventHandler(this.OnSelectionChanged);
			this.listGrid.CellContentClick += new DataGridViewCellEventHandler(this.OnCellContentClick);

			// 
			// _ColumnCordColor
			// 
			DataGridViewCellStyle dataGridViewCellStyle1 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.colorColumn.DefaultCellStyle = dataGridViewCellStyle1;
			this.colorColumn.HeaderText = "色";
			this.colorColumn.Name = "_ColumnCordColor";
			this.colorColumn.ReadOnly = true;
			this.colorColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.colorColumn.Width = 45;
			// 
			// _ColumnCardType
			// 
			DataGridViewCellStyle dataGridViewCellStyle2 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.cardTypeColumn.DefaultCellStyle = dataGridViewCellStyle2;
			this.cardTypeColumn.HeaderText = "タイプ";
			this.cardTypeColumn.Name = "_ColumnCardType";
			this.cardTypeColumn.ReadOnly = true;
			this.cardTypeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.cardTypeColumn.Width = 50;
			// 
			// _ColumnGenealogy
			// 
			this.genealogyColumn.HeaderText = "系統";
			this.genealogyColumn.Name = "_ColumnGenealogy";
			this.genealogyColumn.ReadOnly = true;
			this.genealogyColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.genealogyColumn.Width = 60;
			// 
			// _ColumnAbility
			// 
			DataGridViewCellStyle dataGridViewCellStyle3 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.abilityColumn.DefaultCellStyle = dataGridViewCellStyle3;
			this.abilityColumn.HeaderText = "能力";
			this.abilityColumn.Name = "_ColumnAbility";
			this.abilityColumn.ReadOnly = true;
			this.abilityColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.abilityColumn.Width = 35;
			// 
			// _ColumnCost
			// 
			DataGridViewCellStyle dataGridViewCellStyle4 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle4.Font = new Font("ＭＳ ゴシック", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(128));
			this.costColumn.DefaultCellStyle = dataGridViewCellStyle4;
			this.costColumn.HeaderText = "コスト";
			this.costColumn.Name = "_ColumnCost";
			this.costColumn.ReadOnly = true;
			this.costColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.costColumn.Width = 40;
			// 
			// _ColumnName
			// 
			this.nameColumn.HeaderText = "名前";
			this.nameColumn.Name = "_ColumnName";
			this.nameColumn.ReadOnly = true;
			this.nameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.nameColumn.Width = 165;
			// 
			// _ColumnCount
			// 
			DataGridViewCellStyle dataGridViewCellStyle5 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.countColumn.DefaultCellStyle = dataGridViewCellStyle5;
			this.countColumn.HeaderText = "枚数";
			this.countColumn.Name = "_ColumnCount";
			this.countColumn.Width = 20;
			// 
			// _ColumnGroupA
			// 
			this.groupAColumn.HeaderText = "グループA";
			this.groupAColumn.Name = "_ColumnGroupA";
			this.groupAColumn.Width = 50;
			// 
			// _ColumnGroupB
			// 
			this.groupBColumn.HeaderText = "グループB";
			this.groupBColumn.Name = "_ColumnGroupB";
			this.groupBColumn.Width = 50;
			// 
			// _ColumnGroupC
			// 
			this.groupCColumn.HeaderText = "グループC";
			this.groupCColumn.Name = "_ColumnGroupC";
			this.groupCColumn.Width = 50;
			// 
			// dataGridViewTextBoxColumn1
			// 
			DataGridViewCellStyle dataGridViewCellStyle6 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.frozenColorColumn.DefaultCellStyle = dataGridViewCellStyle6;
			this.frozenColorColumn.Frozen = true;
			this.frozenColorColumn.HeaderText = "色";
			this.frozenColorColumn.Name = "dataGridViewTextBoxColumn1";
			this.frozenColorColumn.ReadOnly = true;
			this.frozenColorColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.frozenColorColumn.Width = 45;
			// 
			// dataGridViewTextBoxColumn2
			// 
			DataGridViewCellStyle dataGridViewCellStyle7 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.frozenTypeColumn.DefaultCellStyle = dataGridViewCellStyle7;
			this.frozenTypeColumn.Frozen = true;
			this.frozenTypeColumn.HeaderText = "タイプ";
			this.frozenTypeColumn.Name = "dataGridViewTextBoxColumn2";
			this.frozenTypeColumn.ReadOnly = true;
			this.frozenTypeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.frozenTypeColumn.Width = 50;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.frozenGenealogyColumn.Frozen = true;
			this.frozenGenealogyColumn.HeaderText = "系統";
			this.frozenGenealogyColumn.Name = "dataGridViewTextBoxColumn3";
			this.frozenGenealogyColumn.ReadOnly = true;
			this.frozenGenealogyColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.frozenGenealogyColumn.Width = 60;
			// 
			// dataGridViewTextBoxColumn4
			// 
			DataGridViewCellStyle dataGridViewCellStyle8 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.frozenLevel1Column.DefaultCellStyle = dataGridViewCellStyle8;
			this.frozenLevel1Column.Frozen = true;
			this.frozenLevel1Column.HeaderText = "Lv1";
			this.frozenLevel1Column.Name = "dataGridViewTextBoxColumn4";
			this.frozenLevel1Column.ReadOnly = true;
			this.frozenLevel1Column.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.frozenLevel1Column.Width = 25;
			// 
			// dataGridViewTextBoxColumn5
			// 
			DataGridViewCellStyle dataGridViewCellStyle9 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle9.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.frozenLevel2Column.DefaultCellStyle = dataGridViewCellStyle9;
			this.frozenLevel2Column.Frozen = true;
			this.frozenLevel2Column.HeaderText = "Lv2";
			this.frozenLevel2Column.Name = "dataGridViewTextBoxColumn5";
			this.frozenLevel2Column.ReadOnly = true;
			this.frozenLevel2Column.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.frozenLevel2Column.Width = 25;
			// 
			// dataGridViewTextBoxColumn6
			// 
			DataGridViewCellStyle dataGridViewCellStyle10 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle10.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.frozenLevel3Column.DefaultCellStyle = dataGridViewCellStyle10;
			this.frozenLevel3Column.Frozen = true;
			this.frozenLevel3Column.HeaderText = "Lv3";
			this.frozenLevel3Column.Name = "dataGridViewTextBoxColumn6";
			this.frozenLevel3Column.ReadOnly = true;
			this.frozenLevel3Column.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.frozenLevel3Column.Width = 25;
			// 
			// dataGridViewTextBoxColumn7
			// 
			DataGridViewCellStyle dataGridViewCellStyle11 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle11.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.frozenAbilityColumn.DefaultCellStyle = dataGridViewCellStyle11;
			this.frozenAbilityColumn.Frozen = true;
			this.frozenAbilityColumn.HeaderText = "能力";
			this.frozenAbilityColumn.Name = "dataGridViewTextBoxColumn7";
			this.frozenAbilityColumn.ReadOnly = true;
			this.frozenAbilityColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.frozenAbilityColumn.Width = 35;
			// 
			// dataGridViewCheckBoxColumn1
			// 
			this.spareGroupAColumn.HeaderText = "グループA";
			this.spareGroupAColumn.Name = "dataGridViewCheckBoxColumn1";
			this.spareGroupAColumn.Width = 50;
			// 
			// dataGridViewCheckBoxColumn2
			// 
			this.spareGroupBColumn.HeaderText = "グループB";
			this.spareGroupBColumn.Name = "dataGridViewCheckBoxColumn2";
			this.spareGroupBColumn.Width = 50;
			// 
			// dataGridViewCheckBoxColumn3
			// 
			this.spareGroupCColumn.HeaderText = "グループC";
			this.spareGroupCColumn.Name = "dataGridViewCheckBoxColumn3";
			this.spareGroupCColumn.Width = 50;
			// 
			// dataGridViewTextBoxColumn8
			// 
			DataGridViewCellStyle dataGridViewCellStyle12 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle12.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.vanillaColumn.DefaultCellStyle = dataGridViewCellStyle12;
			this.vanillaColumn.HeaderText = "バニラ";
			this.vanillaColumn.Name = "dataGridViewTextBoxColumn8";
			this.vanillaColumn.ReadOnly = true;
			this.vanillaColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.vanillaColumn.Width = 20;
			// 
			// dataGridViewTextBoxColumn9
			// 
			DataGridViewCellStyle dataGridViewCellStyle13 =
			new DataGridViewCellStyle();
			dataGridViewCellStyle13.Alignment = DataGridViewContentAlignment.MiddleCenter;
			this.costTextColumn.DefaultCellStyle = dataGridViewCellStyle13;
			this.costTextColumn.HeaderText = "コスト";
			this.costTextColumn.Name = "dataGridViewTextBoxColumn9";
			this.costTextColumn.ReadOnly = true;
			this.costTextColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.costTextColumn.Width = 20;
			// 
			// dataGridViewTextBoxColumn10
			// 
			this.nameTextColumn.HeaderText = "名前";
			this.nameTextColumn.Name = "dataGridViewTextBoxColumn10";
			this.nameTextColumn.ReadOnly = true;
			this.nameTextColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.nameTextColumn.Width = 150;
			// 
			// DrawStatus
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.listGrid);
			this.Name = "DrawStatus";
			this.Size = new Size(595, 262);
			((ISupportInitialize)(this.listGrid)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DrawStatusView()
		{
			//	初期化中フラグオン
			initializing = true;

			//	初期化(デザイナ制御)
			InitializeComponent();

			//	カスタムセル設定
			colorColumn.CellTemplate = new ManaBarCell();
			// Templates are set before any row exists, since added rows take their cells from
			// them. The casts to BoundTextCell, CardNameCell, RelatedCardsCell and
			// HighlightCheckBoxCell elsewhere rely on these templates.
			genealogyColumn.CellTemplate = new RelatedCardsCell();
			abilityColumn.CellTemplate = new CardNameCell();
			countColumn.CellTemplate = new BoundTextCell();
			nameColumn.CellTemplate = new ManaCostCell();
			groupAColumn.CellTemplate = new HighlightCheckBoxCell();
			groupBColumn.CellTemplate = new HighlightCheckBoxCell();
			groupCColumn.CellTemplate = new HighlightCheckBoxCell();

			//	入れ物を初期化
			groupA = new List<Card>();
			groupB = new List<Card>();
			groupC = new List<Card>();

			//	初期化中フラグオフ
			initializing = false;
		}

		/// <summary>
		/// グラフ連携
		/// </summary>
		/// <param name="control">グラフコンポーネント</param>
		public void SetGraph(ProbabilityGraphControl control)
		{
			graph = control;
			// The graph asks for the groups through this event, and OnGraphDataRequested fills
			// them in.
			graph.GraphDataChanged += new ProbabilityGraphControl.GraphDataHandler(OnGraphDataRequested);
		}

		/// <summary>
		/// 条件検索連携
		/// </summary>
		/// <param name="abilities">能力タイプ検索条件</param>
		/// <param name="genealogies">系統検索条件</param>
		public void SetDataSources(AbilityStatusControl abilities, GenealogyStatusView genealogies)
		{
			abilityStatus = abilities;
			abilityStatus.Changed += new EventHandler(this.OnAbilityChanged);
			genealogyStatus = genealogies;
			genealogyStatus.Changed += new EventHandler(this.OnGenealogyChanged);
		}

		/// <summary>
		/// ハイライト更新
		/// </summary>
		public void RefreshHighlights()
		{
			//	フラグ取得
			bool abilityFlag = ((FlaggedTabPage)abilityStatus.Parent).IsFlagged;
			// Both controls must be set by SetDataSources and placed in a FlaggedTabPage, or these
			// casts fail.
			bool genealogyFlag = ((FlaggedTabPage)genealogyStatus.Parent).IsFlagged;

			//	定義書き換え
			foreach(DataGridViewRow row in listGrid.Rows)
			{
				//	能力
				var abilityCell = (CardNameCell)row.Cells[abilityColumn.Index];
				// Ability matches compare Base, so distinct abilities sharing a
				// Base also match. Setting Style to null drops the red, and
				// DataGridViewCell.Style builds a fresh style on the next read.
				if(abilityFlag && Array.Exists(abilityStatus.SelectedCards, a => Array.Exists(abilityCell.Cards, b => b.Base == a.Base)))
					abilityCell.Style.ForeColor = Color.Red;
				else
					abilityCell.Style = null;

				//	系統
				var genealogyCell = (RelatedCardsCell)row.Cells[genealogyColumn.Index];
				// Lineages are compared with ==, unlike abilities, which compare Base.
				if(genealogyFlag && Array.Exists(genealogyStatus.SelectedRecords, a => Array.Exists(genealogyCell.Tribes, b => b == a)))
					genealogyCell.Style.ForeColor = Color.Red;
				else
					genealogyCell.Style = null;
			}
		}

		/// <summary>
		/// デッキ設定
		/// </summary>
		/// <param name="deck">デッキ</param>
		public void Handle(Deck deck)
		{
			this.deck = deck;

			RebuildRows();
		}

		/// <summary>
		/// デッキを表示
		/// </summary>
		private void RebuildRows()
		{
			//	初期化中にする
			//	(値変更のイベント抑止したり)
			initializing = true;

			//	デッキ未定義
			List<DeckCard> cards;
			// A null deck leaves the grid empty.
			if(deck != null)
			{
				//	デッキ全カード
				//	(所持枚数未定義のカードは除外)
				cards =
				new List<DeckCard>(
				deck.DeckCards.FindAll(
				HasCount));
			}

			//	デッキカードなし
			else
				cards = new List<DeckCard>();

			//	リストビューのデータを全削除
			listGrid.Rows.Clear();
			// initializing stays on for the whole fill, so the values set here do not reach
			// OnCellValueChanged or the groups.
			foreach(DeckCard card in cards)
			{
				//	次値
				int column = 0;

				//	リストビューのデータを追加
				int rowIndex = listGrid.Rows.Add(new CardRow());
				// Cells below are filled by position, so this order must match the AddRange order
				// in InitializeComponent: colour, type, lineage, ability, cost, name, count, then
				// groups A to C. Users may drag columns, but that changes only DisplayIndex, not
				// Index.
				CardRow row = (CardRow)listGrid.Rows[rowIndex];
				// Set before any cell is reset, because CardRow.Card reads through DeckCard and
				// throws while it is null.
				row.DeckCard = card;
				((ICellState)row.Cells[column++]).Reset();
				row.Cells[column++].Value = Card.CardTypeName(card.Card.CardType);
				((ICellState)row.Cells[column++]).Reset();
				((ICellState)row.Cells[column++]).Reset();
				// Cost is left-padded to two characters before the colour cost so the monospaced
				// column lines up. Cost 3 with colour amount 1 shows " 3(1)", and Cost 12 shows
				// "12(1)".
				row.Cells[column++].Value =
				string.Format("{0}({1})", card.Card.Cost.ToString().PadLeft(2), card.Card.ColorCost.Total.ToString());
				((ICellState)row.Cells[column++]).Reset();
				((BoundTextCell)row.Cells[column++]).DataSource = card;
				// Group membership is kept per Card by reference, so checks survive a rebuild for
				// cards still in the deck.
				row.Cells[column++].Value = groupA.Exists(a => a == card.Card);
				row.Cells[column++].Value = groupB.Exists(a => a == card.Card);
				row.Cells[column++].Value = groupC.Exists(a => a == card.Card);
				((HighlightCheckBoxCell)row.Cells[groupAColumn.Index]).UpdateHighlight();
				((HighlightCheckBoxCell)row.Cells[groupBColumn.Index]).UpdateHighlight();
				((HighlightCheckBoxCell)row.Cells[groupCColumn.Index]).UpdateHighlight();
			}

			//	同名カードのセルを関連付け
			//	0枚ならグレー
			foreach(DataGridViewRow row in listGrid.Rows)
			{
				//	セルを取得
				var countCell = (BoundTextCell)row.Cells[countColumn.Index];
				// This runs only after every row exists, so each same-name card can be found.
				// Cards with no row in the grid, such as ones whose count is null, map to null and
				// are dropped on the next line.
				countCell.relatedCells = Array.ConvertAll(countCell.DataSource.Card.SameNameCards, FindCellForCard);
				countCell.relatedCells = Array.FindAll(countCell.relatedCells, IsPresent);
				if(countCell.relatedCells.Length > 0)
					countCell.RefreshFromSource();

				//	0枚ならグレー
				if(countCell.DataSource.Quantity == null || countCell.DataSource.Quantity == 0)
					row.DefaultCellStyle.BackColor = Color.LightGray;
			}

			//	スキャン中フラグオフ
			initializing = false;

			//	表示更新
			RefreshHighlights();
		}

		/// <summary>
		/// リストビューのペイントイベント
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			//	自身が指定されているとき以外は処理無用
			if(e.RowIndex < 0 || e.ColumnIndex < 0)
				return;
			// Only FilterCheckCell cells with IsCustomPainted are painted here. All others keep the
			// grid's default painting.
			FilterCheckCell dataGridViewCustomCell = listGrid[e.ColumnIndex, e.RowIndex] as FilterCheckCell;

			//	指定のセルがペイント処理が必要なセルならペイント処理
			if(dataGridViewCustomCell != null && dataGridViewCustomCell.IsCustomPainted == true)
				dataGridViewCustomCell.PaintCell(e);
		}

		/// <summary>
		/// リストビュー選択状態が移動したとき
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			//	フォーカスがないなら抑止(プログラム側でクリアしたなど)
			if(!listGrid.Focused)
				return;

			//	選択行が共通定義の行が選択されているとき
			if(listGrid.SelectedCells.Count > 0 && listGrid.SelectedCells[0].
			OwningRow is CardRow)
			{
				//	プレビューを更新
				CardRow row = (CardRow)listGrid.SelectedCells[0].OwningRow;
				// A selected row with no DeckCard raises no event.
				if(row.DeckCard == null)
					return;
				RaiseCardSelected(new CardSelectedArgs(row.DeckCard.Card));
			}
		}

		/// <summary>
		/// 値が変わったとき
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			//	スキャン中なら何もしない
			if(initializing)
				return;

			//	枚数列のとき
			if(e.ColumnIndex == countColumn.Index && e.RowIndex != -1)
			{
				//	セルを取得
				BoundTextCell countCell = (BoundTextCell)listGrid[e.ColumnIndex, e.RowIndex];
				// The value is pushed first, because the grey check below reads the count from the
				// DeckCard.
				countCell.PushValueToSource();

				//	0枚ならグレー、それ以外ならクリア
				if(countCell.DataSource.Quantity == null || countCell.DataSource.Quantity == 0)
					listGrid.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.LightGray;
				else
					listGrid.Rows[e.RowIndex].DefaultCellStyle = null;
			}

			//	チェックボックス列だとき
			UpdateGroupFromCell(listGrid[e.ColumnIndex, e.RowIndex]);
		}

		/// <summary>
		/// チェックボックスが押されたとき
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// A checkbox click arrives here before the value is committed, and CellValueChanged
			// arrives again after it. UpdateGroup tolerates the repeat because adding checks for
			// an existing entry and removing loops until none is left.
			//	ヘッダーのときは処理無用
			if(e.RowIndex < 0)
				return;
			DataGridViewCell cell = listGrid[e.ColumnIndex, e.RowIndex];

			//	値更新処理
			UpdateGroupFromCell(cell);
		}

		/// <summary>
		/// セルが書き換わったとき
		/// </summary>
		/// <param name="cell">セル</param>
		private void UpdateGroupFromCell(DataGridViewCell cell)
		{
			//	チェックボックス列だとき
			if(cell.ColumnIndex == groupAColumn.Index && cell.RowIndex != -1)
				UpdateGroup(groupA, cell);
			if(cell.ColumnIndex == groupBColumn.Index && cell.RowIndex != -1)
				UpdateGroup(groupB, cell);
			if(cell.ColumnIndex == groupCColumn.Index && cell.RowIndex != -1)
				UpdateGroup(groupC, cell);
		}

		/// <summary>
		/// チェックボックスタイプの書き換え
		/// </summary>
		/// <param name="group">グループのカード</param>
		/// <param name="cell">チェックボックスのセル</param>
		private void UpdateGroup(List<Card> group, DataGridViewCell cell)
		{
			// EditedFormattedValue is read below so the pending check state counts. graph must
			// already be set by SetGraph, since every toggle refreshes it.
			CardRow row = (CardRow)cell.OwningRow;
			//	チェックがオンなら
			if((bool)cell.EditedFormattedValue)
			{
				//	既にリストに登録されているならバイパス
				if(!group.Exists(groupCard => groupCard == row.DeckCard.Card))
					group.Add(row.DeckCard.Card);
			}
			//	チェックがオフなら
			else
			{
				//	すべて削除(入らないはず複数あるはず)
				while(group.Exists(groupCard => groupCard == row.DeckCard.Card))
					group.Remove(row.DeckCard.Card);
			}

			//	更新処理
			((HighlightCheckBoxCell)cell).UpdateHighlight();

			//	プレビュー表示要求
			graph.RefreshGraph();
		}

		/// <summary>
		/// リストビューのキー押下
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			//	Deleteのみ
			if(e.KeyCode == Keys.Delete)
			{
				//	選択されているセルのNULLを化
				foreach(DataGridViewCell cell in listGrid.SelectedCells)
					if(!cell.ReadOnly && cell.Visible)
						cell.Value = null;
			}

			//	CTRL+V
			if(e.KeyData == (Keys.V | Keys.Control))
				PasteFromClipboard();
		}

		/// <summary>
		/// リストビューのキー押下
		/// </summary>
		private void PasteFromClipboard()
		{
			//	クリップボードにテキストがのっていなければ抑止
			if(!Clipboard.ContainsText())
				return;

			//	クリップボードからとりあえず取得
			string text = Clipboard.GetText();

			//	タブ・改行区切りでもないなら
			//	単純貼り付けになる
			if(!text.Contains("\r\n") && !text.Contains("\t"))
			{
				//	選択数ではなく貼り付けっぽく
				foreach(DataGridViewCell cell in listGrid.SelectedCells)
				{
					//	書き換え可能列ならチャレンジ
					//	文字列だった時の抑止はNULL入れて終わりとする
					int parsed;
					// Every selected writable cell outside column 0 gets the same integer. Text
					// that does not parse leaves the cells unchanged.
					if(cell.ColumnIndex != 0 && !cell.ReadOnly &&
					int.TryParse(text, out parsed))
						cell.Value = int.Parse(text);
				}
			}

			//	タブ・改行区切りならコネコネしましょう
			else
			{
				//	テーブル作成
				List<List<string>> rows = new List<List<string>>();

				//	最後の改行はカット
				if(text.EndsWith("\r\n", StringComparison.Ordinal))
					text = text.Substring(0, text.Length - 2);

				//	テーブルに展開
				foreach(var line in text.Split(new string[] { "\r\n" }, StringSplitOptions.None))
				{
					//	行を作成
					List<string> values = new List<string>();
					// Only CRLF splits rows and only tabs split columns. After the trailing CRLF
					// is cut, "2\t3\r\n1\r\n" gives the rows ["2","3"] and ["1"].
					foreach(var value in line.Split('\t'))
						values.Add(value);
					rows.Add(values);
				}

				//	先頭位置
				int top = int.MaxValue;
				// The anchor is the smallest row and the smallest column among the selected cells,
				// taken separately. Selecting (row 5, column 6) and (row 2, column 7) pastes from
				// (2, 6).
				int left = int.MaxValue;
				foreach(DataGridViewCell cell in listGrid.SelectedCells)
				{
					top = Math.Min(top, cell.RowIndex);
					left = Math.Min(left, cell.ColumnIndex);
				}

				//	選択セルがなければ抑止
				if(top == int.MaxValue)
					return;

				//	行数分回す
				int rowIndex = top;
				// Each pasted line takes the next visible row, so hidden rows are skipped. Lines
				// past the last row are dropped.
				foreach(var rowValues in rows)
				{
					//	表示されている行まで進める
					while(rowIndex < listGrid.RowCount && !
					listGrid.Rows[rowIndex].Visible)
						rowIndex++;

					//	列要素
					int columnIndex = left;
					foreach(var value in rowValues)
					{
						//	書き換え可能列ならチャレンジ
						//	文字列だった時の抑止はNULL入れて終わりとする
						int parsed;
						// Positions use column Index, not display order. Column 0, read-only
						// columns, columns past the end and text that is not an integer are
						// skipped, and the cell keeps its value.
						if((columnIndex != 0) &&
						(columnIndex < listGrid.ColumnCount) &&
						(rowIndex < listGrid.RowCount) &&
						(!listGrid[columnIndex, rowIndex].ReadOnly) &&
						int.TryParse(value, out parsed))
							listGrid[columnIndex, rowIndex].Value = int.Parse(value);
						// Advance even when the value was skipped, so later tab-separated values
						// stay under their own columns.
						columnIndex++;
					}

					//	行数追い越し
					rowIndex++;
				}
			}
		}

		/// <summary>
		/// エラーが出たとき
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			//	抑止
		}

		/// <summary>
		/// フィルタリング情報
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnGraphDataRequested(object sender, ProbabilityGraphControl.CardGroups e)
		{
			// The live lists are handed over, not copies, so the graph reads the current groups
			// and any change it makes to them applies here too.
			e.GroupA = groupA;
			e.GroupB = groupB;
			e.GroupC = groupC;
		}

		/// <summary>
		/// 能力タイプが変更されたとき
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnAbilityChanged(object sender, EventArgs e)
		{
			//	ハイライト更新
			RefreshHighlights();
		}

		/// <summary>
		/// 系統が変更されたとき
		/// </summary>
		/// <param name="sender">通知元</param>
		/// <param name="e">パラメータ</param>
		private void OnGenealogyChanged(object sender, EventArgs e)
		{
			//	ハイライト更新
			RefreshHighlights();
		}

		/// <summary>
		/// 所持枚数定義を持つ定義かどうかを返す
		/// </summary>
		/// <param name="card">判定定義</param>
		/// <returns>判定結果</returns>
		static bool HasCount(DeckCard card)
		{
			// A null count drops the card from the grid, while a count of zero is kept and shown
			// grey.
			return card.Quantity != null;
		}

		/// <summary>
		/// カードのプールを検索して返す
		/// </summary>
		/// <param name="card">検索するカード</param>
		/// <returns>検索対象のカード定義。見つからなければnullを返す</returns>
		BoundTextCell FindCellForCard(Card card)
		{
			// Linear scan in which the first row holding the same Card reference wins.
			foreach(DataGridViewRow row in listGrid.Rows)
			{
				CardRow cardRow = row as CardRow;
				if(cardRow != null &&
				cardRow.DeckCard.Card == card)
					return ((BoundTextCell)row.Cells[countColumn.Index]);
			}
			// Null when the card has no row, for example when its count is null.
			return null;
		}

		/// <summary>
		/// セルが存在するかどうかを返す
		/// </summary>
		/// <param name="cell">判定するセル</param>
		/// <returns>存在すれば真。nullなら偽</returns>
		static bool IsPresent(BoundTextCell cell)
		{
			return cell != null;
		}
	}
}
