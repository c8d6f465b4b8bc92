/// <summary>
/// Two enums: banner screen placements and in-app product kinds.
/// </summary>
public enum AMN_BannerAlign
{
	Top,
	TopLeft,
	TopRight,
	Bottom,
	BottomLeft,
	BottomRight
}

public enum AMN_InAppType
{
	Consumable,
	NonConsumable,
	Subscription
}
