// Stand-in for Prime31's cross-platform IAP: IAPProduct, a product's store data handed to requestProductData's
// callback (one per requested product; no fields are read).
namespace Prime31
{
	public class IAPProduct
	{
	}
}
