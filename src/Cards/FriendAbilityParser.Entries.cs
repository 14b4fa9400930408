/*
 * Entry items produced by the friend parser. A cost entry's order is 2 with the lower-bound
 * suffix, otherwise 3 with the upper-bound suffix, otherwise 1. Entries compare by cost first,
 * then by that order. Each describes itself as the cost followed by whichever suffixes apply.
 */
using System;
using Abilities;

namespace Cards
{
  partial class FriendAbilityParser
  {
    internal abstract class FriendEntry : AbilityItem
    {
      public FriendEntry(int order)
        : base(order)
      {
      }
    }

    private partial class FriendCostEntry : FriendEntry
    {
      public FriendCostEntry(bool lowerBound, bool upperBound)
        : base(lowerBound ? 2 : upperBound ? 3 : 1)
      {
        this.lowerBound = lowerBound;
        this.upperBound = upperBound;
      }

      public override int CompareCost(AbilityItem other)
      {
        // The other item is cast to a cost entry, so comparing against any other kind throws.
        return this.cost == ((FriendAbilityParser.FriendCostEntry) other).cost ? this.Order.CompareTo(other.Order) : this.cost.CompareTo(((FriendAbilityParser.FriendCostEntry) other).cost);
      }

      public override string Description
      {
        get
        {
          return this.cost.ToString() + (this.lowerBound ? "以下" : string.Empty) + (this.upperBound ? "以上" : string.Empty);
        }
      }
    }
  }
}
