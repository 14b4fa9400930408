/*
 * Adds no behavior; it passes its name and context to its base.
 */
namespace App.Lookup
{
	using Cards;

	internal class NumberCounter : Formatting.TemplateProvider<int, CardFieldContext>
	{
		public NumberCounter(string name, CardFieldContext context) : base(name, context)
		{
		}
	}
}
