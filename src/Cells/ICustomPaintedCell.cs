using System.Windows.Forms;

namespace Cells
{
	/// <summary>
	/// Cell that paints itself (colour bands, icons) in the grid's CellPainting event.
	/// </summary>
	internal interface ICustomPaintedCell
	{
		int ColumnIndex { get; }

		/// <summary>
		/// 独自描画するか
		/// </summary>
		bool IsCustomPainted { get; }

		/// <summary>
		/// 描画
		/// </summary>
		void PaintCell(DataGridViewCellPaintingEventArgs e);
	}
}
