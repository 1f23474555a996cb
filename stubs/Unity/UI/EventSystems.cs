// Stand-in for the Unity engine: UnityEngine.EventSystems (the UI base behaviour, pointer event data and the handler
// interfaces the game's touch controls implement).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
	}

	public class PointerEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
