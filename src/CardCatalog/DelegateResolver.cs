namespace CardCatalog
{
	using System.Collections.Generic;

	internal class DelegateResolver : Formatting.SectionedTemplate<CountingContext>
	{
		public delegate string ValueProvider();

		private Dictionary<string, ValueProvider> providers;

		private string text;
		public void Register(string key, ValueProvider provider)
		{
			this.providers[key] = provider;
		}

		public override string Localize(string key)
		{
			ValueProvider provider;
			if (this.providers.TryGetValue(key, out provider))
			{
				return provider.Invoke();
			}
			return base.Localize(key);
		}
	}
}
