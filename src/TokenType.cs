/// <summary>
/// The two token kinds: Attack and Defence.
/// </summary>
public enum TokenType
{
    Attack,
    Defence
}
