/*
 * Requests a player's profile from the server and sends the reply to a profile popup, to one-shot
 * callbacks, or to both. Only one pending request is tracked: each new request overwrites the
 * popup flag and the stored callbacks. Whichever response arrives clears both callbacks, so they
 * fire at most once.
 */
using System;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;

namespace EatMe.Profile
{
    public class ProfileService : Singleton<ProfileService>
    {
        private bool showProfilePopup;

        private event Action<SM_PROFILE_RESPONSE> onReceivedProfileInfoEvent;
        private event Action<long> onRecieveProfileNotExistEvent;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            Server.INSTANCE.RegisterPacketListeners(this);
        }

        [PacketListener]
        void OnReceivedProfileInfo(SM_PROFILE_RESPONSE profileData)
        {
            if (showProfilePopup)
            {
                PopupController<ProfilePopupController>.Instance.Show(profileData.publicInfo, profileData.stats);
                showProfilePopup = false;
            }

            if (onReceivedProfileInfoEvent != null)
            {
                onReceivedProfileInfoEvent(profileData);

                onReceivedProfileInfoEvent = null;
            }

            // A found profile also drops the not-found callback, so a later not-found response
            // cannot trigger it.
            onRecieveProfileNotExistEvent = null;
        }

        [PacketListener]
        void OnReceivedProfileNotExistInfo(SM_PROFILE_NOT_EXIST_RESPONSE response)
        {
            onReceivedProfileInfoEvent = null;

            if (onRecieveProfileNotExistEvent != null)
            {
                onRecieveProfileNotExistEvent(response.uniqueId);

                onRecieveProfileNotExistEvent = null;
            }
        }

        public void RequestProfileInfo(long playerId, Action<SM_PROFILE_RESPONSE> onReceivedInfo, Action<long> onRecievedNoProfileInfo = null)
        {
            RequestProfilePopupInfo(playerId, false);

            // Callbacks are stored after the packet is sent, so the reply only reaches them if it
            // is handled after this method returns.
            onReceivedProfileInfoEvent = onReceivedInfo;
            onRecieveProfileNotExistEvent = onRecievedNoProfileInfo;
        }

        public void RequestProfilePopupInfo(long playerId, bool showProfilePopup = true)
        {
            this.showProfilePopup = showProfilePopup;

            Server.INSTANCE.SendPacket(new CM_PROFILE_REQUEST
                {
                    uniqueId = playerId
                });
        }
    }
}
