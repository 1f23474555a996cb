using UnityEngine;

namespace BranoVex.Share
{
    public static class ScreenShot
    {
        public static byte[] TakeScreenShot()
        {
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            return tex.EncodeToPNG();
        }
    }
}
