/*
 * Reads the immortal tag from card text into entries. Each line is tried against the cost pattern
 * first and then against the general pattern. The first line that matches either one decides the
 * whole result. A cost match gives entries for its numeric parts, and a general match gives
 * entries for parts that name a card in the master data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cards
{
  using b;
  using d;
  using f;
  using Abilities;

  partial class ImmortalAbilityParser : ParserBase<ImmortalAbilityParser.ImmortalEntry>
  {
    static ImmortalAbilityParser()
    {
      ImmortalAbilityParser.costPattern = new Regex("【不死：コスト(?<cost>[^】]+)】");
      // The general pattern also matches a cost tag. The cost check must therefore run first, or a
      // cost tag would be looked up as card names.
      ImmortalAbilityParser.genealogyPattern = new Regex("【不死：(?<Genealogy>[^】]+)】");
    }

    public ImmortalAbilityParser()
    {
    }

    protected override ImmortalAbilityParser.ImmortalEntry[] CreateNew(CardText text)
    {
      List<ImmortalAbilityParser.ImmortalEntry> entries = new List<ImmortalAbilityParser.ImmortalEntry>();
      foreach (string input in text.Lines)
      {
        Match match1 = ImmortalAbilityParser.costPattern.Match(input);
        if (match1.Success)
        {
          string str = match1.Groups["cost"].Value;
          char[] chArray = new char[1] { '/' };
          foreach (string s in str.Split(chArray))
          {
            int result;
            if (int.TryParse(s, out result))
            {
              List<ImmortalAbilityParser.ImmortalEntry> source = entries;
              ImmortalAbilityParser.ImmortalCostEntry costEntry = new ImmortalAbilityParser.ImmortalCostEntry();
              costEntry.Cost = result;
              source.Add(costEntry);
            }
          }
          // This returns on the first matching line even when no part parsed. A cost with no
          // numeric part yields an empty array instead of trying later lines.
          return entries.ToArray();
        }
        Match match2 = ImmortalAbilityParser.genealogyPattern.Match(input);
        if (match2.Success)
        {
          string str = match2.Groups["Genealogy"].Value;
          char[] chArray = new char[1] { '/' };
          foreach (string s in str.Split(chArray))
          {
            string genealogy = s;
            // Each name is matched exactly against the master card list, and the first hit is
            // used. Names with no matching card are dropped.
            Card card = AppData.MasterData.Cards.Find(candidate => candidate.Name == genealogy);
            if (card != null)
            {
              List<ImmortalAbilityParser.ImmortalEntry> source = entries;
              ImmortalAbilityParser.ImmortalCardEntry cardEntry = new ImmortalAbilityParser.ImmortalCardEntry();
              cardEntry.Card = card;
              source.Add(cardEntry);
            }
          }
          // As with costs, a general match ends the search. If none of the names is found, the
          // result is an empty array.
          return entries.ToArray();
        }
      }
      return new ImmortalAbilityParser.ImmortalEntry[0];
    }

    protected override Ability CreateNew()
    {
      return new ImmortalAbilityParser();
    }
  }
}
