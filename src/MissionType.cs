using UnityEngine;

/// <summary>
/// How a mission ends: by picking up its key item (MissionEndByKey), by killing its enemies
/// (MissionEndByEnemy) or by going near GoHere (MissionEndByGo). GetItem is 0 and the default, so
/// only missions marked GoNearTo need GoHere.
/// </summary>
public enum MissionType
{
	GetItem,
	KillEnemy,
	GoNearTo
}
