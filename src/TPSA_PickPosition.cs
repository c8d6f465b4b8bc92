/*
 * Serializable wrapper for the Up, Middle and Down pick positions.
 */
using UnityEngine;
using System;

[Serializable]
public class TPSA_PickPosition
{
    public enum Position
    {
	    Up,
	    Middle,
	    Down
    }
}
