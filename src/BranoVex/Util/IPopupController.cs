namespace BranoVex.Util
{
	public interface IPopupController
	{
		bool isPopupShown { get; }

		void Show();

		void Hide();
	}
}
