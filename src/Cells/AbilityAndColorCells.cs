using Abilities;
using App.Favorites;
using App.Settings;
using CardBrowser;
using Cards;

namespace Cells
{
	/// <summary>
	/// 能力変化
	/// </summary>
	class CardNameCell : System.Windows.Forms.DataGridViewTextBoxCell, ICellState
	{
		/// <summary>
		/// 自身の生成パラメータ(除去)
		/// </summary>
		public Skill[] Cards
		{
			get
			{
				return ((CardGridRow)(this.OwningRow)).Card.ComponentCards;
			}
		}
		/// <summary>
		/// 表示文字列か
		/// </summary>
		public string GetText()
		{
			if (this.Cards == null || this.Cards.Length == 0)
			{
				return null;
			}

			// Each name is followed by its detail in parentheses only when the detail is not
			// empty, and names are joined with "/".
			return string.Join("/", System.Array.ConvertAll(this.Cards, new System.Converter<Skill, string>(delegate (Skill a) { return a.Entry.Query + (a.Entry.Value.Length == 0 ? string.Empty : string.Format(" ( {0} )", a.Entry.Value)); })));
		}
		/// <summary>
		/// データベース保存値・ソート順
		/// </summary>
		public object GetSortValue()
		{
			// Long names are joined with "/", short names with no separator.
			if (AppSettings.Instance.UseLongName)
				return string.Join("/", System.Array.ConvertAll(this.Cards, new System.Converter<Skill, string>(delegate (Skill a) { return a.Entry.Query; })));
			else
				return string.Join("",System.Array.ConvertAll(this.Cards, new System.Converter<Skill, string>(delegate (Skill a) { return a.Entry.Tag; })));
		}
		/// <summary>
		/// 表示文字列設定
		/// </summary>
		public void Reset()
		{
			// Value is set again on the next line, so when there are no cards it ends up null
			// through GetText.
			if (this.Cards == null || this.Cards.Length == 0)
			{
				// カードが選択されていないなら消す。
				this.Value = null;
			}
			this.Value = this.GetText();
			this.ToolTipText = this.GetText();
		}
		/// <summary>
		/// ハイライト描写
		/// </summary>
		public void Refresh()
		{
		}
	}
}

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
		/// <param name="a"></param>
		private void OnChanged(System.EventArgs a)
		{
			if (this.Changed != null) this.Changed(this, a);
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
			this.SelectedCards = new Skill[0];
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public void Handle(Deck a)
		{
			// The flag stops SelectionChanged fired while rows are cleared and added from
			// recomputing the selection again and again; the selection is worked out once at the
			// end instead.
			this.updating = true;
			this._List.Rows.Clear();
			foreach (DeckAnalysis.CardTally a2 in DeckAnalysis.TallyByCivilization(a))
			{
				int a3 = this._List.Rows.Add(new AbilityRow());
				((AbilityRow)this._List.Rows[a3]).BindCard(a2);
			}

			this.updating = false;
			this.UpdateSelectedCards();
		}
		/// <summary>
		/// 選択が変更された
		/// </summary>
		private void List_SelectionChanged(object a, System.EventArgs b)
		{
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
			foreach (System.Windows.Forms.DataGridViewCell a in this._List.SelectedCells)
			{
				// Selecting several cells in one row, or rows of the same kind, adds that skill
				// only once, because Matches compares Entry and not the Skill object.
				if (!list.Exists(new System.Predicate<Skill>(new SelectionFilter(((AbilityRow)a.OwningRow).Card).Matches)))
					list.Add(((AbilityRow)a.OwningRow).Card);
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
		protected override void Dispose(bool a)
		{
			if (a && this.components != null)
                this.components.Dispose();

			base.Dispose(a);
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
			public void BindCard(DeckAnalysis.CardTally a)
			{
				this.Card = a.Source;
				this.Cells[0].Value = a.Source.Entry.Query;
				this.Cells[1].Value = a.Power;
				// A total of zero is shown as an empty cell instead of "0".
				this.Cells[2].Value = a.Total == 0 ? (object)null : (object)a.Total;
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
			public SelectionFilter(Skill a)
			{
				this.Card = a;
			}
			/// <summary>
			/// 同じ能力か
			/// </summary>
			public bool Matches(Skill a)
			{
				return a.Entry == this.Card.Entry;
			}
		}
	}
}

namespace Cells
{
	/// <summary>
	/// 色
	/// </summary>
	class ManaBarCell : System.Windows.Forms.DataGridViewTextBoxCell, FilterCheckCell, ICellState
	{
		/// <summary>
		/// 自身の生成パラメータ(除去)
		/// </summary>
		public Card.Element2[] Colors
		{
			get
			{
				return ((CardGridRow)(this.OwningRow)).Card.Colors;
			}
		}
		/// <summary>
		/// 色設定
		/// </summary>
		private void ApplyValue()
		{
			if (this.Colors == null) return;

			string text = string.Empty;
			// Six colours are shown as "全色" instead of listing each one.
			if (this.Colors.Length == 6)
			{
				this.Value = "全色";
			}
			else
			{
				// Two colours are separated by a space; three to five are run together with no
				// separator.
				string separator = (this.Colors.Length == 2) ? " " : string.Empty;
				foreach (Card.Element2 color in this.Colors)
				{
					text = text + ((text.Length == 0) ? string.Empty : separator) + Card.ElementsToText(new Card.Element2[] { color });
				}
				this.Value = text;
			}
		}
		/// <summary>
		/// 色ハイライト
		/// </summary>
		public void Refresh()
		{
			// Only a single-colour cell gets a flat back colour; cells with more colours are
			// painted by PaintCell, as IsCustomPainted says.
			if (this.Colors.Length == 1)
			{
                // 色の塗り
                this.Style.BackColor = Card.ColorFor(this.Colors[0]);
			}
		}
		/// <summary>
		/// 表示文字列か
		/// </summary>
		public string GetText()
		{
			return Card.ElementsToText(this.Colors);
		}
		/// <summary>
		/// データベース保存値か
		/// </summary>
		public object GetSortValue()
		{
			string text = string.Empty;
			foreach (Card.Element2 color in this.Colors)
			{
				text = text + ((text.Length == 0) ? string.Empty : " ") + Card.ElementsToText(new Card.Element2[] { color });
			}
			return text;
		}
		/// <summary>
		/// 最初の値設定
		/// </summary>
		public void Reset()
		{
			this.ApplyValue();
			this.Refresh();
		}
		/// <summary>
		/// 描画
		/// </summary>
		public void PaintCell(System.Windows.Forms.DataGridViewCellPaintingEventArgs a)
		{
			if ((a.PaintParts & System.Windows.Forms.DataGridViewPaintParts.SelectionBackground) == System.Windows.Forms.DataGridViewPaintParts.SelectionBackground && (a.State & System.Windows.Forms.DataGridViewElementStates.Selected) == System.Windows.Forms.DataGridViewElementStates.Selected)
			{
				a.Graphics.FillRectangle(new System.Drawing.SolidBrush(a.CellStyle.SelectionBackColor), a.CellBounds);
			}
			else
			{
				// The whole cell is first filled with the last colour so that the pixels left over
				// by the integer division at the right edge are not left unpainted.
				a.Graphics.FillRectangle(Card.BrushFor(this.Colors[this.Colors.Length - 1]), a.CellBounds);
				// Each colour gets a solid band and each neighbouring pair gets a gradient band,
				// so the width is split into Length*2-1 equal parts. For three colours and a
				// 100-pixel cell that is 5 parts of 20 pixels: solid, gradient, solid, gradient,
				// solid.
				int num = a.CellBounds.Width / (this.Colors.Length * 2 - 1);
				Card.Element2 ah = this.Colors[0];
				System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(a.CellBounds.X, a.CellBounds.Y, num, a.CellBounds.Height);
				a.Graphics.FillRectangle(Card.BrushFor(ah), rectangle);
				rectangle.X += num;
				for(int i = 1; i < this.Colors.Length; i++)
				{
					Card.Element2 ah2 = this.Colors[i];
					ManaCostCell.DrawGradient(a.Graphics, Card.ColorFor(ah), Card.ColorFor(ah2), rectangle);
					rectangle.X += num;
					a.Graphics.FillRectangle(Card.BrushFor(ah2), rectangle);
					rectangle.X += num;
					ah = ah2;
				}
			}
			// Background is removed from the paint parts because the bands above already cover it;
			// text, border and focus are still drawn by the grid.
			System.Windows.Forms.DataGridViewPaintParts dgvpp = a.PaintParts & ~System.Windows.Forms.DataGridViewPaintParts.Background;
			// 描画
			a.Paint(a.ClipBounds, dgvpp);
			// Handled tells the grid to skip its own painting of this cell, which would otherwise
			// draw over the bands.
			a.Handled = true;
		}
		/// <summary>
		/// 独自描画するか
		/// </summary>
		public bool IsCustomPainted
		{
			get
			{
				if (this.Colors == null) return false;
				// A cell with no colours at all also counts as custom painted.
				return !(this.Colors.Length == 1);
			}
		}
		/// <summary>
		/// データグリッドのx座標
		/// </summary>
		public int ColumnPosition
		{
			get
			{
				return this.ColumnIndex;
			}
		}
	}
}

namespace Cells
{
	/// <summary>
	/// 共通色
	/// </summary>
	class ManaCostCell : System.Windows.Forms.DataGridViewTextBoxCell, FilterCheckCell, ICellState
	{
		/// <summary>
		/// 自身の生成パラメータ(除去)
		/// </summary>
		public Card CardData
		{
			get
			{
				return ((CardGridRow)(this.OwningRow)).Card;
			}
		}
		/// <summary>
		/// 色設定
		/// </summary>
		private void ApplyValue()
		{
			if (this.CardData == null) return;

			if (this.CardData.Colors.Length == 1)
			{
				// 色の塗り
				this.Style.BackColor = Card.ColorFor(this.CardData.Colors[0]);
			}
			
			this.Value = this.CardData.Title;
		}
		/// <summary>
		/// 表示文字列か
		/// </summary>
		public string GetText()
		{
			Card card = this.CardData;
			// The alternate title is added in parentheses only when it is not null; an empty
			// string still adds " ()".
			return card.Title + ((card.AlternateTitle == null) ? string.Empty : string.Format(" ({0})", card.AlternateTitle));
		}
		/// <summary>
		/// データベース保存値か
		/// </summary>
		public object GetSortValue()
		{
			return this.CardData.Title;
		}
		/// <summary>
		/// 表示文字列設定
		/// </summary>
		public void Reset()
		{
			// Value and tooltip both show the full text with the alternate title, while sorting
			// uses only the title.
			this.Value = this.GetText();
			this.ToolTipText = this.GetText();
			this.Refresh();
		}
		/// <summary>
		/// 色ハイライト
		/// </summary>
		public void Refresh()
		{
			if (this.CardData.Colors.Length == 1)
			{
                // 色の塗り
                this.Style.BackColor = Card.ColorFor(this.CardData.Colors[0]);
			}
		}
		/// <summary>
		/// 描画
		/// </summary>
		public void PaintCell(System.Windows.Forms.DataGridViewCellPaintingEventArgs a)
		{
			Card ols = this.CardData;

			if ((a.PaintParts & System.Windows.Forms.DataGridViewPaintParts.SelectionBackground) == System.Windows.Forms.DataGridViewPaintParts.SelectionBackground && (a.State & System.Windows.Forms.DataGridViewElementStates.Selected) == System.Windows.Forms.DataGridViewElementStates.Selected)
			{
				a.Graphics.FillRectangle(new System.Drawing.SolidBrush(a.CellStyle.SelectionBackColor), a.CellBounds);
			}
			else if (this.CardData.Colors.Length == 2) {
				// 共通色が二つのとき
				var c1 = Card.ColorFor(ols.Colors[0]);
				var c2 = Card.ColorFor(ols.Colors[1]);

				// Two colours use three equal thirds: solid first colour, gradient, solid second
				// colour. Any remainder of the width is left unfilled.
				var width = a.CellBounds.Width / 3;
				var rectangle = new System.Drawing.Rectangle(a.CellBounds.X, a.CellBounds.Y, width, a.CellBounds.Height);
				a.Graphics.FillRectangle(Card.BrushFor(ols.Colors[0]), rectangle);
				rectangle.X += width;
				DrawGradient(a.Graphics, c1, c2, rectangle);
				rectangle.X += width;
				a.Graphics.FillRectangle(Card.BrushFor(ols.Colors[1]), rectangle);
			}
			else
			{
				a.Graphics.FillRectangle(Card.BrushFor(ols.Colors[this.CardData.Colors.Length - 1]), a.CellBounds);
				// Same split as the multi-colour case: with four colours and a 70-pixel cell there
				// are 7 parts of 10 pixels. A card with no colours would divide by minus one here
				// and index past the array above.
				int num = a.CellBounds.Width / (this.CardData.Colors.Length * 2 - 1);
				Card.Element2 ah = ols.Colors[0];
				System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(a.CellBounds.X, a.CellBounds.Y, num, a.CellBounds.Height);
				a.Graphics.FillRectangle(Card.BrushFor(ah), rectangle);
				rectangle.X += num;
				for (int i = 1; i < this.CardData.Colors.Length; i++)
				{
					Card.Element2 ah2 = ols.Colors[i];
					DrawGradient(a.Graphics, Card.ColorFor(ah), Card.ColorFor(ah2), rectangle);
					rectangle.X += num;
					a.Graphics.FillRectangle(Card.BrushFor(ah2), rectangle);
					rectangle.X += num;
					ah = ah2;
				}
			}
			System.Windows.Forms.DataGridViewPaintParts dgvpp = a.PaintParts & ~System.Windows.Forms.DataGridViewPaintParts.Background;
			// 描画
			a.Paint(a.ClipBounds, dgvpp);
			a.Handled = true;
		}
		/// <summary>
		/// タイルになる感じの２色表示を行う
		/// </summary>
		public static void DrawGradient(System.Drawing.Graphics a, System.Drawing.Color b, System.Drawing.Color c, System.Drawing.Rectangle d)
		{
			using (System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(d, b, c, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
			{
				// TileFlipX mirrors the gradient if the brush is used past its rectangle, so a
				// band that is wider than the brush does not restart with a hard edge.
				linearGradientBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
				a.FillRectangle(linearGradientBrush, d);
			}
		}
		/// <summary>
		/// 独自描画するか
		/// </summary>
		public bool IsCustomPainted
		{
			get
			{
				if (this.CardData == null) return false;
				return !(this.CardData.Colors.Length == 1);
			}
		}
		/// <summary>
		/// データグリッドのx座標
		/// </summary>
		public int ColumnPosition
		{
			get
			{
				return this.ColumnIndex;
			}
		}
	}
}

namespace Views
{
	/// <summary>
	/// 初回処理の状態を持つタブページ
	/// </summary>
	class FlaggedTabPage : System.Windows.Forms.TabPage
	{
		/// <summary>
		/// 初回処理を行ったか
		/// </summary>
		public bool IsFlagged
		{
			get;
			set;
		}
	}
}

namespace App.Filters
{
	/// <summary>
	/// 比較クラス
	/// </summary>
	class ColumnSorter : ColumnFilterMenu2, System.Collections.IComparer
	{
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="a">対象の列</param>
		public ColumnSorter(System.Windows.Forms.DataGridViewColumn a) : base(a, false)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="a">対象の列</param>
		/// <param name="b">基底クラスに渡す設定</param>
		public ColumnSorter(System.Windows.Forms.DataGridViewColumn a, bool b) : base(a, b)
		{
		}

		/// <summary>
		/// 追加の絞り込み項目を作る
		/// </summary>
		protected override System.Collections.Generic.List<ColumnFilterMenu2.FilterMenuItem> CreateExtraItems()
		{
			System.Collections.Generic.List<ColumnFilterMenu2.FilterMenuItem> items = new System.Collections.Generic.List<ColumnFilterMenu2.FilterMenuItem>();

			// コードによる分類
			FilterMenuItem codeItem = new FilterMenuItem();
			codeItem.Text = "コード";
			items.Add(codeItem);
			FilterMenuItem bsItem = new FilterMenuItem();
			bsItem.Text = "BS";
			codeItem.DropDownItems.Add(bsItem);
			FilterMenuItem sdItem = new FilterMenuItem();
			sdItem.Text = "SD";
			codeItem.DropDownItems.Add(sdItem);
			FilterMenuItem bscItem = new FilterMenuItem();
			bscItem.Text = "BSC";
			codeItem.DropDownItems.Add(bscItem);

			foreach (NumberedName name in CardRepository.BoosterInfos.Items)
			{
				FilterMenuItem item = new FilterMenuItem();
				item.Text = name.Category;
				item.SourceSet = name;
				// Series numbers 1 to 10 go to group 0, 11 to 20 to group 1 and so on. A series
				// number of zero or less also gives group 0.
				int group = (name.Number - 1) / 10;

				FilterMenuItem parent;
				// BSC is tested before BS because every BSC code also starts with BS and would
				// otherwise land in the BS menu.
				if (name.Code.StartsWith("BSC"))
				{
					parent = bscItem;
				}
				else if (name.Code.StartsWith("BS"))
				{
					parent = bsItem;
				}
				else if (name.Code.StartsWith("SD"))
				{
					parent = sdItem;
				}
				else
				{
					// Codes with none of the known prefixes are added straight under the code menu
					// without a ten-series group.
					codeItem.DropDownItems.Add(item);
					continue;
				}

				// 10弾ごとにまとめる
				FilterMenuItem groupItem;
				// A group is looked up by its position, so this only finds the right group when
				// series arrive in ascending order without skipping a block of ten. A gap would
				// place a later group at the index of a missing one.
				if (group < parent.DropDownItems.Count)
				{
					groupItem = (FilterMenuItem)parent.DropDownItems[group];
				}
				else
				{
					groupItem = new FilterMenuItem();
					groupItem.Text = string.Format("{0}～{1}", group * 10 + 1, (group + 1) * 10);
					parent.DropDownItems.Add(groupItem);
				}
				groupItem.DropDownItems.Add(item);
			}

			// This item matches every card that has a category number, which is the set the
			// comment in Matches treats as not being a promotion.
			FilterMenuItem notPromoItem = new FilterMenuItem();
			notPromoItem.Text = "プロモ以外";
			notPromoItem.isPromoOnly = true;
			codeItem.DropDownItems.Add(notPromoItem);

			// 製品による分類
			FilterMenuItem productRoot = new FilterMenuItem();
			productRoot.Text = "製品";
			items.Add(productRoot);
			this.BuildProductMenu(productRoot);
			return items;
		}

		/// <summary>
		/// 製品の階層メニューを作る
		/// </summary>
		private void BuildProductMenu(FilterMenuItem a)
		{
			foreach (CardProduct product in CardRepository.Links.Products)
			{
				// 分類の階層をたどる
				FilterMenuItem parent = a;
				foreach (string groupName in product.SeriesPathParts)
				{
					FilterMenuItem found = null;
					// Only the first child with the same text is used, so products that share a
					// category path share one branch of the menu.
					foreach (FilterMenuItem child in parent.DropDownItems)
					{
						if (child.Text == groupName)
						{
							found = child;
							break;
						}
					}
					if (found == null)
					{
						found = new FilterMenuItem();
						found.Text = groupName;
						parent.DropDownItems.Add(found);
					}
					parent = found;
				}

				// 製品の項目
				FilterMenuItem productItem = null;
				// Products with the same base name under the same path are merged into one item
				// whose list holds all of them.
				foreach (FilterMenuItem child in parent.DropDownItems)
				{
					if (child.Text == product.BaseName)
					{
						productItem = child;
					}
				}
				if (productItem == null)
				{
					productItem = new FilterMenuItem();
					productItem.Text = product.BaseName;
					parent.DropDownItems.Add(productItem);
					productItem.matchingCards = new System.Collections.Generic.List<CardProduct>();
				}
				productItem.matchingCards.Add(product);

				// 種類違いの項目
				if (product.Variant != string.Empty)
				{
					FilterMenuItem variantItem = new FilterMenuItem();
					variantItem.Text = product.Variant;
					variantItem.matchingCards = new System.Collections.Generic.List<CardProduct>();
					variantItem.matchingCards.Add(product);
					productItem.DropDownItems.Add(variantItem);
				}
			}

			// 複数の製品をまとめる項目に「すべて」を付ける
			System.Collections.Generic.Queue<FilterMenuItem> queue = new System.Collections.Generic.Queue<FilterMenuItem>();
			queue.Enqueue(a);
			while (queue.Count != 0)
			{
				FilterMenuItem current = queue.Dequeue();
				foreach (FilterMenuItem child in current.DropDownItems)
				{
					// Insert at index 0 goes in reverse order: the separator first, then "すべて" in
					// front of it, so "すべて" ends up on top.
					if (child.matchingCards != null && 2 <= child.matchingCards.Count)
					{
						child.DropDownItems.Insert(0, new System.Windows.Forms.ToolStripSeparator());
						FilterMenuItem allItem = new FilterMenuItem();
						allItem.Text = "すべて";
						allItem.matchingCards = child.matchingCards;
						child.DropDownItems.Insert(0, allItem);
					}
					else
					{
						queue.Enqueue(child);
					}
				}
			}
		}

		/// <summary>
		/// 行の比較
		/// </summary>
		public int Compare(object a, object b)
		{
			RecordRow x = (RecordRow)a;
			RecordRow y = (RecordRow)b;
			// A row without a card compares equal to every row, so its place after sorting is not
			// fixed.
			if (x.Card == null || y.Card == null)
			{
				return 0;
			}

			// A leading space makes every card with a number sort before every card without one in
			// ascending order, because a space is less than the first character of most names.
			string xName = x.Card.Category.Code.Length == 0 ? x.Card.FullName : " " + x.Card.FullName;
			string yName = y.Card.Category.Code.Length == 0 ? y.Card.FullName : " " + y.Card.FullName;
			int result = xName.CompareTo(yName);
			if (this.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
			{
				return result;
			}
			// Descending order is made by negating the ascending result.
			return -result;
		}

		/// <summary>
		/// ToolStripItem の拡張クラス
		/// </summary>
		protected class FilterMenuItem : ColumnFilterMenu2.FilterMenuItem
		{
			/// <summary>
            /// プロモ以外を一括で表現できる特別なフラグ
            /// </summary>
			public bool isPromoOnly;
			/// <summary>
			/// 収録弾の条件
			/// </summary>
			public NumberedName SourceSet;
			/// <summary>
            /// 製品の条件
			/// </summary>
			public System.Collections.Generic.List<CardProduct> matchingCards;
			
			/// <summary>
			/// 文字列取得
			/// </summary>
			public override string Apply()
			{
				return this.Text;
			}

			/// <summary>
			/// 条件判定
			/// </summary>
			public override bool Matches(System.Windows.Forms.DataGridViewCell a)
			{
				FilterContext context = new FilterContext();
				context.Card = ((RecordRow)a.OwningRow).Card;

				// The flag is tested before the other conditions, so an item that has it set
				// ignores any series or product set on it.
				if (this.isPromoOnly)
					return !(context.Card.Category.Code.Length == 0);    // 番号があるものがプロモ以外

				if (this.SourceSet != null)
					return context.Card.Category == this.SourceSet;

				if (this.matchingCards != null)
					return this.matchingCards.Exists(new System.Predicate<CardProduct>(context.HasMatchingEntry));

				// Items that only group other items have no condition and match no cell.
				return false;
			}
			/// <summary>
			/// 拡張用
			/// </summary>
            private sealed class FilterContext
            {
				/// <summary>
				/// 条件に使うカード
				/// </summary>
                public Card Card;

				/// <summary>
				/// 製品にこのカードが含まれるか
				/// </summary>
				public bool HasMatchingEntry(CardProduct a)
				{
					return a.Printings.Exists(new System.Predicate<CardProduct.CardPrinting>(this.IsSameCard));
				}

				/// <summary>
				/// 同じカードか
				/// </summary>
				public bool IsSameCard(CardProduct.CardPrinting a)
				{
					// The printing is compared with the card by reference through Card, so a
					// copy with equal contents does not match.
					return a.Card.Card == this.Card;
				}
            }
		}
	}
}
