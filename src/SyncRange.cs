using UnityEngine;

/// <summary>
/// How remote copies approach the received position: Slerp, Legacy (Lerp) or Snap. Slerp is 0.
/// </summary>
public enum SyncRange
{
	Slerp,
	Legacy,
	Snap
}
