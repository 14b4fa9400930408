/*
 * Computes the chance that drawCount cards taken from a deck of deckSize include at least one card
 * from each of up to three target groups. Each ProbabilityTerm gives the chance of drawing none of
 * a given number of cards. The groups are joined by inclusion-exclusion, where missing two groups
 * equals missing their combined count. A count of zero drops that group.
 */
using System;
namespace Combinatorics {
  internal static class HypergeometricProbability {
    /// <summary>
    /// With three groups, the result is one minus the chance of missing at least one group, with
    /// the pair and triple terms correcting the overlaps.
    /// </summary>
    public static double ComputeProbability(int deckSize, int drawCount, int count1, int count2, int count3) {
      if (count3 == 0) {
        return ComputeProbability(deckSize, drawCount, count1, count2);
      }
      if (count2 == 0) {
        return ComputeProbability(deckSize, drawCount, count1, count3);
      }
      if (count1 == 0) {
        return ComputeProbability(deckSize, drawCount, count2, count3);
      }
      RangeProducts.ProbabilityTerm t1 = new RangeProducts.ProbabilityTerm(deckSize, count1, drawCount);
      RangeProducts.ProbabilityTerm t2 = new RangeProducts.ProbabilityTerm(deckSize, count2, drawCount);
      RangeProducts.ProbabilityTerm t3 = new RangeProducts.ProbabilityTerm(deckSize, count3, drawCount);
      RangeProducts.ProbabilityTerm t12 = new RangeProducts.ProbabilityTerm(deckSize, (count1 + count2), drawCount);
      RangeProducts.ProbabilityTerm t13 = new RangeProducts.ProbabilityTerm(deckSize, (count1 + count3), drawCount);
      RangeProducts.ProbabilityTerm t23 = new RangeProducts.ProbabilityTerm(deckSize, (count2 + count3), drawCount);
      RangeProducts.ProbabilityTerm t123 = new RangeProducts.ProbabilityTerm(deckSize, ((count1 + count2) + count3), drawCount);
      return 1.0 - ((((((t1.Probability + t2.Probability) + t3.Probability) - t12.Probability) - t13.Probability) - t23.Probability) + t123.Probability);
    }
    private static double ComputeProbability(int deckSize, int drawCount, int count1, int count2) {
      if (count2 == 0) {
        return ComputeProbability(deckSize, drawCount, count1);
      }
      if (count1 == 0) {
        return ComputeProbability(deckSize, drawCount, count2);
      }
      RangeProducts.ProbabilityTerm t1 = new RangeProducts.ProbabilityTerm(deckSize, count1, drawCount);
      RangeProducts.ProbabilityTerm t2 = new RangeProducts.ProbabilityTerm(deckSize, count2, drawCount);
      RangeProducts.ProbabilityTerm t12 = new RangeProducts.ProbabilityTerm(deckSize, count1 + count2, drawCount);
      // Rewritten form of 1 - (miss1 + miss2 - miss both), the two-group case of the same formula.
      double ret = ((t12.Probability + t1.Complement) + t2.Complement) - 1.0;
      if (1.0 < ret) {
        //※ 計算機の誤差が原因。それ以外の場合はあったとしてもとても小さい値のはず
        System.Console.WriteLine("{0} , {1}", drawCount, ret);
      }
      return ret;
    }
    /// <summary>
    /// With one group, this is the chance of at least one hit. With count 0 the term's miss chance
    /// is 1, so if every count is zero the result is 0.
    /// </summary>
    private static double ComputeProbability(int deckSize, int drawCount, int count) {
      RangeProducts.ProbabilityTerm term = new RangeProducts.ProbabilityTerm(deckSize, count, drawCount);
      return term.Complement;
    }
  }
  internal static class RangeProducts {
    /// <summary>
    /// 階乗を計算
    /// </summary>
    public static double RangeProduct(int from, int to) {
      double ret = 1.0;
      for (int i = from; i <= to; i++) ret *= i;
      return ret;
    }
    /// <summary>
    /// コスト合致の存在確率を計算
    /// </summary>
    public class ProbabilityTerm {
      /// <summary>
      /// コスト足りる確率 = 1- コスト足らない確率
      /// </summary>
      public readonly double Complement;
      /// <summary>
      /// コスト足らない確率
      /// </summary>
      public readonly double Probability;
      public ProbabilityTerm(int deckSize, int targetCount, int drawCount) {
        // When draws exceed the non-target count, a target card is certain, so the miss chance is
        // 0. Drawing exactly the non-target count misses with chance 1/C(N,K).
        if (drawCount <= deckSize - targetCount) {
          // Equals C(N-K,n)/C(N,n). Example: deck 40, target 3, draw 5 gives 33·34·35·36·37 over
          // 36·37·38·39·40, about 0.662, so Complement is about 0.338. Drawing 0 cards gives two
          // empty products and a miss chance of 1.
          this.Probability = RangeProducts.RangeProduct((((deckSize - targetCount) - drawCount) + 1), (deckSize - targetCount)) / RangeProducts.RangeProduct(((deckSize - drawCount) + 1), deckSize);
        }
        else {
          this.Probability = 0;
        }
        this.Complement = 1.0 - this.Probability;
      }
    }
  }
}
