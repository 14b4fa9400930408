/*
 * Supplies ColorRule with a pattern whose color group takes the text before the closing bracket;
 * ColorPattern stays unset here, so only step labels are searched.
 */
using System.Text.RegularExpressions;
using Abilities;

namespace AbilityText
{
    //スピリット色指定
    class SpiritSoulAbility : ColorRule
    {
        public SpiritSoulAbility()
        {
            pattern = SpiritSoulPattern;
        }
        protected override Skill Resolve() { return new SpiritSoulAbility(); }
        private static Regex SpiritSoulPattern = new Regex( @"【スピリットソウル：(?<color>[^】]+)】" );
    }
}
