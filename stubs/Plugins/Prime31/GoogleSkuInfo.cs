// Stand-in for Prime31's Google In-App Billing plug-in: GoogleSkuInfo, a product's store listing (no fields are read).
namespace Prime31
{
	public class GoogleSkuInfo
	{
	}
}
