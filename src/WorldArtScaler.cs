/*
 * Scales this object uniformly in X and Y by the world edge length divided by 600. It applies any
 * cached world data at start and, outside the tutorial, each later SM_WORLD_INFO.
 */
using EatMe.Scripts.GameData;
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using UnityEngine;

public class WorldArtScaler : MonoBehaviour
{
    float scale;
    public bool IsTutorial;
    private void Start()
    {
        if(!IsTutorial){
            Server.INSTANCE.RegisterPacketListeners(this);
        }

        if(GameDataContainer.WorldData != null)
            UpdateScale(GameDataContainer.WorldData);

    }
    [PacketListener]
    void OnReceivedWorldData(SM_WORLD_INFO packet)
    {
        UpdateScale(packet.WorldData);     
    }

    void UpdateScale(WorldData worldData){
        scale = 1f * worldData.WorldWidthAndHeight / 600f;
        BranoVex.Util.Debug.Log("World scale : " + scale);
        // A 1200-unit world gives scale 2; Z stays 1.
        transform.localScale = new Vector3(scale, scale, 1);
    }

}
