/// <summary>
/// Pairs a network client id with a player name.
/// </summary>
public class PlayerData 
{
    public ulong client_id { get; set; }
    public string Name { get; set; }
}
