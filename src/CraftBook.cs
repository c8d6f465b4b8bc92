/*
 * Drives a crafting panel. Update redraws a scrolled list of recipes and, while no craft is
 * running, the six ingredient cells of the selected recipe, showing have/need counts scaled by
 * howMuchCraft. SetItem picks the recipe. TryCraft checks the counts that Update cached in
 * HaveForCraft, takes the ingredients from the Inventory and starts the Craft coroutine. After
 * CraftLength seconds that coroutine adds the result and clears CraftNaw, and while CraftNaw is
 * set Update draws a progress bar instead. The serializable classes below hold recipe data and UI
 * references.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class CraftBook : MonoBehaviour {
	public int curPage = 0, setedID = 0;
	private int setPage = 0;
	public int curSee = 0;
	public Inventory inv;
	public CraftPage[] Pages;
	public PageType[] PageType = new PageType[5];
	public CraftItem curItem;
    public CraftItemCell[] Cell = new CraftItemCell[6];
    public int howMuchCraft = 1;
    private void Update() {
        if (inv.curMenu == "Inventory") {
            #region Внешний вид.
            // Row i shows recipe i + curSee of the current page, and rows past the end of the
            // page's recipes are hidden.
            for (int i = 0; i < PageType.Length; i++) {
                if (i + curSee < Pages[curPage].CraftItems.Length) {
                    PageType[i].All.SetActive(true);
                    Item item = Pages[curPage].CraftItems[i + curSee].craftItem;
                    PageType[i].Name.text = inv.GetShowName(item.Name);
                    PageType[i].Icon.sprite = item.Icon;
                } else {
                    PageType[i].All.SetActive(false);
                }
            }
            if (CraftNaw) {
                ICraft.Name.text = inv.GetShowName(ItemInCraft.craftItem.Name);
                ICraft.Icon.sprite = ItemInCraft.craftItem.Icon;
                float curPos = Time.timeSinceLevelLoad - startCraft;
                // The fill is elapsed seconds times 1/CraftLength, so with CraftLength 4 and 2
                // seconds elapsed the bar is half full.
                ICraft.State.fillAmount = curPos * length;
            } else {
                string ItemN = string.Empty;
                int HaveItem = 0, NeedItem = 0;
                for (int i = 0; i < Cell.Length; i++) {
                    CraftItemCell cell = Cell[i];
                    // A slot with an empty ingredient name hides its cell, and curItem's arrays
                    // need at least Cell.Length entries.
                    if (curItem.NeedForCraft[i] != string.Empty) {
                        cell.All.SetActive(true);
                        ItemN = curItem.NeedForCraft[i];
                        cell.Icon.sprite = inv.GetSprite(ItemN);
                        cell.Name.text = inv.GetShowName(ItemN);
                        HaveItem = inv.CountItem(ItemN);
                        // Needing 3 per craft with howMuchCraft 2 gives 6, so holding 4 shows
                        // "4/6" in black.
                        NeedItem = curItem.HowNeedForCraft[i] * howMuchCraft;
                        // TryCraft reads this cached count rather than asking the inventory, so
                        // Update must have run on the selected recipe before a craft is tried.
                        curItem.HaveForCraft[i] = HaveItem;
                        if (HaveItem == 0)
                            cell.HowMuch.color = Color.red;
                        else if (HaveItem < NeedItem)
                            cell.HowMuch.color = Color.black;
                        else
                            cell.HowMuch.color = Color.green;
                        cell.HowMuch.text = string.Empty + HaveItem + "/" + NeedItem;
                    } else
                        cell.All.SetActive(false);
                }
                SInfo.Icon.sprite = curItem.craftItem.Icon;
                SInfo.Name.text = inv.GetShowName(curItem.craftItem.Name);
                // The input field shows howMuchCraft (typing reaches it through SetHowMuch): text
                // that does not parse is reset to "0" and negatives are clamped to 0.
                if (int.TryParse(SInfo.HowMuch.text, out nothing)) {
                    if (int.Parse(SInfo.HowMuch.text) < 0)
                        SInfo.HowMuch.text = "0";
                    if (int.Parse(SInfo.HowMuch.text) != howMuchCraft)
                        SInfo.HowMuch.text = string.Empty + howMuchCraft;
                } else
                    SInfo.HowMuch.text = "0";
            }
            #endregion
        }
    }
	public void SetItem(int id){
        setPage = curPage;
        // id is the on-screen row, so adding curSee gives the recipe index: row 2 with curSee 3
        // selects recipe 5.
        setedID = id + curSee;
        curItem = Pages[setPage].CraftItems[setedID];
        inv.curInv = "Craft";
	}
	public void SetPage(int Page){
		curPage = Page;
	}
	public void Plus(){
		// Scrolling stops once the last recipe is in the top row.
		if (curSee < Pages[curPage].CraftItems.Length - 1)
			curSee++;
	}
	public void Minus(){
		if (curSee > 0)
			curSee--;
	}
    public void PlusHowMuch() {
        // The buttons keep the amount within 0 to 100, while typed input is only clamped at 0.
        if (howMuchCraft < 100)
            howMuchCraft++;
    }
    public void MinusHowMuch() {
        if (howMuchCraft > 0)
            howMuchCraft--;
	}
    CraftItem ItemInCraft;
    float endCraft, startCraft, endCraftT, length;
    public CraftInfo ICraft;
    int howMuchInCraft;
    public SetCraftInfo SInfo;
    int nothing;
    public void StartCraft() {
            // Only sets ItemInCraft; TryCraft does the checking, timing and ingredient removal.
            ItemInCraft = Pages[setPage].CraftItems[setedID];
    }
    public void TryCraft() {
        // ready counts slots that need nothing or whose cached count covers need × howMuchCraft,
        // and all six slots must pass.
        int ready = 0, need = 0;
        float now = 0;
        for (int j = 0; j < curItem.HaveForCraft.Length; j++) {
            need = curItem.HowNeedForCraft[j];
            if (need == 0)
                ready++;
            else if (need * howMuchCraft <= curItem.HaveForCraft[j])
                ready++;
        }
        if (ready == 6)
        {
            string ItemN = string.Empty;
            int NeedItem = 0;
            for (int j = 0; j < curItem.NeedForCraft.Length; j++) {
                ItemN = curItem.NeedForCraft[j];
                NeedItem = curItem.HowNeedForCraft[j];
                if (NeedItem > 0 && ItemN != string.Empty) {
					// Removal is per slot and scaled by the amount, so 3 per craft with an amount
					// of 2 removes 6.
					inv.Minus(ItemN, NeedItem * howMuchCraft);
				}
			}
            ItemInCraft = curItem;
            now = Time.timeSinceLevelLoad;
            startCraft = now;
            endCraft = now + curItem.CraftLength;
            // Stored as a reciprocal so Update can turn elapsed time into a fill fraction with one
            // multiply.
            length = 1 / curItem.CraftLength;
            // The amount is captured here, so edits to howMuchCraft during the craft do not change
            // how many items Craft adds.
            howMuchInCraft = howMuchCraft;
            CraftNaw = true;
            // These two strings switch the inventory's display mode while the craft runs, and
            // Craft sets curCraft back when it finishes.
            inv.curCraft = "CraftNaw";
            inv.curInv = "Inventory";
            StartCoroutine("Craft");
		}
        else
            StartCoroutine("RedButton");
	}
    IEnumerator RedButton() {
        // Flashes the craft button red for 0.3 seconds when ingredients are short.
        SInfo.CraftButton.color = Color.red;
        yield return new WaitForSeconds(0.3f);
        SInfo.CraftButton.color = Color.white;
    }
    public bool CraftNaw = false;
    IEnumerator Craft() {
        yield return new WaitForSeconds(ItemInCraft.CraftLength);
        {
            // Adds the captured amount of the recipe's item once the wait has passed.
            inv.AddItem((Item)ItemInCraft.craftItem.Clone(), howMuchInCraft);
            CraftNaw = false;
            inv.curCraft = "Craft";
        }
    }
    public void SetHowMuch(string txt) {
        // Text that is not a number (empty, a lone minus) gives 0, and negatives are clamped to 0.
        int.TryParse(txt, out howMuchCraft);
        howMuchCraft = Mathf.Max(howMuchCraft, 0);
    }
}
[System.Serializable]
public class CraftPage {
	public CraftItem[] CraftItems;
}
[System.Serializable]
public class PageType {
    public GameObject All;
    public Text Name;
    public Image Icon;
}
[System.Serializable]
public class CraftItem {
	[Header("Для удобства")]
	public string Name;
	public Item craftItem;
	public float CraftLength;
    /// <summary>
    /// The three arrays are parallel: index j of each describes the same ingredient slot.
    /// </summary>
    public string[] NeedForCraft = new string[6];
    public int[] HowNeedForCraft = new int[6];
    [Header("Runtime")]
    public int[] HaveForCraft = new int[6];
}
[System.Serializable]
public class CraftInfo {
	public Image Icon;
    public Text Name;
    public Image State;
}
[System.Serializable]
public class CraftItemCell {
    public Image Icon;
    public Text Name;
    public Text HowMuch;
    public GameObject All;
}
[System.Serializable]
public class SetCraftInfo {
    public Image Icon;
    public Text Name;
    public Image CraftButton;
    public InputField HowMuch;
}
