/*
 * Caches card text in memory and on disk. Kana and normal text use separate dictionaries and file
 * names, chosen by the KanaEnabled setting at each call. Each file begins with LastUpdateSerial,
 * and Load accepts a file only while it still begins with the current serial, so text saved under
 * an older serial is ignored. Save writes both the memory entry and the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Settings;
using Cards;

namespace CardBrowser
{
	/// <summary>
	/// カードテキストのキャッシュ
	/// </summary>
	internal class CardTextStore
	{
		private Dictionary< Card, string > normalTexts;
		private Dictionary< Card, string > kanaTexts;

		public CardTextStore()
		{
			normalTexts = new Dictionary< Card, string >();
			kanaTexts = new Dictionary< Card, string >();
			// Errors while deleting are swallowed. The flag is reset only when an existing
			// directory was deleted.
			if( AppSettings.Instance.ClearTextCache )
			{
				try
				{
					if( Directory.Exists( AppPaths.TextCacheDirectory ) )
					{
						Directory.Delete( AppPaths.TextCacheDirectory, true );
						AppSettings.Instance.ClearTextCache = false;
						AppSettings.Instance.Save();
					}
				}
				catch
				{
				}
			}
			if( !Directory.Exists( AppPaths.TextCacheDirectory ) )
			{
				Directory.CreateDirectory( AppPaths.TextCacheDirectory );
			}
		}

		private Dictionary< Card, string > CurrentCache
		{
			get
			{
				if( AppSettings.Instance.KanaEnabled )
				{
					return kanaTexts;
				}
				return normalTexts;
			}
		}

		public string Load( Card card )
		{
			if( card == null )
			{
				return null;
			}
			string text = null;
			if( CurrentCache.TryGetValue( card, out text ) )
			{
				return text;
			}
			string path = GetPath( card );
			if( File.Exists( path ) )
			{
				try
				{
					string content = File.ReadAllText( path );
					// A file with another serial is left on disk and null is returned; read errors
					// also give null.
					if( content.StartsWith( AppSettings.Instance.LastUpdateSerial ) )
					{
						content = content.Substring( AppSettings.Instance.LastUpdateSerial.Length );
						CurrentCache[ card ] = content;
						return content;
					}
				}
				catch
				{
				}
			}
			return null;
		}

		public void Save( Card card, string text )
		{
			CurrentCache[ card ] = text;
			string content = AppSettings.Instance.LastUpdateSerial + text;
			string path = CardTextStore.GetPath( card );
			// There is no try block here, so an IO error reaches the caller after the memory entry
			// is already set.
			File.WriteAllText( path, content );
		}

		private static string GetPath( Card card )
		{
			string name = card.FullName;
			string folder = string.Empty;
			if( name.Contains( "-" ) )
			{
				// Example: FullName AB-012 goes to folder AB as AB-012.txt, or as AB-012_k.txt
				// with kana on. A name without '-' goes straight into the cache root.
				folder = name.Substring( 0, name.IndexOf( '-' ) );
			}
			string directory = Path.Combine( AppPaths.TextCacheDirectory, folder );
			if( !Directory.Exists( directory ) )
			{
				try
				{
					Directory.CreateDirectory( directory );
				}
				catch
				{
					// If the subfolder cannot be created, the file goes in the cache root instead.
					directory = AppPaths.TextCacheDirectory;
				}
			}
			string suffix = AppSettings.Instance.KanaEnabled ? "_k" : "";
			return Path.Combine( directory, string.Format( "{0}{1}.txt", name, suffix ) );
		}
	}
}
