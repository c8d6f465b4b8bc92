/*
 * UI references for one mission row: name text, coin text and an ended marker.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MissionCell
{
	public Text Name;
	public Text Coins;
	public Image Ended;
}
