public interface IView : BranoVex.Util.IView
{
}
