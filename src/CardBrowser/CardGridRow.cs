using Cards;

namespace CardBrowser
{
    /// <summary>
    /// Grid row that carries one Card; the cells of every card grid read their card through it.
    /// </summary>
    interface CardGridRow
    {
        Card Card { get; }
    }
}
