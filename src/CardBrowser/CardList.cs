/*
 * Shows every card in a grid, one row per card, with a toolbar of filter buttons for the latest
 * pack, all cards, card type, color, favorites and unreleased cards, a block-icon combo box, and a
 * filter menu on each column. A row is visible only when it passes four tests in ApplyFilter: the
 * current button's predicate, the optional selected-card set, the block-icon card set and every
 * column menu. Deck count columns can be added, copied and removed. Each count cell is bound to a
 * DeckCard, so edits flow back into the deck and refresh the column header's total. Setup has an
 * order: the constructor builds columns and buttons, LoadCards binds rows once the repository
 * holds cards, and StartRefreshTimer then initializes the remaining rows in batches. The flags
 * suppressCellEvents and filterSuspended gate the cell-change and filtering handlers while the
 * control changes the grid itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using App.Favorites;
using App.Filters;
using App.Settings;
using Cards;
using Cells;
using DataGridCells;

namespace CardBrowser {
internal partial class CardList : UserControl {

/// <summary>
/// Besides the designer components, drops the settings subscription made in the constructor, so the
/// long-lived settings object stops holding a delegate to this control.
/// </summary>
protected override void Dispose(bool disposing) {
  if (disposing && (this.components != null)) {
    this.components.Dispose();
  }
  if (disposing) {
    AppServices.Settings.Changed -= OnSettingsChanged;
  }

  base.Dispose(disposing);
}

#region コンポーネント デザイナで生成されたコード

/// <summary>
/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
/// コード エディタで変更しないでください。
/// </summary>
private void InitializeComponent() {
  System.Windows.Forms.ToolStrip toolStrip1;
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle26 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle27 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle28 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle29 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle30 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle31 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle32 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle33 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle34 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle35 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle36 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle37 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle38 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle39 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle40 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle41 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle42 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle43 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle44 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle45 = new System.Windows.Forms.DataGridViewCellStyle();
  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle46 = new System.Windows.Forms.DataGridViewCellStyle();
  this._NewPack = new FilterButton();
  this._AllSelect = new FilterButton();
  this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
  this._SpiritSelect = new FilterButton();
  this._UltimateSelect = new FilterButton();
  this._BraveSelect = new FilterButton();
  this._NexusSelect = new FilterButton();
  this._MagicSelect = new FilterButton();
  this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
  this._RedSelect = new FilterButton();
  this._PurpleSelect = new FilterButton();
  this._GreenSelect = new FilterButton();
  this._WhiteSelect = new FilterButton();
  this._YellowSelect = new FilterButton();
  this._BlueSelect = new FilterButton();
  this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
  this._FavoritesSelect = new FilterButton();
  this._NoRelease = new FilterButton();
  this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
  this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
  this._BlockIconSelect = new BlockIconComboBox();
  this._List = new System.Windows.Forms.DataGridView();
  this._ToolStripContainer = new System.Windows.Forms.ToolStripContainer();
  this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn17 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn19 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn20 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn21 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this.dataGridViewTextBoxColumn22 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCardColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnSymbolColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCardType = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnRarity = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnGenealogy = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCore1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCore2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCore3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCore4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCore5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCore6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBP1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBP2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBP3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBP4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBP5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBP6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBraveBP = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnBraveCondition = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnUltimateCondition = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnAbility = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnKoukaStep = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnReduce = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
  this._ColumnLimit = new System.Windows.Forms.DataGridViewTextBoxColumn();
  toolStrip1 = new System.Windows.Forms.ToolStrip();
  toolStrip1.SuspendLayout();
  ((System.ComponentModel.ISupportInitialize)(this._List)).BeginInit();
  this._ToolStripContainer.ContentPanel.SuspendLayout();
  this._ToolStripContainer.TopToolStripPanel.SuspendLayout();
  this._ToolStripContainer.SuspendLayout();
  this.SuspendLayout();
  // 
  // toolStrip1
  // 
  toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
  toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
  toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._NewPack,
            this._AllSelect,
            this.toolStripSeparator3,
            this._SpiritSelect,
            this._UltimateSelect,
            this._BraveSelect,
            this._NexusSelect,
            this._MagicSelect,
            this.toolStripSeparator2,
            this._RedSelect,
            this._PurpleSelect,
            this._GreenSelect,
            this._WhiteSelect,
            this._YellowSelect,
            this._BlueSelect,
            this.toolStripSeparator4,
            this._FavoritesSelect,
            this._NoRelease,
            this.toolStripSeparator1,
            this.toolStripLabel1,
            this._BlockIconSelect});
  toolStrip1.Location = new System.Drawing.Point(3, 0);
  toolStrip1.Name = "toolStrip1";
  toolStrip1.Size = new System.Drawing.Size(887, 26);
  toolStrip1.TabIndex = 0;
  // 
  // _NewPack
  // 
  this._NewPack.Filter = global::CardBrowser.CardList.FilterGroup.NewPack;
  this._NewPack.Judge = null;
  this._NewPack.CurrentColumnIndex = 0;
  this._NewPack.Name = "_NewPack";
  this._NewPack.CurrentRowIndex = 0;
  this._NewPack.RelatedColumns = null;
  this._NewPack.FirstDisplayedRowIndex = null;
  this._NewPack.Size = new System.Drawing.Size(48, 23);
  this._NewPack.Text = "最新弾";
  // 
  // _AllSelect
  // 
  this._AllSelect.Filter = global::CardBrowser.CardList.FilterGroup.All;
  this._AllSelect.Judge = null;
  this._AllSelect.CurrentColumnIndex = 0;
  this._AllSelect.Name = "_AllSelect";
  this._AllSelect.CurrentRowIndex = 0;
  this._AllSelect.RelatedColumns = null;
  this._AllSelect.FirstDisplayedRowIndex = null;
  this._AllSelect.Size = new System.Drawing.Size(48, 23);
  this._AllSelect.Text = "すべて";
  // 
  // toolStripSeparator3
  // 
  this.toolStripSeparator3.Name = "toolStripSeparator3";
  this.toolStripSeparator3.Size = new System.Drawing.Size(6, 26);
  // 
  // _SpiritSelect
  // 
  this._SpiritSelect.Filter = global::CardBrowser.CardList.FilterGroup.Spirit;
  this._SpiritSelect.Judge = null;
  this._SpiritSelect.CurrentColumnIndex = 0;
  this._SpiritSelect.Name = "_SpiritSelect";
  this._SpiritSelect.CurrentRowIndex = 0;
  this._SpiritSelect.RelatedColumns = null;
  this._SpiritSelect.FirstDisplayedRowIndex = null;
  this._SpiritSelect.Size = new System.Drawing.Size(72, 23);
  this._SpiritSelect.Text = "スピリット";
  // 
  // _UltimateSelect
  // 
  this._UltimateSelect.Filter = global::CardBrowser.CardList.FilterGroup.Ultimate;
  this._UltimateSelect.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
  this._UltimateSelect.Judge = null;
  this._UltimateSelect.CurrentColumnIndex = 0;
  this._UltimateSelect.Name = "_UltimateSelect";
  this._UltimateSelect.CurrentRowIndex = 0;
  this._UltimateSelect.RelatedColumns = null;
  this._UltimateSelect.FirstDisplayedRowIndex = null;
  this._UltimateSelect.Size = new System.Drawing.Size(67, 23);
  this._UltimateSelect.Text = "アルティメット";
  // 
  // _BraveSelect
  // 
  this._BraveSelect.Filter = global::CardBrowser.CardList.FilterGroup.Brave;
  this._BraveSelect.Judge = null;
  this._BraveSelect.CurrentColumnIndex = 0;
  this._BraveSelect.Name = "_BraveSelect";
  this._BraveSelect.CurrentRowIndex = 0;
  this._BraveSelect.RelatedColumns = null;
  this._BraveSelect.FirstDisplayedRowIndex = null;
  this._BraveSelect.Size = new System.Drawing.Size(60, 23);
  this._BraveSelect.Text = "ブレイヴ";
  // 
  // _NexusSelect
  // 
  this._NexusSelect.Filter = global::CardBrowser.CardList.FilterGroup.Nexus;
  this._NexusSelect.Judge = null;
  this._NexusSelect.CurrentColumnIndex = 0;
  this._NexusSelect.Name = "_NexusSelect";
  this._NexusSelect.CurrentRowIndex = 0;
  this._NexusSelect.RelatedColumns = null;
  this._NexusSelect.FirstDisplayedRowIndex = null;
  this._NexusSelect.Size = new System.Drawing.Size(60, 23);
  this._NexusSelect.Text = "ネクサス";
  // 
  // _MagicSelect
  // 
  this._MagicSelect.Filter = global::CardBrowser.CardList.FilterGroup.Magic;
  this._MagicSelect.Judge = null;
  this._MagicSelect.CurrentColumnIndex = 0;
  this._MagicSelect.Name = "_MagicSelect";
  this._MagicSelect.CurrentRowIndex = 0;
  this._MagicSelect.RelatedColumns = null;
  this._MagicSelect.FirstDisplayedRowIndex = null;
  this._MagicSelect.Size = new System.Drawing.Size(60, 23);
  this._MagicSelect.Text = "マジック";
  // 
  // toolStripSeparator2
  // 
  this.toolStripSeparator2.Name = "toolStripSeparator2";
  this.toolStripSeparator2.Size = new System.Drawing.Size(6, 26);
  // 
  // _RedSelect
  // 
  this._RedSelect.Filter = global::CardBrowser.CardList.FilterGroup.Red;
  this._RedSelect.Judge = null;
  this._RedSelect.CurrentColumnIndex = 0;
  this._RedSelect.Name = "_RedSelect";
  this._RedSelect.CurrentRowIndex = 0;
  this._RedSelect.RelatedColumns = null;
  this._RedSelect.FirstDisplayedRowIndex = null;
  this._RedSelect.Size = new System.Drawing.Size(24, 23);
  this._RedSelect.Text = "赤";
  // 
  // _PurpleSelect
  // 
  this._PurpleSelect.Filter = global::CardBrowser.CardList.FilterGroup.Purple;
  this._PurpleSelect.Judge = null;
  this._PurpleSelect.CurrentColumnIndex = 0;
  this._PurpleSelect.Name = "_PurpleSelect";
  this._PurpleSelect.CurrentRowIndex = 0;
  this._PurpleSelect.RelatedColumns = null;
  this._PurpleSelect.FirstDisplayedRowIndex = null;
  this._PurpleSelect.Size = new System.Drawing.Size(24, 23);
  this._PurpleSelect.Text = "紫";
  // 
  // _GreenSelect
  // 
  this._GreenSelect.Filter = global::CardBrowser.CardList.FilterGroup.Green;
  this._GreenSelect.Judge = null;
  this._GreenSelect.CurrentColumnIndex = 0;
  this._GreenSelect.Name = "_GreenSelect";
  this._GreenSelect.CurrentRowIndex = 0;
  this._GreenSelect.RelatedColumns = null;
  this._GreenSelect.FirstDisplayedRowIndex = null;
  this._GreenSelect.Size = new System.Drawing.Size(24, 23);
  this._GreenSelect.Text = "緑";
  // 
  // _WhiteSelect
  // 
  this._WhiteSelect.Filter = global::CardBrowser.CardList.FilterGroup.White;
  this._WhiteSelect.Judge = null;
  this._WhiteSelect.CurrentColumnIndex = 0;
  this._WhiteSelect.Name = "_WhiteSelect";
  this._WhiteSelect.CurrentRowIndex = 0;
  this._WhiteSelect.RelatedColumns = null;
  this._WhiteSelect.FirstDisplayedRowIndex = null;
  this._WhiteSelect.Size = new System.Drawing.Size(24, 23);
  this._WhiteSelect.Text = "白";
  // 
  // _YellowSelect
  // 
  this._YellowSelect.Filter = global::CardBrowser.CardList.FilterGroup.Yellow;
  this._YellowSelect.Judge = null;
  this._YellowSelect.CurrentColumnIndex = 0;
  this._YellowSelect.Name = "_YellowSelect";
  this._YellowSelect.CurrentRowIndex = 0;
  this._YellowSelect.RelatedColumns = null;
  this._YellowSelect.FirstDisplayedRowIndex = null;
  this._YellowSelect.Size = new System.Drawing.Size(24, 23);
  this._YellowSelect.Text = "黄";
  // 
  // _BlueSelect
  // 
  this._BlueSelect.Filter = global::CardBrowser.CardList.FilterGroup.Blue;
  this._BlueSelect.Judge = null;
  this._BlueSelect.CurrentColumnIndex = 0;
  this._BlueSelect.Name = "_BlueSelect";
  this._BlueSelect.CurrentRowIndex = 0;
  this._BlueSelect.RelatedColumns = null;
  this._BlueSelect.FirstDisplayedRowIndex = null;
  this._BlueSelect.Size = new System.Drawing.Size(24, 23);
  this._BlueSelect.Text = "青";
  // 
  // toolStripSeparator4
  // 
  this.toolStripSeparator4.Name = "toolStripSeparator4";
  this.toolStripSeparator4.Size = new System.Drawing.Size(6, 26);
  // 
  // _FavoritesSelect
  // 
  this._FavoritesSelect.Filter = global::CardBrowser.CardList.FilterGroup.Favorites;
  this._FavoritesSelect.Judge = null;
  this._FavoritesSelect.CurrentColumnIndex = 0;
  this._FavoritesSelect.Name = "_FavoritesSelect";
  this._FavoritesSelect.CurrentRowIndex = 0;
  this._FavoritesSelect.RelatedColumns = null;
  this._FavoritesSelect.FirstDisplayedRowIndex = null;
  this._FavoritesSelect.Size = new System.Drawing.Size(72, 23);
  this._FavoritesSelect.Text = "お気に入り";
  // 
  // _NoRelease
  // 
  this._NoRelease.Filter = global::CardBrowser.CardList.FilterGroup.NoRelease;
  this._NoRelease.Judge = null;
  this._NoRelease.CurrentColumnIndex = 0;
  this._NoRelease.Name = "_NoRelease";
  this._NoRelease.CurrentRowIndex = 0;
  this._NoRelease.RelatedColumns = null;
  this._NoRelease.FirstDisplayedRowIndex = null;
  this._NoRelease.Size = new System.Drawing.Size(48, 23);
  this._NoRelease.Text = "未発売";
  // 
  // toolStripSeparator1
  // 
  this.toolStripSeparator1.Name = "toolStripSeparator1";
  this.toolStripSeparator1.Size = new System.Drawing.Size(6, 26);
  // 
  // toolStripLabel1
  // 
  this.toolStripLabel1.Name = "toolStripLabel1";
  this.toolStripLabel1.Size = new System.Drawing.Size(104, 23);
  this.toolStripLabel1.Text = "ブロックアイコン";
  // 
  // _BlockIconSelect
  // 
  this._BlockIconSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
  this._BlockIconSelect.Name = "_BlockIconSelect";
  this._BlockIconSelect.Size = new System.Drawing.Size(75, 26);
  this._BlockIconSelect.SelectedIndexChanged += new System.EventHandler(this.OnBlockIconSelectedIndexChanged);
  // 
  // _List
  // 
  this._List.AllowDrop = true;
  this._List.AllowUserToAddRows = false;
  this._List.AllowUserToDeleteRows = false;
  this._List.AllowUserToOrderColumns = true;
  this._List.AllowUserToResizeColumns = false;
  this._List.AllowUserToResizeRows = false;
  this._List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
  this._List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._ColumnCode,
            this._ColumnCardColor,
            this._ColumnSymbolColor,
            this._ColumnCardType,
            this._ColumnRarity,
            this._ColumnGenealogy,
            this._ColumnCore1,
            this._ColumnCore2,
            this._ColumnCore3,
            this._ColumnCore4,
            this._ColumnCore5,
            this._ColumnCore6,
            this._ColumnBP1,
            this._ColumnBP2,
            this._ColumnBP3,
            this._ColumnBP4,
            this._ColumnBP5,
            this._ColumnBP6,
            this._ColumnBraveBP,
            this._ColumnBraveCondition,
            this._ColumnUltimateCondition,
            this._ColumnAbility,
            this._ColumnKoukaStep,
            this._ColumnCost,
            this._ColumnReduce,
            this._ColumnName,
            this._ColumnLimit});
  this._List.Dock = System.Windows.Forms.DockStyle.Fill;
  this._List.ImeMode = System.Windows.Forms.ImeMode.Disable;
  this._List.Location = new System.Drawing.Point(0, 0);
  this._List.Name = "_List";
  this._List.RowHeadersVisible = false;
  this._List.RowTemplate.Height = 21;
  this._List.Size = new System.Drawing.Size(999, 561);
  this._List.TabIndex = 0;
  this._List.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnListCellPainting);
  this._List.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnListColumnHeaderMouseClick);
  this._List.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnListCellValueChanged);
  this._List.SelectionChanged += new System.EventHandler(this.OnListSelectionChanged);
  this._List.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnListDataError);
  this._List.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnListDragDrop);
  this._List.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnListDragEnter);
  this._List.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnListCellValueNeeded);
  this._List.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.OnListCellToolTipTextNeeded);
  this._List.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnListKeyDown);
  this._List.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnListMouseDown);
  // 
  // _ToolStripContainer
  // 
  // 
  // _ToolStripContainer.ContentPanel
  // 
  this._ToolStripContainer.ContentPanel.Controls.Add(this._List);
  this._ToolStripContainer.ContentPanel.Size = new System.Drawing.Size(999, 561);
  this._ToolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
  this._ToolStripContainer.Location = new System.Drawing.Point(0, 0);
  this._ToolStripContainer.Name = "_ToolStripContainer";
  this._ToolStripContainer.Size = new System.Drawing.Size(999, 587);
  this._ToolStripContainer.TabIndex = 1;
  this._ToolStripContainer.Text = "toolStripContainer1";
  // 
  // _ToolStripContainer.TopToolStripPanel
  // 
  this._ToolStripContainer.TopToolStripPanel.Controls.Add(toolStrip1);
  // 
  // dataGridViewTextBoxColumn1
  // 
  dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle1;
  this.dataGridViewTextBoxColumn1.HeaderText = "収録";
  this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
  this.dataGridViewTextBoxColumn1.ReadOnly = true;
  this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this.dataGridViewTextBoxColumn1.Width = 75;
  // 
  // dataGridViewTextBoxColumn2
  // 
  dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle2;
  this.dataGridViewTextBoxColumn2.HeaderText = "収録数";
  this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
  this.dataGridViewTextBoxColumn2.ReadOnly = true;
  this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this.dataGridViewTextBoxColumn2.Width = 20;
  // 
  // dataGridViewTextBoxColumn3
  // 
  dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle3;
  this.dataGridViewTextBoxColumn3.HeaderText = "ブースター";
  this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
  this.dataGridViewTextBoxColumn3.ReadOnly = true;
  this.dataGridViewTextBoxColumn3.Width = 20;
  // 
  // dataGridViewTextBoxColumn4
  // 
  dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle4;
  this.dataGridViewTextBoxColumn4.HeaderText = "コード";
  this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
  this.dataGridViewTextBoxColumn4.ReadOnly = true;
  this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this.dataGridViewTextBoxColumn4.Width = 60;
  // 
  // dataGridViewTextBoxColumn5
  // 
  dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle5;
  this.dataGridViewTextBoxColumn5.HeaderText = "色";
  this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
  this.dataGridViewTextBoxColumn5.ReadOnly = true;
  this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this.dataGridViewTextBoxColumn5.Width = 45;
  // 
  // dataGridViewTextBoxColumn6
  // 
  dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle6;
  this.dataGridViewTextBoxColumn6.HeaderText = "シンボル1";
  this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
  this.dataGridViewTextBoxColumn6.ReadOnly = true;
  this.dataGridViewTextBoxColumn6.Width = 45;
  // 
  // dataGridViewTextBoxColumn7
  // 
  dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this.dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle7;
  this.dataGridViewTextBoxColumn7.HeaderText = "シンボル2";
  this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
  this.dataGridViewTextBoxColumn7.ReadOnly = true;
  this.dataGridViewTextBoxColumn7.Width = 50;
  // 
  // dataGridViewTextBoxColumn8
  // 
  dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this.dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle8;
  this.dataGridViewTextBoxColumn8.HeaderText = "タイプ";
  this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
  this.dataGridViewTextBoxColumn8.ReadOnly = true;
  this.dataGridViewTextBoxColumn8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this.dataGridViewTextBoxColumn8.Width = 20;
  // 
  // dataGridViewTextBoxColumn9
  // 
  dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this.dataGridViewTextBoxColumn9.DefaultCellStyle = dataGridViewCellStyle9;
  this.dataGridViewTextBoxColumn9.HeaderText = "レアリティ";
  this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
  this.dataGridViewTextBoxColumn9.ReadOnly = true;
  this.dataGridViewTextBoxColumn9.Width = 60;
  // 
  // dataGridViewTextBoxColumn10
  // 
  dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn10.DefaultCellStyle = dataGridViewCellStyle10;
  this.dataGridViewTextBoxColumn10.HeaderText = "系統";
  this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
  this.dataGridViewTextBoxColumn10.ReadOnly = true;
  this.dataGridViewTextBoxColumn10.Width = 25;
  // 
  // dataGridViewTextBoxColumn11
  // 
  dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn11.DefaultCellStyle = dataGridViewCellStyle11;
  this.dataGridViewTextBoxColumn11.HeaderText = "Lv1コア";
  this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
  this.dataGridViewTextBoxColumn11.ReadOnly = true;
  this.dataGridViewTextBoxColumn11.Width = 25;
  // 
  // dataGridViewTextBoxColumn12
  // 
  dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn12.DefaultCellStyle = dataGridViewCellStyle12;
  this.dataGridViewTextBoxColumn12.HeaderText = "Lv2コア";
  this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
  this.dataGridViewTextBoxColumn12.ReadOnly = true;
  this.dataGridViewTextBoxColumn12.Width = 25;
  // 
  // dataGridViewTextBoxColumn13
  // 
  dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn13.DefaultCellStyle = dataGridViewCellStyle13;
  this.dataGridViewTextBoxColumn13.HeaderText = "Lv3コア";
  this.dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
  this.dataGridViewTextBoxColumn13.ReadOnly = true;
  this.dataGridViewTextBoxColumn13.Width = 50;
  // 
  // dataGridViewTextBoxColumn14
  // 
  dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn14.DefaultCellStyle = dataGridViewCellStyle14;
  this.dataGridViewTextBoxColumn14.HeaderText = "Lv1BP";
  this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
  this.dataGridViewTextBoxColumn14.ReadOnly = true;
  this.dataGridViewTextBoxColumn14.Width = 50;
  // 
  // dataGridViewTextBoxColumn15
  // 
  dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn15.DefaultCellStyle = dataGridViewCellStyle15;
  this.dataGridViewTextBoxColumn15.HeaderText = "Lv2BP";
  this.dataGridViewTextBoxColumn15.Name = "dataGridViewTextBoxColumn15";
  this.dataGridViewTextBoxColumn15.ReadOnly = true;
  this.dataGridViewTextBoxColumn15.Width = 50;
  // 
  // dataGridViewTextBoxColumn16
  // 
  dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn16.DefaultCellStyle = dataGridViewCellStyle16;
  this.dataGridViewTextBoxColumn16.HeaderText = "Lv3BP";
  this.dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
  this.dataGridViewTextBoxColumn16.ReadOnly = true;
  this.dataGridViewTextBoxColumn16.Width = 35;
  // 
  // dataGridViewTextBoxColumn17
  // 
  dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn17.DefaultCellStyle = dataGridViewCellStyle17;
  this.dataGridViewTextBoxColumn17.HeaderText = "能力";
  this.dataGridViewTextBoxColumn17.Name = "dataGridViewTextBoxColumn17";
  this.dataGridViewTextBoxColumn17.ReadOnly = true;
  this.dataGridViewTextBoxColumn17.Width = 20;
  // 
  // dataGridViewTextBoxColumn18
  // 
  dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn18.DefaultCellStyle = dataGridViewCellStyle18;
  this.dataGridViewTextBoxColumn18.HeaderText = "コスト";
  this.dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
  this.dataGridViewTextBoxColumn18.ReadOnly = true;
  this.dataGridViewTextBoxColumn18.Width = 20;
  // 
  // dataGridViewTextBoxColumn19
  // 
  dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn19.DefaultCellStyle = dataGridViewCellStyle19;
  this.dataGridViewTextBoxColumn19.HeaderText = "軽減";
  this.dataGridViewTextBoxColumn19.Name = "dataGridViewTextBoxColumn19";
  this.dataGridViewTextBoxColumn19.ReadOnly = true;
  this.dataGridViewTextBoxColumn19.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this.dataGridViewTextBoxColumn19.Width = 20;
  // 
  // dataGridViewTextBoxColumn20
  // 
  dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this.dataGridViewTextBoxColumn20.DefaultCellStyle = dataGridViewCellStyle20;
  this.dataGridViewTextBoxColumn20.HeaderText = "名前";
  this.dataGridViewTextBoxColumn20.Name = "dataGridViewTextBoxColumn20";
  this.dataGridViewTextBoxColumn20.ReadOnly = true;
  this.dataGridViewTextBoxColumn20.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this.dataGridViewTextBoxColumn20.Width = 150;
  // 
  // dataGridViewTextBoxColumn21
  // 
  dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn21.DefaultCellStyle = dataGridViewCellStyle21;
  this.dataGridViewTextBoxColumn21.HeaderText = "バニラ";
  this.dataGridViewTextBoxColumn21.Name = "dataGridViewTextBoxColumn21";
  this.dataGridViewTextBoxColumn21.ReadOnly = true;
  this.dataGridViewTextBoxColumn21.Width = 20;
  // 
  // dataGridViewTextBoxColumn22
  // 
  dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this.dataGridViewTextBoxColumn22.DefaultCellStyle = dataGridViewCellStyle22;
  this.dataGridViewTextBoxColumn22.HeaderText = "制限";
  this.dataGridViewTextBoxColumn22.Name = "dataGridViewTextBoxColumn22";
  this.dataGridViewTextBoxColumn22.ReadOnly = true;
  this.dataGridViewTextBoxColumn22.Width = 20;
  // 
  // _ColumnCode
  // 
  this._ColumnCode.HeaderText = "コード";
  this._ColumnCode.Name = "_ColumnCode";
  this._ColumnCode.ReadOnly = true;
  this._ColumnCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this._ColumnCode.Width = 75;
  // 
  // _ColumnCardColor
  // 
  dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCardColor.DefaultCellStyle = dataGridViewCellStyle23;
  this._ColumnCardColor.HeaderText = "色";
  this._ColumnCardColor.Name = "_ColumnCardColor";
  this._ColumnCardColor.ReadOnly = true;
  this._ColumnCardColor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this._ColumnCardColor.Width = 42;
  // 
  // _ColumnSymbolColor
  // 
  dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  this._ColumnSymbolColor.DefaultCellStyle = dataGridViewCellStyle24;
  this._ColumnSymbolColor.HeaderText = "シンボル";
  this._ColumnSymbolColor.Name = "_ColumnSymbolColor";
  this._ColumnSymbolColor.ReadOnly = true;
  this._ColumnSymbolColor.Width = 20;
  // 
  // _ColumnCardType
  // 
  dataGridViewCellStyle25.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCardType.DefaultCellStyle = dataGridViewCellStyle25;
  this._ColumnCardType.HeaderText = "タイプ";
  this._ColumnCardType.Name = "_ColumnCardType";
  this._ColumnCardType.ReadOnly = true;
  this._ColumnCardType.Width = 50;
  // 
  // _ColumnRarity
  // 
  dataGridViewCellStyle26.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnRarity.DefaultCellStyle = dataGridViewCellStyle26;
  this._ColumnRarity.HeaderText = "レアリティ";
  this._ColumnRarity.Name = "_ColumnRarity";
  this._ColumnRarity.ReadOnly = true;
  this._ColumnRarity.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this._ColumnRarity.Width = 21;
  // 
  // _ColumnGenealogy
  // 
  this._ColumnGenealogy.HeaderText = "系統";
  this._ColumnGenealogy.Name = "_ColumnGenealogy";
  this._ColumnGenealogy.ReadOnly = true;
  this._ColumnGenealogy.Width = 60;
  // 
  // _ColumnCore1
  // 
  dataGridViewCellStyle27.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCore1.DefaultCellStyle = dataGridViewCellStyle27;
  this._ColumnCore1.HeaderText = "Lv1コア";
  this._ColumnCore1.Name = "_ColumnCore1";
  this._ColumnCore1.ReadOnly = true;
  this._ColumnCore1.Width = 25;
  // 
  // _ColumnCore2
  // 
  dataGridViewCellStyle28.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCore2.DefaultCellStyle = dataGridViewCellStyle28;
  this._ColumnCore2.HeaderText = "Lv2コア";
  this._ColumnCore2.Name = "_ColumnCore2";
  this._ColumnCore2.ReadOnly = true;
  this._ColumnCore2.Width = 25;
  // 
  // _ColumnCore3
  // 
  dataGridViewCellStyle29.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCore3.DefaultCellStyle = dataGridViewCellStyle29;
  this._ColumnCore3.HeaderText = "Lv3コア";
  this._ColumnCore3.Name = "_ColumnCore3";
  this._ColumnCore3.ReadOnly = true;
  this._ColumnCore3.Width = 25;
  // 
  // _ColumnCore4
  // 
  dataGridViewCellStyle30.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCore4.DefaultCellStyle = dataGridViewCellStyle30;
  this._ColumnCore4.HeaderText = "Lv4コア";
  this._ColumnCore4.Name = "_ColumnCore4";
  this._ColumnCore4.ReadOnly = true;
  this._ColumnCore4.Width = 25;
  // 
  // _ColumnCore5
  // 
  dataGridViewCellStyle31.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCore5.DefaultCellStyle = dataGridViewCellStyle31;
  this._ColumnCore5.HeaderText = "Lv5コア";
  this._ColumnCore5.Name = "_ColumnCore5";
  this._ColumnCore5.ReadOnly = true;
  this._ColumnCore5.Width = 25;
  // 
  // _ColumnCore6
  // 
  dataGridViewCellStyle32.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCore6.DefaultCellStyle = dataGridViewCellStyle32;
  this._ColumnCore6.HeaderText = "Lv6コア";
  this._ColumnCore6.Name = "_ColumnCore6";
  this._ColumnCore6.ReadOnly = true;
  this._ColumnCore6.Width = 25;
  // 
  // _ColumnBP1
  // 
  dataGridViewCellStyle33.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  dataGridViewCellStyle33.Font = new System.Drawing.Font("ＭＳ ゴシック", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
  this._ColumnBP1.DefaultCellStyle = dataGridViewCellStyle33;
  this._ColumnBP1.HeaderText = "Lv1BP";
  this._ColumnBP1.Name = "_ColumnBP1";
  this._ColumnBP1.ReadOnly = true;
  this._ColumnBP1.Width = 43;
  // 
  // _ColumnBP2
  // 
  dataGridViewCellStyle34.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  dataGridViewCellStyle34.Font = new System.Drawing.Font("ＭＳ ゴシック", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
  this._ColumnBP2.DefaultCellStyle = dataGridViewCellStyle34;
  this._ColumnBP2.HeaderText = "Lv2BP";
  this._ColumnBP2.Name = "_ColumnBP2";
  this._ColumnBP2.ReadOnly = true;
  this._ColumnBP2.Width = 43;
  // 
  // _ColumnBP3
  // 
  dataGridViewCellStyle35.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  dataGridViewCellStyle35.Font = new System.Drawing.Font("ＭＳ ゴシック", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
  this._ColumnBP3.DefaultCellStyle = dataGridViewCellStyle35;
  this._ColumnBP3.HeaderText = "Lv3BP";
  this._ColumnBP3.Name = "_ColumnBP3";
  this._ColumnBP3.ReadOnly = true;
  this._ColumnBP3.Width = 43;
  // 
  // _ColumnBP4
  // 
  dataGridViewCellStyle36.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  dataGridViewCellStyle36.Font = new System.Drawing.Font("ＭＳ ゴシック", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
  this._ColumnBP4.DefaultCellStyle = dataGridViewCellStyle36;
  this._ColumnBP4.HeaderText = "Lv4BP";
  this._ColumnBP4.Name = "_ColumnBP4";
  this._ColumnBP4.ReadOnly = true;
  this._ColumnBP4.Width = 43;
  // 
  // _ColumnBP5
  // 
  dataGridViewCellStyle37.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  dataGridViewCellStyle37.Font = new System.Drawing.Font("ＭＳ ゴシック", 8.25F);
  this._ColumnBP5.DefaultCellStyle = dataGridViewCellStyle37;
  this._ColumnBP5.HeaderText = "Lv5BP";
  this._ColumnBP5.Name = "_ColumnBP5";
  this._ColumnBP5.ReadOnly = true;
  this._ColumnBP5.Width = 43;
  // 
  // _ColumnBP6
  // 
  dataGridViewCellStyle38.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  dataGridViewCellStyle38.Font = new System.Drawing.Font("ＭＳ ゴシック", 8.25F);
  this._ColumnBP6.DefaultCellStyle = dataGridViewCellStyle38;
  this._ColumnBP6.HeaderText = "Lv6BP";
  this._ColumnBP6.Name = "_ColumnBP6";
  this._ColumnBP6.ReadOnly = true;
  this._ColumnBP6.Width = 43;
  // 
  // _ColumnBraveBP
  // 
  dataGridViewCellStyle39.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
  dataGridViewCellStyle39.Font = new System.Drawing.Font("ＭＳ ゴシック", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
  dataGridViewCellStyle39.Format = "+####0";
  dataGridViewCellStyle39.NullValue = null;
  this._ColumnBraveBP.DefaultCellStyle = dataGridViewCellStyle39;
  this._ColumnBraveBP.HeaderText = "合体BP";
  this._ColumnBraveBP.Name = "_ColumnBraveBP";
  this._ColumnBraveBP.ReadOnly = true;
  this._ColumnBraveBP.Width = 43;
  // 
  // _ColumnBraveCondition
  // 
  dataGridViewCellStyle40.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnBraveCondition.DefaultCellStyle = dataGridViewCellStyle40;
  this._ColumnBraveCondition.HeaderText = "合体条件";
  this._ColumnBraveCondition.Name = "_ColumnBraveCondition";
  this._ColumnBraveCondition.ReadOnly = true;
  this._ColumnBraveCondition.Width = 150;
  // 
  // _ColumnUltimateCondition
  // 
  dataGridViewCellStyle41.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnUltimateCondition.DefaultCellStyle = dataGridViewCellStyle41;
  this._ColumnUltimateCondition.HeaderText = "召喚条件";
  this._ColumnUltimateCondition.Name = "_ColumnUltimateCondition";
  this._ColumnUltimateCondition.ReadOnly = true;
  // 
  // _ColumnAbility
  // 
  dataGridViewCellStyle42.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnAbility.DefaultCellStyle = dataGridViewCellStyle42;
  this._ColumnAbility.HeaderText = "能力";
  this._ColumnAbility.Name = "_ColumnAbility";
  this._ColumnAbility.ReadOnly = true;
  this._ColumnAbility.Width = 40;
  // 
  // _ColumnKoukaStep
  // 
  dataGridViewCellStyle43.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  dataGridViewCellStyle43.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
  this._ColumnKoukaStep.DefaultCellStyle = dataGridViewCellStyle43;
  this._ColumnKoukaStep.HeaderText = "効果";
  this._ColumnKoukaStep.Name = "_ColumnKoukaStep";
  this._ColumnKoukaStep.ReadOnly = true;
  this._ColumnKoukaStep.Width = 90;
  // 
  // _ColumnCost
  // 
  dataGridViewCellStyle44.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnCost.DefaultCellStyle = dataGridViewCellStyle44;
  this._ColumnCost.HeaderText = "コスト";
  this._ColumnCost.Name = "_ColumnCost";
  this._ColumnCost.ReadOnly = true;
  this._ColumnCost.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this._ColumnCost.Width = 20;
  // 
  // _ColumnReduce
  // 
  dataGridViewCellStyle45.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnReduce.DefaultCellStyle = dataGridViewCellStyle45;
  this._ColumnReduce.HeaderText = "軽減";
  this._ColumnReduce.Name = "_ColumnReduce";
  this._ColumnReduce.ReadOnly = true;
  this._ColumnReduce.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
  this._ColumnReduce.Width = 48;
  // 
  // _ColumnName
  // 
  this._ColumnName.HeaderText = "名前";
  this._ColumnName.Name = "_ColumnName";
  this._ColumnName.ReadOnly = true;
  this._ColumnName.Width = 180;
  // 
  // _ColumnLimit
  // 
  dataGridViewCellStyle46.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
  this._ColumnLimit.DefaultCellStyle = dataGridViewCellStyle46;
  this._ColumnLimit.HeaderText = "制限";
  this._ColumnLimit.Name = "_ColumnLimit";
  this._ColumnLimit.ReadOnly = true;
  this._ColumnLimit.Width = 20;
  // 
  // CardList
  // 
  this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
  this.Controls.Add(this._ToolStripContainer);
  this.Name = "CardList";
  this.Size = new System.Drawing.Size(999, 587);
  toolStrip1.ResumeLayout(false);
  toolStrip1.PerformLayout();
  ((System.ComponentModel.ISupportInitialize)(this._List)).EndInit();
  this._ToolStripContainer.ContentPanel.ResumeLayout(false);
  this._ToolStripContainer.TopToolStripPanel.ResumeLayout(false);
  this._ToolStripContainer.TopToolStripPanel.PerformLayout();
  this._ToolStripContainer.ResumeLayout(false);
  this._ToolStripContainer.PerformLayout();
  this.ResumeLayout(false);

}

#endregion

private System.ComponentModel.IContainer components = null;
/// <summary>
/// Holds RecordRow rows, one per repository card in repository order, and a PlaceholderRow added
/// last.
/// </summary>
private System.Windows.Forms.DataGridView _List;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn15;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn17;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn18;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn19;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn20;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn21;
private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn22;
private System.Windows.Forms.ToolStripContainer _ToolStripContainer;
private FilterButton _MagicSelect;
private FilterButton _NexusSelect;
private FilterButton _BraveSelect;
private FilterButton _SpiritSelect;
private FilterButton _AllSelect;
private FilterButton _FavoritesSelect;
private FilterButton _RedSelect;
private FilterButton _BlueSelect;
private FilterButton _YellowSelect;
private FilterButton _WhiteSelect;
private FilterButton _GreenSelect;
private FilterButton _PurpleSelect;
private FilterButton _NewPack;
private FilterButton _NoRelease;
private FilterButton _UltimateSelect;
private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
private System.Windows.Forms.ToolStripLabel toolStripLabel1;
private BlockIconComboBox _BlockIconSelect;
private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCode;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCardColor;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnSymbolColor;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCardType;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnRarity;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnGenealogy;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCore1;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCore2;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCore3;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCore4;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCore5;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCore6;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBP1;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBP2;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBP3;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBP4;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBP5;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBP6;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBraveBP;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnBraveCondition;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnUltimateCondition;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnAbility;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnKoukaStep;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnCost;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnReduce;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnName;
private System.Windows.Forms.DataGridViewTextBoxColumn _ColumnLimit;

/// <summary>
/// Predicate of the selected filter button, called for every card row in ApplyFilter;
/// InitializeFilterButtons starts it at the latest-pack predicate.
/// </summary>
private CardFilter currentFilter;
/// <summary>
/// The fifteen buttons that take part in exclusive highlighting and share OnFilterButtonClick.
/// </summary>
private List<FilterButton> filterButtons;
/// <summary>
/// Backing field of IsChanged.
/// </summary>
private bool modified;
/// <summary>
/// Extra row that ApplyFilter shows only when no card row passes; ApplyFilter skips it by
/// reference.
/// </summary>
private DataGridViewRow placeholderRow;
/// <summary>
/// Count columns in creation order; a position in this list, not the grid column index, is what the
/// column events and GetDeck use.
/// </summary>
private List<CopyCountColumn> countColumns = new List<CopyCountColumn>();
private DataGridViewTextBoxColumn ownedColumn;
private DataGridViewCheckBoxColumn favoriteColumn;
/// <summary>
/// Set while the control writes cells itself, so OnListCellValueChanged neither pushes values to
/// decks nor marks the list changed.
/// </summary>
private bool suppressCellEvents;
/// <summary>
/// Last card and count-column position reported, so CardSelected and ColumnClicked fire only when
/// the value actually changes.
/// </summary>
private Card selectedCard;
private int? selectedColumnIndex;
/// <summary>
/// Manages the bottom tool strip; its NameFilterMode records which filter button is current.
/// </summary>
private FilterStripManager filterStrip;
/// <summary>
/// While true, ApplyFilter returns at once; set between the strip's Changed and AllClear events and
/// during RefreshColumnMenus.
/// </summary>
private bool filterSuspended;
/// <summary>
/// Null means no restriction; otherwise only these cards can be shown.
/// </summary>
private Card[] selectedCards;
private System.Timers.Timer refreshTimer;

public event EventHandler Changed;
public event IndexHandler ColumnClicked;
public event ColumnIndexHandler ColumnIndexChanged;
public event CardSelectedHandler CardSelected;
public event IndexHandler ColumnAdded;
public event IndexHandler ColumnRemoved;
public event TextHandler TextDropped;

/// <summary>
/// Raises Changed only on a real transition, so repeated sets to true notify once.
/// </summary>
public bool IsChanged {
  get { return modified; }
  set {
    if (modified != value) {
      modified = value;
      OnChanged(EventArgs.Empty);
    }
  }
}

public CardList() {
  // Cell values set during designer setup must not reach the change handler.
  suppressCellEvents = true;
  InitializeComponent();
  // DoubleBuffered is not public on DataGridView, so it is set through reflection to cut flicker
  // when many rows repaint.
  typeof(DataGridView).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_List, true, null);
  // Templates must be in place before LoadCards creates rows, since new cells are cloned from
  // them.
  _ColumnCode.CellTemplate = new CodeCell();
  _ColumnGenealogy.CellTemplate = new RelatedCardsCell();
  _ColumnCardColor.CellTemplate = new ManaBarCell();
  _ColumnSymbolColor.CellTemplate = new AttributeCell();
  _ColumnRarity.CellTemplate = new InfoCell();
  _ColumnBP1.CellTemplate = new AttackCell();
  _ColumnBP2.CellTemplate = new AttackCell();
  _ColumnBP3.CellTemplate = new AttackCell();
  _ColumnBP4.CellTemplate = new AttackCell();
  _ColumnBP5.CellTemplate = new AttackCell();
  _ColumnBP6.CellTemplate = new AttackCell();
  _ColumnBraveBP.CellTemplate = new PowerCell();
  _ColumnBraveCondition.CellTemplate = new CardListCell();
  _ColumnUltimateCondition.CellTemplate = new NoteCell();
  _ColumnCore1.CellTemplate = new StatusCell();
  _ColumnCore2.CellTemplate = new StatusCell();
  _ColumnCore3.CellTemplate = new StatusCell();
  _ColumnCore4.CellTemplate = new StatusCell();
  _ColumnCore5.CellTemplate = new StatusCell();
  _ColumnCore6.CellTemplate = new StatusCell();
  _ColumnAbility.CellTemplate = new AbilityCell();
  _ColumnKoukaStep.CellTemplate = new CategoryCell();
  _ColumnReduce.CellTemplate = new ManaCell();
  _ColumnName.CellTemplate = new NameCell();
  _ColumnLimit.CellTemplate = new RestrictionCell();
  // The ability column is 70 wide with long names and 35 otherwise.
  if (AppSettings.Instance.UseLongName) {
    _ColumnAbility.Width = 70;
  } else {
    _ColumnAbility.Width = 35;
  }
  suppressCellEvents = false;
  // The owned and favorite columns go in after the designer columns and before any count column;
  // ApplyColumnSettings runs next so they are included.
  AddInventoryColumns();
  ApplyColumnSettings();
  AppServices.Settings.Changed += OnSettingsChanged;
  // The strip's Changed suspends filtering and AllClear resumes it and refilters once.
  filterStrip = new FilterStripManager(_ToolStripContainer.BottomToolStripPanel);
  filterStrip.Changed += OnFilterStripChanged;
  filterStrip.AllClear += OnFilterStripApplied;
  // Sets currentFilter, which ApplyFilter needs before it can run.
  InitializeFilterButtons();
  // The combo box is filled here only when cards are already loaded.
  if (CardRepository.Cards != null) {
    _BlockIconSelect.PopulateBlockIcons();
  }
}

/// <summary>
/// Returns a new list on each call, so every button owns its own copy: the brave BP and condition,
/// level 5 and 6 core and BP, and ultimate condition columns.
/// </summary>
private static List<DataGridViewColumn> CreateCommonHiddenColumns(CardList list) {
  return new List<DataGridViewColumn> {
    list._ColumnBraveBP,
    list._ColumnBraveCondition,
    list._ColumnCore5,
    list._ColumnBP5,
    list._ColumnCore6,
    list._ColumnBP6,
    list._ColumnUltimateCondition};
}

/// <summary>
/// Pairs each button with its predicate, group and columns to hide; the designer leaves Judge and
/// RelatedColumns null, so they are set here.
/// </summary>
private void InitializeFilterButtons() {
  this._NewPack.Judge = IsLatestCategory;
  this._NewPack.Filter = FilterGroup.NewPack;
  this._NewPack.RelatedColumns = CreateCommonHiddenColumns(this);
  this._NewPack.BackColor = System.Drawing.Color.Aqua;

  this._AllSelect.Judge = ShowAll;
  this._AllSelect.Filter = FilterGroup.All;
  this._AllSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  this._NoRelease.Judge = IsUnreleased;
  this._NoRelease.Filter = FilterGroup.NoRelease;
  this._NoRelease.RelatedColumns = CreateCommonHiddenColumns(this);

  this._SpiritSelect.Judge = IsSpirit;
  this._SpiritSelect.Filter = FilterGroup.Spirit;
  this._SpiritSelect.RelatedColumns = new List<DataGridViewColumn> {
    _ColumnCardType, _ColumnBraveBP, _ColumnBraveCondition, _ColumnCore5, _ColumnBP5,
    _ColumnCore6, _ColumnBP6, _ColumnUltimateCondition};

  this._UltimateSelect.Judge = IsUltimate;
  this._UltimateSelect.Filter = FilterGroup.Ultimate;
  this._UltimateSelect.RelatedColumns = new List<DataGridViewColumn> {
    _ColumnCardType, _ColumnBraveBP, _ColumnBraveCondition, _ColumnCore1, _ColumnBP1,
    _ColumnCore2, _ColumnBP2};

  this._BraveSelect.Judge = IsBrave;
  this._BraveSelect.Filter = FilterGroup.Brave;
  this._BraveSelect.RelatedColumns = new List<DataGridViewColumn> {
    _ColumnCardType, _ColumnBP2, _ColumnBP3, _ColumnBP4, _ColumnCore2, _ColumnCore3,
    _ColumnCore4, _ColumnCore5, _ColumnBP5, _ColumnCore6, _ColumnBP6, _ColumnUltimateCondition};

  this._NexusSelect.Judge = IsNexus;
  this._NexusSelect.Filter = FilterGroup.Nexus;
  this._NexusSelect.RelatedColumns = new List<DataGridViewColumn> {
    _ColumnCardType, _ColumnGenealogy, _ColumnAbility, _ColumnBP1, _ColumnBP2, _ColumnBP3,
    _ColumnBP4, _ColumnCore3, _ColumnCore4, _ColumnCore5, _ColumnBP5, _ColumnCore6,
    _ColumnBP6, _ColumnBraveBP, _ColumnBraveCondition, _ColumnUltimateCondition};

  this._MagicSelect.Judge = IsMagic;
  this._MagicSelect.Filter = FilterGroup.Magic;
  this._MagicSelect.RelatedColumns = new List<DataGridViewColumn> {
    _ColumnCardType, _ColumnGenealogy, _ColumnSymbolColor, _ColumnBP1, _ColumnBP2, _ColumnBP3,
    _ColumnBP4, _ColumnBP5, _ColumnCore6, _ColumnBP6, _ColumnCore1, _ColumnCore2,
    _ColumnCore3, _ColumnCore4, _ColumnCore5, _ColumnBraveBP, _ColumnBraveCondition, _ColumnUltimateCondition};

  this._FavoritesSelect.Judge = IsFavorite;
  this._FavoritesSelect.Filter = FilterGroup.Favorites;
  this._FavoritesSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  this._RedSelect.Judge = HasRed;
  this._RedSelect.Filter = FilterGroup.Red;
  this._RedSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  this._PurpleSelect.Judge = HasPurple;
  this._PurpleSelect.Filter = FilterGroup.Purple;
  this._PurpleSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  this._GreenSelect.Judge = HasGreen;
  this._GreenSelect.Filter = FilterGroup.Green;
  this._GreenSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  this._WhiteSelect.Judge = HasWhite;
  this._WhiteSelect.Filter = FilterGroup.White;
  this._WhiteSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  this._YellowSelect.Judge = HasYellow;
  this._YellowSelect.Filter = FilterGroup.Yellow;
  this._YellowSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  this._BlueSelect.Judge = HasBlue;
  this._BlueSelect.Filter = FilterGroup.Blue;
  this._BlueSelect.RelatedColumns = CreateCommonHiddenColumns(this);

  // Matches the initial highlight of the latest-pack button and its hidden columns.
  this.currentFilter = this._NewPack.Judge;

  this.filterButtons = new List<FilterButton> {
  this._NewPack,
  this._AllSelect,
  this._SpiritSelect,
  this._UltimateSelect,
  this._BraveSelect,
  this._NexusSelect,
  this._MagicSelect,
  this._FavoritesSelect,
  this._RedSelect,
  this._PurpleSelect,
  this._GreenSelect,
  this._WhiteSelect,
  this._YellowSelect,
  this._BlueSelect,
  this._NoRelease};

  foreach (FilterButton button in this.filterButtons) {
    button.Click += new EventHandler(this.OnFilterButtonClick);
  }

  // Hides the latest-pack columns so the initial layout matches currentFilter.
  this._NewPack.RelatedColumns.ForEach(HideColumn);
}

/// <summary>
/// 絞込みボタン処理（共通）
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void OnFilterButtonClick(object sender, EventArgs e) {
  // The outgoing button is the one whose Filter equals the strip's NameFilterMode; its row order,
  // current cell and scroll position are saved for its next click.
  FilterButton current = this.filterButtons.Find(this.IsCurrentFilterButton);

  // The cast holds for every row, since PlaceholderRow derives from RecordRow.
  current.SavedRows = new List<RecordRow>();
  foreach (RecordRow row in this._List.Rows) {
    current.SavedRows.Add(row);
  }

  current.CurrentRowIndex = this._List.CurrentCellAddress.Y;
  current.CurrentColumnIndex = this._List.CurrentCellAddress.X;
  current.FirstDisplayedRowIndex = this._List.FirstDisplayedScrollingRowIndex;

  FilterButton button = (FilterButton)sender;

  this.currentFilter = button.Judge;

  // Column visibility and filtering are applied first, so the scroll and current-cell checks below
  // see the new visible rows.
  this.ApplyColumnVisibility(button.RelatedColumns, button.Filter);

  foreach (FilterButton btn in this.filterButtons) {
    if (btn == button) {
      btn.BackColor = System.Drawing.Color.Aqua;
    } else {
      btn.BackColor = System.Drawing.Color.Transparent;
    }
  }

  this._List.Focus();

  // ソート

  try {
    // Numbers rows 0 to n-1 in their saved order, and Sort with the button as comparer puts them
    // back in that order; saved [C, A, B] gets 0, 1, 2, so C is first again. On a button's first
    // click SavedRows is null and no sort runs.
    if (button.SavedRows != null) {
      for (int i = 0; i < button.SavedRows.Count; i++) {
        button.SavedRows[i].Number = i;
      }
      this._List.Sort(button);
    }

    // The scroll position is restored only when that row is still visible. The current cell
    // defaults to column 0, row 0, and any exception from restoring is swallowed so the click
    // still completes.
    if (button.FirstDisplayedRowIndex.HasValue) {
      if (this._List.Rows[button.FirstDisplayedRowIndex.Value].Visible) {
        this._List.FirstDisplayedScrollingRowIndex = button.FirstDisplayedRowIndex.Value;
      }
    }

    if (this._List[button.CurrentColumnIndex, button.CurrentRowIndex].Visible) {
      this._List.CurrentCell = this._List[button.CurrentColumnIndex, button.CurrentRowIndex];
    }
  } catch (Exception) {
  }
}

/// <summary>
/// 列の表示状態を対応表に合わせて更新する
/// </summary>
private void ApplyColumnVisibility(List<DataGridViewColumn> hiddenColumns, FilterGroup filter) {
  // A column is visible when the user setting keyed by its header text says so, or when it has no
  // setting; any column in hiddenColumns is hidden regardless.
  foreach (DataGridViewColumn column in this._List.Columns) {
    bool visible = true;
    UserSettings.ColumnSetting setting;

    if (AppServices.Settings.Columns.TryGetValue(column.HeaderText, out setting)) {
      visible = setting.Selected;
    }

    column.Visible = hiddenColumns.Exists(c => c == column) ? false : visible;
  }

  // The strip's open state is read before and after NameFilterMode is set; filtering runs only
  // when neither read finds an open strip (an open strip filters through AllClear).
  bool hadFilter = this.filterStrip.HasFilter;

  this.filterStrip.NameFilterMode = filter;

  if (!hadFilter && !this.filterStrip.HasFilter) {
    this.ApplyFilter(null, null);
  }
}

/// <summary>
/// Each On* helper raises its event only when a handler is attached.
/// </summary>
private void OnChanged(EventArgs e) {
  if (Changed != null) {
    Changed(this, e);
  }
}

private void OnColumnClicked(IndexArgs e) {
  if (ColumnClicked != null) {
    ColumnClicked(this, e);
  }
}

private void OnColumnIndexChanged(ColumnIndexArgs e) {
  if (ColumnIndexChanged != null) {
    ColumnIndexChanged(this, e);
  }
}

private void OnCardSelected(CardArgs e) {
  if (CardSelected != null) {
    CardSelected(this, e);
  }
}

private void OnColumnAdded(IndexArgs e) {
  if (ColumnAdded != null) {
    ColumnAdded(this, e);
  }
}

private void OnColumnRemoved(IndexArgs e) {
  if (ColumnRemoved != null) {
    ColumnRemoved(this, e);
  }
}

private void OnTextDropped(TextArgs e) {
  if (TextDropped != null) {
    TextDropped(this, e);
  }
}

/// <summary>
/// With filtering suspended, any ApplyFilter triggered while the menus are cleared returns at once,
/// so the grid is refiltered a single time at the end.
/// </summary>
public void RefreshColumnMenus() {
  filterSuspended = true;
  foreach (DataGridViewColumn column in _List.Columns) {
    ColumnFilterMenuBase menu = column.ContextMenuStrip as ColumnFilterMenuBase;
    if (menu != null) {
      menu.UncheckAll();
    }
  }
  filterSuspended = false;
  ApplyFilter(null, null);
}

/// <summary>
/// Adds an empty deck as the leftmost count column under the next free number.
/// </summary>
public int AddEmptyColumn() {
  return AddColumn(new Deck(), true);
}

public int AddColumn(Deck deck, bool first) {
  return AddColumnAt(deck, first, 0);
}

/// <summary>
/// A number of 0 takes one more than the highest existing number; columns numbered 1 and 3 give 4,
/// so gaps are not reused.
/// </summary>
public int AddColumnAt(Deck deck, bool first, int number) {
  suppressCellEvents = true;
  int maxIndex = 0;
  countColumns.ForEach(delegate(CopyCountColumn existing) {
    maxIndex = Math.Max(maxIndex, existing.Ordinal);
  });
  CopyCountColumn column = new CopyCountColumn(true, number == 0 ? maxIndex + 1 : number);
  column.CountSource = deck;
  column.DeleteRequested += OnCountColumnDeleteRequested;
  column.CopyRequested += OnCountColumnCopyRequested;
  column.ValueRequested += OnCountColumnValueRequested;
  _List.Columns.Add(column);
  countColumns.Add(column);
  // The new column's DisplayIndex becomes the smallest among count columns, including its own;
  // with existing ones at 30 and 31 and the new one at 32, it moves to 30 and the others shift
  // right.
  if (first) {
    int displayIndex = int.MaxValue;
    foreach (CopyCountColumn other in countColumns) {
      displayIndex = Math.Min(displayIndex, other.DisplayIndex);
    }
    column.DisplayIndex = displayIndex;
  }
  RegisterFilterMenu(new ValueRangeFilter(column, true));
  int columnIndex = column.Index;
  suppressCellEvents = true;
  // Each row whose card is in the deck gets its cell bound to that DeckCard, and relatedCells gets
  // the cells in the same column for the card's same-name cards; FindCountCell scans all rows, so
  // this step is quadratic in row count.
  foreach (DataGridViewRow row in _List.Rows) {
    RecordRow record = row as RecordRow;
    if (record != null) {
      DeckCard item = deck.Find(x => x.Card == record.Card);
      if (item != null) {
        ((BoundTextCell)row.Cells[columnIndex]).DataSource = item;
        BoundTextCell cell = (BoundTextCell)row.Cells[columnIndex];
        cell.relatedCells = Array.ConvertAll(record.Card.SameNameCards, card => FindCountCell(card, columnIndex));
      }
    }
  }
  // Returns the column's position in countColumns, which is always the last since it was just
  // appended.
  IsChanged = true;
  suppressCellEvents = false;
  UpdateColumnTotal(column.Index);
  OnColumnAdded(new IndexArgs(countColumns.Count - 1));
  return countColumns.Count - 1;
}

/// <summary>
/// Linear scan for the first row of the card; null when the card has no row.
/// </summary>
private BoundTextCell FindCountCell(Card card, int columnIndex) {
  foreach (DataGridViewRow row in _List.Rows) {
    RecordRow record = row as RecordRow;
    if (record != null && record.Card == card) {
      return (BoundTextCell)row.Cells[columnIndex];
    }
  }
  return null;
}

/// <summary>
/// Copies into a new leftmost column. Events are no longer suppressed here, so each assignment
/// raises CellValueChanged, which pushes the value into the new deck and updates its header total.
/// </summary>
private void CopyColumn(CopyCountColumn source) {
  int sourceIndex = source.Index;
  int targetIndex = countColumns[AddColumn(new Deck(), true)].Index;
  foreach (DataGridViewRow row in _List.Rows) {
    RecordRow record = row as RecordRow;
    if (record != null) {
      row.Cells[targetIndex].Value = row.Cells[sourceIndex].Value;
    }
  }
  IsChanged = true;
}

/// <summary>
/// The list position is found before the column leaves countColumns, so ColumnRemoved reports where
/// it was.
/// </summary>
private void RemoveColumn(CopyCountColumn column) {
  _List.Columns.Remove(column);
  int index = countColumns.FindIndex(c => c.Index == column.Index);
  countColumns.Remove(column);
  IsChanged = true;
  OnColumnRemoved(new IndexArgs(index));
}

/// <summary>
/// Returns decks ordered by display position, left to right, not by creation order.
/// </summary>
public Deck[] GetCardLists() {
  List<int> indexes = new List<int>();
  List<CopyCountColumn> columns = new List<CopyCountColumn>(countColumns);
  columns.Sort(CompareDisplayIndex);
  foreach (CopyCountColumn column in columns) {
    indexes.Add(column.Index);
  }
  List<Deck> decks = new List<Deck>();
  for (int i = 0; i < indexes.Count; i++) {
    int columnIndex = indexes[i];
    Deck deck = new Deck();
    foreach (object item in _List.Rows) {
      RecordRow record = item as RecordRow;
      if (record != null) {
        DataGridViewCell cell = record.Cells[columnIndex];
        // Empty and DBNull cells are skipped. The entry returned by Find is written without a null
        // check, so a new Deck must hold an entry for every card with a count.
        if (cell.Value != null && !(cell.Value is DBNull)) {
          int count = (int)cell.Value;
          deck.Find(x => x.Card == record.Card).Quantity = count;
        }
      }
    }
    decks.Add(deck);
  }
  return decks.ToArray();
}

/// <summary>
/// Column numbers in the order GetCardLists returns the decks, so a saved file can rebuild the
/// columns with the same numbers.
/// </summary>
public int[] GetColumnSettings() {
  List<CopyCountColumn> columns = new List<CopyCountColumn>(countColumns);
  columns.Sort(CompareDisplayIndex);
  return columns.ConvertAll(column => column.Ordinal).ToArray();
}

/// <summary>
/// The index is a position in countColumns, in creation order, unlike the display order of
/// GetCardLists.
/// </summary>
public Deck GetDeck(int index) {
  return countColumns[index].CountSource;
}

public int GetColumnNumber(int index) {
  return countColumns[index].Ordinal;
}

public string GetColumnTitle(int index) {
  return countColumns[index].Ordinal.ToString();
}

/// <summary>
/// The header of a count column shows its title and, on a second line, the deck total.
/// </summary>
private void UpdateColumnTotal(int columnIndex) {
  // A column numbered 2 whose deck totals 40 gets the header "2\r\n(40)"; the auto-sized header
  // height shows both lines.
  CopyCountColumn column = (CopyCountColumn)_List.Columns[columnIndex];
  column.HeaderText = string.Format("{0}\r\n({1})", GetColumnTitle(countColumns.IndexOf(column)), column.CountSource.TotalCount());
}

/// <summary>
/// The first tick comes after 3 seconds, and each tick then sets 500 ms. Timers.Timer ticks on a
/// thread-pool thread, so the tick handler marshals row work with Invoke.
/// </summary>
public void StartRefreshTimer() {
  refreshTimer = new System.Timers.Timer(3000d);
  refreshTimer.Elapsed += OnRefreshTimerElapsed;
  refreshTimer.Enabled = true;
}

public void LoadCards() {
  // Row i is bound to repository card i, and rows from RowCount are RecordRow clones of the
  // template.
  _List.VirtualMode = false;
  suppressCellEvents = true;
  _List.RowTemplate = new RecordRow();
  _List.RowCount = CardRepository.Cards.Items.Count;
  for (int i = 0; i < CardRepository.Cards.Items.Count; i++) {
    RecordRow row = (RecordRow)_List.Rows[i];
    row.Bind(CardRepository.Cards.Items[i]);
    row.Height = 16;
  }
  // Filters are reset in a second pass, only after every row has its card.
  for (int i = 0; i < _List.Rows.Count; i++) {
    RecordRow row = (RecordRow)_List.Rows[i];
    row.ResetFilters();
  }
  // The placeholder is added after the card rows and stays hidden until ApplyFilter finds nothing
  // to show.
  placeholderRow = _List.Rows[_List.Rows.Add(new PlaceholderRow())];
  placeholderRow.Visible = false;
  RegisterFilterMenu(new ColumnSorter(_ColumnCode));
  RegisterFilterMenu(new ColorFilterColumn(_ColumnCardColor));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnSymbolColor));
  RegisterFilterMenu(new TextFilterColumn(_ColumnCardType));
  RegisterFilterMenu(new TextFilterColumn(_ColumnRarity));
  RegisterFilterMenu(new SetFilterColumn(_ColumnRarity));
  RegisterFilterMenu(new TribeFilterMenu(_ColumnGenealogy));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnCore1));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnCore2));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnCore3));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnCore4));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnCore5));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnCore6));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnBP1));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnBP2));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnBP3));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnBP4));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnBP5));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnBP6));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnBraveBP));
  RegisterFilterMenu(new SourceFilterColumn(_ColumnBraveCondition));
  RegisterFilterMenu(new SystemFilterColumn(_ColumnUltimateCondition));
  RegisterFilterMenu(new RelatedFilterColumn(_ColumnAbility));
  RegisterFilterMenu(new EffectFilterColumn(_ColumnKoukaStep));
  RegisterFilterMenu(new ColumnOrderFilter(_ColumnCost));
  RegisterFilterMenu(new RangeFilterColumn(_ColumnReduce));
  RegisterFilterMenu(new ValueRangeFilter(_ColumnLimit));
  RegisterFilterMenu(new KanaMenuFilter(_ColumnName));
  RegisterFilterMenu(new RestrictionFilter(_ColumnLimit));
  // Both binds need the rows created above.
  BindOwnedCounts();
  BindFavorites();
  suppressCellEvents = false;
  // Starts on the latest-pack filter set in InitializeFilterButtons, which also sets the strip's
  // NameFilterMode.
  ApplyColumnVisibility(_NewPack.RelatedColumns, _NewPack.Filter);
}

/// <summary>
/// Creates the owned-count and favorite check columns, which sit outside countColumns and bind to
/// separate stores.
/// </summary>
private void AddInventoryColumns() {
  ownedColumn = new DataGridViewTextBoxColumn();
  ownedColumn.CellTemplate = new NullableIntCell();
  ownedColumn.HeaderText = "保有数";
  ownedColumn.Width = 20;
  ownedColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
  _List.Columns.Add(ownedColumn);
  favoriteColumn = new DataGridViewCheckBoxColumn();
  TriStateCheckCell template = new TriStateCheckCell();
  template.FlatStyle = FlatStyle.Flat;
  favoriteColumn.CellTemplate = template;
  favoriteColumn.HeaderText = "お気に入り";
  favoriteColumn.Width = 18;
  _List.Columns.Add(favoriteColumn);
}

/// <summary>
/// Binds owned-count cells to entries of the combo box's selected list. Each call also attaches a
/// new range menu to the owned column, which replaces the one before as its ContextMenuStrip.
/// </summary>
private void BindOwnedCounts() {
  suppressCellEvents = true;
  Deck owned = _BlockIconSelect.GetSelectedCardList();
  foreach (DataGridViewRow row in _List.Rows) {
    RecordRow record = row as RecordRow;
    if (record != null) {
      DeckCard item = owned.Find(x => x.Card == record.Card);
      if (item != null) {
        ((NullableIntCell)row.Cells[ownedColumn.Index]).Limit = item;
      }
    }
  }
  RegisterFilterMenu(new ValueRangeFilter(ownedColumn));
  suppressCellEvents = false;
}

/// <summary>
/// Binds each favorite check cell to its entry in the favorites store, when there is one.
/// </summary>
private void BindFavorites() {
  suppressCellEvents = true;
  foreach (DataGridViewRow row in _List.Rows) {
    RecordRow record = row as RecordRow;
    if (record != null) {
      Deck favorites = FavoritesSaver.Instance.Store;
      DeckCard item = favorites.Find(x => x.Card == record.Card);
      if (item != null) {
        ((TriStateCheckCell)row.Cells[favoriteColumn.Index]).Limit = item;
      }
    }
  }
  suppressCellEvents = false;
}

/// <summary>
/// Attaching a second menu to the same column replaces the first as its ContextMenuStrip;
/// ApplyFilter and header sorting see only the attached menu, while both stay hooked to
/// FilterChanged.
/// </summary>
private void RegisterFilterMenu(ColumnFilterMenuBase menu) {
  menu.FilterChanged += ApplyFilter;
  menu.Column.ContextMenuStrip = menu;
  menu.FilterChecked += OnFilterChecked;
  menu.FilterUnchecked += OnFilterUnchecked;
}

/// <summary>
/// Count columns are left out of saved column settings; the owned and favorite columns are
/// included.
/// </summary>
private void ApplyColumnSettings() {
  List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
  foreach (DataGridViewColumn column in _List.Columns) {
    if (!countColumns.Exists(c => c == column)) {
      columns.Add(column);
    }
  }
  AppServices.Settings.ApplyColumns(columns.ToArray());
}

public void SetSelectedCards(Card[] cards) {
  // A null or empty array clears the restriction.
  if (cards == null || cards.Length == 0) {
    selectedCards = null;
  } else {
    selectedCards = cards;
  }
  ApplyFilter(null, null);
}

private void ApplyFilter(object sender, EventArgs e) {
  if (filterSuspended) {
    return;
  }
  bool anyVisible = false;
  bool[] visible = new bool[_List.Rows.Count];
  // Null for the block-icon "すべて" entry, which imposes no block restriction.
  Card[] blockCards = _BlockIconSelect.GetSelectedCards();
  foreach (DataGridViewRow row in _List.Rows) {
    if (row != placeholderRow) {
      bool show = true;
      RecordRow record = (RecordRow)row;
      if (!currentFilter(record.Card)) {
        show = false;
      }
      if (selectedCards != null && !Array.Exists(selectedCards, card => card == record.Card)) {
        show = false;
      }
      // Column menus are consulted only when the block test passes; the row is hidden either way,
      // so the result is the same.
      if (blockCards != null && !Array.Exists(blockCards, card => card == record.Card)) {
        show = false;
      } else {
        foreach (DataGridViewColumn column in _List.Columns) {
          ColumnFilterMenuBase menu = column.ContextMenuStrip as ColumnFilterMenuBase;
          if (menu != null && !menu.PassesFilter(row)) {
            show = false;
          }
        }
      }
      visible[row.Index] = show;
      anyVisible |= show;
    }
  }
  // The placeholder shows exactly when no card row is visible.
  visible[placeholderRow.Index] = !anyVisible;
  int changedIndex = -1;
  // Scanning from the end leaves changedIndex at the lowest row whose visibility changes; changes
  // at rows 3 and 7 give 3.
  for (int i = visible.Length - 1; 0 <= i; i--) {
    RecordRow record = (RecordRow)_List.Rows[i];
    if (record.Visible != visible[i]) {
      changedIndex = i;
    }
  }
  // Every other row takes its new state through RowVisible, and only the changedIndex row goes
  // through the grid's Visible property.
  for (int i = 0; i < visible.Length; i++) {
    RecordRow record = (RecordRow)_List.Rows[i];
    if (i != changedIndex) {
      record.RowVisible = visible[i];
    }
  }
  if (changedIndex != -1) {
    ((RecordRow)_List.Rows[changedIndex]).Visible = visible[changedIndex];
  }
  _List.Rows.AddRange(new DataGridViewRow[0]);
  EnsureCurrentCellVisible();
}

/// <summary>
/// A hidden current cell moves to the first visible selected cell, or else to the same column of
/// the first visible row; with nothing visible it stays unchanged.
/// </summary>
private void EnsureCurrentCellVisible() {
  if (_List.CurrentCell == null || _List.CurrentCell.Visible) {
    return;
  }
  foreach (DataGridViewCell cell in _List.SelectedCells) {
    if (cell.Visible) {
      _List.CurrentCell = cell;
      return;
    }
  }
  foreach (DataGridViewRow row in _List.Rows) {
    if (row.Visible) {
      _List.CurrentCell = row.Cells[_List.CurrentCell.ColumnIndex];
      _List.CurrentCell.Selected = true;
      return;
    }
  }
}

/// <summary>
/// Header cells (row -1) are skipped. Uninitialized rows get their filters reset on first paint,
/// alongside the batches run by the refresh timer.
/// </summary>
private void OnListCellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
  if (e.RowIndex < 0) {
    return;
  }
  foreach (ICustomPaintedCell cell in ((RecordRow)_List.Rows[e.RowIndex]).PaintedCells) {
    if (cell.ColumnIndex == e.ColumnIndex) {
      cell.PaintCell(e);
    }
  }
  RecordRow row = (RecordRow)_List.Rows[e.RowIndex];
  if (!row.Initialized) {
    row.ResetFilters();
  }
}

/// <summary>
/// Cancel leaves the column in place.
/// </summary>
private void OnCountColumnDeleteRequested(object sender, CopyCountColumn.DeleteRequestedEventArgs e) {
  DialogResult result = MessageBox.Show("この列を削除します。", "削除確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
  if (result != DialogResult.OK) {
    return;
  }
  RemoveColumn((CopyCountColumn)sender);
}

private void OnCountColumnCopyRequested(object sender, CopyCountColumn.CopyRequestedEventArgs e) {
  CopyColumn((CopyCountColumn)sender);
}

/// <summary>
/// A count column asking for a value gets the deck of the selected block icon.
/// </summary>
private void OnCountColumnValueRequested(object sender, CopyCountColumn.ValueRequestedEventArgs e) {
  e.Value = _BlockIconSelect.GetSelectedCardList();
}

/// <summary>
/// Header changes come with row index -1 and are excluded. A count-cell edit marks its menu for
/// rebuild, pushes the value into the DeckCard, refreshes the header total, sets IsChanged and
/// reports the column's countColumns position.
/// </summary>
private void OnListCellValueChanged(object sender, DataGridViewCellEventArgs e) {
  if (suppressCellEvents) {
    return;
  }
  if (_List.Columns[e.ColumnIndex] is CopyCountColumn && e.RowIndex != -1) {
    ((ColumnFilterMenuBase)((CopyCountColumn)_List.Columns[e.ColumnIndex]).ContextMenuStrip).RebuildRequired = true;
    ((BoundTextCell)_List[e.ColumnIndex, e.RowIndex]).PushValueToSource();
    UpdateColumnTotal(e.ColumnIndex);
    IsChanged = true;
    int index = countColumns.FindIndex(c => c.Index == e.ColumnIndex);
    OnColumnIndexChanged(new ColumnIndexArgs(index));
  }
  if (_List.Columns[e.ColumnIndex] == ownedColumn && e.RowIndex != -1) {
    ((NullableIntCell)_List[e.ColumnIndex, e.RowIndex]).WriteBack();
  }
  if (_List.Columns[e.ColumnIndex] == favoriteColumn && e.RowIndex != -1) {
    ((TriStateCheckCell)_List[e.ColumnIndex, e.RowIndex]).WriteBack();
  }
}

/// <summary>
/// Handling DataError with an empty body keeps the grid from showing its default error dialog for
/// bad cell values.
/// </summary>
private void OnListDataError(object sender, DataGridViewDataErrorEventArgs e) {
}

private void OnListSelectionChanged(object sender, EventArgs e) {
  // ColumnClicked is raised only when the selected count column actually changes.
  if (_List.SelectedCells.Count != 0 && _List.SelectedCells[0].OwningColumn is CopyCountColumn) {
    int index = countColumns.FindIndex(IsSelectedColumn);
    if (selectedColumnIndex != index) {
      selectedColumnIndex = index;
      OnColumnClicked(new IndexArgs(index));
    }
  }
  if (_List.SelectedCells.Count != 0 && _List.SelectedCells[0].OwningRow is RecordRow) {
    RecordRow row = (RecordRow)_List.SelectedCells[0].OwningRow;
    if (selectedCard != row.Card) {
      selectedCard = row.Card;
      OnCardSelected(new CardArgs(selectedCard));
    }
  }
}

/// <summary>
/// Only columns set to Programmatic sort react, and each of them has a menu registered in LoadCards
/// that performs the sort.
/// </summary>
private void OnListColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
  if (_List.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.Programmatic) {
    return;
  }
  ((ColumnFilterMenuBase)_List.Columns[e.ColumnIndex].ContextMenuStrip).ToggleSort();
}

/// <summary>
/// Mono's DataGridView never shows a column's ContextMenuStrip, only its own: a right press hands
/// the menu of the column under the pointer to the grid (none outside a column), which Windows
/// shows the same way as the column's.
/// </summary>
private void OnListMouseDown(object sender, MouseEventArgs e) {
  if (e.Button == MouseButtons.Right) {
    int column = _List.HitTest(e.X, e.Y).ColumnIndex;
    _List.ContextMenuStrip = column < 0 ? null : _List.Columns[column].ContextMenuStrip;
  }
}

/// <summary>
/// The drop itself does nothing; a one-shot 100 ms timer raises TextDropped after the drag-and-drop
/// call has returned.
/// </summary>
private void OnListDragDrop(object sender, DragEventArgs e) {
  string data = (string)e.Data.GetData(typeof(string));
  e.Effect = DragDropEffects.None;
  System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
  timer.Interval = 100;
  timer.Enabled = true;
  timer.Tick += delegate {
    timer.Enabled = false;
    OnTextDropped(new TextArgs(data));
  };
}

/// <summary>
/// Only string data is accepted, as a copy.
/// </summary>
private void OnListDragEnter(object sender, DragEventArgs e) {
  if (e.Data.GetDataPresent(typeof(string))) {
    e.Effect = DragDropEffects.Copy;
  }
}

/// <summary>
/// Runs only in virtual mode, which LoadCards turns off; cells then supply their own text.
/// </summary>
private void OnListCellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
  if (e.RowIndex < 0 || !_List.VirtualMode) {
    return;
  }
  ICellState state = _List[e.ColumnIndex, e.RowIndex] as ICellState;
  if (state != null) {
    e.Value = state.GetText();
  }
}

private void OnListCellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e) {
  if (e.RowIndex < 0 || !_List.VirtualMode) {
    return;
  }
  ICellState state = _List[e.ColumnIndex, e.RowIndex] as ICellState;
  if (state != null) {
    e.ToolTipText = state.GetText();
  }
}

/// <summary>
/// IsReady is false while the box is filled, so adding items and selecting index 0 do not filter a
/// half-built list.
/// </summary>
private void OnBlockIconSelectedIndexChanged(object sender, EventArgs e) {
  if (!_BlockIconSelect.IsReady) {
    return;
  }
  ApplyFilter(null, null);
  BindOwnedCounts();
}

private void OnListKeyDown(object sender, KeyEventArgs e) {
  if (e.KeyCode == Keys.Delete) {
    // Clearing a cell raises CellValueChanged, so a cleared count cell also updates its deck and
    // total.
    foreach (DataGridViewCell cell in _List.SelectedCells) {
      if (!cell.ReadOnly && cell.Visible) {
        cell.Value = null;
      }
    }
  }
  if (e.KeyData == (Keys.Control | Keys.V)) {
    PasteFromClipboard();
  }
}

/// <summary>
/// A single value with no tab or line break goes to every editable, visible selected cell outside
/// the first grid column, if it is an integer.
/// </summary>
private void PasteFromClipboard() {
  if (!Clipboard.ContainsText()) {
    return;
  }
  string text = Clipboard.GetText();
  int value;
  if (!text.Contains("\r\n") && !text.Contains("\t")) {
    foreach (DataGridViewCell cell in _List.SelectedCells) {
      if (cell.ColumnIndex != 0 && !cell.ReadOnly && cell.Visible && int.TryParse(text, out value)) {
        cell.Value = int.Parse(text);
      }
    }
  } else {
    // A trailing CRLF is dropped first, so "2\t3\r\n1\r\n" makes two rows rather than three.
    List<List<string>> table = new List<List<string>>();
    if (text.EndsWith("\r\n", StringComparison.Ordinal)) {
      text = text.Substring(0, text.Length - 2);
    }
    foreach (string line in text.Split(new string[] { "\r\n" }, StringSplitOptions.None)) {
      List<string> fields = new List<string>();
      foreach (string field in line.Split('\t')) {
        fields.Add(field);
      }
      table.Add(fields);
    }
    // The block is anchored at the lowest row and lowest column of the selection.
    int top = int.MaxValue;
    int left = int.MaxValue;
    foreach (DataGridViewCell cell in _List.SelectedCells) {
      top = Math.Min(top, cell.RowIndex);
      left = Math.Min(left, cell.ColumnIndex);
    }
    int rowIndex = top;
    foreach (List<string> fields in table) {
      // Hidden rows are skipped, so pasted lines land on consecutive visible rows.
      for (; rowIndex < _List.RowCount && !_List.Rows[rowIndex].Visible; rowIndex++) {
      }
      int columnIndex = left;
      foreach (string field in fields) {
        // Fields in the first grid column, outside the grid, read-only or non-integer are skipped
        // but still advance the column; pasting the example at row 5, column 30 writes 2 and 3
        // there and 1 into column 30 of the next visible row.
        if (columnIndex != 0 && columnIndex < _List.ColumnCount && rowIndex < _List.RowCount && !_List[columnIndex, rowIndex].ReadOnly && int.TryParse(field, out value)) {
          _List[columnIndex, rowIndex].Value = int.Parse(field);
        }
        columnIndex++;
      }
      // Past the last row (or with nothing selected) the index stays put, so it cannot overflow.
      if (rowIndex < _List.RowCount) {
        rowIndex++;
      }
    }
  }
}

/// <summary>
/// A card belongs to the latest pack when its category is the repository's default booster.
/// </summary>
private static bool IsLatestCategory(Card card) {
  return card.Category == CardRepository.BoosterInfos.GetDefault();
}

private static bool ShowAll(Card card) {
  return true;
}

/// <summary>
/// A card counts as unreleased when it has a scheduled date.
/// </summary>
private static bool IsUnreleased(Card card) {
  return card.ScheduledDate.HasValue;
}

private static bool IsSpirit(Card card) {
  return card.CardType == Card.CardKind.Spirit;
}

private static bool IsUltimate(Card card) {
  return card.CardType == Card.CardKind.Ultimate;
}

private static bool IsBrave(Card card) {
  return card.CardType == Card.CardKind.Brave;
}

private static bool IsNexus(Card card) {
  return card.CardType == Card.CardKind.Nexus;
}

private static bool IsMagic(Card card) {
  return card.CardType == Card.CardKind.Magic;
}

/// <summary>
/// A store entry counts only with a quantity above zero; null or 0 means not a favorite.
/// </summary>
private static bool IsFavorite(Card card) {
  return FavoritesSaver.Instance.Store.Exists(item => item.Card == card && item.Quantity.HasValue && 0 < item.Quantity.Value);
}

/// <summary>
/// Each color test passes when any of the card's colors matches, so a two-color card appears under
/// both buttons.
/// </summary>
private static bool HasRed(Card card) {
  return Array.Exists(card.Colors, IsRed);
}

private static bool HasPurple(Card card) {
  return Array.Exists(card.Colors, IsPurple);
}

private static bool HasGreen(Card card) {
  return Array.Exists(card.Colors, IsGreen);
}

private static bool HasWhite(Card card) {
  return Array.Exists(card.Colors, IsWhite);
}

private static bool HasYellow(Card card) {
  return Array.Exists(card.Colors, IsYellow);
}

private static bool HasBlue(Card card) {
  return Array.Exists(card.Colors, IsBlue);
}

private static void HideColumn(DataGridViewColumn column) {
  column.Visible = false;
}

private static bool IsRed(Card.Element color) {
  return color == Card.Element.Red;
}

private static bool IsPurple(Card.Element color) {
  return color == Card.Element.Purple;
}

private static bool IsGreen(Card.Element color) {
  return color == Card.Element.Green;
}

private static bool IsWhite(Card.Element color) {
  return color == Card.Element.White;
}

private static bool IsYellow(Card.Element color) {
  return color == Card.Element.Yellow;
}

private static bool IsBlue(Card.Element color) {
  return color == Card.Element.Blue;
}

/// <summary>
/// Identifies the current button through the strip's NameFilterMode, which ApplyColumnVisibility
/// sets; FilterGroup values are distinct, so at most one button matches.
/// </summary>
private bool IsCurrentFilterButton(FilterButton button) {
  return button.Filter == this.filterStrip.NameFilterMode;
}

private void OnSettingsChanged(object sender, EventArgs e) {
  this.ApplyColumnSettings();
}

/// <summary>
/// Filtering pauses while strip conditions change and resumes with one refilter when the strip
/// applies them.
/// </summary>
private void OnFilterStripChanged(object sender, EventArgs e) {
  filterSuspended = true;
}

private void OnFilterStripApplied(object sender, EventArgs e) {
  filterSuspended = false;
  ApplyFilter(null, null);
}

/// <summary>
/// ソートの比較処理
/// </summary>
private static int CompareDisplayIndex(CopyCountColumn x, CopyCountColumn y) {
  return x.DisplayIndex.CompareTo(y.DisplayIndex);
}

/// <summary>
/// タイマー処理
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
private void OnRefreshTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) {
  try {
    int remaining = 100;
    int first = Math.Max(_List.TopLeftHeaderCell.RowIndex, 0);
    int last = _List.Rows.Count;
    this.Invoke((MethodInvoker)delegate {
      for (int i = first; i < last && 0 < remaining; i++) {
        RecordRow row = (RecordRow)_List.Rows[i];
        if (!row.Initialized) {
          row.ResetFilters();
          remaining--;
        }
      }
    });
    if (remaining != 0) {
      this.refreshTimer.Enabled = false;
    }
    this.refreshTimer.Interval = 500.0;
    Console.WriteLine(remaining);
  } catch {
    this.refreshTimer.Enabled = false;
  }
}

private void OnFilterChecked(object sender, ColumnFilterMenuBase.FilterCheckedEventArgs e) {
  this.filterStrip.AddCondition(e.Item, ((ColumnFilterMenuBase)sender).Column);
}

private void OnFilterUnchecked(object sender, ColumnFilterMenuBase.FilterUncheckedEventArgs e) {
  this.filterStrip.RemoveCondition(e.Item, ((ColumnFilterMenuBase)sender).Column);
}

private bool IsSelectedColumn(CopyCountColumn column) {
  return column == _List.SelectedCells[0].OwningColumn;
}

/// <summary>
/// Row kept hidden at the end of the grid, shown by ApplyFilter only when no card row is visible.
/// </summary>
public class PlaceholderRow : RecordRow {
  public PlaceholderRow() {
    // The placeholder has no painted cells and is marked initialized so the painting and timer
    // passes never reset it.
    paintedCells = new ICustomPaintedCell[0];
    this.Initialized = true;
  }
}

/// <summary>
/// A filter button holds its predicate, group and columns to hide, plus the view it had when last
/// left: row order, current cell and scroll row. As the comparer for _List.Sort, it orders rows by
/// the Number assigned from SavedRows.
/// </summary>
private class FilterButton : ToolStripButton, System.Collections.IComparer {
  [System.ComponentModel.Browsable(false)]
  public CardFilter Judge { get; set; }

  public List<DataGridViewColumn> RelatedColumns { get; set; }

  public FilterGroup Filter { get; set; }

  [System.ComponentModel.Browsable(false)]
  [System.ComponentModel.DefaultValue(null)]
  public DataGridViewColumn SortColumn { get; set; }

  [System.ComponentModel.Browsable(false)]
  public int? FirstDisplayedRowIndex { get; set; }

  [System.ComponentModel.DefaultValue(null)]
  [System.ComponentModel.Browsable(false)]
  public List<RecordRow> SavedRows { get; set; }

  [System.ComponentModel.Browsable(false)]
  [System.ComponentModel.DefaultValue(null)]
  public int CurrentRowIndex { get; set; }

  [System.ComponentModel.DefaultValue(null)]
  [System.ComponentModel.Browsable(false)]
  public int CurrentColumnIndex { get; set; }

  public int Compare(object x, object y) {
    RecordRow left = (RecordRow)x;
    RecordRow right = (RecordRow)y;
    return left.Number.CompareTo(right.Number);
  }
}

/// <summary>
/// Index is a position in the count-column list.
/// </summary>
public class IndexArgs {
  public readonly int Index;
  public IndexArgs(int index) {
    this.Index = index;
  }
}

public class ColumnIndexArgs {
  public readonly int Index;
  public ColumnIndexArgs(int index) {
    this.Index = index;
  }
}

public class CardArgs {
  public readonly Card Card;
  public CardArgs(Card card) {
    this.Card = card;
  }
}

public class TextArgs {
  public string Text { get; private set; }
  public TextArgs(string text) {
    this.Text = text;
  }
}

/// <summary>
/// The first item has a null entry and means "すべて"; then comes one item per block-icon entry.
/// IsReady guards the selection handler while the box is filled.
/// </summary>
private class BlockIconComboBox : ToolStripComboBox {
  public bool IsReady { get; private set; }

  public void PopulateBlockIcons() {
    IsReady = false;
    Items.Add(new BlockIconItem(null));
    foreach (NameEntry entry in CardRepository.BlockIconInfos.Entries) {
      Items.Add(new BlockIconItem(entry));
    }
    SelectedIndex = 0;
    IsReady = true;
  }

  /// <summary>
  /// Null for the "すべて" item, which ApplyFilter treats as no block restriction.
  /// </summary>
  public Card[] GetSelectedCards() {
    BlockIconItem item = (BlockIconItem)SelectedItem;
    return item.Cards;
  }

  public Deck GetSelectedCardList() {
    BlockIconItem item = (BlockIconItem)SelectedItem;
    return item.cardList;
  }
}

/// <summary>
/// Cards is computed once on first use and cached; the null-entry item leaves it null. cardList is
/// the owned-card list for the null entry and the per-set list at the entry's index otherwise.
/// </summary>
private class BlockIconItem {
  private Card[] cards;
  public readonly Deck cardList;

  public NameEntry Entry { get; private set; }

  public Card[] Cards {
    get {
      if (cards == null && Entry != null) {
        cards = CardRepository.Cards.Items.FindAll(IsInSet).ToArray();
      }
      return cards;
    }
  }

  public BlockIconItem(NameEntry entry) {
    Entry = entry;
    if (Entry == null) {
      cardList = CardInventory.Instance.OwnedCards;
      return;
    }
    cardList = CardInventory.Instance.CardSets[Entry.Index];
  }

  /// <summary>
  /// Gives the display text: "すべて" for the null entry, the entry's name, or "無印" when the name is
  /// empty.
  /// </summary>
  public override string ToString() {
    if (Entry == null) {
      return "すべて";
    }
    if (Entry.Name.Length != 0) {
      return Entry.Name;
    }
    return "無印";
  }

  /// <summary>
  /// A card is in the set when its OwnedRarities flag at the entry's index is set.
  /// </summary>
  private bool IsInSet(Card card) {
    return card.OwnedRarities[Entry.Index];
  }
}

/// <summary>
/// Identifies each button; the strip's NameFilterMode holds one of these values to mark the current
/// button.
/// </summary>
public enum FilterGroup {
  All = 0,
  Spirit = 1,
  Ultimate = 2,
  Brave = 3,
  Nexus = 4,
  Magic = 5,
  Favorites = 6,
  Red = 7,
  Purple = 8,
  Green = 9,
  White = 10,
  Yellow = 11,
  Blue = 12,
  NewPack = 13,
  NoRelease = 14,
}

/// <summary>
/// Predicate used by the filter buttons; true keeps a card visible.
/// </summary>
public delegate bool CardFilter(Card card);
public delegate void IndexHandler(object sender, IndexArgs e);
public delegate void ColumnIndexHandler(object sender, ColumnIndexArgs e);
public delegate void CardSelectedHandler(object sender, CardArgs e);
public delegate void TextHandler(object sender, TextArgs e);

}

}
