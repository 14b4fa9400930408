/*
 * Renders a deck into an HTML template: ToHtml loads the template, clears the children and the
 * running card count, and resolves sections. Each section named by a card-type key becomes a
 * CardTypeCounter, and callbacks added through Register take priority over the base lookup.
 */
namespace CardCatalog
{
	using System.Collections.Generic;

	internal class DelegateResolver : Formatting.SectionedTemplate<CountingContext>
	{
		public delegate string ValueProvider();

		private Dictionary<string, ValueProvider> providers = new Dictionary<string, ValueProvider>();

		private string text;

		/// <summary>
		/// デッキテンプレートにデッキを埋め込んだHTMLを返す
		/// </summary>
		public string ToHtml(App.Favorites.Deck deck)
		{
			string path = App.Settings.AppPaths.GetTemplateFilePath(App.Settings.TemplateKind.None);
			this.text = System.IO.File.ReadAllText(path, App.Settings.AppResources.ShiftJis);
			this.context = new CountingContext { deck = deck };
			this.children.Clear();
			// The count must be cleared before AddSections and Render, or breaks would carry over
			// from the previous deck.
			CardCounter.renderedCount = 0;
			this.AddSections(this.text);
			return this.Render();
		}

		protected override Formatting.ITextProvider Resolve(Section section)
		{
			if (section.Name == "setting")
			{
				// The "setting" section loads the card counts but does not return, so it still
				// goes through the type check and the base.
				this.context.LoadCardCounts(section.Text);
			}
			foreach (Cards.Card.CardKind cardType in Cards.Card.CardTypeOrder())
			{
				// Kinds are tried in CardTypeOrder, and the first kind whose key equals the
				// section name wins.
				if (Cards.Card.CardTypeKey(cardType) == section.Name)
				{
					return new CardTypeCounter(section.Text, cardType, this.context);
				}
			}
			return base.Resolve(section);
		}
		/// <summary>
		/// A second registration for the same key replaces the first.
		/// </summary>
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
