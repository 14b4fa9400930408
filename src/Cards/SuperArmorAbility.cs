/*
 * A colour split ability with two patterns. The main one reads colours from the tag in the main
 * lines. The secondary one, which also needs the trailing phrase on the same line, reads colours
 * from the extra lines.
 */
using System.Text.RegularExpressions;
using Abilities;

namespace Cards
{
  internal partial class SuperArmorAbility : ColorSplitParser
  {
    static SuperArmorAbility()
    {
      SuperArmorAbility.superArmorPattern = new Regex("【超装甲：(?<color>[^】]+)】");
      SuperArmorAbility.superArmorTargetPattern = new Regex("【超装甲：(?<color>[^】]+)】.*与える。");
    }

    public SuperArmorAbility()
    {
      this.secondaryPattern = SuperArmorAbility.superArmorTargetPattern;
      this.pattern = SuperArmorAbility.superArmorPattern;
    }

    protected override Ability CreateNew()
    {
      return new SuperArmorAbility();
    }
  }
}
