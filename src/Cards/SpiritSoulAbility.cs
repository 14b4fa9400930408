/*
 * A colour split ability with only a main pattern. Colours come from the tag in the main lines,
 * and the extra lines are never searched.
 */
using System.Text.RegularExpressions;
using f;
using Abilities;

namespace Cards
{
  internal partial class SpiritSoulAbility : ColorSplitParser
  {
    static SpiritSoulAbility()
    {
      SpiritSoulAbility.spiritSoulPattern = new Regex("【スピリットソウル：(?<color>[^】]+)】");
    }

    public SpiritSoulAbility()
    {
      this.pattern = SpiritSoulAbility.spiritSoulPattern;
    }

    protected override Ability CreateNew()
    {
      return new SpiritSoulAbility();
    }
  }
}
