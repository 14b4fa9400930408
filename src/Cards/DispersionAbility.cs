/*
 * A count ability that reads the count from its own bracketed tag. The static constructor compiles
 * the pattern once, and each instance points at it.
 */
using System.Text.RegularExpressions;

namespace Cards
{
  using b;
  using d;
  using f;
  using Abilities;

  partial class DispersionAbility : CountAbilityBase
  {
    static DispersionAbility()
    {
      DispersionAbility.dispersionPattern = new Regex("【分散：(?<count>[^】]+)】");
    }

    public DispersionAbility()
    {
      this.pattern = DispersionAbility.dispersionPattern;
    }

    protected override Ability CreateNew()
    {
      return new DispersionAbility();
    }
  }
}
