/*
 * Reads the friend tag from card text into cost entries. The static pattern captures the cost text
 * plus optional lower and upper suffix groups. CreateNew splits the cost on slashes and adds one
 * entry per numeric part, and all of them share the suffix flags.
 */
using b;
using f;
using Abilities;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Cards
{
  partial class FriendAbilityParser : ParserBase<FriendAbilityParser.FriendEntry>
  {
    static FriendAbilityParser()
    {
      // The cost group stops before the first suffix character. For example, a cost of "2/4"
      // followed by the lower suffix gives two entries, 2 and 4, both marked lower.
      FriendAbilityParser.friendPattern = new Regex("【フレンド：(?<cost>[^】以]+)(?<lower>以下)*(?<upper>以上)*】");
    }

    public FriendAbilityParser()
    {
    }

    protected override FriendAbilityParser.FriendEntry[] CreateNew(CardText text)
    {
      List<FriendAbilityParser.FriendEntry> entries = new List<FriendAbilityParser.FriendEntry>();
      foreach (string input in text.Lines)
      {
        Match match = FriendAbilityParser.friendPattern.Match(input);
        if (match.Success)
        {
          string str = match.Groups["cost"].Value;
          bool lower = match.Groups["lower"].Value != string.Empty;
          bool upper = match.Groups["upper"].Value != string.Empty;
          char[] chArray = new char[1] { '/' };
          foreach (string s in str.Split(chArray))
          {
            int result;
            // Parts that are not integers are skipped without notice.
            if (int.TryParse(s, out result))
            {
              List<FriendAbilityParser.FriendEntry> source = entries;
              FriendAbilityParser.FriendCostEntry entry = new FriendAbilityParser.FriendCostEntry(lower, upper);
              entry.cost = result;
              source.Add(entry);
            }
          }
          // Only the first matching line is used, and later lines are never read. A match with no
          // numeric part returns an empty array.
          return entries.ToArray();
        }
      }
      return new FriendAbilityParser.FriendEntry[0];
    }

    protected override Ability CreateNew()
    {
      return new FriendAbilityParser();
    }
  }
}
