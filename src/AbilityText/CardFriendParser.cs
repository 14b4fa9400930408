/*
 * Turns a card's step labels into friend cost requirements. ToEffect scans the labels in order,
 * and the first label that matches the 【フレンド：…】 tag supplies slash-separated costs. Each cost
 * becomes a CostThreshold carrying that tag's 以下/以上 flags, and any labels after it are not
 * examined. CostThreshold sorts by cost and then by rank, and Format writes back the number with
 * its suffix.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cards;
using Abilities;

namespace AbilityText
{
  class CardFriendParser : RuleBase<CardFriendParser.FriendRequirement>
  {
    internal abstract class FriendRequirement : OrderedItem
    {
      public FriendRequirement(Int32 rank) : base(rank)
      {
      }
    }

    private class CostThreshold : CardFriendParser.FriendRequirement
    {
      public Int32 Cost;
      public bool OrLess;
      public bool OrMore;

      /// <summary>
      /// Rank encodes the suffix: 2 for 以下, 3 for 以上, 1 for neither. When both flags are set, 以下
      /// decides the rank.
      /// </summary>
      public CostThreshold(bool orLess, bool orMore) : base(orLess ? 2 : orMore ? 3 : 1)
      {
        this.OrLess = orLess;
        this.OrMore = orMore;
      }

      /// <summary>
      /// Precondition: other must be a CostThreshold, because both branches cast it directly. Equal
      /// costs fall back to rank, so 5 sorts before 5以下, which sorts before 5以上.
      /// </summary>
      public override Int32 CompareKind(OrderedItem other)
      {
        if (this.Cost == ((CostThreshold)other).Cost)
        {
          return base.Rank.CompareTo(((CostThreshold)other).Rank);
        }

        return this.Cost.CompareTo(((CostThreshold)other).Cost);
      }

      public override string Format
      {
        get
        {
          return string.Format("{0}", this.Cost.ToString()) + (this.OrLess ? "以下" : string.Empty) + (this.OrMore ? "以上" : string.Empty);
        }
      }
    }

    /// <summary>
    /// The cost group excludes 以 so the suffixes land in their own groups; for example 【フレンド：3/5以下】
    /// gives cost "3/5" and lower "以下".
    /// </summary>
    private static Regex FriendPattern = new Regex(@"【フレンド：(?<cost>[^】以]+)(?<lower>以下)*(?<upper>以上)*】");

    public CardFriendParser()
    {
    }

    protected override CardFriendParser.FriendRequirement[] ToEffect(CardText cardText)
    {
      List<CardFriendParser.FriendRequirement> list = new List<CardFriendParser.FriendRequirement>();

      foreach (string text in cardText.StepLabels)
      {
        Match match = CardFriendParser.FriendPattern.Match(text);

        if (match.Success)
        {
          string costs = match.Groups["cost"].Value;
          bool orLess = match.Groups["lower"].Value != string.Empty;
          bool orMore = match.Groups["upper"].Value != string.Empty;
          string[] parts = costs.Split(new Char[] 
          {
            '/'
          });

          foreach (string part in parts)
          {
            Int32 cost;
            // Parts that are not integers are skipped silently. If every part fails, the matching
            // label still ends the scan with an empty array.
            if (Int32.TryParse(part, out cost))
            {
              list.Add(new CostThreshold(orLess, orMore)
              {
                Cost = cost
              });
            }
          }

          // Returns on the first matching label, so a second friend tag on a later label has no
          // effect.
          return list.ToArray();
        }
      }

      return new CardFriendParser.FriendRequirement[0];
    }

    protected override Skill Resolve()
    {
      return new CardFriendParser();
    }
  }
}
