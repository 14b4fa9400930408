/*
 * A count ability whose pattern captures the count inside its bracketed tag. The regex is built
 * once, statically, and every new instance reuses it.
 */
using System.Text.RegularExpressions;

namespace Cards
{
  using b;
  using d;
  using f;
  using Abilities;

  partial class AssaultAbility : CountAbilityBase
  {
    static AssaultAbility()
    {
      AssaultAbility.assaultPattern = new Regex("【強襲：(?<count>[^】]+)】");
    }

    public AssaultAbility()
    {
      this.pattern = AssaultAbility.assaultPattern;
    }

    protected override Ability CreateNew()
    {
      return new AssaultAbility();
    }
  }
}
