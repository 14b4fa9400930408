/*
 * Contract for objects that produce their output text on demand.
 */
namespace Formatting
{
	internal interface ITextProvider
	{
		string Render();
	}
}
