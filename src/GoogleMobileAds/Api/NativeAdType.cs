/*
 * Native ad kinds, with CustomTemplate as the only member.
 */
namespace GoogleMobileAds.Api
{
	public enum NativeAdType
	{
		CustomTemplate
	}
}
