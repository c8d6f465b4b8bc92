/*
 * Gathers player input from touches, desktop keys and on-screen buttons into Mouse, Walk and
 * DeltaDistance, and answers key queries for other scripts through GetKey, GetKeyDown and GetAxis.
 * Buttons call SetKey or SetKeyDown, and those keys count until the end of the next LateUpdate,
 * which clears both lists. LateUpdate also raycasts from the active camera to tint the crosshair
 * and to enter a vehicle on E, or leaves the vehicle on E while driving. Entering and leaving run
 * locally when offline and as buffered RPCs when online. UpdateShowButton and UpdateInterface
 * reschedule themselves every two seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.Vehicles.Car;
using UnityEngine.UI;

public class Mobile : MonoBehaviour {
	#region Easy Variable for Mobile Input
	public Vector2 Mouse;
	public Vector2 Walk;
	Vector2 zero;
	float halfScreen;
	public float DeltaDistance;
	public float Speed;
	public RunOn device;
	#endregion
	[HideInInspector]
	public Inventory inv;
	public Text Info;
	public MainInterface[] MainInterfaces;
	public InputType InputNaw;
	public Transform Cam;
	public LayerMask Mask;
	RaycastHit hit;
	#region Vehicles
	public GameObject ECar,EHelicopter;
	public GameObject FirstCam,ThirdCam;
	public GameObject Model;
	public Rigidbody rg;
	public Axis[] Axises;
	VInfo VInf;
	PhotonView View;
	bool InNetwork, Mine;
	#endregion
	public ShowButton[] Buttons;
	float timeSinceLevelLoad;
	public ClothSync ClothS;
	bool RunNaw;
	public Transform MyCurTargetPosition;
	Transform tr;
	public Switcher switcher;
	InputType LastInputNaw;
	public Image Crosshair;
	public Color RED = Color.red;
	public Color WHITE = Color.white;
	List<KeyCode> keys = new List<KeyCode>(0);
	List<KeyCode> keysDown = new List<KeyCode>(0);
	Transform localTrans;

	void Awake(){
		tr = transform;
		View = GetComponent<PhotonView> ();
		// Remote copies of a networked player are disabled, so only the local instance registers
		// as Virtual.mobile and reads input.
		Mine = View.isMine;
		InNetwork = Virtual.InNetwork ();
		if(InNetwork && !Mine){
			enabled = false;
		}else if(!InNetwork || (InNetwork && Mine)){
			Virtual.mobile = this;
		}
		UpdateShowButton ();
	}

	void UpdateShowButton(){
		if(InputNaw == InputType.Normal){
			MyCurTargetPosition = tr;
		}else{
			if(VInf){
				MyCurTargetPosition = VInf.Model.transform;
			}
		}
		// The 0.1 s margin hides a button whose timer runs out within the next tenth of a second.
		timeSinceLevelLoad = Time.timeSinceLevelLoad + 0.1f;
		for(int i = 0; i < Buttons.Length; i++){
			if(Buttons[i].Timer < timeSinceLevelLoad){
				Buttons[i].Show.SetActive(false);
			}else{
				Buttons[i].Show.SetActive(true);
			}
		}
		// When input switches between on foot and vehicle, the clothing view is switched with the
		// current See value, and only then is See flipped between first and third person.
		if(LastInputNaw != InputNaw){
			inv.scanCloth.LocalSwitch(switcher.See, InputNaw);
			if(switcher.See == SeePack.First)
				switcher.See = SeePack.Third;
			else
				switcher.See = SeePack.First;
			LastInputNaw = InputNaw;
		}
		Invoke("UpdateShowButton",2);
	}
	public void ShowButton(string Name){
		ShowButton curSB = null;
		timeSinceLevelLoad = Time.timeSinceLevelLoad;
		for(int i = 0; i < Buttons.Length; i++){
			curSB = Buttons[i];
			if(curSB.Name == Name){
				// Keeps the named button visible for about four seconds, though it only appears or
				// disappears at the next two-second UpdateShowButton pass.
				Buttons[i].Timer = timeSinceLevelLoad + 4;
				break;
			}
		}
	}
	#region Unity Functions
	void Start(){
		localTrans = transform;
		Mouse = new Vector2 (0, 0);
		// Touches with x beyond this half-width count as camera input, which leaves the other half
		// of the screen to the joystick.
		halfScreen = (Screen.width / 2);
		#region Set Run On
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			device = RunOn.Device;
		else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
			device = RunOn.Desktop;
		else
			device = RunOn.Console;
		#endregion
		UpdateInterface ();
	}
	int Distance;
	void LateUpdate(){
		UpdateMouse ();
		bool crossNaw = false;
		Cam = switcher.CurCam.transform;
		// Raycast reach is 7 units in first person and 15 in third person.
		if(switcher.See == SeePack.First)
			Distance = 7;
		else
			Distance = 15;
		if(InputNaw == InputType.Normal && Physics.Raycast(Cam.position,Cam.forward,out hit,Distance,Mask)){
			// Red marks a hit on any of the damage-related components; when nothing is hit, the
			// colour is set back to white further down.
			if(hit.collider.GetComponent<MainHealth>() || hit.collider.GetComponent<DamageRegion>() || hit.collider.GetComponent<ToAI>() || hit.collider.GetComponent<ReDamage>()){
				Crosshair.color = RED;
			}else{
				Crosshair.color = WHITE;
			}
			crossNaw = true;
			#region Vehicles
			if(hit.collider.tag == "Vehicles"){
				VInfo vehicle = hit.collider.GetComponent<VResender>().Info;
				if(!vehicle.PlayerIn){
					if(GetKeyDown(KeyCode.E)){
						VInf = vehicle;
						DoEnter();
					}else{
						ECar.SetActive(true);
						EHelicopter.SetActive(false);
					}
				}else{
					ECar.SetActive(false);
					EHelicopter.SetActive(false);
				}
			}else{
				ECar.SetActive(false);
				EHelicopter.SetActive(false);
			}
			#endregion
		}else if(InputNaw != InputType.Normal && GetKeyDown(KeyCode.E)){
			DoExit();
		}else{
			ECar.SetActive(false);
			EHelicopter.SetActive(false);
		}
		if(!crossNaw){
			Crosshair.color = WHITE;
		}
		// Keys injected by on-screen buttons last for one LateUpdate, so a button must send them
		// again each frame to act as held.
		keys.Clear ();
		keysDown.Clear ();
	}

	void DoEnter(){
		MyCurTargetPosition = VInf.Model.transform;
		if(VInf.GetComponent<CarUserControl>())
			VInf.GetComponent<CarUserControl>().Activate(Model);
		else
			VInf.GetComponent<HelicopterController>().Activate(Model);
		VInf.Activate();
		// The physics step is 0.05 s while in a vehicle, and DoExit sets it back to 0.07 s.
		Time.fixedDeltaTime = 0.05f;
		if(VInf.Model)
			VInf.GetComponent<ClothSync>().setCloth(inv.LastCloth, inv.PlayerCustoms);
		if(!InNetwork){
			doEnter();
			GetComponent<SyncModel>().HideModel();
		}else{
			// AllBufferedViaServer also runs doEnterMP on this client and replays it for players
			// who join later; HideModel goes only to the other players, also buffered.
			View.RPC("doEnterMP", PhotonTargets.AllBufferedViaServer, VInf.GetComponent<PhotonView>().viewID, inv.LastCloth, inv.PlayerCustoms);
			View.RPC("HideModel", PhotonTargets.OthersBuffered);
		}
	}
	void doEnter(){
		rg.isKinematic = true;
		VInf.PlayerIn = true;
		FirstCam = VInf.FirstCamera;
		ThirdCam = VInf.ThirdCamera;
		InputNaw = VInf.Input;
	}
	[PunRPC]void doEnterMP(int viewID,int[] ids, string[] customs){
		rg.isKinematic = true;
		// Each client finds the vehicle from the sent view ID and puts the sender's clothing on
		// the vehicle's driver model.
		VInf = PhotonView.Find(viewID).GetComponent<VInfo>();
		MyCurTargetPosition = VInf.Model.transform;
		VInf.PlayerIn = true;
		FirstCam = VInf.FirstCamera;
		ThirdCam = VInf.ThirdCamera;
		InputNaw = VInf.Input;
		if(VInf.Model){
			VInf.Model.SetActive(true);
			VInf.GetComponent<ClothSync>().SetCloth(ids, customs);
		}
	}
	[PunRPC]void doExit(){
		MyCurTargetPosition = tr;
		InputNaw = InputType.Normal;
		rg.isKinematic = false;
		VInf.PlayerIn = false;
		if(FirstCam != null)
			FirstCam.SetActive(false);
		ThirdCam.SetActive(false);
		// Both camera references are dropped, so the next vehicle supplies its own.
		FirstCam = null;
		ThirdCam = null;
		if(VInf.Model){
			VInf.Model.SetActive(false);
		}
	}
	public void DoExit(){
		GetComponent<SyncModel>().ShowModel();
		MyCurTargetPosition = tr;
		CarUserControl car = VInf.GetComponent<CarUserControl>();
		HelicopterController heli = VInf.GetComponent<HelicopterController>();
		VInf.Deactivate();
		if(car){
			car.Deactivate();
			// Leaving a car puts the player at the car's SpawnPoint; leaving a helicopter keeps
			// the current position.
			localTrans.position = car.SpawnPoint.position;
		}else{
			heli.Deactivate();
		}
		Time.fixedDeltaTime = 0.07f;
		if(!InNetwork){
			doExit();
		}else{
			View.RPC("doExit", PhotonTargets.AllBufferedViaServer);
			View.RPC("ShowModel", PhotonTargets.OthersBuffered);
		}
	}

	#endregion
	#region Get Key
	public bool GetKey(KeyCode c){
		if(keys.Contains(c)){ return true; } // if contain the key from SetKey then return true
		// Real keyboard keys count only on desktop; on a device a key is down only when a button
		// injected it.
		if(device == RunOn.Desktop && Input.GetKey(c)){ return true; }
		return false;
	}
	public float GetAxis(string Name){
		float Answer = 0;
		foreach(Axis axis in Axises){
			if(axis.AxisName == Name){
				// The positive key wins when both are held and gives 1; an axis name not found in
				// Axises gives 0.
				if(GetKey(axis.Positive))
					Answer = 1;
				else if(GetKey(axis.Negative))
					Answer = -1;
				break;
			}
		}
		return Answer;
	}
	public bool GetKeyDown(KeyCode c){
		if(keysDown.Contains(c)){ return true; } // if contain the key from SetKey then return true
		if(device == RunOn.Desktop && Input.GetKeyDown(c)){ return true; }
		return false;
	}
	#endregion
	#region Set Key Code
	public void SetKey(string keyName){// in all Key codes
		// Enum.Parse throws for a name that is not a KeyCode member; adding the same key twice
		// changes nothing, because lookups use Contains.
		KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), keyName);
		keys.Add(key);		
	}

	public void SetKeyDown(string keyName){// One Time Code
		KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), keyName);
		keysDown.Add(key);		
	}
	#endregion
	#region RUN ON Functions (SetMove, Run, StopRun, RunUpdate)
	public void SetMove(Vector2 xy){// Move from UIJoystick
		// Joystick input is ignored while running, so the forward run value of 2 is not
		// overwritten.
		if(!RunNaw)
			Walk = xy;
	}
	public void StopMove(){// Stop Moving
		Walk = zero;
	}
	public void Run(){// On Desktop 304 KeyCode (don't remove it)
		Walk.x = 0;
		Walk.y = 2;
		RunNaw = true;
	}
	public void StopRun(){// StopRunning On Desktop
		RunNaw = false;
		Walk = zero;
	}
	void UpdateMouse(){// Update for camera roting
		List<Touch> touches = new List<Touch> (0);
		for(int i = 0; i < Input.touchCount; i ++){// only if you are on Right side
			Touch touch = Input.GetTouch(i);
			Vector2 touchPos = touch.position;
			if(touchPos.x > halfScreen && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended){
				touches.Add(touch);
			}
		}
		if(device == RunOn.Device){
			if(inv.curMenu == "Game"){
				if(touches.Count == 1 && Input.GetMouseButton(0)){
					Mouse = touches[0].deltaPosition * Time.deltaTime;
					DeltaDistance = 0;
				}else if(touches.Count == 2){
					// Subtracting deltaPosition gives each finger's position in the previous
					// frame.
					Vector2 f1 = touches[0].position - touches[0].deltaPosition;
					Vector2 f2 = touches[1].position - touches[1].deltaPosition;
					float lastDistanceBeetwen = (f1 - f2).magnitude;
					float curDistanceBeetwen = (touches[0].position - touches[1].position).magnitude;
					float newDistanceBetween = lastDistanceBeetwen - curDistanceBeetwen;
					DeltaDistance = 0;
					Mouse = zero;
					// Pinch zoom: fingers that were 200 pixels apart and are now 220 give 200 −
					// 220 = −20, so DeltaDistance becomes 2; pinching the fingers together gives a
					// negative value.
					DeltaDistance -= newDistanceBetween * 0.1f;
				}else{
					DeltaDistance = 0;
					Mouse = zero;
				}
			}
			else{
				DeltaDistance = 0;
				Mouse = zero;
				Walk = zero;
			}
		}else if(device == RunOn.Desktop){	
			if(inv.curMenu == "Game"){
				Mouse.x = Input.GetAxis("Mouse X");
				Mouse.y = Input.GetAxis("Mouse Y");
				DeltaDistance = Input.GetAxis("Mouse ScrollWheel");
				Walk.x = Input.GetAxis("Horizontal");
				Walk.y = Input.GetAxis("Vertical");
			}
			else{
				DeltaDistance = 0;
				Mouse = zero;
				Walk = zero;
			}
			// Shift forces Walk to (0, 2) after the axes are read, so running overrides sideways
			// input.
			if(GetKey(KeyCode.LeftShift)){
				Walk.x = 0;
				Walk.y = 2;
				RunNaw = true;
			}else{
				RunNaw = false;
			}
		}
	}
	#endregion
	void UpdateInterface(){
		foreach(MainInterface ui in MainInterfaces){// Switch GUI Mechanic
			// Only interfaces matching both the current platform and the current input type stay
			// active, and the check repeats every two seconds so a vehicle change brings up the
			// matching controls.
			if(ui.Platform == device && ui.InputType == InputNaw){
				ui.Main.SetActive(true);
			}else{
				ui.Main.SetActive(false);
			}
		}
		Invoke("UpdateInterface", 2);
	}
}
[System.Serializable]
public class MainInterface{
	public RunOn Platform;
	public InputType InputType;
	public GameObject Main;
}
[System.Serializable]
public class Axis{
	public string AxisName;
	public KeyCode Positive;
	public KeyCode Negative;
}
[System.Serializable]
public class ShowButton{
	public string Name;
	public GameObject Show;
	/// <summary>
	/// Time since level load until which the button stays shown; ShowButton sets it four seconds
	/// ahead.
	/// </summary>
	public float Timer;//4sec
}
