namespace Cards
{
	internal interface ILabeled
	{
		/// <summary>
		/// The display text of the item.
		/// </summary>
		string Label { get; }

		/// <summary>
		/// The value the item is matched and searched by.
		/// </summary>
		string Name { get; }

		int CompareTo(ILabeled other);

		bool EqualsName(string name);
	}
}
