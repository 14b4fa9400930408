using System;
using Cards;
using Configuration;
using AbilityText;

namespace Abilities {
	/// <summary>
	/// Skill wrapper around abilities of type T; it delegates item collection to the first ability.
	/// </summary>
	class TypedAbilityList<T>: Skill where T: Ability, new() {
		public override bool MatchesEffects(Skill[] effects) {
			return false;
		}
		public override Skill[] CollectItems() {
			if(this.Abilities.Count == 0)
				return new Skill[0];
			return ((Skill)this.Abilities[0]).CollectItems();
		}
		public override void ApplyElement(Card.Element2 element) {
			// Assault sets blue first, then still applies the given element below.
			if(typeof(T) == typeof(AssaultParser))
				base.ApplyElement(Card.Element2.Blue);

			// Undead always uses purple, and the given element is ignored.
			if(typeof(T) == typeof(UndeadAbility)) {
				base.ApplyElement(Card.Element2.Purple);
				return;
			}
			base.ApplyElement(element);
		}
	}

	class TeamAbilityFilter: TypedAbilityList<TeamAbility> {
		/// <summary>
		/// True when the text contains a team name of any listed ability inside 【】 brackets.
		/// </summary>
		protected override bool MentionsName(string text) {
			foreach(TeamAbility ability in this.Abilities) {
				foreach(TeamAbility.TeamEntry entry in ability.Items) {
					if(text.Contains("【" + entry.Rank + "】")) {
						return true;
					}
				}
			}
			return false;
		}
	}
}
