/*
 * Entry items for the immortal parser. Cost entries have order 1 and compare by numeric cost. Card
 * entries have order 2 and compare by card name. They describe themselves either as a prefix plus
 * the cost or as the card's name. Each comparison casts the other item, so mixing kinds throws.
 */
using f;
using Abilities;

namespace Cards
{
  partial class ImmortalAbilityParser
  {
    internal abstract class ImmortalEntry : AbilityItem
    {
      public ImmortalEntry(int order)
        : base(order)
      {
      }
    }

    private partial class ImmortalCostEntry : ImmortalEntry
    {
      public ImmortalCostEntry()
        : base(1)
      {
      }

      public override int CompareCost(AbilityItem other)
      {
        return this.Cost.CompareTo(((ImmortalAbilityParser.ImmortalCostEntry) other).Cost);
      }

      public override string Description
      {
        get
        {
          return "コスト" + this.Cost;
        }
      }
    }

    private partial class ImmortalCardEntry : ImmortalEntry
    {
      public ImmortalCardEntry()
        : base(2)
      {
      }

      public override int CompareCost(AbilityItem other)
      {
        return this.Card.Name.CompareTo(((ImmortalAbilityParser.ImmortalCardEntry) other).Card.Name);
      }

      public override string Description
      {
        get
        {
          return this.Card.Name;
        }
      }
    }
  }
}
