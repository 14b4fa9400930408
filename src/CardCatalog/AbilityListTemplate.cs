/*
 * Lists the skills of the Card field for a counting template. Card must be set first, and a null
 * skill array gives no items.
 */
using Abilities;
using Cards;
using Formatting;

namespace CardCatalog
{
	internal class AbilityListTemplate : TemplateProvider< Skill, CountingContext >
	{
		public Card Card;

		public AbilityListTemplate( string name, CountingContext context ) : base( name, context )
		{
		}

		protected override Skill[] GetItems()
		{
			if( Card.Skills != null )
			{
				return Card.Skills;
			}
			return new Skill[0];
		}

		public override string Localize( string key )
		{
			// The ability key renders the current skill's entry query; other keys go to the base.
			if( key == "ability" )
			{
				return this.currentValue.Entry.Query;
			}
			return base.Localize( key );
		}
	}
}
