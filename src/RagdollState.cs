using UnityEngine;

/// <summary>
/// Ragdolled is 0 and Animated is 1: AIMain sends SetRagdoll(0) while alive and SetRagdoll(1) on
/// death.
/// </summary>
public enum RagdollState
{
	Ragdolled,
	Animated
}
