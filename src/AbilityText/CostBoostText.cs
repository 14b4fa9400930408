/*
 * Reads the first step label that carries a 【増食：コスト…】 tag and makes one entry per slash-separated
 * cost, each marked with whether the tag ends in 以下. Exact costs get rank 1 and or-below costs
 * rank 2. Within a kind, entries are ordered by cost and then by their formatted text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Abilities;
using Cards;

namespace AbilityText
{
	/// <summary>
	/// 【増食】
	/// </summary>
	internal class CostBoostText : RuleBase< CostBoostText.BoostEntry >
	{
		public CostBoostText()
		{
		}

		protected override BoostEntry[] ToEffect( CardText text )
		{
			List< BoostEntry > entries = new List< BoostEntry >();
			foreach( string line in text.StepLabels )
			{
				Match match = BoostPattern.Match( line );
				if( match.Success )
				{
					string costs = match.Groups["cost"].Value;
					// The group is written (以下)*, so it is empty unless 以下 is present. For
					// example, 【増食：コスト2/3以下】 gives costs "2/3" and isOrBelow true.
					bool isOrBelow = match.Groups["lower"].Value != string.Empty;
					// Pieces that are not integers are skipped. "2/3" yields two or-below entries,
					// with Cost 2 and Cost 3.
					foreach( string cost in costs.Split( '/' ) )
					{
						int value;
						if( int.TryParse( cost, out value ) )
						{
							BoostCostEntry entry = new BoostCostEntry( isOrBelow );
							entry.Cost = value;
							entries.Add( entry );
						}
					}
					// Only the first matching label counts; later labels are never read.
					return entries.ToArray();
				}
			}
			return new BoostEntry[0];
		}

		protected override Skill Resolve()
		{
			return new CostBoostText();
		}

		private static Regex BoostPattern = new Regex( "【増食：コスト(?<cost>[^】以]+)(?<lower>以下)*】" );

		internal abstract class BoostEntry : OrderedItem
		{
			public BoostEntry( int rank ) : base( rank )
			{
			}
		}

		private class BoostCostEntry : BoostEntry
		{
			public int Cost;
			public bool IsOrBelow;

			public BoostCostEntry( bool isOrBelow ) : base( isOrBelow ? 2 : 1 )
			{
				IsOrBelow = isOrBelow;
			}

			/// <summary>
			/// Assumes other is a BoostCostEntry; the cast throws InvalidCastException otherwise.
			/// </summary>
			public override int CompareKind( OrderedItem other )
			{
				BoostCostEntry entry = (BoostCostEntry)other;
				if( Cost == entry.Cost )
				{
					return Format.CompareTo( entry.Format );
				}
				return Cost.CompareTo( entry.Cost );
			}

			public override string Format
			{
				get
				{
					return string.Concat( string.Format( "コスト{0}", Cost.ToString() ), IsOrBelow ? "以下" : string.Empty );
				}
			}
		}
	}
}
