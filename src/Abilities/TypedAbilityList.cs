/*
 * Keeps a list of abilities of one type T. For a card text, it returns the stored ability whose
 * Check accepts the parsed source. Otherwise it returns a new T that is parented to this list,
 * applied with this entry's query and stored. Variants come only from the first stored ability.
 */
using System;
using System.Collections.Generic;
using Cards;
using Configuration;
using AbilityText;

namespace Abilities {
	class TypedAbilityList<T>: Skill where T: Ability, new() {
		public TypedAbilityList() {
			this.SubAbilities=new List<Ability>();
			this.HasValues=true;
		}
		/// <summary>
		/// Returns the ability whose values equal those in the text, or adds a new one for them.
		/// </summary>
		public Skill FromText(CardText text) {
			RuleSource source=new RuleSource(text);
			// The foreach casts every stored entry to T, so only T instances may be put in
			// SubAbilities.
			foreach(T ability in this.SubAbilities) {
				if(ability.Check(ref source))
					return ability;
			}
			T created=new T();
			created.Parent=this;
			created.Apply(this.Entry.Query, source);
			this.SubAbilities.Add(created);
			return created;
		}
		public override bool MatchesEffects(Skill[] effects) {
			return false;
		}
		public override Skill[] GetVariants() {
			if(this.SubAbilities.Count == 0)
				return new Skill[0];
			return ((Skill)this.SubAbilities[0]).GetVariants();
		}
		public override void ApplyElement(Card.Element element) {
			// AssaultParser gets Blue and then the passed element too, because there is no return
			// here; UndeadAbility gets only Purple.
			if(typeof(T) == typeof(AssaultParser))
				base.ApplyElement(Card.Element.Blue);

			if(typeof(T) == typeof(UndeadAbility)) {
				base.ApplyElement(Card.Element.Purple);
				return;
			}
			base.ApplyElement(element);
		}
	}

	class TeamAbilityFilter: TypedAbilityList<TeamAbility> {
		protected override bool MentionsName(string text) {
			foreach(TeamAbility ability in this.SubAbilities) {
				foreach(TeamAbility.TeamEntry entry in ability.Items) {
					if(text.Contains("【" + entry.Format + "】")) {
						return true;
					}
				}
			}
			return false;
		}
	}
}
