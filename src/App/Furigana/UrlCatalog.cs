/*
 * Reads a tab-separated list of page URLs, keyed by PageKind, into a dictionary and exposes them
 * by kind. Load skips the first two lines, keeps rows whose first column parses as a PageKind, and
 * sets the static BaseUrl from the home page entry.
 */
using System;
using System.Collections.Generic;
using App.Settings;
using Cards;

namespace App.Furigana
{
	/// <summary>
	/// サイトURL (url.txt) の取り込み
	/// 3行目以降が「ページ種別 タブ URL」
	/// </summary>
	internal class UrlCatalog : CardDataFile, ICatalog
	{
		/// <summary>
		/// ページ種別
		/// </summary>
		public enum PageKind
		{
			HomePage,
			ImportUrls,
			OfficialCardPage,
			OfficialFaqPage,
			WikiPage,
			RakutenTop,
			RakutenItems,
			YahooAuction,
			CardDataReportPage,
			ExtraDataReportPage,
			VersionList,
			DataFiles,
		}

		private readonly Dictionary<PageKind, string> pages = new Dictionary<PageKind, string>();

		/// <summary>
		/// ホームページのURL
		/// </summary>
		public static string BaseUrl { get; private set; }

		public UrlCatalog() : base( MasterFileKind.Variant15 )
		{
			Title = "サイトURL";
		}

		public bool Load()
		{
			string[] lines;
			// When LoadIfCurrent returns null, Load reports false and leaves pages and BaseUrl as
			// they were.
			if( ( lines = LoadIfCurrent() ) == null )
			{
				return false;
			}
			for( int i = 2; i < lines.Length; i++ )
			{
				string[] columns = lines[i].Split( '\t' );
				PageKind kind;
				if( columns.Length >= 2 && Enum.TryParse( columns[0], out kind ) )
				{
					// A later line for the same kind overwrites an earlier one. Enum.TryParse here
					// is case-sensitive and also accepts numeric text such as "0".
					pages[kind] = columns[1];
				}
			}
			BaseUrl = GetPage( PageKind.HomePage );
			return true;
		}

		/// <summary>
		/// ページのURL（無ければ空文字）
		/// </summary>
		public string GetPage( PageKind kind )
		{
			string url;
			return pages.TryGetValue( kind, out url ) ? url : string.Empty;
		}
	}
}
