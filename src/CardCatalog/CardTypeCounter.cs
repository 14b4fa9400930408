/*
 * Renders a single card kind: its only item is that kind, and a nested "card" section turns into a
 * CardCounter that is set to the same kind.
 */
namespace CardCatalog
{
	using Cards;

	internal class CardTypeCounter : Formatting.TemplateProvider<Card.CardKind, CountingContext>
	{
		private Card.CardKind cardType;

		public CardTypeCounter(string name, Card.CardKind cardType, CountingContext context) : base(name, context)
		{
			this.cardType = cardType;
		}

		protected override Card.CardKind[] GetItems()
		{
			Card.CardKind[] items = new Card.CardKind[1];
			items[0] = this.cardType;
			return items;
		}

		protected override Formatting.ITextProvider Resolve(Formatting.SectionedTemplate<CountingContext>.Section section)
		{
			if (section.Name == "card")
			{
				CardCounter counter = new CardCounter(section.Text, this.context);
				// This action hands the kind to the nested counter so that it filters the deck by
				// that kind.
				this.pendingActions.Add(delegate (Card.CardKind type) { counter.cardType = type; });
				return counter;
			}
			return base.Resolve(section);
		}

		protected override void RenderItem()
		{
			// Resetting here restarts per-kind break counting for each kind.
			CardCounter.renderedInTypeCount = 0;
			base.RenderItem();
		}
	}
}
