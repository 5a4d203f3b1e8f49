/// <summary>
/// Zones a card can sit in; none, listed first, is the default value.
/// </summary>
public enum CardZone
{
    none,
    Deck,
    Hand,
    Battle,
    Graveyard
}
