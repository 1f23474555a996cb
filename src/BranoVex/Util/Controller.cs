/*
 * Base controller that loads its view of type V from the "DefaultInterface" prefab when Initialize
 * runs.
 */
namespace BranoVex.Util
{
	public abstract class Controller<V> where V : IView
	{
		protected V View;

		public virtual void Initialize()
		{
			View = LoadViewHelper.LoadPrefab<V>( "DefaultInterface" );
		}
	}
}
