/*
 * Holds a shared, writable array of sorting-order interval values with a single entry.
 */
namespace EatMe.Layering
{
	public static class RenderingLayers {
		
		public static int[] SortingOrderInterval = new int[]{10};
	}
}
