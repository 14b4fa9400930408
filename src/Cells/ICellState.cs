/*
 * Contract for cell state objects that refresh, reset and render their text.
 */
namespace Cells
{
	internal interface ICellState
	{
		void Refresh();
		void Reset();
		string GetText();
	}
}
