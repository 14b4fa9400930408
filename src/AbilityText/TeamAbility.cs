/*
 * Turns the first 【チーム：…】 label among a card's step labels into one TeamEntry per slash-separated
 * name. A text with no such label yields an empty array, and entries order among themselves by
 * name.
 */
using System;
using System.Text.RegularExpressions;
using Cards;
using Abilities;

namespace AbilityText {
	class TeamAbility: RuleBase<TeamAbility.TeamEntry> {
		private static Regex teamPattern=new Regex("【チーム：(?<string>[^】]+)】");

		public TeamAbility() {
		}
		protected override TeamAbility.TeamEntry[] ToEffect(CardText text) {
			TeamAbility.TeamEntry[] entries=this.FindTeams(text);
			if(entries== null || entries.Length == 0)
				return new TeamAbility.TeamEntry[0];

			return entries;
		}
		private TeamAbility.TeamEntry[] FindTeams(CardText text) {
			foreach(string label in text.StepLabels) {
				Match match=TeamAbility.teamPattern.Match(label);
				if(match.Success) {
					string teams=match.Groups["string"].Value;
					// For example "A/B" gives two entries; Split keeps empty pieces, so "A/" gives
					// "A" and an empty name.
					string[] names=teams.Split('/');
					return Array.ConvertAll<string, TeamAbility.TeamEntry>(names, new Converter<string, TeamAbility.TeamEntry>(TeamAbility.CreateEntry));
				}
			}
			return null;
		}
		protected override Skill Resolve() {
			return new TeamAbility();
		}
		private static TeamAbility.TeamEntry CreateEntry(string name) {
			TeamAbility.TeamEntry entry=new TeamAbility.TeamEntry();
			entry.TeamName=name;
			return entry;
		}
		/// <summary>
		/// Team names are compared as strings and also serve as the Format text.
		/// </summary>
		public class TeamEntry: OrderedItem {
			public string TeamName;
			public TeamEntry(): base(1) {
			}
			public override int CompareKind(OrderedItem other) {
				// String.CompareTo compares culture-sensitively, here on Format, which is the team
				// name.
				return this.Format.CompareTo(other.Format);
			}
			public override string Format {
				get {
					return this.TeamName;
				}
			}
		}
	}
}
