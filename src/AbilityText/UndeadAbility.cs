/*
 * Parses the first step label in either 不死 form into ordered entries. A cost form gives one
 * CostEntry per numeric slash-separated part. Any other form gives one GenealogyEntry per name
 * that equals a tribe's Keyword in CardRepository.Tribes.Tribes. ContainsTribe then looks only at
 * the genealogy entries among Items. Parts or names that do not resolve are dropped, so a matching
 * label can still give an empty array.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cards;
using Abilities;
using App.Settings;

namespace AbilityText {
	/// <summary>
	/// Parses 【不死：…】 labels into either cost entries or entries for named genealogies.
	/// </summary>
	class UndeadAbility: RuleBase<UndeadAbility.UndeadEntry> {
		/// <summary>
		/// The cost pattern is tried first because the genealogy pattern's capture would also
		/// accept text like コスト3.
		/// </summary>
		private static Regex costPattern=new Regex("【不死：コスト(?<cost>[^】]+)】");
		private static Regex genealogyPattern=new Regex("【不死：(?<Genealogy>[^】]+)】");

		public UndeadAbility() {
		}

		public bool ContainsTribe(Tribe tribe) {
			// The FindAll filter is needed before the foreach, whose cast to GenealogyEntry would
			// throw on a CostEntry.
			foreach(UndeadAbility.GenealogyEntry entry in Array.FindAll<UndeadAbility.UndeadEntry>(this.Items, new Predicate<UndeadAbility.UndeadEntry>(UndeadAbility.IsGenealogyEntry))) {
				if(entry.Tribe==tribe)
					return true;
			}
			return false;
		}

		protected override UndeadAbility.UndeadEntry[] ToEffect(CardText text) {
			List<UndeadAbility.UndeadEntry> entries=new List<UndeadAbility.UndeadEntry>();
			// The first label matching either pattern ends the scan, and later labels are ignored.
			foreach(string label in text.StepLabels) {
				Match match=UndeadAbility.costPattern.Match(label);
				if(match.Success) {
					string costs=match.Groups["cost"].Value;
					string[] parts=costs.Split('/');
					foreach(string part in parts) {
						int cost;
						// Non-numeric parts are skipped, so 【不死：コスト3/X/5】 gives entries 3 and 5.
						if(int.TryParse(part, out cost)) {
							UndeadAbility.CostEntry costEntry=new UndeadAbility.CostEntry();
							costEntry.Cost=cost;
							entries.Add(costEntry);
						}

					}
					return entries.ToArray();
				}
				else {
					match=UndeadAbility.genealogyPattern.Match(label);
					if(match.Success) {
						string genealogies=match.Groups["Genealogy"].Value;
						string[] names=genealogies.Split('/');
						for(int index=0; index<names.Length; index++) {
							UndeadAbility.GenealogyMatcher matcher=new UndeadAbility.GenealogyMatcher(names[index]);
							// A name must equal a Keyword exactly; an unknown name adds nothing.
							Tribe record=CardRepository.Tribes.Tribes.Find(new Predicate<Tribe>(matcher.MatchesName));
							if(record!=null) {
								UndeadAbility.GenealogyEntry genealogyEntry=new UndeadAbility.GenealogyEntry();
								genealogyEntry.Tribe=record;
								entries.Add(genealogyEntry);
							}

						}
						return entries.ToArray();
					}
				}
			}
			return new UndeadAbility.UndeadEntry[0];
		}

		protected override Skill Resolve() {
			return new UndeadAbility();
		}

		private static bool IsGenealogyEntry(UndeadAbility.UndeadEntry entry) {
			return entry is UndeadAbility.GenealogyEntry;
		}

        /// <summary>
        /// The kind passed to OrderedItem separates cost entries (1) from genealogy entries (2).
        /// </summary>
        internal abstract class UndeadEntry : OrderedItem {
            public UndeadEntry(int kind) : base(kind) { }
        }
        private class CostEntry : UndeadAbility.UndeadEntry {
            public int Cost;
            public CostEntry() : base(1) { }
            /// <summary>
            /// Casts other to CostEntry, so it must only be called with entries of the same kind.
            /// </summary>
            public override int CompareKind(OrderedItem other) {
                return this.Cost.CompareTo(((UndeadAbility.CostEntry)other).Cost);
            }
            public override string Format {
                get {
                    // Cost 3 formats as コスト3, the same text the cost label carries.
                    return String.Format("コスト{0}", this.Cost.ToString());
                }
            }
        }
        private class GenealogyEntry : UndeadAbility.UndeadEntry {
            public Tribe Tribe;
            public GenealogyEntry() : base(2) { }
            public override int CompareKind(OrderedItem other) {
                return this.Tribe.Keyword.CompareTo(((UndeadAbility.GenealogyEntry)other).Tribe.Keyword);
            }
            public override string Format {
                get {
                    return String.Format("{0}", this.Tribe.Keyword.ToString());
                }
            }
        }
		/// <summary>
		/// Holds one name so that its MatchesName method can serve as the Predicate for List.Find.
		/// </summary>
		private sealed class GenealogyMatcher {
			public string Name;
			public GenealogyMatcher(string name) {
				this.Name=name;
			}
			public bool MatchesName(Tribe record) {
				return record.Keyword==this.Name;
			}
		}
	}
}
