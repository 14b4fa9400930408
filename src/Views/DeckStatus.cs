using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using DataGridCells;
using Cells;
using CardBrowser;
using Cards;
using App.Favorites;

namespace Views {
	internal class DeckStatus : UserControl, IEventHandler {
		public delegate void DeckSelectedHandler(object sender, CardSelectedArgs e);
		public event	DeckSelectedHandler							CardSelected;
		private void OnCardSelected(CardSelectedArgs e) {
			if(this.CardSelected != null)
				this.CardSelected(this, e);
		}

		public class CardSelectedArgs {
			public readonly Card Card;
			public CardSelectedArgs(Card card) {
				this.Card = card;
			}
		}
		private class CardRow : DataGridViewRow, CardBrowser.CardGridRow {
			private DeckCard	_Card	= null;
			public	DeckCard	DeckCard	{
				get {
					return	this._Card;
				}
				set {
					this._Card	= value;
				}
			}
			public	Card	Card	{
				get {
					return	this.DeckCard.Card;
				}
			}
		}
		private	AbilityStatusControl	_AbilityStatus;
		private	GenealogyStatusView		_GenealogyStatus;
		private	Deck					_Deck;
		private	bool				ResettingList	= false;
		private	System.ComponentModel.IContainer				components	= null;
		private	System.Windows.Forms.DataGridView				_List;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnColor;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnType;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnGenealogy1;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnLv1;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnLv2;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnLv3;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnAbility1;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnVanilla;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnCost;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnName;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnColorCord;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnCardType;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnGenealogy;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnLv1_RowHeader;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnLv2_RowHeader;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnLv3_RowHeader;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnLv4;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnAbility;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnVanilla1;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnCost1;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnName1;
		private	System.Windows.Forms.DataGridViewTextBoxColumn	_ColumnCardCount;
		public	DeckStatus() {
			this.ResettingList	= true;
			this.InitializeComponent();
			this._ColumnColorCord.CellTemplate	= new ManaBarCell();
			this._ColumnGenealogy.CellTemplate	= new RelatedCardsCell();
			this._ColumnAbility.CellTemplate	= new CardNameCell();
			this._ColumnCardCount.CellTemplate	= new BoundTextCell();
			this._ColumnName1.CellTemplate		= new ManaCostCell();
			this.ResettingList	= false;
		}
		public void Bind(AbilityStatusControl ability, GenealogyStatusView genealogy) {
			this._AbilityStatus	= ability;
			this._AbilityStatus.Changed	+= delegate(object sender, EventArgs e) {
				RefreshHighlights();
			};
			this._GenealogyStatus	= genealogy;
			this._GenealogyStatus.Changed	+= delegate(object sender, EventArgs e) {
				RefreshHighlights();
			};
		}
		public void RefreshHighlights() {
			// Red marking applies only while the parent FlaggedTabPage is flagged. Each status
			// control must sit directly on such a page, or this cast throws.
			bool	abilityFlagged	= ((FlaggedTabPage)this._AbilityStatus.Parent).IsFlagged;
			bool	genealogyFlagged	= ((FlaggedTabPage)this._GenealogyStatus.Parent).IsFlagged;
			foreach(DataGridViewRow Row in _List.Rows) {
				CardNameCell	abilityCell	= (CardNameCell)Row.Cells[this._ColumnAbility.Index];
				if(abilityFlagged && Array.Exists(this._AbilityStatus.SelectedCards, x=>Array.Exists(abilityCell.Cards, y=>x.Base == y.Base))) {
					abilityCell.Style.ForeColor	= Color.Red;
				} else {
					// Clearing the style, rather than resetting ForeColor, also drops any other
					// per-cell style set on the cell.
					abilityCell.Style	= null;
				}
				RelatedCardsCell	genealogyCell	= (RelatedCardsCell)Row.Cells[this._ColumnGenealogy.Index];
				if(genealogyFlagged && Array.Exists(this._GenealogyStatus.SelectedRecords, x=>Array.Exists(genealogyCell.Tribes, y=>x == y))) {
					genealogyCell.Style.ForeColor	= Color.Red;
				} else {
					genealogyCell.Style	= null;
				}
			}
		}
		public void Handle(Deck deck) {
			this._Deck	= deck;
			this.ResetList();
		}
		private void ResetList() {
			// While this flag is set, CellValueChanged returns early, so filling the cells does
			// not push values back into the deck cards.
			this.ResettingList		= true;
			List<DeckCard>	deckCards;
			if(this._Deck == null) {
				deckCards	= new List<DeckCard>();
			} else {
				// Only deck cards with a count value are listed. A null deck gives an empty list
				// and just clears the rows.
				deckCards	= this._Deck.DeckCards.FindAll(x=>x.Quantity.HasValue);
			}
			this._List.Rows.Clear();
			foreach(DeckCard card in deckCards) {
				// Cells are filled by position, so the order of these steps must match the column
				// order given to Columns.AddRange. The ICellState cells are reset, not assigned.
				int	column	= 0;
				int	rowIndex	= this._List.Rows.Add(new CardRow());
				CardRow	cardRow		= (CardRow)this._List.Rows[rowIndex];
				cardRow.DeckCard	= card;
				((ICellState)cardRow.Cells[column++]).Reset();
				cardRow.Cells[column++].Value	= Card.CardTypeName(card.Card.CardType);
				((ICellState)cardRow.Cells[column++]).Reset();
				cardRow.Cells[column++].Value	= Card.FormatCostLabel(card.Card, 1);
				cardRow.Cells[column++].Value	= Card.FormatCostLabel(card.Card, 2);
				cardRow.Cells[column++].Value	= Card.FormatCostLabel(card.Card, 3);
				cardRow.Cells[column++].Value	= Card.FormatCostLabel(card.Card, 4);
				((ICellState)cardRow.Cells[column++]).Reset();
				cardRow.Cells[column++].Value	= (card.Card.Effect == null? "○" : "");
				// Cost is padded to two characters with the colour cost in brackets, e.g. cost 3
				// with colour cost 1 gives " 3(1)".
				cardRow.Cells[column++].Value	= string.Format("{0}({1})", card.Card.Cost.ToString().PadLeft(2), card.Card.ColorCost.Total.ToString());
				((ICellState)cardRow.Cells[column++]).Reset();
				((BoundTextCell)cardRow.Cells[column++]).DataSource	= card;
			}
			// Second pass runs after every row exists, because FindCountCell can only find count
			// cells of same-name cards once all rows have been added.
			foreach(DataGridViewRow Row in _List.Rows) {
				BoundTextCell	CountCell	= (BoundTextCell)Row.Cells[this._ColumnCardCount.Index];
				CountCell.relatedCells		= Array.ConvertAll(CountCell.DataSource.Card.SameNameCards, this.FindCountCell);
				// SameNameCards entries with no row in this list map to null and are dropped, so
				// relatedCells holds only live cells.
				CountCell.relatedCells		= Array.FindAll(CountCell.relatedCells, x=>x != null);
				if(CountCell.relatedCells.Length != 0) {
					CountCell.RefreshFromSource();
				}
				// Rows with a count above zero keep their normal colour. Rows with zero or no
				// count are greyed out.
				if(CountCell.DataSource.Quantity.HasValue && CountCell.DataSource.Quantity.Value != 0) {
					continue;
				}
				Row.DefaultCellStyle.BackColor	= Color.LightGray;
			}
			this.ResettingList	= false;
			// Highlights are reapplied after the rebuild because Rows.Clear drops every cell
			// style.
			this.RefreshHighlights();
		}
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Forms.DataGridView.get_Item(System.Int32,System.Int32)")]
		private void _List_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
			// Header cells have negative indexes and are left to default painting.
			if(e.RowIndex < 0 || e.ColumnIndex < 0)	return;
			FilterCheckCell	cell	= this._List[e.ColumnIndex, e.RowIndex] as FilterCheckCell;
			if(cell != null && cell.IsCustomPainted) {
				cell.PaintCell(e);
			}
		}
		private void _List_SelectionChanged(object sender, EventArgs e) {
			// Only selection changes made while the grid has focus raise CardSelected, so a
			// rebuild from code does not raise it.
			if(!this._List.Focused)	return;
			if(this._List.SelectedCells.Count != 0 && this._List.SelectedCells[0].OwningRow is CardRow) {
				CardRow Row	= (CardRow)this._List.SelectedCells[0].OwningRow;
				if(Row.DeckCard == null)	return;
				this.OnCardSelected(new CardSelectedArgs(Row.DeckCard.Card));
			}
		}
		private void _List_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			if(this.ResettingList) {
				return;
			}
			switch(e.ColumnIndex == this._ColumnCardCount.Index && e.RowIndex != -1) {
				case	true:
					BoundTextCell	CountCell	= (BoundTextCell)_List[e.ColumnIndex, e.RowIndex];
					CountCell.PushValueToSource();
					// Count is read back after the push, so the grey background follows the value
					// the data source accepted, not the raw cell text.
					switch(CountCell.DataSource.Quantity != null && CountCell.DataSource.Quantity.Value != 0) {
						case	false:
							this._List.Rows[e.RowIndex].DefaultCellStyle.BackColor	= Color.LightGray;
							break;
						case	true:
						default:
							// Clearing DefaultCellStyle removes the grey set in ResetList or by an
							// earlier edit.
							this._List.Rows[e.RowIndex].DefaultCellStyle	= null;
							break;
					}
					break;
				case	false:
				default:
					break;
			}
		}
		private void _List_KeyDown(object sender, KeyEventArgs e) {
			if(e.KeyCode == Keys.Delete) {
				foreach(DataGridViewCell cell in this._List.SelectedCells) {
					// Delete clears only editable, visible cells, which leaves the count column.
					// Setting null raises CellValueChanged, and that writes the change back.
					switch(cell.ReadOnly == false && cell.Visible == true) {
						case	true:
							cell.Value	= null;
							break;
						case	false:
						default:
							break;
					}
				}
			}
			if(e.KeyData == (Keys.Control | Keys.V)) {
				this.PasteFromClipboard();
			}
		}
		private void PasteFromClipboard() {
			if(!Clipboard.ContainsText())	return;
			string	text	= Clipboard.GetText();
			int		num;
			// Text with no line break or tab is one value and goes into every selected cell. Any
			// other text is laid out as a grid.
			switch(!text.Contains("\r\n") && !text.Contains("\t")) {
				case	true:
					foreach(DataGridViewCell cell in this._List.SelectedCells) {
						// Column 0 is never written, and text that does not parse as an integer is
						// skipped.
						switch(cell.ColumnIndex != 0 && cell.ReadOnly == false && Int32.TryParse(text, out num)) {
							case	true:
								cell.Value	= Int32.Parse(text);
								break;
							case	false:
							default:
								break;
						}
					}
					break;
				case	false:
				default:
					List<List<string>>	cells	= new List<List<string>>();
					// One trailing line break is dropped so the split does not yield an extra
					// empty row.
					if(text.EndsWith("\r\n", StringComparison.Ordinal))
						text	= text.Substring(0, text.Length - 2);
					string[]			rows	= text.Split(new string[] {"\r\n"}, StringSplitOptions.None);
					foreach(string row in rows) {
						List<string>	cell	= new List<string>();
						foreach(string item in row.Split(new char[] {'\t'})) {
							cell.Add(item);
						}
						cells.Add(cell);
					}
					// The grid is pasted from the top-left selected cell. With nothing selected
					// both stay at Int32.MaxValue, so every bounds check fails and nothing is
					// written.
					int	topRow	= Int32.MaxValue;
					int	leftColumn	= Int32.MaxValue;
					foreach(DataGridViewCell cell in this._List.SelectedCells) {
						topRow	= Math.Min(topRow,	cell.RowIndex);
						leftColumn	= Math.Min(leftColumn,	cell.ColumnIndex);
					}
					int	rowIndex	= topRow;
					foreach(List<string> row in cells) {
						// Hidden rows are skipped, so each pasted line lands on the next visible
						// row.
						for(; rowIndex < this._List.RowCount; rowIndex++) {
							if(this._List.Rows[rowIndex].Visible)	break;
						}
						int	cellIndex	= leftColumn;
						foreach(string cell in row) {
							// Values past the last column or row are skipped rather than wrapped.
							switch(cellIndex != 0 && cellIndex < this._List.ColumnCount && rowIndex < this._List.RowCount && this._List[cellIndex, rowIndex].ReadOnly == false && Int32.TryParse(cell, out num)) {
								case	true:
									this._List[cellIndex, rowIndex].Value	= Int32.Parse(cell);
									break;
								case	false:
								default:
									break;
							}
							cellIndex++;
						}
						// Past the last row (or with nothing selected) the index stays put, so it
						// cannot overflow and the next line is skipped too.
						if(rowIndex < this._List.RowCount)	rowIndex++;
					}
					break;
			}
		}
		private void _List_DataError(object sender, DataGridViewDataErrorEventArgs e) {
		}
		/// <summary>
		/// Designer-created components are disposed here. The handlers added in Bind are not
		/// removed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		// Windows フォーム デザイナにより生成されたコード
		private void InitializeComponent() {
			DataGridViewCellStyle	_ColumnColor_RowHeaderStyle_Style				= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnType_RowHeaderStyle_Style				= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnLv1_RowHeaderStyle_Style					= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnLv2_RowHeaderStyle_Style					= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnLv3_RowHeaderStyle_Style					= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnAbility1_RowHeaderStyle_Style			= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnVanilla_RowHeaderStyle_Style				= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnCost_RowHeaderStyle_Style				= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnColorCord_Style							= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnCardType_Style							= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnLv1_RowHeader_RowHeaderStyle_Style		= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnLv2_RowHeader_RowHeaderStyle_Style		= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnLv3_RowHeader_RowHeaderStyle_Style		= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnLv4_RowHeaderStyle_Style					= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnAbility_RowHeaderStyle_Style				= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnVanilla1_RowHeaderStyle_Style			= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnCost1_Style								= new DataGridViewCellStyle();
			DataGridViewCellStyle	_ColumnCardCount_Style							= new DataGridViewCellStyle();
			this._List									= new System.Windows.Forms.DataGridView();
			this._ColumnColor							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnType							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnGenealogy1						= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnLv1								= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnLv2								= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnLv3								= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnAbility1						= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnVanilla							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnCost							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnName							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnColorCord						= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnCardType						= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnGenealogy						= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnLv1_RowHeader					= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnLv2_RowHeader					= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnLv3_RowHeader					= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnLv4								= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnAbility							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnVanilla1						= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnCost1							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnName1							= new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._ColumnCardCount						= new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this._List)).BeginInit();
			this.SuspendLayout();
// 
// _List
// 
			this._List.AllowUserToAddRows			= false;
			this._List.AllowUserToDeleteRows		= false;
			this._List.AllowUserToOrderColumns		= true;
			this._List.AllowUserToResizeColumns		= false;
			this._List.AllowUserToResizeRows		= false;
			this._List.ColumnHeadersHeightSizeMode	= System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._ColumnColorCord,
            this._ColumnCardType,
            this._ColumnGenealogy,
            this._ColumnLv1_RowHeader,
            this._ColumnLv2_RowHeader,
            this._ColumnLv3_RowHeader,
            this._ColumnLv4,
            this._ColumnAbility,
            this._ColumnVanilla1,
            this._ColumnCost1,
            this._ColumnName1,
            this._ColumnCardCount});
			this._List.Dock							= System.Windows.Forms.DockStyle.Fill;
			this._List.ImeMode						= System.Windows.Forms.ImeMode.Disable;
			this._List.Location						= new System.Drawing.Point(0, 0);
			this._List.Name							= "_List";
			this._List.RowHeadersVisible			= false;
			this._List.RowTemplate.Height			= 21;
			this._List.Size							= new System.Drawing.Size(595, 262);
			this._List.TabIndex						= 1;
			this._List.CellValueChanged 			+= new System.Windows.Forms.DataGridViewCellEventHandler(this._List_CellValueChanged);
			this._List.CellPainting 				+= new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this._List_CellPainting);
			this._List.DataError 					+= new System.Windows.Forms.DataGridViewDataErrorEventHandler(this._List_DataError);
			this._List.KeyDown						+= new System.Windows.Forms.KeyEventHandler(this._List_KeyDown);
			this._List.SelectionChanged				+= new System.EventHandler(this._List_SelectionChanged);
// 
// _ColumnColor
// 
			_ColumnColor_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnColor.DefaultCellStyle			= _ColumnColor_RowHeaderStyle_Style;
			this._ColumnColor.HeaderText				= "色";
			this._ColumnColor.Name						= "dataGridViewTextBoxColumn1";
			this._ColumnColor.ReadOnly					= true;
			this._ColumnColor.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnColor.Width						= 45;
// 
// _ColumnType
// 
			_ColumnType_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnType.DefaultCellStyle			= _ColumnType_RowHeaderStyle_Style;
			this._ColumnType.HeaderText					= "タイプ";
			this._ColumnType.Name						= "dataGridViewTextBoxColumn2";
			this._ColumnType.ReadOnly					= true;
			this._ColumnType.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnType.Width						= 50;
// 
// _ColumnGenealogy1
// 
			this._ColumnGenealogy1.HeaderText			= "系統";
			this._ColumnGenealogy1.Name					= "dataGridViewTextBoxColumn3";
			this._ColumnGenealogy1.ReadOnly				= true;
			this._ColumnGenealogy1.SortMode				= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnGenealogy1.Width				= 60;
// 
// _ColumnLv1
// 
			_ColumnLv1_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this._ColumnLv1.DefaultCellStyle			= _ColumnLv1_RowHeaderStyle_Style;
			this._ColumnLv1.HeaderText					= "Lv1";
			this._ColumnLv1.Name						= "dataGridViewTextBoxColumn4";
			this._ColumnLv1.ReadOnly					= true;
			this._ColumnLv1.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnLv1.Width						= 25;
// 
// _ColumnLv2
// 
			_ColumnLv2_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this._ColumnLv2.DefaultCellStyle			= _ColumnLv2_RowHeaderStyle_Style;
			this._ColumnLv2.HeaderText					= "Lv2";
			this._ColumnLv2.Name						= "dataGridViewTextBoxColumn5";
			this._ColumnLv2.ReadOnly					= true;
			this._ColumnLv2.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnLv2.Width						= 25;
// 
// _ColumnLv3
// 
			_ColumnLv3_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this._ColumnLv3.DefaultCellStyle			= _ColumnLv3_RowHeaderStyle_Style;
			this._ColumnLv3.HeaderText					= "Lv3";
			this._ColumnLv3.Name						= "dataGridViewTextBoxColumn6";
			this._ColumnLv3.ReadOnly					= true;
			this._ColumnLv3.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnLv3.Width						= 25;
// 
// _ColumnAbility1
// 
			_ColumnAbility1_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnAbility1.DefaultCellStyle			= _ColumnAbility1_RowHeaderStyle_Style;
			this._ColumnAbility1.HeaderText					= "能力";
			this._ColumnAbility1.Name						= "dataGridViewTextBoxColumn7";
			this._ColumnAbility1.ReadOnly					= true;
			this._ColumnAbility1.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnAbility1.Width						= 35;
// 
// _ColumnVanilla
// 
			_ColumnVanilla_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnVanilla.DefaultCellStyle			= _ColumnVanilla_RowHeaderStyle_Style;
			this._ColumnVanilla.HeaderText					= "バニラ";
			this._ColumnVanilla.Name						= "dataGridViewTextBoxColumn8";
			this._ColumnVanilla.ReadOnly					= true;
			this._ColumnVanilla.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnVanilla.Width						= 20;
// 
// _ColumnCost
// 
			_ColumnCost_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnCost.DefaultCellStyle			= _ColumnCost_RowHeaderStyle_Style;
			this._ColumnCost.HeaderText					= "コスト";
			this._ColumnCost.Name						= "dataGridViewTextBoxColumn9";
			this._ColumnCost.ReadOnly					= true;
			this._ColumnCost.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnCost.Width						= 20;
// 
// _ColumnName
// 
			this._ColumnName.HeaderText					= "名前";
			this._ColumnName.Name						= "dataGridViewTextBoxColumn10";
			this._ColumnName.ReadOnly					= true;
			this._ColumnName.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnName.Width						= 150;

// 
// _ColumnColorCord
// 
			_ColumnColorCord_Style.Alignment			= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnColorCord.DefaultCellStyle		= _ColumnColorCord_Style;
			this._ColumnColorCord.HeaderText			= "色";
			this._ColumnColorCord.Name					= "_ColumnCordColor";
			this._ColumnColorCord.ReadOnly				= true;
			this._ColumnColorCord.SortMode				= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnColorCord.Width					= 45;
// 
// _ColumnCardType
// 
			_ColumnCardType_Style.Alignment				= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnCardType.DefaultCellStyle		= _ColumnCardType_Style;
			this._ColumnCardType.HeaderText				= "タイプ";
			this._ColumnCardType.Name					= "_ColumnCardType";
			this._ColumnCardType.ReadOnly				= true;
			this._ColumnCardType.SortMode				= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnCardType.Width					= 50;
// 
// _ColumnGenealogy
// 
			this._ColumnGenealogy.HeaderText			= "系統";
			this._ColumnGenealogy.Name					= "_ColumnGenealogy";
			this._ColumnGenealogy.ReadOnly				= true;
			this._ColumnGenealogy.SortMode				= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnGenealogy.Width					= 60;
// 
// _ColumnLv1_RowHeader
// 
			_ColumnLv1_RowHeader_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			_ColumnLv1_RowHeader_RowHeaderStyle_Style.Font		= new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._ColumnLv1_RowHeader.DefaultCellStyle			= _ColumnLv1_RowHeader_RowHeaderStyle_Style;
			this._ColumnLv1_RowHeader.HeaderText				= "Lv1";
			this._ColumnLv1_RowHeader.Name						= "_ColumnLv1";
			this._ColumnLv1_RowHeader.ReadOnly					= true;
			this._ColumnLv1_RowHeader.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnLv1_RowHeader.Width						= 55;
// 
// _ColumnLv2_RowHeader
// 
			_ColumnLv2_RowHeader_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			_ColumnLv2_RowHeader_RowHeaderStyle_Style.Font		= new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._ColumnLv2_RowHeader.DefaultCellStyle			= _ColumnLv2_RowHeader_RowHeaderStyle_Style;
			this._ColumnLv2_RowHeader.HeaderText				= "Lv2";
			this._ColumnLv2_RowHeader.Name						= "_ColumnLv2";
			this._ColumnLv2_RowHeader.ReadOnly					= true;
			this._ColumnLv2_RowHeader.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnLv2_RowHeader.Width						= 55;
// 
// _ColumnLv3_RowHeader
// 
			_ColumnLv3_RowHeader_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			_ColumnLv3_RowHeader_RowHeaderStyle_Style.Font		= new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._ColumnLv3_RowHeader.DefaultCellStyle			= _ColumnLv3_RowHeader_RowHeaderStyle_Style;
			this._ColumnLv3_RowHeader.HeaderText				= "Lv3";
			this._ColumnLv3_RowHeader.Name						= "_ColumnLv3";
			this._ColumnLv3_RowHeader.ReadOnly					= true;
			this._ColumnLv3_RowHeader.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnLv3_RowHeader.Width						= 60;
// 
// _ColumnLv4
// 
			_ColumnLv4_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			_ColumnLv4_RowHeaderStyle_Style.Font		= new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._ColumnLv4.DefaultCellStyle			= _ColumnLv4_RowHeaderStyle_Style;
			this._ColumnLv4.HeaderText					= "Lv4";
			this._ColumnLv4.Name						= "_ColumnLv4";
			this._ColumnLv4.ReadOnly					= true;
			this._ColumnLv4.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnLv4.Width						= 60;
// 
// _ColumnAbility
// 
			_ColumnAbility_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnAbility.DefaultCellStyle			= _ColumnAbility_RowHeaderStyle_Style;
			this._ColumnAbility.HeaderText					= "能力";
			this._ColumnAbility.Name						= "_ColumnAbility";
			this._ColumnAbility.ReadOnly					= true;
			this._ColumnAbility.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnAbility.Width						= 35;
// 
// _ColumnVanilla1
// 
			_ColumnVanilla1_RowHeaderStyle_Style.Alignment	= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnVanilla1.DefaultCellStyle			= _ColumnVanilla1_RowHeaderStyle_Style;
			this._ColumnVanilla1.HeaderText					= "バニラ";
			this._ColumnVanilla1.Name						= "_ColumnVanilla";
			this._ColumnVanilla1.ReadOnly					= true;
			this._ColumnVanilla1.SortMode					= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnVanilla1.Width						= 20;
// 
// _ColumnCost1
// 
			_ColumnCost1_Style.Alignment					= System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			_ColumnCost1_Style.Font							= new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._ColumnCost1.DefaultCellStyle				= _ColumnCost1_Style;
			this._ColumnCost1.HeaderText					= "コスト";
			this._ColumnCost1.Name							= "_ColumnCost";
			this._ColumnCost1.ReadOnly						= true;
			this._ColumnCost1.SortMode						= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnCost1.Width							= 40;
// 
// _ColumnName1
// 
			this._ColumnName1.HeaderText					= "名前";
			this._ColumnName1.Name							= "_ColumnName";
			this._ColumnName1.ReadOnly						= true;
			this._ColumnName1.SortMode						= System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this._ColumnName1.Width							= 165;
// 
// _ColumnCardCount
// 
			_ColumnCardCount_Style.Alignment				= System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this._ColumnCardCount.DefaultCellStyle			= _ColumnCardCount_Style;
			this._ColumnCardCount.HeaderText				= "枚数";
			this._ColumnCardCount.Name						= "_ColumnCount";
			this._ColumnCardCount.Width						= 20;
// 
// DeckStatus
// 
			this.AutoScaleDimensions	= new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode			= System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._List);
			this.Name					= "DeckStatus";
			this.Size					= new System.Drawing.Size(595, 262);
			((System.ComponentModel.ISupportInitialize)(this._List)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Matches by Card reference and returns the first matching row, or null when no row holds
		/// that card.
		/// </summary>
		private BoundTextCell FindCountCell(Card card) {
			foreach(DataGridViewRow row in _List.Rows) {
				CardRow cardRow	= row as CardRow;
				if(cardRow != null && cardRow.DeckCard.Card == card) {
					return	(BoundTextCell)row.Cells[this._ColumnCardCount.Index];
				}
			}
			return	null;
		}
	}
}
