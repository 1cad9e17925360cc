// Stand-in for Photon PUN: whether this player is the room's master client, as the host sets it.
namespace Photon.Pun;

public static class PhotonNetwork
{
    public static bool IsMasterClient { get; set; }
}
