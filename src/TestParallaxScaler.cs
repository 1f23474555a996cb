/*
 * Sets parallax layer speeds once at start from a local world size, then passes the same extent to
 * the optional mover.
 */
using UnityEngine;

public class TestParallaxScaler : MonoBehaviour
{
    public TestMover mover;
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DParallax parallaxX;
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DParallax parallaxY;
    public Transform Env;

    public float worldSize = 300f;
    /// <summary>
    /// Recomputed on every read from Env's X scale; worldSize 300 with scale 2 gives 600, so a
    /// layer of size 150 moves at (600 - 150) / 600 = 0.75.
    /// </summary>
    float max{
        get{
            return worldSize * Env.localScale.x;
        }
    }

    private void Start()
    {
        parallaxX.ParallaxLayers.ForEach(layer => {
            ParallaxLayerSize size = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();
            if(size != null){
                layer.Speed = (max - size.x) / max;
            }
        });

        parallaxY.ParallaxLayers.ForEach(layer =>
        {
            ParallaxLayerSize size = layer.CameraTransform.GetComponentInChildren<ParallaxLayerSize>();
            if (size != null)
            {
                layer.Speed = (max - size.y) / max;
            }
        });

        if(mover != null){
            mover.SetMaxCood(max);
        }
    }
}
