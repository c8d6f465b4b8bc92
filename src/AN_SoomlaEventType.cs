/// <summary>
/// Event stages numbered from 1, so the last one, FAILED, is 4.
/// </summary>
public enum AN_SoomlaEventType
{
	SOOMLA_EVENT_STARTED = 1,
	SOOMLA_EVENT_FINISHED,
	SOOMLA_EVENT_CNACELED,
	SOOMLA_EVENT_FAILED
}
