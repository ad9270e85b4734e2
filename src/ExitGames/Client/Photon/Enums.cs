/*
 * Declares the Photon networking option enums: cloud regions, connection and server states, join
 * types, room property broadcasting, matchmaking, RPC receivers, join modes and gizmo shapes.
 * Several are byte-backed to match Photon's wire values, and the flag enums use power-of-two
 * values so they can be combined.
 */
using ExitGames.Client.Photon;

/// <summary>
/// Values are explicit, so au is 5 and none is 4 despite the order; casting an int picks the member
/// by value.
/// </summary>
public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, none = 4 }


/// <summary>
/// Each region is a separate bit, e.g. eu | jp = 1 + 8 = 9 selects both.
/// </summary>
[System.Flags]
public enum CloudRegionFlag
{
    eu = 1,
    us = 2,
    asia = 4,
    jp = 8,
    au = 16,
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

/// <summary>
/// Defines the level of information being logged.
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>
    /// Debug and info messages are not sent or reported.
    /// </summary>
    ErrorsOnly = 0,

    /// <summary>
    /// Only Info (and errors) is sent and reported.
    /// </summary>
    Informational = 1,

    /// <summary>
    /// Everything is reported back, including debug messages.
    /// </summary>
    Full = 2
}

/// <summary>The kind of server the client is connected to.</summary>
public enum ServerConnection
{
    MasterServer = 0,
    GameServer = 1,
    NameServer = 2
}

/// <summary>How the client entered or tries to enter a room.</summary>
internal enum JoinType
{
    /// <summary>
    /// Internal, so this is visible only inside this assembly.
    /// </summary>
    CreateGame = 0,
    JoinGame = 1,
    JoinRandomGame = 2,
    JoinOrCreateOnDemand = 3
}

namespace ExitGames.Client.Photon
{
    /// <summary>Used to define if a room should broadcast property changes to players and lobby or if those will be kept server-side (in which case, clients would have to fetch them when joining or entering the room).</summary>
    [System.Flags]
    public enum PropertyTypeFlag : byte
    {
        /// <summary>No updates</summary>
        None = 0,
        /// <summary>Room properties</summary>
        Game = 1,
        /// <summary>Player properties</summary>
        Actor = 2,
        /// <summary>Room and player properties</summary>
        GameAndActor = Game | Actor
    }

    /// <summary>Part of Room Creation/Joining (to affect matchmaking)</summary>
    public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }

    /// <summary>Options to specify the send way of RPCs.</summary>
    public enum ReceiverGroup : byte
    {
        /// <summary>Sends to all other players, but not yourself.</summary>
        Others = 0,
        /// <summary>Sends to all, including yourself.</summary>
        All = 1,
        /// <summary>Sends only to the Master Client, who may be local (if this is the Master Client).</summary>
        MasterClient = 2
    }

    /// <summary>
    /// Byte-backed with fixed values, so the numbers must not be renumbered.
    /// </summary>
    public enum JoinMode : byte
    {
        Default = 0,
        CreateIfNotExists = 1,
        JoinOrRejoin = 2,
        RejoinOnly = 3
    }
}

namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere = 0,
        Sphere = 1,
        WireCube = 2,
        Cube = 3
    }
}
