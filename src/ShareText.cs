/*
 * Shares a fixed promotional message through the native share call each time the assigned button
 * is clicked; the text comes from the field initializer.
 */
using BranoVex.Share;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shares text using native code.
/// </summary>
public class ShareText : MonoBehaviour
{
    public Button shareText;

    private string text = "Checkout the awesome EatMe game from Calleza Games, super addictive and fun!";

    private void Start()
    {
        shareText.onClick.AddListener(OnClickShareText);
    }

    private void OnClickShareText()
    {
        Share.ShareText(text);
    }
}
