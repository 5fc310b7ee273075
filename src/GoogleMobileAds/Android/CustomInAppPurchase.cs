/*
 * Wraps an Android Java purchase object. ProductId and RecordResolution call Java methods by name,
 * and the resolution enum is passed as its int value.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Android
{
	class CustomInAppPurchase : ICustomInAppPurchase
	{

		private UnityEngine.AndroidJavaObject purchase;

		public CustomInAppPurchase (UnityEngine.AndroidJavaObject purchase)
		{
			this.purchase = purchase;
		}

		public string ProductId {
			get { 
				return purchase.Call<string>("getProductId");
			}
		}

		public void RecordResolution (PurchaseResolutionType resolution)
		{
			purchase.Call ("recordResolution", (int)resolution);
		}
	}

}
