/// <summary>
/// Implemented by components which are supposed to send state to remote objects.
/// </summary>
public interface IPunObservable
{
    /// <summary>
    /// One method serves both directions: an implementation writes its fields when the stream is
    /// writing and reads them back on remote copies when it is reading, so the read order must
    /// match the write order exactly.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

/// <summary>
/// How a view synchronizes its observed state.
/// </summary>
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

/// <summary>Affects which PhotonView.ownershipTransfer setting is suggested as default.</summary>
public enum OwnershipOption { Fixed, Takeover, Request }

/// <summary>
/// Option to select which parts of a transform get sent.
/// </summary>
public enum OnSerializeTransform { OnlyPosition, OnlyRotation, OnlyScale, PositionAndRotation, All }

/// <summary>
/// Option to select which parts of a rigidbody get sent.
/// </summary>
public enum OnSerializeRigidBody { OnlyVelocity, OnlyAngularVelocity, All }
