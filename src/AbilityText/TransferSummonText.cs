/*
 * Turns the first usable 【転召：…】 step label into one entry. The entry is either cost-based, such as
 * コスト5以上/area, or tied to a tribe record found by its keyword. ParseEntry tries the cost regex
 * before the genealogy regex on each line, and ToEffect wraps the result in an array of zero or
 * one element. Cost entries rank 1 and genealogy entries rank 2. ContainsTribe later searches the
 * stored Items for a given tribe.
 */
using System;
using System.Text.RegularExpressions;
using Abilities;
using App.Settings;
using Cards;

namespace AbilityText
{
	/// <summary>
	/// 【転召】
	/// </summary>
	internal class TransferSummonText : RuleBase< TransferSummonText.TransferEntry >
	{
		public TransferSummonText()
		{
		}

		/// <summary>
		/// Only genealogy-based entries can match; cost-based entries are filtered out first. The test
		/// is reference equality on the record.
		/// </summary>
		public bool ContainsTribe( Tribe tribe )
		{
			foreach( TransferEntry entry in Array.FindAll( Items, item => item is GenealogyEntry ) )
			{
				if( ( (GenealogyEntry)entry ).Tribe == tribe )
				{
					return true;
				}
			}
			return false;
		}

		protected override TransferEntry[] ToEffect( CardText text )
		{
			TransferEntry entry = ParseEntry( text );
			if( entry == null )
			{
				return new TransferEntry[0];
			}
			return new TransferEntry[] { entry };
		}

		private TransferEntry ParseEntry( CardText text )
		{
			foreach( string line in text.StepLabels )
			{
				Match match = CostPattern.Match( line );
				if( match.Success )
				{
					int cost;
					// Digits that overflow int fail here. The continue then skips the genealogy
					// test too, so such a line yields nothing.
					if( !int.TryParse( match.Groups["cost"].Value, out cost ) )
					{
						continue;
					}
					CostEntry costEntry = new CostEntry();
					costEntry.Cost = cost;
					costEntry.Area = match.Groups["area"].Value;
					return costEntry;
				}

				// This runs only after the cost regex failed. GenealogyPattern would also match
				// cost lines, taking コスト5以上 as the keyword.
				match = GenealogyPattern.Match( line );
				if( match.Success )
				{
					string genealogy = match.Groups["Genealogy"].Value;
					// The first record whose Keyword equals the text is used. An unknown keyword
					// leaves record null, and the loop moves on to the next label.
					Tribe record = CardRepository.Tribes.Tribes.Find( r => r.Keyword == genealogy );
					if( record != null )
					{
						GenealogyEntry genealogyEntry = new GenealogyEntry();
						genealogyEntry.Tribe = record;
						genealogyEntry.Area = match.Groups["area"].Value;
						return genealogyEntry;
					}
				}
			}
			return null;
		}

		protected override Skill Resolve()
		{
			return new TransferSummonText();
		}

		/// <summary>
		/// For example, 【転召：コスト5以上/X】 gives cost 5 and area X; the area runs to the closing 】.
		/// </summary>
		private static Regex CostPattern = new Regex( "【転召：コスト(?<cost>[\\d]+)以上/(?<area>[^】]+)】" );
		private static Regex GenealogyPattern = new Regex( "【転召：(?<Genealogy>[^/]+)/(?<area>[^】]+)】" );

		internal abstract class TransferEntry : OrderedItem
		{
			public string Area;

			public TransferEntry( int rank ) : base( rank )
			{
			}
		}

		private class CostEntry : TransferEntry
		{
			public int Cost;

			public CostEntry() : base( 1 )
			{
			}

			/// <summary>
			/// Assumes other is a CostEntry, since the cast throws otherwise. Orders by cost, then
			/// by area.
			/// </summary>
			public override int CompareKind( OrderedItem other )
			{
				CostEntry entry = (CostEntry)other;
				if( Cost != entry.Cost )
				{
					return Cost.CompareTo( entry.Cost );
				}
				return Area.CompareTo( entry.Area );
			}

			public override string Format
			{
				get
				{
					return string.Format( "コスト{0}以上/{1}", Cost.ToString(), Area );
				}
			}
		}

		private class GenealogyEntry : TransferEntry
		{
			public Tribe Tribe;

			public GenealogyEntry() : base( 2 )
			{
			}

			/// <summary>
			/// Different tribe records order by keyword; the same record falls back to ordering by
			/// area.
			/// </summary>
			public override int CompareKind( OrderedItem other )
			{
				GenealogyEntry entry = (GenealogyEntry)other;
				if( Tribe != entry.Tribe )
				{
					return Tribe.Keyword.CompareTo( entry.Tribe.Keyword );
				}
				return Area.CompareTo( entry.Area );
			}

			public override string Format
			{
				get
				{
					return string.Format( "{0}/{1}", Tribe.Keyword.ToString(), Area );
				}
			}
		}
	}
}
