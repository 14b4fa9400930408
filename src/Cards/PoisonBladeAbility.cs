/*
 * A count ability for its own bracketed tag. The pattern is compiled once in the static
 * constructor and assigned to each instance.
 */
using System.Text.RegularExpressions;

namespace Cards
{
  using b;
  using d;
  using f;
  using Abilities;

  partial class PoisonBladeAbility : CountAbilityBase
  {
    static PoisonBladeAbility()
    {
      PoisonBladeAbility.poisonBladePattern = new Regex("【毒刃：(?<count>[^】]+)】");
    }

    public PoisonBladeAbility()
    {
      this.pattern = PoisonBladeAbility.poisonBladePattern;
    }

    protected override Ability CreateNew()
    {
      return new PoisonBladeAbility();
    }
  }
}
