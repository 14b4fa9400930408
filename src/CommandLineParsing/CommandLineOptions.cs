/*
 * Parses the process's command-line arguments into a dictionary of option names and values when
 * constructed. Arguments that carry the prefix are split at the first separator. GetOption looks
 * names up with the same case folding.
 */
using System;
using System.Collections.Generic;

namespace CommandLineParsing
{
	/// <summary>
	/// コマンドライン引数の解析
	/// </summary>
	internal class CommandLineOptions
	{
		private readonly bool ignoreCase;
		private Dictionary< string, string > options;

		public Dictionary< string, string > Options
		{
			get { return options; }
			private set { options = value; }
		}

		public CommandLineOptions( string prefix, string separator ) : this( prefix, separator, false )
		{
		}

		public CommandLineOptions( string prefix, string separator, bool ignoreCase )
		{
			this.ignoreCase = ignoreCase;
			Options = new Dictionary< string, string >();
			// GetCommandLineArgs lists the executable path first, so with an empty prefix the path
			// becomes a key as well.
			foreach( string arg in Environment.GetCommandLineArgs() )
			{
				string option = arg;
				if( option.StartsWith( prefix ) || prefix.Length == 0 )
				{
					option = option.Substring( prefix.Length );
					int index = option.IndexOf( separator );
					if( index == -1 )
					{
						// Example with prefix / and separator =: /Mode=Fast stores Mode→Fast, and
						// /Debug stores Debug→null. When a key repeats, the last value is kept.
						Options[ this.ignoreCase ? option.ToLower() : option ] = null;
					}
					else
					{
						string key = option.Substring( 0, index );
						string value = option.Substring( index + separator.Length );
						Options[ this.ignoreCase ? key.ToLower() : key ] = value;
					}
				}
			}
		}

		public string GetOption( string name, string defaultValue )
		{
			string value;
			if( Options.TryGetValue( ignoreCase ? name.ToLower() : name, out value ) )
			{
				// A flag given without a value returns null here, not defaultValue.
				return value;
			}
			return defaultValue;
		}
	}
}
