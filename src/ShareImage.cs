using BranoVex.Share;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shares an image using file system and native code.
/// </summary>
public class ShareImage : MonoBehaviour
{
    public Button shareButton;

    private void Start()
    {
        shareButton.onClick.AddListener(OnClickShareImage);
    }

    private void OnClickShareImage()
    {
        // A new screenshot is taken on each click and shared with a fixed caption.
        Share.ShareImage(ScreenShot.TakeScreenShot(), "Test Image");
    }
}
