/*
 * Composable card filters. The keyword filter keeps cards whose search text contains the keyword.
 * The negated, intersection and chained filters combine other filters: they call Apply on each
 * inner filter with the full input and compare the results by reference. Each lookup is a linear
 * scan, so combining large lists costs roughly the product of their sizes.
 */
using System;
using System.Collections.Generic;

namespace Filters
{
  partial class CardFilters
  {
    private partial class KeywordFilter : CardFilters.CardFilter
    {
      public string Keyword
      {
        get
        {
          return this.keyword;
        }
        private set
        {
          this.keyword = value;
        }
      }

      public KeywordFilter(string keyword)
      {
        this.Keyword = keyword;
      }

      public override List<CardFilters.Card> FilterCards(List<CardFilters.Card> cards)
      {
        return cards.FindAll(new Predicate<CardFilters.Card>(this.ContainsKeyword));
      }

      private bool ContainsKeyword(CardFilters.Card card)
      {
        // IndexOf with a string argument is case-sensitive and uses the current culture. An empty
        // keyword matches every card, and a null keyword throws.
        return card.SearchText.IndexOf(this.Keyword) != -1 ? true : false;
      }
    }

    private partial class NegatedFilter : CardFilters.CardFilter
    {
      public CardFilters.CardFilter Inner
      {
        get
        {
          return this.inner;
        }
        private set
        {
          this.inner = value;
        }
      }

      public NegatedFilter(CardFilters.CardFilter inner)
      {
        this.Inner = inner;
      }

      public override List<CardFilters.Card> ExcludeMatches(List<CardFilters.Card> cards)
      {
        // Removes the cards the inner filter keeps. For input A, B, C where the inner filter keeps
        // B, the result is A, C. Because matching is by reference, repeated references to one card
        // are kept or removed together.
        List<CardFilters.Card> matches = this.Inner.Apply(cards);
        return cards.FindAll(card => !matches.Exists(match => match == card));
      }
    }

    private partial class IntersectionFilter : CardFilters.CardFilter
    {
      public CardFilters.CardFilter First
      {
        get
        {
          return this.first;
        }
        private set
        {
          this.first = value;
        }
      }

      public CardFilters.CardFilter Second
      {
        get
        {
          return this.second;
        }
        private set
        {
          this.second = value;
        }
      }

      public IntersectionFilter(CardFilters.CardFilter first, CardFilters.CardFilter second)
      {
        this.First = first;
        this.Second = second;
      }

      public override List<CardFilters.Card> IntersectCards(List<CardFilters.Card> cards)
      {
        // Neither filter sees the other's output. The result keeps the first filter's order, so
        // for input A, B, C where the first keeps C and A and the second keeps A, B, C, the result
        // is C, A.
        List<CardFilters.Card> firstMatches = this.First.Apply(cards);
        List<CardFilters.Card> secondMatches = this.Second.Apply(cards);
        return firstMatches.FindAll(card => secondMatches.Exists(match => match == card));
      }
    }

    private partial class ChainedFilter : CardFilters.CardFilter
    {
      public CardFilters.CardFilter Primary
      {
        get
        {
          return this.primary;
        }
        private set
        {
          this.primary = value;
        }
      }

      public CardFilters.CardFilter Secondary
      {
        get
        {
          return this.secondary;
        }
        private set
        {
          this.secondary = value;
        }
      }

      public ChainedFilter(CardFilters.CardFilter primary, CardFilters.CardFilter secondary)
      {
        this.Primary = primary;
        this.Secondary = secondary;
      }

      /// <summary>
      /// Returns the cards matched by the primary or the secondary filter, in input order and
      /// each once, compared by reference.
      /// </summary>
      public override List<CardFilters.Card> ChainCards(List<CardFilters.Card> cards)
      {
        // Both filters run on the full input independently. For input A, B, C where the primary
        // keeps A and the secondary keeps C, the result is A, C.
        List<CardFilters.Card> primaryMatches = this.Primary.Apply(cards);
        List<CardFilters.Card> secondaryMatches = this.Secondary.Apply(cards);
        return cards.FindAll(card => primaryMatches.Exists(match => match == card) || secondaryMatches.Exists(match => match == card));
      }
    }
  }
}
