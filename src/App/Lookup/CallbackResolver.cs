/*
 * Renders one card into an HTML template: ToHtml loads the template, sets up a context holding the
 * card, rebuilds the child sections and renders them. Callbacks added through Register take
 * priority over the base lookup when placeholders are resolved.
 */
namespace App.Lookup
{
	using System.Collections.Generic;

	internal class CallbackResolver : Formatting.SectionedTemplate<CardFieldContext>
	{
		public delegate string ValueFactory();

		private Dictionary<string, ValueFactory> factories = new Dictionary<string, ValueFactory>();

		private string text;

		/// <summary>
		/// カードテンプレートにカードを埋め込んだHTMLを返す
		/// </summary>
		public string ToHtml(Cards.Card card)
		{
			// The template is re-read and the children cleared on every call, so one instance can
			// render many cards in turn.
			string path = App.Settings.AppPaths.GetTemplateFilePath(App.Settings.TemplateKind.First);
			this.text = System.IO.File.ReadAllText(path, App.Settings.AppResources.ShiftJis);
			this.context = new CardFieldContext { Card = card };
			this.children.Clear();
			this.AddSections(this.text);
			return this.Render();
		}

		protected override Formatting.ITextProvider Resolve(Section section)
		{
			switch (section.Name)
			{
				// The "color" section only loads color names into the context; it breaks rather
				// than returns, so the base still resolves its text.
				case "color":
					this.context.LoadColorNames(section.Text);
					break;
				case "cost":
					return new CardFieldProvider(section.Text, this.context);
			}
			return base.Resolve(section);
		}
		/// <summary>
		/// A second registration for the same key replaces the first.
		/// </summary>
		public void Register(string key, ValueFactory factory)
		{
			this.factories[key] = factory;
		}

		public override string Localize(string key)
		{
			ValueFactory factory;
			// Factories run on every lookup, so each use of a key gets a fresh value.
			if (this.factories.TryGetValue(key, out factory))
			{
				return factory.Invoke();
			}
			return base.Localize(key);
		}
	}
}
