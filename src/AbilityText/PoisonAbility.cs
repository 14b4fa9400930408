/*
 * Configures a SplitRule with a regex that captures the text inside the bracketed tag as the
 * "count" group; Resolve returns a fresh instance.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Abilities;

namespace AbilityText {
    class PoisonAbility : SplitRule {
        public PoisonAbility() {
            this.pattern = _poisonPattern;
        }

        protected override Skill Resolve() {
            return new PoisonAbility();
        }

        private static Regex _poisonPattern = new Regex(@"【毒刃：(?<count>[^】]+)】");
    }
}
