namespace BranoVex.Util
{
	public abstract class SingletonController<TController, TView> : Singleton<TController> where TController : class, new() where TView : IView
	{
		protected TView View;

		protected override void OnInitialized()
		{
			base.OnInitialized();
			View = LoadViewHelper.LoadPrefab<TView>(LoadViewHelper.DEFAULT_PARENT_TAG);
		}
	}
}
