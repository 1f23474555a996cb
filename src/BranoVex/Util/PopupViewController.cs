namespace BranoVex.Util
{
	public abstract class PopupViewController<TController, TView> : PopupController<TController> where TController : PopupViewController<TController, TView>
	{
		protected TView View;

		protected override void Awake()
		{
			View = GetComponentInChildren<TView>(true);
			base.Awake();
		}
	}
}
