/*
 * Reads burst tags from a card's step labels into at most two entries. The first is the text after
 * the colon of the first label that matches BurstPattern. The second is a fixed "Sバースト" entry,
 * added when any label starts with 【Sバースト. Every entry has rank 1, and entries sort by their text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Abilities;
using Cards;

namespace AbilityText
{
	/// <summary>
	/// 【バースト】【Sバースト】
	/// </summary>
	internal class SBurstText : RuleBase< SBurstText.SBurstEntry >
	{
		public SBurstText()
		{
		}

		protected override SBurstEntry[] ToEffect( CardText text )
		{
			List< SBurstEntry > entries = new List< SBurstEntry >();
			SBurstEntry entry = ParseEntry( text );
			if( entry != null )
			{
				entries.Add( entry );
			}
			// A single 【Sバースト：X】 label yields both entries: "X" from ParseEntry and "Sバースト" from
			// here.
			if( Array.Exists( text.StepLabels, line => line.StartsWith( "【Sバースト" ) ) )
			{
				SBurstEntry sburst = new SBurstEntry();
				sburst.Text = "Sバースト";
				entries.Add( sburst );
			}
			return entries.ToArray();
		}

		private SBurstEntry ParseEntry( CardText text )
		{
			foreach( string line in text.StepLabels )
			{
				Match match = BurstPattern.Match( line );
				if( match.Success )
				{
					SBurstEntry entry = new SBurstEntry();
					entry.Text = match.Groups["string"].Value;
					return entry;
				}
			}
			return null;
		}

		protected override Skill Resolve()
		{
			return new SBurstText();
		}

		/// <summary>
		/// S and 転召 are both optional, so 【バースト転召：X】 also matches and yields X.
		/// </summary>
		private static Regex BurstPattern = new Regex( "【S?バースト(転召)?：(?<string>[^】]+)】" );

		internal class SBurstEntry : OrderedItem
		{
			public string Text;

			public SBurstEntry() : base( 1 )
			{
			}

			public override int CompareKind( OrderedItem other )
			{
				// string.CompareTo is culture-sensitive, so the order follows the current culture.
				return Format.CompareTo( other.Format );
			}

			public override string Format
			{
				get
				{
					return Text;
				}
			}
		}
	}
}
