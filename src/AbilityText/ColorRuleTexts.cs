/*
 * Rule classes that each give ColorRule a regex for one bracketed keyword, whose color group
 * captures the text after the colon up to the closing 】. Resolve returns a new instance of the
 * same class. Four of the rules also set ColorPattern, which matches only when the same tag is
 * followed later on the line by 与える。. The chain rule sets pattern alone.
 */
using System.Text.RegularExpressions;
using Abilities;

namespace AbilityText
{
	/// <summary>
	/// 【連鎖】
	/// </summary>
	internal class ChainConditionText : ColorRule
	{
		public ChainConditionText()
		{
			pattern = TextPattern;
		}

		protected override Skill Resolve()
		{
			return new ChainConditionText();
		}

		/// <summary>
		/// The color is the text between 《 and シンボル》, so 【連鎖：条件《赤シンボル》】 captures 赤.
		/// </summary>
		private static Regex TextPattern = new Regex( "【連鎖：条件《(?<color>[^】]+)シンボル》】" );
	}

	/// <summary>
	/// 【氷壁】
	/// </summary>
	internal class IceWallText : ColorRule
	{
		public IceWallText()
		{
			pattern = TextPattern;
			// The same tag as TextPattern, but the line must also contain 与える。 after it.
			ColorPattern = EffectPattern;
		}

		protected override Skill Resolve()
		{
			return new IceWallText();
		}

		private static Regex TextPattern = new Regex( "【氷壁：(?<color>[^】]+)】" );
		/// <summary>
		/// '.' does not match a line break, so 与える。 must be on the same line as the tag.
		/// </summary>
		private static Regex EffectPattern = new Regex( "【氷壁：(?<color>[^】]+)】.*与える。" );
	}

	/// <summary>
	/// 【装甲】
	/// </summary>
	internal class ArmorText : ColorRule
	{
		public ArmorText()
		{
			pattern = TextPattern;
			ColorPattern = EffectPattern;
		}

		protected override Skill Resolve()
		{
			return new ArmorText();
		}

		private static Regex TextPattern = new Regex( "【装甲：(?<color>[^】]+)】" );
		private static Regex EffectPattern = new Regex( "【装甲：(?<color>[^】]+)】.*与える。" );
	}

	/// <summary>
	/// 【超重装甲】
	/// </summary>
	internal class SuperHeavyArmorText : ColorRule
	{
		public SuperHeavyArmorText()
		{
			pattern = TextPattern;
			ColorPattern = EffectPattern;
		}

		protected override Skill Resolve()
		{
			return new SuperHeavyArmorText();
		}

		private static Regex TextPattern = new Regex( "【超重装甲：(?<color>[^】]+)】" );
		/// <summary>
		/// This needs 超 before 重, so unlike HeavyArmorText's pattern it never matches a plain
		/// 【重装甲：…】 tag.
		/// </summary>
		private static Regex EffectPattern = new Regex( "【超重装甲：(?<color>[^】]+)】.*与える。" );
	}

	/// <summary>
	/// 【重装甲】
	/// </summary>
	internal class HeavyArmorText : ColorRule
	{
		public HeavyArmorText()
		{
			pattern = TextPattern;
			ColorPattern = EffectPattern;
		}

		protected override Skill Resolve()
		{
			return new HeavyArmorText();
		}

		/// <summary>
		/// Needs 【 directly before 重, so a 【超重装甲：…】 text is left to SuperHeavyArmorText.
		/// </summary>
		private static Regex TextPattern = new Regex( "【重装甲：(?<color>[^】]+)】" );
		private static Regex EffectPattern = new Regex( "【重装甲：(?<color>[^】]+)】.*与える。" );
	}
}
