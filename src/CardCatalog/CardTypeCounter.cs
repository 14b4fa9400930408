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

		protected override void Render()
		{
			CardCounter.totalCount = 0;
			base.Render();
		}
	}
}
