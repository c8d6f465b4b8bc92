/*
 * Switches the local player between first-person and third-person views and sets up the matching
 * cameras and body objects. Start reads the draw distance into both cameras and disables the
 * component on network copies that belong to other players. It also registers the instance with
 * Virtual and records the standing and crouching positions. Each Update sets the rendering path on
 * cave entry or exit and toggles the view on V unless a Lock forces one. In first person it also
 * eases the body toward the crouch or standing point. The camera and object set is rebuilt only
 * when the view changes.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Switcher : MonoBehaviour
{

    public GameObject ThirdPack; //Включаем при ОСД
    public GameObject FirstPack; // Выключаем при ОСД
    public Transform Firstpack; // ОСД трансформ
    public SeePack See; // тек кам
    public Transform ThirdCam;
    public Transform FirstCam;
    public GameObject All;// объект на котором навешиваем действия при вращении
    private Transform AllT;
    public Mobile mobile;
    public Material Normal; // скин
    public Material Inviseable; // Инвиз скин
    public GameObject AllRenders; // Все рендеры
    private Vector3 Pos; // позиция стоя
    private Vector3 CrouchPos; // позиция присед
    public Transform Head; // Матрица головы
    public Controller C; // Контроллер
    private float NPos; // позиция головы
    public GameObject Clothes; // объект одежды
    private bool InNetwork; // вкл сеть?
    public Camera CurCam;
    public Camera FirstCamera;
    public Camera ThirdCameraC; // Компонент камеры
    public GameObject ThirdCameraG; // Камера 3-его лица
    public Transform CurCamT;// текущая камера
    public Transform FirstCameraT;// камера перва-зия
    public Transform ThirdCameraT;// камера трет-лица
    public Lock Locker; // блокировщик на камеру
    public Transform CrouchCamPosition;// Камера крауч-стоя
    private bool Mine; // network мой ли это объект
    public GameObject AllLayer;// Для измен.слоя в первом лице.
    private CaveControl Cave;
    private bool LastEntered;

    void Start()
    {
        FirstCamera.farClipPlane = PlayerPrefs.GetFloat("DrawDistance");
        ThirdCameraC.farClipPlane = PlayerPrefs.GetFloat("DrawDistance");
        Cave = Virtual.Cave;
        InNetwork = Virtual.InNetwork();
        if (InNetwork)
        {
            Mine = GetComponent<PhotonView>().isMine;
            // On a network copy owned by another player the component turns itself off, so only
            // the owner's copy runs Update.
            this.enabled = Mine;

        }
        // Virtual.Switcher points at this instance when offline or on the local player's copy.
        if (!InNetwork || Mine)
            Virtual.Switcher = this;


        AllT = All.transform;
        NPos = AllT.localPosition.y;
        Pos = AllT.localPosition;
        CrouchPos = CrouchCamPosition.localPosition;
    }
    /// <summary>
    /// Starts at None so the first Update always applies the current view.
    /// </summary>
    private SeePack LastSee = SeePack.None;

    /// <summary>
    /// Turns off only the three camera components. ThirdCameraG and the mobile cameras keep their
    /// state.
    /// </summary>
    public void DisableAllCams()
    {
        CurCam.enabled = false;
        FirstCamera.enabled = false;
        ThirdCameraC.enabled = false;

    }
    void Update()
    {

        // Compared with LastEntered so the rendering path is set only when the cave state flips,
        // not every frame.
        if (Cave.Entered != LastEntered)
        {
            if (Cave.Entered)
            {
                ThirdCameraC.renderingPath = RenderingPath.VertexLit;
                FirstCamera.renderingPath = RenderingPath.VertexLit;
            }
            else
            {
                ThirdCameraC.renderingPath = RenderingPath.UsePlayerSettings;
                FirstCamera.renderingPath = RenderingPath.UsePlayerSettings;
            }
            LastEntered = Cave.Entered;
        }
        if (mobile.GetKeyDown(KeyCode.V) && Locker == Lock.None)
        {

            if (See == SeePack.First)
            {
                // scanCloth is told about the new view, along with the current input type, before
                // See changes.
                mobile.inv.scanCloth.LocalSwitch(SeePack.Third, mobile.InputNaw);
                See = SeePack.Third;
            }
            else
            {
                mobile.inv.scanCloth.LocalSwitch(SeePack.First, mobile.InputNaw);
                See = SeePack.First;
            }
        }

        else if (Locker != Lock.None)
        {
            // Each Lock value after None is cast to the SeePack value one below it, so the two
            // enums must keep matching orders.
            See = (SeePack)(Locker - 1);

        }
        if (See == SeePack.First)
        {
            // Lerping by five times deltaTime eases toward the target. At 60 frames a second, each
            // frame covers about 8% of the remaining gap.
            if (C.curCrouch == false)
            {
                AllT.localPosition = Vector3.Lerp(AllT.localPosition, Pos, Time.deltaTime * 5);
            }
            if (C.curCrouch == true)
            {
                AllT.localPosition = Vector3.Lerp(AllT.localPosition, CrouchPos, Time.deltaTime * 5);
            }
        }
        if (LastSee != See)
        {

            if (See == SeePack.First)
            {
                // AllLayer is set to layer 24 in first person and reset to the default layer 0 in
                // third person.
                AllLayer.layer = 24;
                CurCam = FirstCamera;
                CurCamT = FirstCameraT;
                // InputType.Normal uses the desktop cameras; any other value hands control to the mobile
                // cameras.
                if (mobile.InputNaw == InputType.Normal)
                {
                    Clothes.SetActive(true);
                    All.SetActive(true);
                    ThirdPack.SetActive(true);
                    FirstPack.SetActive(true);
                    FirstCamera.enabled = true;
                    ThirdCameraG.SetActive(false);
                    AllRenders.SetActive(false);
                }
                else if (mobile.FirstCam != null)
                {
                    FirstCamera.enabled = false;
                    ThirdCameraG.SetActive(false);
                    Clothes.SetActive(false);
                    All.SetActive(false);
                    if (mobile.FirstCam != null)
                    { mobile.FirstCam.SetActive(true); mobile.ThirdCam.SetActive(false); }
                    else
                    { mobile.ThirdCam.SetActive(true); }
                    AllRenders.SetActive(false);
                }

                else
                {
                    FirstCamera.enabled = false;
                    ThirdCameraG.SetActive(false);
                    Clothes.SetActive(false);
                    All.SetActive(false);
                    mobile.ThirdCam.SetActive(true);
                    AllRenders.SetActive(false);
                }
            }
            else
            {
                AllLayer.layer = 0;
                CurCam = ThirdCameraC;
                CurCamT = ThirdCameraT;
                if (mobile.InputNaw == InputType.Normal)
                {
                    FirstCamera.enabled = false;
                    ThirdCameraG.SetActive(true);
                    Clothes.SetActive(true);
                    All.SetActive(true);
                    ThirdPack.SetActive(true);
                    FirstPack.SetActive(false);
                    AllRenders.SetActive(true);

                }
                else
                {
                    // With mobile input, third person hides the body and clothes and shows the
                    // mobile third-person camera. It also turns off the mobile first-person camera
                    // when there is one.
                    FirstCamera.enabled = false;
                    ThirdCameraG.SetActive(false);
                    Clothes.SetActive(false);
                    All.SetActive(false);
                    if (mobile.FirstCam != null)
                    { mobile.FirstCam.SetActive(false); mobile.ThirdCam.SetActive(true); }
                    else
                    {
                        mobile.ThirdCam.SetActive(true);
                        Clothes.SetActive(false);
                    }
                    AllRenders.SetActive(false);

                }
            }
            // Storing the view here makes the set-up block run once per change.
            LastSee = See;
        }
    }

}
