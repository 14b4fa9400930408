namespace Abilities
{
  internal class ConditionalAbility<T> : Ability where T : AbilityTemplate, new()
  {
    /// <summary>
    /// Always reports no conflict.
    /// </summary>
    public override bool Conflicts(Ability[] abilities)
    {
      return false;
    }

    /// <summary>
    /// Only the first child supplies the abilities; with no children the result is empty.
    /// </summary>
    public override Ability[] GetAbilities()
    {
      return this.Children.Count == 0 ? new Ability[0] : this.Children[0].GetSubAbilities();
    }

    /// <summary>
    /// Assault keeps its fixed blue and Immortal its fixed purple; any other template uses the
    /// passed colour.
    /// </summary>
    public override void ApplyColor(f.CardData.CardColor color)
    {
      if (typeof (T) == typeof (Cards.AssaultAbility))
        base.SetColor(f.CardData.CardColor.Blue);
      else if (typeof (T) == typeof (Cards.ImmortalAbilityParser))
        base.SetColor(f.CardData.CardColor.Purple);
      else
        base.SetColor(color);
    }
  }
}
