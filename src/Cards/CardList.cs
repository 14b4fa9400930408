using System.Collections.Generic;
using System;
using App.Settings;

namespace Cards
{
	/// <summary>
	/// カード一覧
	/// </summary>
	class CardList : CardDataFile
	{
		/// <summary>
		/// カード一覧
		/// </summary>
		private List<Card> _Items;
		
		/// <summary>
		/// 表示順
		/// </summary>
		private int[] _Orders;
		
		/// <summary>
		/// カード一覧
		/// </summary>
		public List<Card> Items
		{
			get
			{
				return this._Items;
			}
			private set
			{
				this._Items = value;
			}
		}
		
		/// <summary>
		/// 表示順
		/// </summary>
		public int[] Orders
		{
			get
			{
				return this._Orders;
			}
			private set
			{
				this._Orders = value;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CardList() : base(MasterFileKind.Variant0)
		{
			this.Title = "カード一覧";
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public bool LoadCards(CardEffectTable effectTable, TribeTable tribeTable, BraveTable braveTable, SummonConditionTable summonTable, RestrictionTable restrictionTable)
		{
			var values = LoadIfCurrent();

			if (values == null)
			{
				return false;
			}

			this.Items = new List<Card>();
			// The first two lines are skipped as headers, and lines whose Title cannot be read are
			// left out.
			for (var i = 2; i < values.Length; i++)
			{
				var item = new Card(values[i], effectTable, tribeTable, braveTable, summonTable, restrictionTable);

				if (item.Title == null)
				{
					// 取得できなかった場合
					continue;
				}

				this.Items.Add(item);
			}

			// Orders[i] is the index in Items of the i-th card after sorting, for example Items
			// [X, Y] sorted to [Y, X] gives {1, 0}. The FindIndex search makes this quadratic in
			// the card count.
			this.Orders = Sort(Compare);

			foreach (var item in this.Items)
			{
				// This runs only after Items is complete, so every card can see all the others.
				item.UpdateSameNameCards();
			}

			// GeneralAbilityInfos must already exist, which it does when loaded through
			// CardRepository.Cards.
			CardRepository.GeneralAbilityInfos.SortSkills();

			return true;
		}

		/// <summary>
		/// 表示順作成
		/// </summary>
		private int[] Sort(Comparison<Card> comparison)
		{
			var results = new int[this.Items.Count];

			var items = new List<Card>(this.Items);
			items.Sort(comparison);

			for (var i = 0; i < items.Count; i++)
			{
				results[i] = this.Items.FindIndex(x => x == items[i]);
			}

			return results;
		}

		/// <summary>
		/// 比較
		/// </summary>
		private static int Compare(Card a, Card b)
		{
			// カード種別
			if (a.CardType != b.CardType)
			{
				return a.CardType.CompareTo(b.CardType);
			}

			// 色種別
			if (a.Colors.Length == 1 &&
				b.Colors.Length == 1 &&
				a.Colors[0] != b.Colors[0])
			{
				return a.Colors[0].CompareTo(b.Colors[0]);
			}

			if (a.Colors.Length != b.Colors.Length)
			{
				return a.Colors.Length.CompareTo(b.Colors.Length);
			}

			if (a.Cost != b.Cost)
			{
				return a.Cost.CompareTo(b.Cost);
			}

			// The colour costs are compared by reference but ordered by their text, so two different
			// objects with the same text compare as equal.
			if (a.ColorCost != b.ColorCost)
			{
				return a.ColorCost.ToString().CompareTo(b.ColorCost.ToString());
			}

			return a.FullName.CompareTo(b.FullName);
		}
	}
}
