/*
 * Supplies SplitRule with its count pattern, which captures everything before the closing bracket
 * as count; Resolve returns a fresh instance.
 */
using System.Text.RegularExpressions;
using Abilities;

namespace AbilityText
{
    class DispersionAbility : SplitRule
    {
        public DispersionAbility()
        {
            pattern = DispersionPattern;
        }

        protected override Skill Resolve() { return new DispersionAbility(); }
        private static Regex DispersionPattern =
            new Regex( "【分散：(?<count>[^】]+)】" );
    }
}
