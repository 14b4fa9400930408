namespace Cards
{
	internal interface ILabeled
	{
		/// <summary>
		/// The display text of the item.
		/// </summary>
		string Label { get; }
	}
}
