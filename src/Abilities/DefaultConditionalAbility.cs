/*
 * A conditional ability tied to the team ability parser, with nothing added.
 */
namespace Abilities
{
  class DefaultConditionalAbility : ConditionalAbility<Cards.TeamAbilityParser>
  {
    public DefaultConditionalAbility()
    {
    }
  }
}
