/*
 * Turns two menu entries into actions. When Menu.curMenu changes to Top or Achivement, it opens
 * the leaderboard or achievements screen and sets the menu back to Singleplayer, so choosing the
 * same entry again counts as a new change.
 */
using UnityEngine;
using ru.lorlania.itut;
public class GPlayMenu : MonoBehaviour
{
    public MainMenu Menu;
    CurMenu lastMenu;
    public GoogleControler GC;
    // Use this for initialization
    void Start()
    {
        GC = FindObjectOfType<GoogleControler>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Menu.curMenu != lastMenu)
        {
            lastMenu = Menu.curMenu;
            switch (lastMenu)
            {
                case CurMenu.Top:
                    GC.ShowLeaderboard();
                    Menu.curMenu = CurMenu.Singleplayer;
                    break;
                case CurMenu.Achivement:
                    GC.ShowAchivement();
                    Menu.curMenu = CurMenu.Singleplayer;
                    break;
            }
        }
    }
}
