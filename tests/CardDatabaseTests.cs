using System.IO;
using System.Linq;
using App.Settings;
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
            Assert.Equal(new[] { Card.Element.Red }, card.Colors);
            Assert.Equal(Card.CardKind.Spirit, card.CardType);
            Assert.Equal("赤2", card.ColorCost.ToString());
            Assert.Contains("強襲", card.Skills.Select(skill => skill.Base.Entry.Query));

            Card twoAbilities = Workspace.Card("BS02-004");
            Assert.Equal(new[] { Card.Element.Purple, Card.Element.Green }, twoAbilities.Colors);
            Assert.Equal(new[] { "不死", "毒刃" }, twoAbilities.Skills.Select(skill => skill.Base.Entry.Query).OrderBy(q => q).ToArray());
        }

        // J1: the cards load from master files with odd rows. A pack row without its empty block icon
        // field and a summon condition with an empty label are read; a card row short of its date, a
        // blank line in cardname.txt and a short rarity row are dropped.
        [Fact]
        public void OddMasterRowsLoad()
        {
            StartTests.InFreshProgram(() =>
            {
                string master = UpdateTests.OwnMaster();
                string row = File.ReadAllLines(Path.Combine(master, "cardlist.txt"), AppResources.ShiftJis).First(line => line.StartsWith("BS01-002"));
                Append(master, "cardlist.txt", string.Join("\t", row.Replace("BS01-002", "BS09-001").Split('\t').Take(26)));
                Append(master, "pack.txt", "BS01-004\tプロモカード\t\t配布\t1\tプロモ\t2020/03/01");
                Append(master, "ultimate.txt", "BS01-004\tその他\t");
                Append(master, "cardname.txt", "");
                Append(master, "rarity.txt", "U\tアンコモン");

                Assert.Equal(12, CardRepository.Cards.Items.Count);
                Card card = CardRepository.Cards.Items.Find(item => item.FullName == "BS01-004");
                Assert.Contains(card.Copies, copy => copy.Product.ProductName == "プロモカード");
                Assert.Equal("他", card.SummonCondition.Groups[0].Text);
                Assert.All(CardRepository.SpecialCardNames.SpecialCards, group => Assert.NotNull(group.Cards));
                Assert.DoesNotContain(CardRepository.Rarities.Rarities, rarity => rarity.Name == null);
            }, null, null);
        }

        private static void Append(string master, string file, string line)
        {
            File.AppendAllText(Path.Combine(master, file), line + "\r\n", AppResources.ShiftJis);
        }
    }
}
