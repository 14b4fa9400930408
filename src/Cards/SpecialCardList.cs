using System.Collections.Generic;
using System;
using App.Settings;

namespace Cards
{
	/// <summary>
	/// 特種カード情報
	/// </summary>
	class SpecialCardList : CardDataFile, ICatalog
	{
		/// <summary>
		/// 特種カード一覧
		/// </summary>
		private List<SpecialCardName> _SpecialCards;

		/// <summary>
		/// 特種カード一覧
		/// </summary>
		public List<SpecialCardName> SpecialCards
		{
			get
			{
				return this._SpecialCards;
			}
			private set
			{
				this._SpecialCards = value;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SpecialCardList() : base(MasterFileKind.Variant3)
		{
			this.Title = "特種カード名";
		}

		/// <summary>
		/// 読出し
		/// </summary>
		public bool Load()
		{
			// A null result means the file could not be read, and SpecialCards keeps its earlier
			// list.
			var values = LoadIfCurrent();

			if (values == null)
			{
				return false;
			}

			this.SpecialCards = new List<SpecialCardName>();
			// The first two lines of the file are skipped as headers, and each later line becomes
			// one group; a line that leaves Pairs null is dropped.
			for (var i = 2; i < values.Length; i++)
			{
				var item = new SpecialCardName(values[i]);
				if (item.Pairs != null)
				{
					this.SpecialCards.Add(item);
				}
			}

			return true;
		}
	}

	/// <summary>
	/// 特殊カード名
	/// </summary>
	class SpecialCardName
	{
		/// <summary>
		/// 条件
		/// </summary>
		public readonly TokenPair[] Pairs;

		/// <summary>
		/// カード一覧
		/// </summary>
		private Card[] _Cards;

		/// <summary>
		/// カード一覧
		/// </summary>
		public Card[] Cards
		{
			get
			{
				// The matching cards are found on first access and then cached, so changes to the
				// card list afterwards are not seen.
				if (this._Cards == null)
				{
					Search();
				}

				return this._Cards;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SpecialCardName(string value)
		{
			var fields = value.Split('\t');

			// A line with fewer than two tab-separated fields, or with unequal comma counts,
			// leaves Pairs null.
			if (fields.Length < 2)
			{
				return;
			}

			var keys = fields[0].Split(',');
			var values = fields[1].Split(',');

			if (keys.Length != values.Length)
			{
				return;
			}

			this.Pairs = new TokenPair[keys.Length];
			for (var i = 0; i < keys.Length; i++)
			{
				this.Pairs[i] = new TokenPair(keys[i], values[i]);
			}
		}

		/// <summary>
		/// カード検索
		/// </summary>
		private void Search()
		{
			// This goes through CardRepository.Cards, which can load the whole card list and can
			// also return null.
			var cards = CardRepository.Cards.Items.FindAll(this.HasSpecialCardName);
			this._Cards = cards.ToArray();
		}

		/// <summary>
		/// 特殊カード名を含むかどうか
		/// </summary>
		private bool HasSpecialCardName(Card card)
		{
			if (card.Effect == null)
			{
				return false;
			}

			foreach (var text in card.Effect.Texts)
			{
				// A match needs the key wrapped in 「」 brackets, so "「A」" matches key A but a bare
				// A does not. If Pairs is null, Array.Exists throws.
				if (Array.Exists(Pairs, (pair) => text.Contains($"「{pair.Key}」")))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 条件情報
		/// </summary>
		public class TokenPair
		{
			/// <summary>
			/// キー
			/// </summary>
			public readonly string Key;

			/// <summary>
			/// 値
			/// </summary>
			public readonly string Value;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public TokenPair(string key, string value)
			{
				this.Key = key;
				this.Value = value;
			}
		}
	}
}
