using UnityEngine;
using System;

/// <summary>
/// Main Class to define jump object types
/// </summary>
[Serializable]
public class TPSA_Jump
{	
    /// <summary>
    /// Kind of jump the player performs at an object.
    /// </summary>
    public enum Type
	{
		JumpOver,
		StepUp,
		JumpWall
	}
}


/// <summary>
/// Add this script to objects you want to animate when the player near the object
/// Add 'TPSA_JumpIK - Jump Positions' to all IK positions you will use.
/// </summary>
public class TPSA_JumpObject : MonoBehaviour
{
	/// <summary>
	/// Chosen per object in the inspector.
	/// </summary>
	public TPSA_Jump.Type JumpType;
}
