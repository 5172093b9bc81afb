/*
 * Platform contract for caching and showing interstitial adverts and placing a banner.
 */
namespace AlexaSkills
{
	public interface IAdMobDisplay
	{
		void CacheInterstitial();
		bool ShowInterstitial();
		int GetBannerAdvertHeight();
		void AddBannerAdvert(int y);
		void RemoveBannerAdvert();
	}
}
