/*
 * A colour split ability with two patterns. The main pattern reads colours from the tag in the
 * main lines. The secondary pattern also needs the trailing phrase on the same line and reads the
 * extra lines.
 */
using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
  internal partial class GuidanceAbility : ColorSplitParser
  {
    static GuidanceAbility()
    {
      GuidanceAbility.guidancePattern = new Regex("【起導：(?<color>[^】]+)】");
      GuidanceAbility.guidanceTargetPattern = new Regex("【起導：(?<color>[^】]+)】.*与える。");
    }

    public GuidanceAbility()
    {
      this.secondaryPattern = GuidanceAbility.guidanceTargetPattern;
      this.pattern = GuidanceAbility.guidancePattern;
    }

    protected override Ability CreateNew()
    {
      return new GuidanceAbility();
    }
  }
}
