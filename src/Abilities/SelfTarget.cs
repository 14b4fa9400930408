/*
 * A skill with no children; ContainsSelf reports whether any array element == this instance, false
 * for an empty array.
 */
using System;

namespace Abilities
{
	internal class SelfTarget : Skill
	{
		public override Skill[] GetChildren()
		{
			return new Skill[0];
		}

		public override bool ContainsSelf( Skill[] skills )
		{
			return Array.Exists( skills, skill => skill == this );
		}

		public SelfTarget()
		{
		}
	}
}
