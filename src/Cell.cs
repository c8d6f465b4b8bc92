/*
 * UI parts of one inventory slot, plus the sprite shown when the slot is empty.
 */
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class Cell
{
	public Image Image;
	public Text HowMuch;
	public Image Health;
	public Image Health2;
	public Image Set;

	public ItemType Type;
	public Sprite StandartSprite;
}
