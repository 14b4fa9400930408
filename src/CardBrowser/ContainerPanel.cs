namespace CardBrowser
{
	using System.Windows.Forms;

	/// <summary>
	/// A Panel subclass that adds no behavior of its own.
	/// </summary>
	internal class ContainerPanel : Panel
	{
		public ContainerPanel()
		{
		}
	}
}
