/*
 * Supplies vertical-axis measurements to the InfiniteScroll base, reading sizes and positions on y
 * and building vectors with x fixed at 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.InfiniteScroll
{
	public class InfiniteVerticalScroll : InfiniteScroll
	{
		protected override float GetSize(RectTransform item)
		{
			// Example: a min height of 100 and a spacing of 8 give a step of 108. Both components
			// must exist on the item and the content.
			return item.GetComponent<LayoutElement>().minHeight + content.GetComponent<VerticalLayoutGroup>().spacing;
		}
		
		protected override float GetDimension(Vector2 vector)
		{
			return vector.y;
		}
		
		protected override Vector2 GetVector(float value)
		{
			return new Vector2(0, value);
		}
		
		protected override float GetPos(RectTransform item)
		{
			// Adds the content offset, so the result is the item's y as seen from the content's
			// parent.
			return item.localPosition.y + content.localPosition.y;
		}
		
		protected override int OneOrMinusOne()
		{
			return 1;
		}
	}
}
