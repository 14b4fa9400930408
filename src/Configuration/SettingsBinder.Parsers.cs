/*
 * Value entries that turn a setting's stored text into int, long, float, double, bool or DateTime
 * for SettingsBinder. Each one ignores TryParse's result, so text that does not parse, or is out
 * of range, yields the type's default value instead of an error.
 */
using System;

namespace Configuration
{
	internal abstract partial class SettingsBinder
	{
		private class IntParser : ValueEntry< int >
		{
			public IntParser( SettingsBinder binder ) : base( binder )
			{
			}

			protected override int ReadEntry( string text )
			{
				int value;
				// For example, "abc" and "99999999999" both give 0.
				int.TryParse( text, out value );
				return value;
			}

			protected override object DefaultValue
			{
				get { return 0; }
			}
		}

		private class LongParser : ValueEntry< long >
		{
			public LongParser( SettingsBinder binder ) : base( binder )
			{
			}

			protected override long ReadEntry( string text )
			{
				long value;
				// Values past the long range also give 0.
				long.TryParse( text, out value );
				return value;
			}

			protected override object DefaultValue
			{
				get { return 0; }
			}
		}

		private class FloatParser : ValueEntry< float >
		{
			public FloatParser( SettingsBinder binder ) : base( binder )
			{
			}

			protected override float ReadEntry( string text )
			{
				float value;
				// Float and double parsing use the current culture, so a decimal separator from
				// another culture may not parse.
				float.TryParse( text, out value );
				return value;
			}

			protected override object DefaultValue
			{
				get { return 0f; }
			}
		}

		private class DoubleParser : ValueEntry< double >
		{
			public DoubleParser( SettingsBinder binder ) : base( binder )
			{
			}

			protected override double ReadEntry( string text )
			{
				double value;
				double.TryParse( text, out value );
				return value;
			}

			protected override object DefaultValue
			{
				get { return 0f; }
			}
		}

		private class BoolParser : ValueEntry< bool >
		{
			public BoolParser( SettingsBinder binder ) : base( binder )
			{
			}

			protected override bool ReadEntry( string text )
			{
				bool value;
				// Accepts True or False in any case, with surrounding spaces allowed; "1" or "yes"
				// give false.
				bool.TryParse( text, out value );
				return value;
			}

			protected override object DefaultValue
			{
				get { return false; }
			}
		}

		private class DateTimeParser : ValueEntry< DateTime >
		{
			public DateTimeParser( SettingsBinder binder ) : base( binder )
			{
			}

			protected override DateTime ReadEntry( string text )
			{
				DateTime value;
				// Unparseable text leaves DateTime.MinValue, the same value as DefaultValue.
				DateTime.TryParse( text, out value );
				return value;
			}

			protected override object DefaultValue
			{
				get { return DateTime.MinValue; }
			}
		}
	}
}
