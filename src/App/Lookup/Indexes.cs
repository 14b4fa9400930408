/*
 * Three named providers over card-field contexts that add nothing to TemplateProvider: two over
 * int values and one over Brave values. Each passes its name and context to the base.
 */
using Cards;
using Formatting;

namespace App.Lookup
{
	internal class NumericIndex : TemplateProvider< int, CardFieldContext >
	{
		public NumericIndex( string name, CardFieldContext context ) : base( name, context )
		{
		}
	}

	internal class ReferenceIndex : TemplateProvider< Brave, CardFieldContext >
	{
		public ReferenceIndex( string name, CardFieldContext context ) : base( name, context )
		{
		}
	}

	internal class OrdinalIndex : TemplateProvider< int, CardFieldContext >
	{
		public OrdinalIndex( string name, CardFieldContext context ) : base( name, context )
		{
		}
	}
}
