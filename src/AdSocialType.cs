/// <summary>
/// Ad networks, where GPadmob shares AdMob's value 0, so both compare equal.
/// </summary>
public enum AdSocialType
{
	AdMob,
	Chartboost,
	AdBuddiz,
	GPadmob = AdMob
}
