/// <summary>
/// In-app product kinds: consumable, non-consumable or subscription, numbered 0 to 2.
/// </summary>
public enum AN_InAppType
{
	Consumable,
	NonConsumable,
	Subscription
}
