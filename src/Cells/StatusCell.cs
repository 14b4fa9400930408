/*
 * A grid cell that shows the amount of one cost entry of its row's card, chosen by CostIndex. It
 * turns bold red when that entry is in slot 1 with an amount of two or more.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using Cards;

namespace Cells
{
	internal class StatusCell : DataGridViewTextBoxCell, ICellState
	{
		private int costIndex;

		public int CostIndex
		{
			get
			{
				return costIndex;
			}
			set
			{
				costIndex = value;
			}
		}

		public Card.CostEntry? Entry
		{
			get
			{
				// OwningRow must be a CardBrowser.CardGridRow; the cast throws otherwise, including
				// when the cell is not yet in a row.
				Card.CostEntry [] costs = ((CardBrowser.CardGridRow) OwningRow).Card.Costs;

				if (costs.Length == 0)
					return null;

				// When the first entry is slot 1, CostIndex indexes the array directly. Otherwise
				// the entry whose slot equals CostIndex + 1 is searched for, so CostIndex 2 finds
				// slot 3 or yields null.
				if (costs [0].Slot == 1)
					return CostIndex < costs.Length ? (Card.CostEntry?) costs [CostIndex] : null;
				else
				{
					int index = Array.FindIndex (costs, entry => MatchesSlot (entry));
					return index == -1 ? (Card.CostEntry?) null : costs [index];
				}
			}
		}

		public string GetText ()
		{
			return Value.ToString ();
		}

		public object GetCellValue ()
		{
			return Entry == null ? null : (object) Entry.Value.Amount;
		}

		public void Reset ()
		{
			// Value is taken from the current entry before styling, so GetText shows the same
			// amount the highlight was judged on.
			Value = GetCellValue ();
			Refresh ();
		}

		public void Refresh ()
		{
			// This only sets the highlight; nothing in this cell resets Font or ForeColor.
			if (Entry != null && 2 <= Entry.Value.Amount && Entry.Value.Slot == 1)
			{
				Style.Font = new Font (App.Settings.AppResources.NormalFont, FontStyle.Bold);
				Style.ForeColor = Color.Red;
			}
		}

		private bool MatchesSlot (Card.CostEntry entry)
		{
			return entry.Slot == this.CostIndex + 1;
		}
	}
}
