/*
 * Moves an icon so that the icon and its child text are centered together, using their combined
 * width and repeating the calculation every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconWithTextReposition : MonoBehaviour
{
    private Image icon;
    private Text text;

    private void Awake()
    {
        icon = GetComponent<Image>();
        text = GetComponentInChildren<Text>();
    }


    /// <summary>
    /// Runs every frame so the position follows changes to the text's width.
    /// </summary>
    void Update()
    {

        Reposition();
    }

    public void Reposition()
    {
        if (icon != null && text != null)
        {
            var anchor = icon.rectTransform.anchoredPosition;
            var width = icon.rectTransform.rect.width + text.rectTransform.rect.width;

            // For an icon 40 wide and text 100 wide, width is 140 and x becomes -70 + 20 = -50;
            // only x changes, and y keeps its current value.
            anchor.x = -width / 2f + icon.rectTransform.rect.width / 2f;
            icon.rectTransform.anchoredPosition = anchor;
        }
    }
}
