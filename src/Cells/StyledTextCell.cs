/*
 * Grid cell whose Value is recomputed on each SourceCard assignment: null for no card, otherwise
 * Query, or Tag with Query as tooltip when long names are off.
 */
using System.Windows.Forms;
using Cards;
using App.Settings;

namespace Cells {
	class StyledTextCell: DataGridViewTextBoxCell {
		private CardEntry sourceCard;
		public CardEntry SourceCard {
			get {
				return this.sourceCard;
			}
			set {
				this.sourceCard=value;
				this.UpdateValue();
			}
		}
		private void UpdateValue() {
			// The setting is read only here, so a later change shows only once SourceCard is
			// assigned again.
			if(this.sourceCard == null)		this.Value=null;
			else if(AppSettings.Instance.UseLongName)		this.Value=this.sourceCard.Info.Query;
			else {
				this.Value=this.sourceCard.Info.Tag;
				this.ToolTipText=this.sourceCard.Info.Query;
			}
		}
	}
}
