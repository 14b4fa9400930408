using System.Linq;
using Cards;
using Xunit;

namespace DeckBuilder.Tests
{
    public class CardDatabaseTests
    {
        // J1: the shipped master/ loads through CardRepository.Cards, and SkillBook reads the keyword
        // abilities out of the effect texts.
        [Fact]
        public void ShippedMasterLoadsCardsWithTheirAbilities()
        {
            Assert.Equal(12, Workspace.Cards.Items.Count);
            Card card = Workspace.Card("BS01-001");
            Assert.Equal("炎竜兵ガルドラ", card.Title);
            Assert.Equal(3, card.Cost);
            Assert.Equal(new[] { Card.Element2.Red }, card.Colors);
            Assert.Equal(Card.CardType2.Spirit, card.CardType);
            Assert.Equal("赤2", card.ColorCost.ToString());
            Assert.Contains("強襲", card.ComponentCards.Select(skill => skill.Base.Entry.Query));

            Card twoAbilities = Workspace.Card("BS02-004");
            Assert.Equal(new[] { Card.Element2.Purple, Card.Element2.Green }, twoAbilities.Colors);
            Assert.Equal(new[] { "不死", "毒刃" }, twoAbilities.ComponentCards.Select(skill => skill.Base.Entry.Query).OrderBy(q => q).ToArray());
        }
    }
}
