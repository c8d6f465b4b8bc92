/*
 * Keeps three active missions and restores them, along with the finished ones, from SaveSystem on
 * start. Once all three are finished it deals a fresh random three from the MissionBanker list.
 * Game code reports progress through MissionEndByKey, MissionEndByEnemy and the distance poll in
 * MissionEndByGo, and each change is written back to Save.SI. GetCoins pays each finished mission
 * once and triggers the next deal. Start must run first, because it fills Bank and Save, which
 * every other method uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class MissionControl : MonoBehaviour {
    public MissionCell[] MissionCells;
    public List<Mission> MissionEnded = new List<Mission>(0);
    public List<Mission> MissionNaw = new List<Mission>(0);
    SaveSystem Save;
    public bool Showed;
    public Mobile mobile;
    public GameObject All;
    MissionBanker Bank;
    public Transform Player;
    public MissionBank[] MissionList
    {
        get
        {
            return Bank.Bank;
        }
    }

    /// <summary>
    /// Rewrites two saved mission names to "FIND PM-40". It runs before Start resolves each
    /// mission's bank by name, so that lookup sees the rewritten name.
    /// </summary>
    private void CheckBugs()
    {
        if (Save.SI.MissionNaw != null)
            foreach (var item in Save.SI.MissionNaw)
            {
                if (item.Name == "FIND P-40")
                {
                    item.Name = "FIND PM-40";
                }
                else if (item.Name == "FIND P-40 Military")
                {
                    item.Name = "FIND PM-40";
                }
            }
    }

    void Start ()
    {
        Bank = FindObjectOfType<MissionBanker>();
        Save = Virtual.SaveSystem;
        CheckBugs();
        if (Save.HasLastSave)
        {
            if (Save.SI.MissionEnded!=null)
            MissionEnded.AddRange(Save.SI.MissionEnded);
            if (Save.SI.MissionNaw!=null)
            MissionNaw.AddRange(Save.SI.MissionNaw);
            // MyBank is looked up by name again on every load; a name with no match gets a new
            // MissionBank named "Null".
            for (int i = 0; i < MissionNaw.Count; i++)
            {
                MissionNaw[i].MyBank = GetBankByName(MissionNaw[i].Name);
            }

            if(Save.SI.MissionNaw == null || Save.SI.MissionNaw.Length == 0)
            AddMission();
        }
        else
        {
            AddMission();
        }
        // The panel starts in the Showed state. The three calls below each start a loop that
        // reschedules itself with Invoke every 1, 5 and 2 seconds.
        All.SetActive(Showed);
        NoUpdate();
        MissionEndByGo();
        GetCoins();
	}
    /// <summary>
    /// Pays each finished mission once: CoinGeted is set and saved together with the coin gain, so
    /// later passes skip it. It reads indexes 0 to 2, so MissionNaw must hold the three missions
    /// AddMission deals.
    /// </summary>
    void GetCoins()
    {
        if (MissionNaw.Count > 0)
        {
            int endedCount = 0;
            for (int i = 0; i < 3; i++)
            {
                if (MissionNaw[i].Ended && !MissionNaw[i].CoinGeted)
                {
                    MissionNaw[i].CoinGeted = true;
                    Save.SI.MissionNaw = MissionNaw.ToArray();
                    Save.GarantedSave.Coins += MissionNaw[i].MyBank.Coins;
                    Save.Save();
                }
                if (MissionNaw[i].Ended)
                {
                    endedCount++;
                }
            }
            if (endedCount == MissionNaw.Count)
            {
                AddMission();
            }
        }
            Invoke("GetCoins", 2);
    }

    /// <summary>
    /// Finishes only the first unfinished mission whose bank key equals the weapon name, then lets
    /// GetCoins pay for it.
    /// </summary>
    public void MissionEndByKey(string WeaponName)
    {
        for (int i = 0; i < MissionNaw.Count; i++)
        {
            if (MissionNaw[i].MyBank.Key == WeaponName && !MissionNaw[i].Ended)
            {
                MissionNaw[i].Ended = true;
                Save.SI.MissionNaw = MissionNaw.ToArray();
                Save.Save();
                break;
            }
        }
        GetCoins();
    }
    /// <summary>
    /// Counts a kill for the first mission keyed to this enemy, capped at KillMob. With KillMob 3,
    /// the third kill makes MobKilled 3 and ends the mission, and later kills leave it at 3.
    /// </summary>
    public void MissionEndByEnemy(string EnemyName)
    {
        Mission mission = null;
        for (int i = 0; i < MissionNaw.Count; i++)
        {
            mission = MissionNaw[i];
            if (mission.MyBank.Key == EnemyName )
            {
                if(mission.MyBank.KillMob > mission.MobKilled)
                {
                    mission.MobKilled++;
                }
                if(mission.MyBank.KillMob <= mission.MobKilled)
                {
                    mission.Ended = true;
                }
                Save.SI.MissionNaw = MissionNaw.ToArray();
                Save.Save();
                break;
            }
        }
        GetCoins();
    }

    /// <summary>
    /// Ends every GoNearTo mission whose target is closer to the player than MaxDist, then polls
    /// again after five seconds; nothing ends while Player is unassigned.
    /// </summary>
    public void MissionEndByGo()
    {
        MissionBank endedBank = null;
        foreach (var item in MissionNaw)
        {
            if (item.MyBank.MissionType == MissionType.GoNearTo && Player != null && Vector3.Distance(Player.position,item.MyBank.GoHere.position) < item.MyBank.MaxDist)
            {
                item.Ended = true;
                endedBank = GetBankByKey(item.Name);
            }
        }
        GetCoins();
        Invoke("MissionEndByGo", 5);
    }
    

    public void Set()
    {
        Showed = !Showed;
        All.SetActive(Showed);
    }
    /// <summary>
    /// Every second, fills the three cells with each mission's translated name, its coin reward and
    /// an ended mark, so changes made elsewhere appear.
    /// </summary>
    void NoUpdate()
    {
        MissionBank bank = null;
        Mission mission = null;
        MissionCell cell = null;

        if (MissionNaw.Count > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                mission = MissionNaw[i];
                cell = MissionCells[i];
                cell.Name.text = GetBankByName(mission.Name).Translate.LastText;
                cell.Coins.text = "" + GetBankByName(mission.Name).Coins;
                bank = GetBankByName(mission.Name);
                cell.Ended.enabled = mission.Ended;
            }
        }
        Invoke("NoUpdate", 1);
    }

    /// <summary>
    /// Deals three new missions when the active ones are all finished or there are none, moving
    /// finished ones to MissionEnded first. Each slot draws random bank entries until one matches
    /// no name in MissionEnded or MissionNaw. The result goes into Save.SI without a Save.Save call
    /// here.
    /// </summary>
    void AddMission()
    {
        bool allEnded = true;
        if (MissionNaw.Count > 0)
        {
            foreach (var item in MissionNaw)
            {
                if (!item.Ended)
                    allEnded = false;
            }
            if (allEnded)
            {
                MissionEnded.AddRange(MissionNaw.ToArray());
                MissionNaw.Clear();
            }

        }

        if (MissionNaw.Count == 0 || allEnded)
        {
            // With fewer than three missions left that have not ended, the ended ones are dealt again.
            if (MissionEnded.Count + 3 > MissionList.Length)
                MissionEnded.Clear();
            // With 10 bank entries and 8 ended, 8 + 3 > 10 clears the list, so all 10 can be drawn
            // again. The draw loops until it finds a free name, so the bank needs at least three
            // entries.
            for (int i = 0; i < 3; i++)
            {
                bool dealt = false;
                while (!dealt)
                {
                    bool taken = false;
                    MissionBank candidate = MissionList[Random.Range(0, MissionList.Length)];
                    if (MissionEnded.Count > 0 || MissionNaw.Count > 0)
                    {
                        foreach (var item in MissionEnded)
                        {
                            if (item.Name == candidate.Name)
                            {
                                taken = true;
                                break;
                            }
                        }
                        foreach (var item in MissionNaw)
                        {
                            if (item.Name == candidate.Name)
                            {
                                taken = true;
                                break;
                            }
                        }
                    }
                    if (!taken)
                    {
                        dealt = true;
                        MissionNaw.Add(new Mission(candidate.Name, GetBankByName(candidate.Name)));
                    }
                }
            }
        }
        Save.SI.MissionNaw = MissionNaw.ToArray();
        Save.SI.MissionEnded = MissionEnded.ToArray();
    }
    /// <summary>
    /// Linear search by mission name; never returns null, falling back to a new MissionBank("Null",
    /// 0).
    /// </summary>
    MissionBank GetBankByName(string name)
    {
        foreach (var item in MissionList)
        {
            if (item.Name == name)
            {
               return item;
            }
        }
        return new MissionBank("Null",0);
    }
    MissionBank GetBankByKey(string key)
    {
        foreach (var item in MissionList)
        {
            if (item.Key == key)
            {
                return item;
            }
        }
        return new MissionBank("Null", 0);
    }
}
