namespace App.Lookup
{
	using System.Collections.Generic;

	internal class CallbackResolver : Formatting.SectionedTemplate<CardFieldContext>
	{
		public delegate string ValueFactory();

		private Dictionary<string, ValueFactory> factories;

		private string text;
		public void Register(string key, ValueFactory factory)
		{
			this.factories[key] = factory;
		}

		public override string Localize(string key)
		{
			ValueFactory factory;
			if (this.factories.TryGetValue(key, out factory))
			{
				return factory.Invoke();
			}
			return base.Localize(key);
		}
	}
}
