/*
 * Screen edge for an ad, passed as the position to CreateBannerView, with Top fixed at 0 and
 * Bottom at 1.
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
    }
}
