/*
 * Recognises 【超装甲：…】 labels and captures the color by name. The longer pattern, which also needs
 * text ending in 与える。, becomes the color pattern, and Resolve yields a fresh instance.
 */
using System.Text.RegularExpressions;
using Cards;
using Abilities;

namespace AbilityText {
	class SuperArmorAbility: ColorRule {
		private static Regex labelPattern=new Regex("【超装甲：(?<color>[^】]+)】");
		private static Regex effectPattern=new Regex("【超装甲：(?<color>[^】]+)】.*与える。");

		public SuperArmorAbility() {
			this.pattern=SuperArmorAbility.labelPattern;
			this.ColorPattern=SuperArmorAbility.effectPattern;
		}
		protected override Skill Resolve() {
			return new SuperArmorAbility();
		}
	}
}
