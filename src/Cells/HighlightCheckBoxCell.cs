/*
 * A checkbox cell shaded aqua while checked; a null Value throws on the bool cast.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Cells
{
	internal class HighlightCheckBoxCell : DataGridViewCheckBoxCell
	{
		public void UpdateHighlight()
		{
			if( (bool)this.Value )
			{
				this.Style.BackColor = Color.Aqua;
				return;
			}
			this.Style = null;
		}

		public HighlightCheckBoxCell()
		{
		}
	}
}
