// Stand-in for Prime31's Google in-app billing plug-in (Prime31.GoogleSkuInfo): the details of one
// product that queryInventory asked about. src reads none of them; the product id is kept.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		internal GoogleSkuInfo(string productId)
		{
			this.productId = productId;
		}

		public string productId { get; private set; }

		public override string ToString()
		{
			return "<GoogleSkuInfo> productId: " + productId;
		}
	}
}
