using UnityEngine;

/// <summary>
/// Patrol is 0, so a creature starts patrolling; GoTo chases the current enemy.
/// </summary>
public enum AIState
{
	Patrol,
	GoTo
}
