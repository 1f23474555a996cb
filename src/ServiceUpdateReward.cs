/*
 * Handles two server packets about client updates by showing the update popup. One packet fills
 * the popup as a success with the reward given after updating. The other fills it as an offer of
 * an available update along with its reward.
 */
using EatMe.Popup;
using EatMe.Scripts.Util;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Packets;

public class ServiceUpdateReward : MonoSingleton<ServiceUpdateReward>
{
    // Use this for initialization
    void Start ()
    {
        // Registers this object's PacketListener methods with the server, so handlers are only
        // active from Start onward.
        BranoVex.Network.Server.INSTANCE.RegisterPacketListeners(this);
    }
	
    [PacketListener]
    void OnRewardCoinReceivedAfterUpdate(SM_CLIENT_UPDATE_REWARD packets)
    {
        Debug.Log("[OnRewardCoinReceivedAfterUpdate] " + packets.reward);

        // The popup is opened before its controller instance is configured and shown; both
        // handlers follow this same order.
        PopupManager.Instance.Open<ControllerPopupUpdate>();
        PopupController<ControllerPopupUpdate>.Instance.SetPopupForSuccess(packets.reward);
        PopupController<ControllerPopupUpdate>.Instance.Show();
    }

    [PacketListener]
    void OnAvailableUpdateDataReceived(SM_CLIENT_UPDATE_AVAIL packets)
    {
        Debug.Log("[OnAvailableUpdateDataReceived] " + packets.reward);

        PopupManager.Instance.Open<ControllerPopupUpdate>();
        PopupController<ControllerPopupUpdate>.Instance.SetPopupForUpdate(packets.reward);
        PopupController<ControllerPopupUpdate>.Instance.Show();
    }
}
