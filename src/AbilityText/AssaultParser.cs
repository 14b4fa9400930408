/*
 * Split rule whose pattern matches a 【強襲：…】 tag and captures everything before the closing bracket
 * as the count group.
 */
using System.Text.RegularExpressions;
using Cards;
using Abilities;

namespace AbilityText
{
  class AssaultParser : SplitRule
  {
    private static Regex AssaultPattern = new Regex(@"【強襲：(?<count>[^】]+)】");

    public AssaultParser()
    {
      this.pattern = AssaultParser.AssaultPattern;
    }

    protected override Skill Resolve()
    {
      return new AssaultParser();
    }
  }
}
