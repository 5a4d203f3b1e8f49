/// <summary>
/// The two player slots: Player1 and Player2.
/// </summary>
public enum PlayerNet
{
    Player1,
    Player2
}
