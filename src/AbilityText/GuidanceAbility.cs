/*
 * Configures a ColorRule with two regexes: one finds the bracketed tag and captures its inner text
 * as "color", the other also requires a fixed closing phrase later on.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Abilities;

namespace AbilityText {
    class GuidanceAbility : ColorRule {
        public GuidanceAbility() {
            this.pattern = _leadPattern;
            this.ColorPattern = _damagePattern;
        }

        protected override Skill Resolve() {
            return new GuidanceAbility();
        }

        private static Regex _leadPattern = new Regex(@"【起導：(?<color>[^】]+)】");
        private static Regex _damagePattern = new Regex(@"【起導：(?<color>[^】]+)】.*与える。");
    }
}
