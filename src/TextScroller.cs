/*
 * Cycles a Text component through TextToScroll, showing each entry for ShowTextSeconds. The
 * coroutine starts in OnEnable and stops when the object is disabled. OnDisable resets the index
 * so that the next enable starts again at the first entry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextScroller : MonoBehaviour
{
    private Text Text;
    public float ShowTextSeconds;
    public string[] TextToScroll;
    private int scrollIndex;

    private void Awake()
    {
        Text = GetComponent<Text>();
    }

    private void OnEnable()
    {
        StartCoroutine(ScrollTextLoop());
    }

    private void OnDisable()
    {
        scrollIndex = 0;
    }

    private IEnumerator ScrollTextLoop()
    {
        while (gameObject.activeInHierarchy && gameObject.activeSelf)
        {
            if (scrollIndex == TextToScroll.Length)
            {
                scrollIndex = 0;
            }

            Text.text = TextToScroll[scrollIndex++];
            yield return new WaitForSeconds(ShowTextSeconds);
        }
    }
}
