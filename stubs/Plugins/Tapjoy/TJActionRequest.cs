// Stand-in for the Tapjoy SDK: TJActionRequest, the request handed with a placement's purchase event (no fields are read).
namespace TapjoyUnity
{
	public class TJActionRequest
	{
	}
}
