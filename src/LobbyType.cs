/// <summary>
/// Types of lobbies on the server.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>
    /// Default lobby: Matchmaking only, no rooms listed.
    /// </summary>
    Default = 0,

    /// <summary>
    /// SQL lobby: Matchmaking with SQL-like room filter, rooms list available.
    /// </summary>
    SqlLobby = 2,

    /// <summary>
    /// Async random lobby: Join a random room, special rooms, no room list.
    /// </summary>
    AsyncRandomLobby = 3
}
