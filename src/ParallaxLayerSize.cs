/*
 * Stores a layer's 2D size and exposes its components as read-only x and y properties.
 */
using UnityEngine;

public class ParallaxLayerSize : MonoBehaviour
{
    public Vector2 size;

    public float x
    {
        get
        {
            return size.x;
        }
    }

    public float y
    {
        get
        {
            return size.y;
        }
    }
}
