// Stand-in for Prime31's Google in-app billing plug-in (Prime31.GooglePurchase): one purchase that the
// billing stand-in made, with the JSON text a store would sign and no signature (nothing signs it).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
	public class GooglePurchase
	{
		private readonly string m_OrderId;

		internal GooglePurchase(string productId, string developerPayload)
		{
			m_OrderId = Guid.NewGuid().ToString("N");
			this.productId = productId;
			Dictionary<string, object> json = new Dictionary<string, object>();
			json["orderId"] = m_OrderId;
			json["productId"] = productId;
			json["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			json["purchaseState"] = 0;
			json["developerPayload"] = developerPayload;
			json["purchaseToken"] = Guid.NewGuid().ToString("N");
			originalJson = JsonSerializer.Serialize(json);
			signature = string.Empty;
		}

		public string productId { get; private set; }

		public string originalJson { get; private set; }

		public string signature { get; private set; }

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, orderId: {1}", productId, m_OrderId);
		}
	}
}
