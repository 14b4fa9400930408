/*
 * Builds one condition from a tab-separated line of name, key name and label, and links it into a
 * catalog shared across lines. The label decides a category. The category's ClauseGroup is looked
 * up by text in knownGroups and created there if absent, and the key is then looked up in that
 * group by HasName and created there if absent. Lines naming the same category and key therefore
 * share the same group and key objects.
 */
namespace Cards
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class SummonCondition
	{
		private string name;

		private SortKey[] keys;

		private ClauseGroup[] groups;

		public string Name
		{
			get
			{
				return this.name;
			}
			private set
			{
				this.name = value;
			}
		}

		public SortKey[] Keys
		{
			get
			{
				return this.keys;
			}
			private set
			{
				this.keys = value;
			}
		}

		public ClauseGroup[] Groups
		{
			get
			{
				return this.groups;
			}
			private set
			{
				this.groups = value;
			}
		}

		public string KeyLabels
		{
			get
			{
				string text = string.Empty;
				for (int i = 0; i < this.Keys.Length; i++)
				{
					if (i != 0)
					{
						text += "/";
					}
					text += this.Keys[i].Key.Query;
				}
				return text;
			}
		}

		public string KeyDetails
		{
			get
			{
				string text = string.Empty;
				for (int i = 0; i < this.Keys.Length; i++)
				{
					if (i != 0)
					{
						text += "/";
					}
					text += this.Keys[i].Key.Tag;
				}
				return text;
			}
		}

		public SummonCondition(string line, List<ClauseGroup> knownGroups)
		{
			string[] fields = line.Split(new char[]
			{
				'\t'
			});

			// A line with fewer than three fields leaves Name, Keys and Groups unset.
			if (fields.Length < 3)
			{
				return;
			}
			this.Name = fields[0];
			string category = "他";
			// For example, "コスト3" gives "コスト", a label whose first character is one of the listed
			// ones, such as "赤x", gives "色", and an empty or other label gives "他".
			if (fields[2].StartsWith("コスト"))
			{
				category = "コスト";
			}
			else if (fields[2].Length != 0 && "赤紫緑白黄青極神".Contains(fields[2][0].ToString()))
			{
				category = "色";
			}
			string[] keyNames = new string[]
			{
				fields[1]
			};
			string[] labels = new string[]
			{
				fields[2]
			};
			string[] categories = new string[]
			{
				category
			};
			if (keyNames.Length != categories.Length)
			{
				string first = categories[0];
				categories = keyNames.Select(delegate (string item)
				{
					return first;
				}).ToArray<string>();
			}
			this.Keys = new SortKey[keyNames.Length];
			this.Groups = new ClauseGroup[categories.Length];
			for (int i = 0; i < categories.Length; i++)
			{
				// Groups are matched by their Text against the category string, so each category
				// has one group in knownGroups.
				ClauseGroup group = knownGroups.Find((ClauseGroup candidate) => candidate.Text == categories[i]);
				if (group == null)
				{
					group = new ClauseGroup(categories[i]);
					knownGroups.Add(group);
				}
				this.Groups[i] = group;
				SortKey sortKey = group.Items.Find((SortKey candidate) => candidate.HasName(keyNames[i]));
				if (sortKey == null)
				{
					// The label is kept only when the key is first created, so a later line with
					// the same key name and a different label reuses the first key.
					sortKey = new SortKey(keyNames[i], labels[i]);
					group.Items.Add(sortKey);
				}
				this.Keys[i] = sortKey;
			}
		}
	}
}
