using System;

namespace Abilities
{
    /// <summary>
    /// 子を持たない効果クラスです。
    /// </summary>
    class LeafAbility : Ability
    {
        /// <summary>
        /// 空の配列を返却します。
        /// </summary>
        /// <returns></returns>
        public override Ability[] wk()
        {
            // Has no children, so walking the tree stops here.
            return new Ability[] { };
        }

        /// <summary>
        /// 指定した配列にこのインスタンスが含まれるかどうかを返却します。
        /// </summary>
        /// <param name="permit"></param>
        public override bool wk(Ability[] permit)
        {
            // Membership is by reference, so an equal but distinct instance does not count.
            return Array.Exists(permit, IsSelf);
        }

        /// <summary>
        /// 指定したインスタンスがこのインスタンス自身かどうかを返却します。
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool IsSelf(Ability s)
        {
            return s == this;
        }
    }
}
