/*
 * Four SplitRule subclasses that differ only in the bracket keyword their regex looks for. Each
 * captures the text after the colon, up to 】, as the count group, and Resolve returns a new
 * instance of the same class.
 */
using System.Text.RegularExpressions;
using Abilities;

namespace AbilityText
{
	/// <summary>
	/// 【分身】
	/// </summary>
	internal class CloneText : SplitRule
	{
		public CloneText()
		{
			pattern = TextPattern;
		}

		protected override Skill Resolve()
		{
			return new CloneText();
		}

		/// <summary>
		/// The count is kept as raw text: 【分身：2】 captures "2", and text that is not a number is
		/// captured the same way.
		/// </summary>
		private static Regex TextPattern = new Regex( "【分身：(?<count>[^】]+)】" );
	}

	/// <summary>
	/// 【暴風】
	/// </summary>
	internal class StormText : SplitRule
	{
		public StormText()
		{
			pattern = TextPattern;
		}

		protected override Skill Resolve()
		{
			return new StormText();
		}

		private static Regex TextPattern = new Regex( "【暴風：(?<count>[^】]+)】" );
	}

	/// <summary>
	/// 【旋風】
	/// </summary>
	internal class WhirlwindText : SplitRule
	{
		public WhirlwindText()
		{
			pattern = TextPattern;
		}

		protected override Skill Resolve()
		{
			return new WhirlwindText();
		}

		private static Regex TextPattern = new Regex( "【旋風：(?<count>[^】]+)】" );
	}

	/// <summary>
	/// 【マイユニット】
	/// </summary>
	internal class MyUnitText : SplitRule
	{
		public MyUnitText()
		{
			pattern = TextPattern;
		}

		protected override Skill Resolve()
		{
			return new MyUnitText();
		}

		private static Regex TextPattern = new Regex( "【マイユニット：(?<count>[^】]+)】" );
	}
}
