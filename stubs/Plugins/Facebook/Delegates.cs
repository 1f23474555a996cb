// Stand-in for the Facebook SDK for Unity: the callback types of FB.
namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
