// Stand-in for the maker's native share (BranoVex.Share): there is no phone share sheet here, so it logs what the
// sheet would get.
using UnityEngine;

namespace BranoVex.Share
{
    public static class Share
    {
        public static void ShareText(string text)
        {
            Debug.Log("Share text: " + text);
        }

        public static void ShareImage(byte[] image, string text)
        {
            Debug.Log("Share image (" + image.Length + " bytes PNG): " + text);
        }
    }
}
