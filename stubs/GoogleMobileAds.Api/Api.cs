// Stand-in for the Google Mobile Ads API types the code names.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
    }

    public enum PurchaseResolutionType
    {
        Success = 0,
        Failure = 1,
        Invalid = 2
    }

    public interface ICustomInAppPurchase
    {
        string ProductId { get; }

        void RecordResolution(PurchaseResolutionType resolution);
    }
}
