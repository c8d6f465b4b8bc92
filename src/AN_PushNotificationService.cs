/// <summary>
/// Push notification backends: Google, OneSignal or Parse, numbered 0 to 2.
/// </summary>
public enum AN_PushNotificationService
{
	Google,
	OneSignal,
	Parse
}
