/*
 * Builds one regex in the static constructor and shares it with every instance; ParseAccelCost
 * pulls a numeric count and a cost reduction out of matching ability text.
 */
namespace AbilityText
{
	using Abilities;
	using Cards;
	using System.Text.RegularExpressions;

	internal class AccelCostEffect : SplitRule
	{
		private static Regex accelPattern;

		public AccelCostEffect()
		{
			this.pattern = AccelCostEffect.accelPattern;
		}

		protected override Skill Resolve()
		{
			return new AccelCostEffect();
		}

		public static void ParseAccelCost(string text, out int count, out Card.CardCost reduction, Card.Element element)
		{
			// With no match, count stays 0 and reduction stays an empty CardCost; int.Parse throws
			// if the captured count is not numeric.
			count = 0;
			reduction = new Card.CardCost();
			Match match = AccelCostEffect.accelPattern.Match(text);
			if (match.Success)
			{
				count = int.Parse(match.Groups["count"].Value);
				string reduceText = match.Groups["reduce"].Value;
				reduction.AddCostFromText(reduceText, element);
			}
		}

		static AccelCostEffect()
		{
			// count takes everything before the first "(", and reduce takes the text up to the
			// following ")".
			AccelCostEffect.accelPattern = new Regex("【アクセル】コスト(?<count>[^(]+)\\((?<reduce>[^\\)]+)\\)");
		}
	}
}
