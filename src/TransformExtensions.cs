using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// The transform as the RectTransform a UI object has; a plain Transform throws on the cast.
	/// </summary>
	public static RectTransform rectTransform(this Transform transform)
	{
		return (RectTransform)transform;
	}
}
