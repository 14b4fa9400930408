/*
 * Three importers, each reading a tab-separated master file and copying its second column,
 * URI-unescaped, onto the matching card: flavor text, English name or reading. Each one passes its
 * file kind to CardDataFile and returns false when LoadIfCurrent gives no lines. A row is matched
 * to a card when its first column equals the card's FullName.
 */
using System;
using App.Settings;
using Cards;

namespace App.Furigana
{
	/// <summary>
	/// フレーバーテキストの取り込み
	/// </summary>
	internal class FlavorTextImporter : CardDataFile, ICatalog
	{
		public FlavorTextImporter() : base( MasterFileKind.Variant11 )
		{
			Title = "フレーバーテキスト";
		}

		public bool Load()
		{
			string[] lines;
			if( ( lines = LoadIfCurrent() ) == null )
			{
				return false;
			}
			// The first two lines are skipped. Every later line must have at least two
			// tab-separated columns, or columns[1] throws.
			for( int i = 2; i < lines.Length; i++ )
			{
				string[] columns = lines[i].Split( '\t' );
				// Each row does a linear search. A row naming no known card is ignored, and when
				// names repeat the first card found wins.
				Card card = CardRepository.Cards.Items.Find( c => c.FullName == columns[0] );
				if( card != null )
				{
					card.FlavorText = Uri.UnescapeDataString( columns[1] );
					// A value of "-" is stored as null.
					if( card.FlavorText == "-" )
					{
						card.FlavorText = null;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// 英語表記の取り込み
	/// </summary>
	internal class EnglishNameImporter : CardDataFile, ICatalog
	{
		public EnglishNameImporter() : base( MasterFileKind.Variant12 )
		{
			Title = "英語表記";
		}

		public bool Load()
		{
			string[] lines;
			if( ( lines = LoadIfCurrent() ) == null )
			{
				return false;
			}
			for( int i = 2; i < lines.Length; i++ )
			{
				// Same row layout as the flavor importer, without the "-" rule.
				string[] columns = lines[i].Split( '\t' );
				Card card = CardRepository.Cards.Items.Find( c => c.FullName == columns[0] );
				if( card != null )
				{
					card.EnglishName = Uri.UnescapeDataString( columns[1] );
				}
			}
			return true;
		}
	}

	/// <summary>
	/// カード読み仮名の取り込み
	/// </summary>
	internal class KanaImporter : CardDataFile, ICatalog
	{
		public KanaImporter() : base( MasterFileKind.Variant13 )
		{
			Title = "カード読み仮名";
		}

		public bool Load()
		{
			string[] lines;
			if( ( lines = LoadIfCurrent() ) == null )
			{
				return false;
			}
			for( int i = 2; i < lines.Length; i++ )
			{
				// Same row layout as the flavor importer, without the "-" rule.
				string[] columns = lines[i].Split( '\t' );
				Card card = CardRepository.Cards.Items.Find( c => c.FullName == columns[0] );
				if( card != null )
				{
					card.AlternateTitle = Uri.UnescapeDataString( columns[1] );
				}
			}
			return true;
		}
	}
}
