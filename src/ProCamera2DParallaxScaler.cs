/*
 * Tunes ProCamera2D parallax layer speeds to the world size. Tutorial scenes apply a fixed size of
 * 1000 at start, while normal play registers its packet listeners and applies the size carried by
 * SM_WORLD_INFO.
 */
using Calleza.Packets;
using BranoVex.Network;
using BranoVex.Network.Packets;
using UnityEngine;

public class ProCamera2DParallaxScaler : MonoBehaviour
{
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DParallax ParallaxX;
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DParallax ParallaxY;
    public bool isTutorial;
    float worldScale;
   float max;
    private void Start()
    {
        if (isTutorial)
        {
            SetWorldSize(1000);
        }
        else
        {
            Server.INSTANCE.RegisterPacketListeners(this);
        }
    }

    [PacketListener]
    void OnReceivedWorldData(SM_WORLD_INFO packet)
    {
        SetWorldSize(packet.WorldData.WorldWidthAndHeight);
    }

    void SetWorldSize(float WorldWidthAndHeight)
    {
        worldScale = 1f * WorldWidthAndHeight / 600f;
        // max is half the world edge: a world of 1000 gives 500, so a layer whose size.x is 100
        // gets speed (500 - 100) / 500 = 0.8.
        max = WorldWidthAndHeight / 2;
        ParallaxX.ParallaxLayers.ForEach(layer => {
            ParallaxLayerSize size = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();
            // Layers with no ParallaxLayerSize under their camera transform keep their existing
            // speed.
            if (size != null)
            {
                layer.Speed = (max - size.x) / max;
            }
        });

        ParallaxY.ParallaxLayers.ForEach(layer => {
            ParallaxLayerSize size = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();
            if (size != null)
            {
                layer.Speed = (max - size.y) / max;
            }
        });
    }
}
