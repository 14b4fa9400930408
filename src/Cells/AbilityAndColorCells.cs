/*
 * Three grid cells that take their data from the Card of the owning CardGridRow: its skills, its
 * colors, and its title. Each one gives display text through GetText, a sort and stored value
 * through GetSortValue, sets Value in Reset, and sets a plain back color in Refresh when the card
 * has exactly one color. ManaBarCell and NameCell paint multi-color backgrounds themselves in
 * PaintCell whenever IsCustomPainted is true. The painting uses solid color bands with gradient
 * bands between them, and ManaBarCell reuses NameCell.DrawGradient for the gradients. Each cell
 * must sit in a CardGridRow, because every data property casts OwningRow.
 */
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
	class AbilityCell : System.Windows.Forms.DataGridViewTextBoxCell, ICellState
	{
		/// <summary>
		/// 自身の生成パラメータ(除去)
		/// </summary>
		public Skill[] Skills
		{
			get
			{
				// The cast throws if the row is not a CardGridRow, and there is no row until the
				// cell is attached to a grid.
				return ((CardGridRow)(this.OwningRow)).Card.Skills;
			}
		}
		/// <summary>
		/// 表示文字列か
		/// </summary>
		public string GetText()
		{
			if (this.Skills == null || this.Skills.Length == 0)
			{
				return null;
			}

			// Each skill shows its Query, plus its Value in parentheses when that Value is
			// non-empty. For example, "Haste" with an empty Value and "Draw" with "2" give
			// "Haste/Draw ( 2 )".
			return string.Join("/", System.Array.ConvertAll(this.Skills, new System.Converter<Skill, string>(delegate (Skill skill) { return skill.Entry.Query + (skill.Entry.Value.Length == 0 ? string.Empty : string.Format(" ( {0} )", skill.Entry.Value)); })));
		}
		/// <summary>
		/// データベース保存値・ソート順
		/// </summary>
		public object GetSortValue()
		{
			// UseLongName picks between Queries joined by "/" and Tags run together with no
			// separator. An empty Skills array gives an empty string here, whereas GetText gives
			// null.
			if (AppSettings.Instance.UseLongName)
				return string.Join("/", System.Array.ConvertAll(this.Skills, new System.Converter<Skill, string>(delegate (Skill skill) { return skill.Entry.Query; })));
			else
				return string.Join("",System.Array.ConvertAll(this.Skills, new System.Converter<Skill, string>(delegate (Skill skill) { return skill.Entry.Tag; })));
		}
		/// <summary>
		/// 表示文字列設定
		/// </summary>
		public void Reset()
		{
			// Value is set again on the next line, so when there are no cards it ends up null
			// through GetText.
			if (this.Skills == null || this.Skills.Length == 0)
			{
				// カードが選択されていないなら消す。
				this.Value = null;
			}
			// Value and ToolTipText both come from GetText, so both are null when the card has no
			// skills.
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

namespace Cells
{
	/// <summary>
	/// 色
	/// </summary>
	class ManaBarCell : System.Windows.Forms.DataGridViewTextBoxCell, ICustomPaintedCell, ICellState
	{
		/// <summary>
		/// 自身の生成パラメータ(除去)
		/// </summary>
		public Card.Element[] Colors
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
			// When Colors is null, the old Value is kept.
			if (this.Colors == null) return;

			string text = string.Empty;
			// All six colors collapse into one fixed label instead of a list of names; text is not
			// used on this path.
			if (this.Colors.Length == 6)
			{
				this.Value = "全色";
			}
			else
			{
				// Two colors are joined with a space, for example "A B". Three to five colors are
				// run together with no separator, and a single color is just its own name.
				string separator = (this.Colors.Length == 2) ? " " : string.Empty;
				foreach (Card.Element color in this.Colors)
				{
					text = text + ((text.Length == 0) ? string.Empty : separator) + Card.ElementsToText(new Card.Element[] { color });
				}
				this.Value = text;
			}
		}
		/// <summary>
		/// 色ハイライト
		/// </summary>
		public void Refresh()
		{
			// Only single-color cells get a style back color, because multi-color cells are filled
			// in PaintCell.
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
			// Reset does not use this; the cell's Value comes from ApplyValue.
			return Card.ElementsToText(this.Colors);
		}
		/// <summary>
		/// データベース保存値か
		/// </summary>
		public object GetSortValue()
		{
			// Names are always space-separated, even for six colors, so the sort value can differ
			// from the displayed Value.
			string text = string.Empty;
			foreach (Card.Element color in this.Colors)
			{
				text = text + ((text.Length == 0) ? string.Empty : " ") + Card.ElementsToText(new Card.Element[] { color });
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
		public void PaintCell(System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
		{
			// A selected cell painted with its selection background gets a flat selection color,
			// and the color bands are not drawn.
			if ((e.PaintParts & System.Windows.Forms.DataGridViewPaintParts.SelectionBackground) == System.Windows.Forms.DataGridViewPaintParts.SelectionBackground && (e.State & System.Windows.Forms.DataGridViewElementStates.Selected) == System.Windows.Forms.DataGridViewElementStates.Selected)
			{
				e.Graphics.FillRectangle(new System.Drawing.SolidBrush(e.CellStyle.SelectionBackColor), e.CellBounds);
			}
			else
			{
				// The whole cell is first filled with the last color, so pixels left over by the
				// integer division at the right edge still show that color.
				e.Graphics.FillRectangle(Card.BrushFor(this.Colors[this.Colors.Length - 1]), e.CellBounds);
				// n colors need 2n−1 bands: n solid and n−1 gradients. For width 100 and 3 colors,
				// bands are 20 wide: solid 0–19, gradient 20–39, solid 40–59, gradient 60–79,
				// solid 80–99.
				int bandWidth = e.CellBounds.Width / (this.Colors.Length * 2 - 1);
				Card.Element previous = this.Colors[0];
				System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(e.CellBounds.X, e.CellBounds.Y, bandWidth, e.CellBounds.Height);
				e.Graphics.FillRectangle(Card.BrushFor(previous), rectangle);
				rectangle.X += bandWidth;
				for(int i = 1; i < this.Colors.Length; i++)
				{
					Card.Element color = this.Colors[i];
					NameCell.DrawGradient(e.Graphics, Card.ColorFor(previous), Card.ColorFor(color), rectangle);
					rectangle.X += bandWidth;
					e.Graphics.FillRectangle(Card.BrushFor(color), rectangle);
					rectangle.X += bandWidth;
					previous = color;
				}
			}
			// Background is removed so the default painting adds text, borders and focus without
			// painting over the custom fill.
			System.Windows.Forms.DataGridViewPaintParts paintParts = e.PaintParts & ~System.Windows.Forms.DataGridViewPaintParts.Background;
			// 描画
			e.Paint(e.ClipBounds, paintParts);
			// Handled stops the grid from painting this cell again by default.
			e.Handled = true;
		}
		/// <summary>
		/// 独自描画するか
		/// </summary>
		public bool IsCustomPainted
		{
			get
			{
				if (this.Colors == null) return false;
				// A single-color cell relies on the Style.BackColor set in Refresh, so default
				// painting is enough.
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
	class NameCell : System.Windows.Forms.DataGridViewTextBoxCell, ICustomPaintedCell, ICellState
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

			// Sets the back color for a single color and shows Title without the alternate title.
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
			// For example, Title "X" with AlternateTitle "Y" gives "X (Y)"; a null alternate title
			// gives just "X".
			return card.Title + ((card.AlternateTitle == null) ? string.Empty : string.Format(" ({0})", card.AlternateTitle));
		}
		/// <summary>
		/// データベース保存値か
		/// </summary>
		public object GetSortValue()
		{
			// Sorting uses only Title and ignores the alternate title.
			return this.CardData.Title;
		}
		/// <summary>
		/// 表示文字列設定
		/// </summary>
		public void Reset()
		{
			this.Value = this.GetText();
			this.ToolTipText = this.GetText();
			// Refresh runs after Value is set so a single-color card also gets its background.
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
		public void PaintCell(System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
		{
			Card card = this.CardData;

			if ((e.PaintParts & System.Windows.Forms.DataGridViewPaintParts.SelectionBackground) == System.Windows.Forms.DataGridViewPaintParts.SelectionBackground && (e.State & System.Windows.Forms.DataGridViewElementStates.Selected) == System.Windows.Forms.DataGridViewElementStates.Selected)
			{
				e.Graphics.FillRectangle(new System.Drawing.SolidBrush(e.CellStyle.SelectionBackColor), e.CellBounds);
			}
			else if (this.CardData.Colors.Length == 2) {
				// 共通色が二つのとき
				var c1 = Card.ColorFor(card.Colors[0]);
				var c2 = Card.ColorFor(card.Colors[1]);

				// Two colors split the cell into thirds: solid, gradient, solid. For example,
				// width 99 gives three bands of 33.
				var width = e.CellBounds.Width / 3;
				var rectangle = new System.Drawing.Rectangle(e.CellBounds.X, e.CellBounds.Y, width, e.CellBounds.Height);
				e.Graphics.FillRectangle(Card.BrushFor(card.Colors[0]), rectangle);
				rectangle.X += width;
				DrawGradient(e.Graphics, c1, c2, rectangle);
				rectangle.X += width;
				e.Graphics.FillRectangle(Card.BrushFor(card.Colors[1]), rectangle);
			}
			else
			{
				// Three or more colors use the same banding as ManaBarCell, with the whole cell
				// first filled in the last color.
				e.Graphics.FillRectangle(Card.BrushFor(card.Colors[this.CardData.Colors.Length - 1]), e.CellBounds);
				int bandWidth = e.CellBounds.Width / (this.CardData.Colors.Length * 2 - 1);
				Card.Element previous = card.Colors[0];
				System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(e.CellBounds.X, e.CellBounds.Y, bandWidth, e.CellBounds.Height);
				e.Graphics.FillRectangle(Card.BrushFor(previous), rectangle);
				rectangle.X += bandWidth;
				for (int i = 1; i < this.CardData.Colors.Length; i++)
				{
					Card.Element color = card.Colors[i];
					DrawGradient(e.Graphics, Card.ColorFor(previous), Card.ColorFor(color), rectangle);
					rectangle.X += bandWidth;
					e.Graphics.FillRectangle(Card.BrushFor(color), rectangle);
					rectangle.X += bandWidth;
					previous = color;
				}
			}
			System.Windows.Forms.DataGridViewPaintParts paintParts = e.PaintParts & ~System.Windows.Forms.DataGridViewPaintParts.Background;
			// 描画
			e.Paint(e.ClipBounds, paintParts);
			e.Handled = true;
		}
		/// <summary>
		/// タイルになる感じの２色表示を行う
		/// </summary>
		public static void DrawGradient(System.Drawing.Graphics graphics, System.Drawing.Color from, System.Drawing.Color to, System.Drawing.Rectangle bounds)
		{
			// The gradient runs horizontally across bounds, from the left color to the right.
			using (System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, from, to, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
			{
				// With TileFlipX, any area past the brush rectangle mirrors the gradient instead
				// of starting it over.
				linearGradientBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
				graphics.FillRectangle(linearGradientBrush, bounds);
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
				// Single-color cards use the style back color from Refresh, and all others are
				// painted here.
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
