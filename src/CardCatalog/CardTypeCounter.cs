namespace CardCatalog
{
	using Cards;

	internal class CardTypeCounter : Formatting.TemplateProvider<Card.CardType2, CountingContext>
	{
		private Card.CardType2 cardType;

		public CardTypeCounter(string name, Card.CardType2 cardType, CountingContext context) : base(name, context)
		{
			this.cardType = cardType;
		}

		protected override Card.CardType2[] GetItems()
		{
			Card.CardType2[] items = new Card.CardType2[1];
			items[0] = this.cardType;
			return items;
		}

		protected override Formatting.ITextProvider Resolve(Formatting.SectionedTemplate<CountingContext>.Section section)
		{
			if (section.Name == "card")
			{
				CardCounter counter = new CardCounter(section.Text, this.colorMap);
				this.pendingActions.Add(delegate (Card.CardType2 type) { counter.cardType = type; });
				return counter;
			}
			return base.Resolve(section);
		}

		protected override void RenderItem()
		{
			CardCounter.totalCount = 0;
			base.RenderItem();
		}
	}
}
