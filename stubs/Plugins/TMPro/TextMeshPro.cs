// Stand-in for TextMesh Pro: TextMeshPro, the text component placed in the world (e.g. names over fish).
namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
