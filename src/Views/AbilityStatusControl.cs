/*
 * Lists per-skill tallies for a deck in a grid and reports which skills the user selects. Handle
 * clears and refills the rows from DeckAnalysis.TallyBySkill while the updating flag mutes the
 * selection handler, and then computes the selection once. UpdateSelectedCards gathers the
 * distinct skills behind the selected cells into SelectedCards. It always raises Changed, even
 * when the set of skills is the same as before.
 */
using Abilities;
using App.Favorites;

namespace Views
{
	/// <summary>
	/// 能力変化
	/// </summary>
	class AbilityStatusControl : System.Windows.Forms.UserControl, IEventHandler
	{
		/// <summary>
		/// 更新中か
		/// </summary>
		private bool updating;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView _List;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
		/// <summary>
		/// 能力値が変わった
		/// </summary>
		public event System.EventHandler Changed;
		/// <summary>
		/// 選択項目が変わったことを通知する
		/// </summary>
		/// <param name="e"></param>
		private void OnChanged(System.EventArgs e)
		{
			if (this.Changed != null) this.Changed(this, e);
		}
		/// <summary>
		/// 能力値
		/// </summary>
		public Skill[] SelectedCards
		{
			get;
			private set;
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public AbilityStatusControl()
		{
			this.InitializeComponent();
			// SelectedCards starts as an empty array, so readers see no selection rather than null
			// before the first Handle.
			this.SelectedCards = new Skill[0];
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public void Handle(Deck deck)
		{
			// The flag stops SelectionChanged fired while rows are cleared and added from
			// recomputing the selection again and again; the selection is worked out once at the
			// end instead.
			this.updating = true;
			this._List.Rows.Clear();
			foreach (DeckAnalysis.SkillTally tally in DeckAnalysis.TallyBySkill(deck))
			{
				// Each row added is an AbilityRow, which is what lets the cast that fills it
				// succeed.
				int rowIndex = this._List.Rows.Add(new AbilityRow());
				((AbilityRow)this._List.Rows[rowIndex]).BindCard(tally);
			}

			this.updating = false;
			// This is called directly because selection events during the rebuild were ignored, so
			// Changed fires once for each Handle call.
			this.UpdateSelectedCards();
		}
		/// <summary>
		/// 選択が変更された
		/// </summary>
		private void List_SelectionChanged(object sender, System.EventArgs e)
		{
			// Events raised while Handle rebuilds the rows are dropped here.
			if (this.updating) return;

			this.UpdateSelectedCards();
		}
		/// <summary>
		/// 状態更新
		/// </summary>
		public void UpdateSelectedCards()
		{
			// 選択状態の取得
			System.Collections.Generic.List<Skill> list = new System.Collections.Generic.List<Skill>();
			foreach (System.Windows.Forms.DataGridViewCell cell in this._List.SelectedCells)
			{
				// Selecting several cells in one row, or rows of the same kind, adds that skill
				// only once, because Matches compares Entry and not the Skill object.
				if (!list.Exists(new System.Predicate<Skill>(new SelectionFilter(((AbilityRow)cell.OwningRow).Card).Matches)))
					list.Add(((AbilityRow)cell.OwningRow).Card);
			}
			// An empty selection gives an empty array, never null, matching the start value set in
			// the constructor.
			this.SelectedCards = list.ToArray();

			// 変更通知
			this.OnChanged(System.EventArgs.Empty);
		}
		/// <summary>
		/// 後始末する
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the component container is disposed here, and only when disposing is true.
			if (disposing && this.components != null)
                this.components.Dispose();

			base.Dispose(disposing);
		}
		/// <summary>
		/// 画面部品の初期化
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle column1Style = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle column2Style = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle column3Style = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle textBoxColumn1Style = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle textBoxColumn2Style = new System.Windows.Forms.DataGridViewCellStyle();
			this._List = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this._List)).BeginInit();
			this.SuspendLayout();
			// 
			// _List
			// 
			this._List.AllowUserToAddRows = false;
			this._List.AllowUserToDeleteRows = false;
			this._List.AllowUserToResizeColumns = false;
			this._List.AllowUserToResizeRows = false;
			this._List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.Column1,
				this.Column2,
				this.Column3});
			this._List.Dock = System.Windows.Forms.DockStyle.Fill;
			this._List.Location = new System.Drawing.Point(0, 0);
			this._List.Name = "_List";
			this._List.RowHeadersVisible = false;
			this._List.RowTemplate.Height = 21;
			this._List.Size = new System.Drawing.Size(555, 234);
			this._List.TabIndex = 0;
			this._List.SelectionChanged += new System.EventHandler(this.List_SelectionChanged);
			// 
			// Column1
			// 
			column1Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.Column1.DefaultCellStyle = column1Style;
			this.Column1.Frozen = true;
			this.Column1.HeaderText = "能力";
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column1.Width = 40;
			// 
			// Column2
			// 
			column2Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.Column2.DefaultCellStyle = column2Style;
			this.Column2.Frozen = true;
			this.Column2.HeaderText = "枚数";
			this.Column2.Name = "Column2";
			this.Column2.ReadOnly = true;
			this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column2.Width = 40;
			// 
			// Column3
			// 
			column3Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.Column3.DefaultCellStyle = column3Style;
			this.Column3.Frozen = true;
			this.Column3.HeaderText = "関連";
			this.Column3.Name = "Column3";
			this.Column3.ReadOnly = true;
			this.Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column3.Width = 40;
			// 
			// dataGridViewTextBoxColumn1
			// 
			textBoxColumn1Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.dataGridViewTextBoxColumn1.DefaultCellStyle = textBoxColumn1Style;
			this.dataGridViewTextBoxColumn1.Frozen = true;
			this.dataGridViewTextBoxColumn1.HeaderText = "系統";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dataGridViewTextBoxColumn1.Width = 40;
			// 
			// dataGridViewTextBoxColumn2
			// 
			textBoxColumn2Style.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.dataGridViewTextBoxColumn2.DefaultCellStyle = textBoxColumn2Style;
			this.dataGridViewTextBoxColumn2.Frozen = true;
			this.dataGridViewTextBoxColumn2.HeaderText = "枚数";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dataGridViewTextBoxColumn2.Width = 40;
			// 
			// AbilityStatus
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._List);
			this.Name = "AbilityStatus";
			this.Size = new System.Drawing.Size(555, 234);
			((System.ComponentModel.ISupportInitialize)(this._List)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 各行
		/// </summary>
		private class AbilityRow : System.Windows.Forms.DataGridViewRow
		{
			/// <summary>
			/// 能力値
			/// </summary>
			public Skill Card
			{
				get;
				private set;
			}
			/// <summary>
			/// 能力と枚数を指定してデータを設定する
			/// </summary>
			public void BindCard(DeckAnalysis.SkillTally tally)
			{
				// Card is the skill that UpdateSelectedCards reads back for the selected cells.
				this.Card = tally.Source;
				// Cells 0 to 2 line up with the grid's three columns, 能力, 枚数 and 関連, which were
				// added in that order.
				this.Cells[0].Value = tally.Source.Entry.Query;
				this.Cells[1].Value = tally.Count;
				// A total of zero is shown as an empty cell instead of "0".
				this.Cells[2].Value = tally.Total == 0 ? (object)null : (object)tally.Total;
			}
		}

		/// <summary>
		/// 能力値の情報
		/// </summary>
		private sealed class SelectionFilter
		{
			/// <summary>
			/// データ
			/// </summary>
			public Skill Card;
			/// <summary>
			/// 初期化
			/// </summary>
			public SelectionFilter(Skill skill)
			{
				// The wrapped skill lets Matches serve as a List.Exists predicate over the skills
				// collected so far.
				this.Card = skill;
			}
			/// <summary>
			/// 同じ能力か
			/// </summary>
			public bool Matches(Skill other)
			{
				return other.Entry == this.Card.Entry;
			}
		}
	}
}
