// Stand-in for TextMesh Pro: TextMeshProUGUI, the text component of UI canvases.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
