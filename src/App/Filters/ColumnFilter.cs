/*
 * Builds the extra items of a column's filter menu: a non-blank item, a blank item, and then one
 * item per premade entry in repository order. An item matches a cell either by its non-empty text
 * or by whether the cell's SourceCard is the item's record.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Settings;
using Cards;
using Cells;

namespace App.Filters
{
	/// <summary>
	/// カード種別で絞り込むフィルタ
	/// </summary>
	internal class ColumnFilter : ColumnFilterMenuBase
	{
		public ColumnFilter( DataGridViewColumn column ) : base( column, false )
		{
		}

		public ColumnFilter( DataGridViewColumn column, bool rebuild ) : base( column, rebuild )
		{
		}

		protected override List< FilterMenuItem > CreateExtraItems()
		{
			List< FilterMenuItem > items = new List< FilterMenuItem >();
			foreach( CardEntry entry in CardRepository.PremadeInfos.Entries )
			{
				ColumnFilterItem item = new ColumnFilterItem();
				// When UseLongName is true the query is shown alone; when false it is prefixed
				// with the tag and a space.
				item.Text = AppSettings.Instance.UseLongName ? entry.Info.Query : string.Concat( entry.Info.Tag, " ", entry.Info.Query );
				item.Record = entry;
				items.Add( item );
			}

			ColumnFilterItem nonBlank = new ColumnFilterItem();
			nonBlank.Text = "<<空白以外>>";
			nonBlank.IsNonBlank = true;
			// These are inserted after the loop at indexes 0 and 1, so the two special items
			// always head the list.
			items.Insert( 0, nonBlank );

			ColumnFilterItem blank = new ColumnFilterItem();
			blank.Text = "<<空白>>";
			// The blank item keeps Record null, so it matches cells whose SourceCard is null.
			items.Insert( 1, blank );
			return items;
		}

		protected class ColumnFilterItem : FilterMenuItem
		{
			public bool IsNonBlank;
			public CardEntry Record;

			/// <summary>
			/// The caption uses only the query, without the tag that Text may carry.
			/// </summary>
			public override string GetCaption()
			{
				if( IsNonBlank )
				{
					return "空白以外";
				}
				if( Record != null )
				{
					return Record.Info.Query;
				}
				return "空白";
			}

			public override bool Matches( DataGridViewCell cell )
			{
				if( IsNonBlank )
				{
					// Value is cast to string, so a non-string value throws. Whitespace-only text
					// counts as blank.
					return cell.Value != null && !( ( (string)cell.Value ).Trim() == string.Empty );
				}
				// Every other item requires the cell to be a StyledTextCell.
				StyledTextCell styled = (StyledTextCell)cell;
				return styled.SourceCard == Record;
			}

			public ColumnFilterItem()
			{
			}
		}
	}
}
