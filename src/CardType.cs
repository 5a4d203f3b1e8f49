/// <summary>
/// The kinds a card can be: Creature, Spell or Equip.
/// </summary>
public enum CardType
{
    Creature,
    Spell,
    Equip
}
