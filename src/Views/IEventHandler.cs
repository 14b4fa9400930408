/*
 * Contract for handlers that act on a given deck.
 */
using App.Favorites;

namespace Views
{
	internal interface IEventHandler
	{
		void Handle( Deck deck );
	}
}
