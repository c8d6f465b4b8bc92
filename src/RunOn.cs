using UnityEngine;

/// <summary>
/// Device is Android or iPhone, Desktop is Windows or OS X, Console anything else. Device is 0.
/// </summary>
public enum RunOn
{
	Device,
	Desktop,
	Console
}
