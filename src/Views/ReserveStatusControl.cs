/*
 * Builds a grid of card-collection statistics. The group picked in the combo box supplies the
 * rows, and every other group supplies the columns; a row and a column whose filters accept every
 * card are added at the end. Each cell looks at the owned entries in CardInventory.Instance that
 * pass both the row filter and the column filter, after the exclusion checkboxes are applied. In
 * complete mode a cell shows the percentage of entries held in at least _CompleteCount copies;
 * otherwise it shows the summed copies. LoadGroups must run first, and any control change rebuilds
 * the whole grid through RefreshGrid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using App.Favorites;
using App.Settings;
using Cards;

namespace Views {
	class ReserveStatusControl : UserControl {
		/// <summary>
		/// Set only by LoadGroups, and CreateColumn iterates it, so RefreshGrid needs LoadGroups to
		/// have run first.
		/// </summary>
		ColumnGroup[] _DataList;
		IContainer components;
		private DataGridView _list;
		private Label label1;
		private ComboBox _RowHeaderList;
		private CheckBox _CheckComplete;
		private NumericUpDown _CompleteCount;
		private Label label2;
		private CheckBox _NoPromotionCard;
		private CheckBox _NoLimitCard;
		private CheckBox _NoReleaseCard;

		/// <summary>
		/// Static fonts shared by every instance; GetCompletionText swaps each cell between the
		/// normal and complete styles.
		/// </summary>
		static Font NormalFont = new Font("ＭＳ ゴシック", 9);
		static Font CompleteFont = new Font("ＭＳ ゴシック", 9, FontStyle.Bold);
		static Color NormalForeColor = SystemColors.WindowText;
		static Color CompleteForeColor = Color.Red;

		/// <summary>
		/// Background for the catch-all column and row.
		/// </summary>
		static Color BackAltColor = Color.LightGray;

		/// <summary>
		/// Alternating backgrounds that set adjacent column groups apart.
		/// </summary>
		static Color BackAltColor0 = Color.FromArgb(255, 255, 233);
		static Color BackAltColor1 = Color.FromArgb(233, 255, 233);

		public ReserveStatusControl() {
			InitializeComponent();
			this._list.Rows.Clear();
			this._list.Columns.Clear();
			// Clears what the designer created, so the grid stays empty until LoadGroups fills it.
			this._list.RowHeadersWidth = 80;
		}

		public void LoadGroups() {
			this._DataList = CreateData();

			foreach(var data in this._DataList) {
				this._RowHeaderList.Items.Add(data);
			}
			// Setting the index raises SelectedIndexChanged, which draws the first grid;
			// CreateData always yields four groups, so index 0 exists.
			this._RowHeaderList.SelectedIndex = 0;
		}

		void _RowHeaderList_SelectedIndexChanged(object sender, EventArgs e) {
			RefreshGrid();
		}

		void _NoReleaseCard_CheckedChanged(object sender, EventArgs e) {
			RefreshGrid();
		}

		void _NoLimitCard_CheckedChanged(object sender, EventArgs e) {
			RefreshGrid();
		}

		void _NoPromotionCard_CheckedChanged(object sender, EventArgs e) {
			RefreshGrid();
		}

		/// <summary>
		/// Columns must exist before rows so each new row gets one ReserveCell per column from the
		/// column templates; values come last because Recalculate reads the owning row and column.
		/// </summary>
		public void RefreshGrid() {
			this._list.Rows.Clear();
			this._list.Columns.Clear();
			CreateColumn(this._list);
			CreateRow(this._list);
			if(this._CheckComplete.Checked) {
				CreateValue(this._list, this.HasEnoughCopies, GetCompletionText);
			} else {
				CreateValue(this._list, AnyCopy, GetMatchCountText);
			}
		}

		/// <summary>
		/// The "No…" checkboxes are inverted here, so a checked box excludes that kind of card; the
		/// cast holds because every column's template is a ReserveCell.
		/// </summary>
		void CreateValue(DataGridView list, CopyPredicate user_filter, Converter<ReserveCell, string> converter) {
			foreach(DataGridViewRow row in list.Rows) {
				foreach(ReserveCell cell in row.Cells) {
					cell.Recalculate(user_filter, !this._NoPromotionCard.Checked, !this._NoLimitCard.Checked, !this._NoReleaseCard.Checked);
					cell.Value = converter(cell);
				}
			}
		}

		/// <summary>
		/// Integer division truncates: 3 owned of 8 gives 300/8 = 37, shown as "37%". When
		/// TotalCount is 0 the counts are equal, so the cell gets the complete style but empty
		/// text.
		/// </summary>
		static string GetCompletionText(ReserveCell cell) {
			cell.Style.Font = (cell.OwnedCount == cell.TotalCount ? CompleteFont : NormalFont);
			cell.Style.ForeColor = (cell.OwnedCount == cell.TotalCount ? CompleteForeColor : NormalForeColor);
			if(cell.TotalCount == 0) { return string.Empty; }
			return (cell.OwnedCount * 100 / cell.TotalCount).ToString() + "%";
		}

		/// <summary>
		/// MatchCount is the sum of copies, not the number of entries.
		/// </summary>
		static string GetMatchCountText(ReserveCell cell) {
			if(cell.TotalCount == 0) { return string.Empty; }
			return cell.MatchCount.ToString();
		}

		/// <summary>
		/// The group used for rows is skipped; color_index flips 0/1 once per group, so with the
		/// first group as rows the remaining three groups get colors 0, 1, 0.
		/// </summary>
		void CreateColumn(DataGridView list) {
			Color[] back_colors = new[] { BackAltColor0, BackAltColor1 };

			int color_index = 0;
			foreach(ColumnGroup data in this._DataList) {
				if(this._RowHeaderList.SelectedItem == data) { continue; }
				foreach(ColumnDefinition column in data.Columns) {
					int index = list.Columns.Add(new ReserveColumn(column));
					var column_ctrl = list.Columns[index];
					column_ctrl.SortMode = DataGridViewColumnSortMode.NotSortable;
					column_ctrl.Width = data.Width;
					column_ctrl.DefaultCellStyle.BackColor = back_colors[color_index];
				}
				color_index = 1 - color_index;
			}
			{
				{
					// Appended after all groups; its filter accepts every card, so these cells are
					// limited only by the row filter.
					int index = list.Columns.Add(new ReserveColumn(new ColumnDefinition { Name = "合計", Filter = (Card card) => true }));
					list.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
					list.Columns[index].Width = 50;
					list.Columns[index].DefaultCellStyle.BackColor = BackAltColor;
				}
			}
		}

		/// <summary>
		/// One row per definition in the selected group, then a final catch-all row with its own
		/// accept-all definition.
		/// </summary>
		void CreateRow(DataGridView list) {
			{
				int index;

				foreach(ColumnDefinition data in ((ColumnGroup)this._RowHeaderList.SelectedItem).Columns) {
					index = list.Rows.Add(new ReserveRow(data));
					((ReserveRow)list.Rows[index]).Definition = data;
				}
				index = list.Rows.Add(new ReserveRow());
				((ReserveRow)list.Rows[index]).HeaderCell.Value = "合計";
				((ReserveRow)list.Rows[index]).Definition = new ColumnDefinition() { Name = "合計", Filter = (Card card) => true };

				list.Rows[index].DefaultCellStyle.BackColor = BackAltColor;
			}
		}

		/// <summary>
		/// Builds four groups in a fixed order: expansions from CardRepository.BoosterInfos, card
		/// colors, rarity groups from GroupByOrder, and card types from CardTypeOrder.
		/// </summary>
		static ColumnGroup[] CreateData() {
			List<ColumnGroup> data_list = new List<ColumnGroup>();
			{
				var header_data = new List<ColumnDefinition>();
				foreach(NumberedName expansion in CardRepository.BoosterInfos.Items) {
					// Each loop pass captures its own expansion, so every column filters on a
					// different one.
					CardPredicate expansion_filter = card => card.Category == expansion;
					var column_data = new ColumnDefinition() { Name = expansion.Category, Filter = expansion_filter };
					header_data.Add(column_data);
				}
				data_list.Add(new ColumnGroup() { Name = "弾", Columns = header_data.ToArray(), Width = 50 });
			}
			{
				{
					{
						var color_columns = new List<ColumnDefinition>() {
							new ColumnDefinition() { Name="赤", Filter=IsRed },
							new ColumnDefinition() { Name="紫", Filter=IsPurple },
							new ColumnDefinition() { Name="緑", Filter=IsGreen },
							new ColumnDefinition() { Name="白", Filter=IsWhite },
							new ColumnDefinition() { Name="黄", Filter=IsYellow },
							new ColumnDefinition() { Name="青", Filter=IsBlue },
							new ColumnDefinition() { Name="混色", Filter=IsMixed },
						};
						data_list.Add(
							new ColumnGroup() { Name = "カード色", Columns = color_columns.ToArray(), Width = 40 }
						);
					}

					data_list.Add(
						new ColumnGroup() { Name = "レアリティ", Columns = Array.ConvertAll(CardRepository.Rarities.GroupByOrder(), CreateRarityColumn), Width = 35 }
					);
					data_list.Add(
						new ColumnGroup() { Name = "タイプ", Columns = Array.ConvertAll(Card.CardTypeOrder(), CreateTypeColumn), Width = 60 }
					);
				}
			}
			return data_list.ToArray();
		}

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this._list = new System.Windows.Forms.DataGridView();
			this.label1 = new System.Windows.Forms.Label();
			this._RowHeaderList = new System.Windows.Forms.ComboBox();
			this._CheckComplete = new System.Windows.Forms.CheckBox();
			this._CompleteCount = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this._NoPromotionCard = new System.Windows.Forms.CheckBox();
			this._NoLimitCard = new System.Windows.Forms.CheckBox();
			this._NoReleaseCard = new System.Windows.Forms.CheckBox();
			
			((System.ComponentModel.ISupportInitialize)(this._list)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._CompleteCount)).BeginInit();
			this.SuspendLayout();
			// 
			// _list
			// 
			this._list.AllowUserToAddRows = false;
			this._list.AllowUserToDeleteRows = false;
			this._list.AllowUserToResizeColumns = false;
			this._list.AllowUserToResizeRows = false;
			this._list.Anchor = ((AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._list.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._list.Location = new System.Drawing.Point(7, 42);
			this._list.Name = "_List1";
			this._list.ReadOnly = true;
			this._list.RowTemplate.Height = 21;
			this._list.Size = new System.Drawing.Size(884, 364);
			this._list.TabIndex = 6;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 12);
			this.label1.TabIndex = 8;
			this.label1.Text = "行項目";
			// 
			// _RowHeaderList
			// 
			this._RowHeaderList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._RowHeaderList.FormattingEnabled = true;
			this._RowHeaderList.Location = new System.Drawing.Point(60, 13);
			this._RowHeaderList.Name = "_RowHeaderList";
			this._RowHeaderList.Size = new System.Drawing.Size(139, 20);
			this._RowHeaderList.TabIndex = 13;
			this._RowHeaderList.SelectedIndexChanged += _RowHeaderList_SelectedIndexChanged;
			// 
			// _CheckComplete
			// 
			this._CheckComplete.AutoSize = true;
			this._CheckComplete.Location = new System.Drawing.Point(221, 15);
			this._CheckComplete.Name = "_CheckComplate";
			this._CheckComplete.Size = new System.Drawing.Size(75, 16);
			this._CheckComplete.TabIndex = 14;
			this._CheckComplete.Text = "コンプリート";
			this._CheckComplete.UseVisualStyleBackColor = true;
			this._CheckComplete.CheckedChanged += _RowHeaderList_SelectedIndexChanged;
			// 
			// _CompleteCount
			// 
			this._CompleteCount.Location = new System.Drawing.Point(302, 14);
			this._CompleteCount.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this._CompleteCount.Name = "_ComplateCount";
			this._CompleteCount.Size = new System.Drawing.Size(65, 19);
			this._CompleteCount.TabIndex = 15;
			this._CompleteCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._CompleteCount.Value = new decimal(new int[] {
			3,
			0,
			0,
			0});
			this._CompleteCount.ValueChanged += _RowHeaderList_SelectedIndexChanged;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(373, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(41, 12);
			this.label2.TabIndex = 16;
			this.label2.Text = "枚以上";
			// 
			// _NoPromotionCard
			// 
			this._NoPromotionCard.AutoSize = true;
			this._NoPromotionCard.Location = new System.Drawing.Point(453, 15);
			this._NoPromotionCard.Name = "_NoPromotionCard";
			this._NoPromotionCard.Size = new System.Drawing.Size(141, 16);
			this._NoPromotionCard.TabIndex = 17;
			this._NoPromotionCard.Text = "プロモーションカードを除く";
			this._NoPromotionCard.UseVisualStyleBackColor = true;
			this._NoPromotionCard.CheckedChanged += _NoPromotionCard_CheckedChanged;
			// 
			// _NoLimitCard
			// 
			this._NoLimitCard.AutoSize = true;
			this._NoLimitCard.Checked = true;
			this._NoLimitCard.CheckState = System.Windows.Forms.CheckState.Checked;
			this._NoLimitCard.Location = new System.Drawing.Point(600, 15);
			this._NoLimitCard.Name = "_NoLimitCard";
			this._NoLimitCard.Size = new System.Drawing.Size(103, 16);
			this._NoLimitCard.TabIndex = 18;
			this._NoLimitCard.Text = "制限カードを除く";
			this._NoLimitCard.UseVisualStyleBackColor = true;
			this._NoLimitCard.CheckedChanged += _NoLimitCard_CheckedChanged;
			// 
			// _NoReleaseCard
			// 
			this._NoReleaseCard.AutoSize = true;
			this._NoReleaseCard.Checked = true;
			this._NoReleaseCard.CheckState = System.Windows.Forms.CheckState.Checked;
			this._NoReleaseCard.Location = new System.Drawing.Point(709, 15);
			this._NoReleaseCard.Name = "_NoReleaseCard";
			this._NoReleaseCard.Size = new System.Drawing.Size(115, 16);
			this._NoReleaseCard.TabIndex = 19;
			this._NoReleaseCard.Text = "未発売カードを除く";
			this._NoReleaseCard.UseVisualStyleBackColor = true;
			this._NoReleaseCard.CheckedChanged += _NoReleaseCard_CheckedChanged;
			// 
			// ReserveStatus
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._NoReleaseCard);
			this.Controls.Add(this._NoLimitCard);
			this.Controls.Add(this._NoPromotionCard);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._CompleteCount);
			this.Controls.Add(this._CheckComplete);
			this.Controls.Add(this._RowHeaderList);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._list);
			this.Name = "ReserveStatus";
			this.Size = new System.Drawing.Size(902, 417);
			((System.ComponentModel.ISupportInitialize)(this._list)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._CompleteCount)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Reads _CompleteCount at recalculation time. An entry with no Quantity never qualifies;
		/// with the value 3, a quantity of 3 passes and 2 fails.
		/// </summary>
		bool HasEnoughCopies(DeckCard owned) {
			return owned.Quantity.HasValue ? this._CompleteCount.Value <= owned.Quantity.Value : false;
		}

		/// <summary>
		/// Accepts everything, but Recalculate still skips entries with no Quantity before calling
		/// it.
		/// </summary>
		static bool AnyCopy(DeckCard owned) {
			return true;
		}

		static bool IsRed(Card c) {
			return c.Colors.Length == 1 && c.Colors[0] == Card.Element.Red;
		}

		static bool IsPurple(Card c) {
			return c.Colors.Length == 1 && c.Colors[0] == Card.Element.Purple;
		}

		static bool IsGreen(Card c) {
			return c.Colors.Length == 1 && c.Colors[0] == Card.Element.Green;
		}

		static bool IsWhite(Card c) {
			return c.Colors.Length == 1 && c.Colors[0] == Card.Element.White;
		}

		static bool IsYellow(Card c) {
			return c.Colors.Length == 1 && c.Colors[0] == Card.Element.Yellow;
		}

		static bool IsBlue(Card c) {
			return c.Colors.Length == 1 && c.Colors[0] == Card.Element.Blue;
		}

		/// <summary>
		/// True for any color count other than one, zero included, so the seven color columns split
		/// every card.
		/// </summary>
		static bool IsMixed(Card c) {
			return c.Colors.Length != 1;
		}

		/// <summary>
		/// Uses the first entry's Note as the header, so each group from GroupByOrder must be
		/// non-empty.
		/// </summary>
		static ColumnDefinition CreateRarityColumn(List<RarityEntry> rarities) {
			return new ColumnDefinition() {
				Name = rarities[0].Note,
				Filter = card => rarities.Exists(rarity => rarity == card.Rarity)
			};
		}

		static ColumnDefinition CreateTypeColumn(Card.CardKind type) {
			return new ColumnDefinition() {
				Name = Card.CardTypeName(type),
				Filter = card => card.CardType == type
			};
		}

		/// <summary>
		/// Carries the definition that Recalculate reads through OwningRow; the parameterless form
		/// is for the catch-all row, whose Definition is set after it is added.
		/// </summary>
		class ReserveRow : DataGridViewRow {
			private ColumnDefinition _definition;
			public ColumnDefinition Definition {
				get { return this._definition; }
				set { this._definition = value; }
			}
			public ReserveRow(ColumnDefinition definition) {
				this.Definition = definition;
				this.HeaderCell.Value = definition.Name;
			}
			public ReserveRow() {

			}
		}

		class ColumnDefinition {
			private string _Name;
			private CardPredicate _Filter;
			public string Name {
				get { return this._Name; }
				set { this._Name = value; }
			}
			public CardPredicate Filter {
				get { return this._Filter; }
				set { _Filter = value; }
			}

			public override string ToString() {
				return this.Name;
			}
		}

		class ReserveColumn : DataGridViewColumn {
			private ColumnDefinition _definition;
			public ColumnDefinition Definition {
				get { return this._definition; }
				private set { this._definition = value; }
			}
			public ReserveColumn(ColumnDefinition definition) {
				this.Definition = definition;
				this.HeaderText = definition.Name;
				this.CellTemplate = new ReserveCell();
			}
		}

		class ReserveCell : DataGridViewTextBoxCell {
			private int _MatchCount;
			private int _TotalCount;
			private int _OwnedCount;
			public int MatchCount {
				get { return this._MatchCount; }
				private set { this._MatchCount = value; }
			}
			public int TotalCount {
				get { return this._TotalCount; }
				private set { this._TotalCount = value; }
			}
			public int OwnedCount {
				get { return this._OwnedCount; }
				private set { this._OwnedCount = value; }
			}

			public ReserveCell() {
				this.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
				this.Style.Font = NormalFont;
			}

			/// <summary>
			/// All three counters are reset first, because Add gives each cell its own instance and
			/// values must not pile up. Example with complete count 3 and matching entries of
			/// quantity 2, none and 4: TotalCount 3, OwnedCount 1, MatchCount 4.
			/// </summary>
			public void Recalculate(CopyPredicate user_filter, bool with_promotion, bool with_limit, bool with_unreleased) {
				this.MatchCount = 0;
				this.TotalCount = 0;
				this.OwnedCount = 0;
				ColumnDefinition row_definition = ((ReserveRow)this.OwningRow).Definition;
				ColumnDefinition column_definition = ((ReserveColumn)this.OwningColumn).Definition;
				foreach(DeckCard owned in CardInventory.Instance.OwnedCards) {
					Card card = owned.Card;
					// is_promotion is set when the category code has zero length; is_limited is
					// set when the restriction Number is 0.
					bool is_promotion = card.Category.Code.Length == 0;
					bool is_limited = card.Restriction != null && card.Restriction.Number == 0;
					bool is_unreleased = card.ScheduledDate.HasValue;
					if(is_promotion && !with_promotion) { continue; }
					if(is_limited && !with_limit) { continue; }
					if(is_unreleased && !with_unreleased) { continue; }
					// A card reaches the counters only if both the row filter and the column
					// filter accept it.
					if(!row_definition.Filter(card) || !column_definition.Filter(card)) { continue; }

					// Counted even when the Quantity is missing, so TotalCount is the denominator
					// used for percentages.
					this.TotalCount++;
					if(owned.Quantity.HasValue && user_filter(owned)) {
						this.MatchCount += owned.Quantity.Value;
						this.OwnedCount++;
					}
				}
			}
		}

		/// <summary>
		/// ToString supplies the combo box text; Width is applied to every column of the group in
		/// CreateColumn.
		/// </summary>
		class ColumnGroup {
			private string _Name;
			private ColumnDefinition[] _Columns;
			private int _Width;
			public string Name {
				get { return this._Name; }
				set { this._Name = value; }
			}
			public ColumnDefinition[] Columns {
				get { return this._Columns; }
				set { this._Columns = value; }
			}
			public int Width {
				set { this._Width = value; }
				get { return this._Width; }
			}

			public override string ToString() {
				return this.Name;
			}
		}

		/// <summary>
		/// CardPredicate filters catalogue cards; CopyPredicate judges owned entries, including
		/// their quantity.
		/// </summary>
		delegate bool CardPredicate(Card card);

		delegate bool CopyPredicate(DeckCard card);
	}
}
