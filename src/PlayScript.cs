/*
 * Runs one play round of a level: Start reads the chosen level from MenuScript, lays out the score
 * and bottom bars, and loads the stored best time and win count for that level. Update walks the
 * RunStep sequence that turns the camera, asks the "Scripts" object to lay out tiles, enables
 * input and starts the timer, and jumps to 10000 when MakeCube.FinalFlag reports the end, showing
 * the final dialog and saving the record. OnGUI polls the panel, mouse, keyboard and touch once
 * input is enabled and KeyBusyTime has run out, turning presses into SelMenuFunction codes that
 * Update then carries out. Camera distance is shared through the static
 * ProtectCameraFromWallClip.closestDistance1, which every zoom path adjusts only while it is
 * inside 3 to 10.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.CrossPlatformInput;

public class PlayScript : MonoBehaviour {
	private GUIStyle gsTitle = new GUIStyle();
	private GUIStyle gsTopBar = new GUIStyle();
	private GUIStyle gsBottomBar = new GUIStyle();
	private GUIStyle gsPlay = new GUIStyle();
	private GUIStyle gsMenu = new GUIStyle();
	public GUISkin skin;
	public Texture2D myGUI_Title;
	
	public Texture2D myGUI_Play;
	public Texture2D myGUI_Menu;

	public Texture2D myGUI_TopBar1920;
	public Texture2D myGUI_TopBar1024;
	public Texture2D myGUI_BottomBar1920;
	public Texture2D myGUI_BottomBar1024;
	/// <summary>
	/// Screen size relative to a 1920x1080 layout, set in Start; a 1280 px wide screen gives
	/// DevScale 0.667 and a score font of (int)(52*0.667) = 34 px.
	/// </summary>
	private float DevScale=1;
	private float DevVScale=1;

	private GameObject CubeManager;
	private GameObject CamManager;

	private Vector3 touchStart;
	private float GuiScoreTitleStartX;
	private float GuiScoreTitleStartY;
	private float GuiScoreTitleWidth;
	private float GuiScoreTitleHeight;

	private float GuiBottomStartX;
	private float GuiBottomStartY;
	private float GuiBottomWidth;
	private float GuiBottomHeight;

	private float GuiPlayStartX;
	private float GuiPlayStartY;
	private float GuiPlayWidth;
	private float GuiPlayHeight;

	private float GuiMenuStartX;
	private float GuiMenuStartY;
	private float GuiMenuWidth;
	private float GuiMenuHeight;

	private float RateWH;

	private int SelMenuFunction;
	private bool QuitMode;
	private float MasterStep=3f;
	/// <summary>
	/// Countdown in seconds; OnGUI reads player input only after it drops below zero, so each
	/// action sets it to 0.25 to 0.75 s to swallow repeated presses.
	/// </summary>
	private float KeyBusyTime=0.5f;

	private bool InternetExistFlag;

	/// <summary>
	/// 0 while playing, when the timer keeps running; 2 once the cube reports completion; 3 after
	/// the final dialog is built. Any value above 0 enables the result-menu ray and the Play
	/// button.
	/// </summary>
	private int GameOverType;
	private float ShowGameOverTime;
	private float StartRunTime;
	private bool StartRunFlag;
	private float CurrentRunTime;
	public static string FinalTimeFormatted;

	private GUIStyle smallFont;	
	private GUIStyle LogoFont;

	private GameObject FinalDialog;
	private Quaternion quatAng;

	private float MaxScore;
	private int FinalMessCount;
	
	private float PauseMoveMasterTime;
	private float PressRepeatTime;

	private bool ShowMaps;
	private int SelLevel0;
	private int SelLevel1;
	private int SelThemes0;
	private int SelThemes1;
	private int SelModernMode;
	/// <summary>
	/// Wait timer for the RunStep states, counted down in Update while it is not negative.
	/// </summary>
	private float StepCount;
	/// <summary>
	/// State of the start and finish sequence; Start sets 1000 and completion sets 10000. Steps
	/// past the last case, such as 1007 or 10001, match nothing and leave the sequence idle.
	/// </summary>
	private int RunStep;

	//ray cast
	public Camera _camPlayer;
	private Ray _ray;
	private RaycastHit _rayhit;
	private float CheckRayTime;
	private float CheckTouchTime;
	private float CheckTouchTime1;
	private float _fDistance = 20f;
	public Camera CamMenu;
	private float ZoomingTime;

	public static int ReshuffleCount;
	public static int HintCount;

	private Touch ScrTouch0;
	private Touch ScrTouch1;
	/// <summary>
	/// Finger spacing in pixels at the last applied pinch step, compared with the current spacing
	/// to get the zoom change.
	/// </summary>
	private float ScrTouchDistanceo;
	private Touch ScrTouchDistance;
	private Vector3 initialTouch0Position;
	private Vector3 initialTouch1Position;
	private Vector3 initialCameraPosition;
	private Vector3 initialMidPointScreen;
	private bool ScrZoom;
	private bool ScrMove;
	private bool ScrRot;
	private int MoveArrow;
	private bool EnableTouchFlag;
	private bool MouseDownFlag;
	private bool MouseRightDownFlag;
	private bool GetACardFlag;
	/// <summary>
	/// How far a mouse axis must move to rotate the camera; a release sets it to 2, so the first
	/// drag frame needs a large move, then it drops to 0.1 while the button is held.
	/// </summary>
	private float MoveEnableVal = 1f;

	public static float RecordTime;
	public static int RecordCount;
	public static string RecordTimeString;
	public static string RecordCountString;

	void Awake(){
	}
	
	// Use this for initialization
	void Start () {
		RateWH = (float)Screen.width/Screen.height;

		CubeManager= GameObject.Find ("Scripts");
		CamManager= GameObject.Find ("Main Camera");

		DevScale = Screen.width / 1920f;
		DevVScale = Screen.height / 1080f;

		float tDist = (transform.position - Camera.main.transform.position).z;
		float leftBorder = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, tDist)).x;
		float rightBorder = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, tDist))
			.x;
		Debug.Log ("RightBorder  "+leftBorder+"  " +rightBorder);
			gsTitle.normal.background = myGUI_Title;
	
			smallFont = new GUIStyle();
			smallFont.normal.textColor = new Color(1f,1f,1f,0.75f);
			smallFont.fontSize=(int)(52*DevScale);
	
	
		Debug.Log ("RateWH="+RateWH);
					gsBottomBar.normal.background = myGUI_BottomBar1920;
					GuiBottomStartX=0;
					GuiBottomWidth=Screen.width;
					// Bar heights follow the screen width from 1920-wide artwork: on a 1280 px
					// screen the bottom bar is 1280/1920*85*1.2 = 68 px and the score area 60 px.
					GuiBottomHeight=Screen.width / 1920f * 85f *1.2f;
					GuiBottomStartY=0;
					gsTopBar.normal.background = myGUI_TopBar1920;
					GuiScoreTitleStartX=0;
					GuiScoreTitleStartY=0*DevVScale;
					GuiScoreTitleWidth=Screen.width;
					GuiScoreTitleHeight=Screen.width / 1920f * 90f;
		
		// Camera distance starts at 6, inside the 3 to 10 range that zooming keeps to.
		ProtectCameraFromWallClip.closestDistance1=6;
		SelModernMode = MenuScript.SelModernMode;
		SelThemes0 = 0;
		SelThemes1 = 1;
		// SelLevel0 is the zero-based index used for records and for StartRandom0; SelLevel1 is
		// one higher and is the number shown as "Level:".
		int sel = MenuScript.SelLevelC;
		SelLevel0 = sel ;
		SelLevel1 = sel + 1;
		

		InternetExistFlag = MenuScript.InternetExistFlag;

		ReadRecord (SelLevel0);
		QuitMode = false;

		HintCount = 0;
		ReshuffleCount = 0;
		if (SelLevel0 < 5) {
			HintCount = 5;
		} else if (SelLevel0 < 10) {
			HintCount = 3;
		}
		HintCount = 5;
		ReshuffleCount = 3;
		EnableTouchFlag = false;

		GameOverType = 0;


		// Holds pinch zoom off until RunStep 1006 sets this to -1 as the timer starts.
		CheckTouchTime1 = 3f;
		RunStep=1000;
	}
	
	void Update(){
		if (CheckRayTime > 0) {CheckRayTime-=Time.deltaTime;}
	
		// Completion counts only while playing and after the timer has started; returning skips
		// the rest of this frame so state 10000 runs next frame.
		if (GameOverType == 0 && StartRunFlag && MakeCube.FinalFlag)
			{GameOverType=2;RunStep=10000;
				return;
			}
		if (KeyBusyTime >= 0f) {
						KeyBusyTime -= Time.deltaTime;
						if (KeyBusyTime < 0f) {
							}
				}

		// Codes come from KeyFunction, CheckMenuRay and the Play button: 1 next level, 3 back to
		// the level screen, 4 reshuffle, 5 hint, 50/60 zoom in/out. One-shot codes reset to 0
		// before acting.
		if (SelMenuFunction > 0) {
						switch (SelMenuFunction) {
				case 1://Slec Map to run
						SelMenuFunction = 0;
						KeyBusyTime = 0.5f;
						QuitMode = true;

						// Winning moves to the next level; after the last one the counter wraps to
						// 0 and the level screen loads instead.
						MenuScript.SelLevelC ++;
						// With MaxLevel[0] of 20, index 19 becomes 20, which exceeds 20 - 1, so it
						// is reset to 0.
						if (MenuScript.SelLevelC > LevelType1Script.MaxLevel[0] - 1)
							{	
							
							MenuScript.SelLevelC = 0;
								Debug.Log ("GUI Run to menu");
								Application.LoadLevel ("LevelType1");
						}
						else
							Application.LoadLevel ("MainGame");
						break;
				case 3://Quit
						SelMenuFunction=0;
						KeyBusyTime = 0.5f;
						QuitMode = true;
					Application.LoadLevel ("LevelType1");
						break;
					
					
					
					
				case 5://hint
						SelMenuFunction = 0;
						KeyBusyTime = 0.5f;
						SelMenuFunction = 0;
						KeyBusyTime = 0.5f;
						CubeManager.SendMessage ("SetHint", 0, SendMessageOptions.DontRequireReceiver);
						break;
				case 4://Reshuffle
						SelMenuFunction=0;
						KeyBusyTime = 0.5f;
						CubeManager.SendMessage ("SetReshuffle", 0, SendMessageOptions.DontRequireReceiver);
						break;
				// 50 arms a 0.3 s window and moves to 51, which changes the distance by 0.05 each
				// frame until the window ends, about 18 frames or 0.9 units at 60 fps. It then
				// moves to 52, which has no case, so nothing happens until the next press
				// overwrites the code.
				case 50://Prepare ZoomIn
						ZoomingTime = 0.3f;
						SelMenuFunction++;
						KeyBusyTime = 0.5f;
						
						break;
				case 51://ZoomIn
						if(ProtectCameraFromWallClip.closestDistance1>3)
						ProtectCameraFromWallClip.closestDistance1-=0.05f;
						if (ZoomingTime >= 0f) {
						ZoomingTime -= Time.deltaTime;
					if (ZoomingTime < 0f) {
						SelMenuFunction++;
							}
						}
					break;
					
				case 60://Prepare ZoomOut
						ZoomingTime = 0.3f;
						SelMenuFunction++;
						KeyBusyTime = 0.5f;
						
						break;
				case 61://ZoomOut
						if(ProtectCameraFromWallClip.closestDistance1<10)
						ProtectCameraFromWallClip.closestDistance1+=0.05f;
						if (ZoomingTime >= 0f) {
						ZoomingTime -= Time.deltaTime;
						if (ZoomingTime < 0f) {
						SelMenuFunction++;
							}
						}
					break;	
				}
			}

		if(StepCount>=0){
			StepCount-=Time.deltaTime;
		}
	// 1000 sets the camera Y rotation and waits 0.3 s; 1001 sends StartRandom0 with the level
	// index and waits 0.5 s; 1002 enables input and waits 0.4 s; 1006 starts the timer.
	switch (RunStep) {
		case 0:
			StartRunFlag=false;
			RunStep++;
			break;
		case 1:
			RunStep++;
			break;
		case 1000://cube camera rotate
			Debug.Log("YVAL = "+FreeLookCam.RotYVal);
			FreeLookCam.RotYVal=5;
		
			GameOverType=0;
			StepCount = 0.3f;
			RunStep++;
			break;
		case 1001:
			if (StepCount > 0)
				{
					break;
				}
			RunStep++;
			StepCount = 0.5f;
			// With DontRequireReceiver, the sequence still moves on if "Scripts" has no
			// StartRandom0 handler.
			CubeManager.SendMessage ("StartRandom0", SelLevel0, SendMessageOptions.DontRequireReceiver);
			break;
		case 1002:
			if (StepCount > 0)
				{
					break;
				}
			EnableTouchFlag=true;
			StepCount=0.4f;
			RunStep=1006;
		break;
			case 1006://start timer
				if (StepCount > 0)
				{
					break;
				}
		CheckTouchTime1 = -1f;
				StepCount = 1f;
				// Once this is set, OnGUI stops resetting StartRunTime, so elapsed time counts
				// from this frame.
				StartRunFlag=true;
				StepCount=-1;
				RunStep++;
		break;
		// The record is saved and then read back, so the score area shows the updated best time
		// and win count at once.
		case 10000://Final
		Debug.Log (">>Final 10000");
			CreateFinalDialog();
			GameOverType=3;
			StepCount = 1f;
			StepCount = -1f;
				RunStep++;
			WriteRecord (SelThemes0, SelLevel0, CurrentRunTime);
			//Read
			ReadRecord (SelLevel0);

			break;
		}
	}
	
	/// <summary>
	/// Pinch zoom. With no touches it clears gesture state and sets a 0.3 s delay, so a new touch
	/// is ignored briefly. The first two-finger frame records a baseline; later frames apply any
	/// spacing change over 1.85 px and then rebaseline.
	/// </summary>
	private void CheckTouch(){
		if(Input.touchCount==0)
		{
			CheckTouchTime = 0.3f;
			ScrRot=false;
			GetACardFlag=false;
			ScrZoom=false;
		}
		if(CheckTouchTime>=0)
		{CheckTouchTime -= Time.deltaTime;return;}
		
		if(CheckTouchTime1>=0)
		{CheckTouchTime1 -= Time.deltaTime;return;}

		if(Input.touchCount==1)
		{
		}
		else if(Input.touchCount==2){
			ScrRot=false;
			ScrTouch0 = Input.GetTouch(0);
			ScrTouch1 = Input.GetTouch(1);
			
			if(!ScrZoom)
			{
				initialTouch0Position=ScrTouch0.position;
				initialTouch1Position=ScrTouch1.position;
				initialCameraPosition=Camera.main.transform.position;
				initialMidPointScreen=(ScrTouch0.position+ScrTouch1.position)/2;
				ScrTouchDistanceo=Vector3.Distance(initialTouch0Position,initialTouch1Position);
				ScrZoom=true;
			}else{
				float FingerDistance1 = Vector3.Distance(ScrTouch0.position,ScrTouch1.position);
			// Fingers going from 200 to 260 px apart give 60, lowering the distance by 60/120 =
			// 0.5 (closer) if it is above 3; pinching to 140 raises it by 0.5 if it is below 10.
			float FingerDistance=FingerDistance1-ScrTouchDistanceo;
			float UnitSize=1.85f;
				if(Mathf.Abs(FingerDistance)>UnitSize)
				{
				float CheckDist=ProtectCameraFromWallClip.closestDistance1;
					if(FingerDistance>0 && CheckDist>3)
					{ProtectCameraFromWallClip.closestDistance1-=FingerDistance/120;}
					
					if(FingerDistance<0 && CheckDist<10)
					{ProtectCameraFromWallClip.closestDistance1-=FingerDistance/120;}
					ScrTouchDistanceo=FingerDistance1;					
					initialTouch0Position=ScrTouch0.position;
					initialTouch1Position=ScrTouch1.position;
					initialMidPointScreen=(ScrTouch0.position+ScrTouch1.position)/2;
					ScrMove=false;
				}
				}
		}
	}
	
	/// <summary>
	/// Ends a drag on release and sets a 0.25 s pause before the next pick. The wheel zooms by 0.15
	/// within 3 to 10. While the button is held, axis moves above the threshold set FreeLookCam
	/// rotation; otherwise rotation is zeroed so the camera stops.
	/// </summary>
	private void CheckMouse(){
		if(Input.GetMouseButtonUp(0))
			{
			if(MouseDownFlag){
				GetACardFlag=false;CheckRayTime=0.25f;}
			
			MouseDownFlag=false;
			MoveArrow=0;
			MoveEnableVal=2;
		
			}
		// While fingers are down, wheel and drag handling wait for the touch delay to run out.
		if(Input.touchCount>0 && CheckTouchTime>=0)
		{CheckTouchTime -= Time.deltaTime;return;}
		
		if (Input.GetAxis("Mouse ScrollWheel")>0 && ProtectCameraFromWallClip.closestDistance1>3)
			{
			ProtectCameraFromWallClip.closestDistance1-=0.15f;
			}
		if (Input.GetAxis("Mouse ScrollWheel")<0 && ProtectCameraFromWallClip.closestDistance1<10)
			{
			ProtectCameraFromWallClip.closestDistance1+=0.15f;
			}
			if(MouseDownFlag){
			
			float MX=CrossPlatformInputManager.GetAxis("Mouse X");
			float MY=CrossPlatformInputManager.GetAxis("Mouse Y");
			
			if(Mathf.Abs(MX)>MoveEnableVal){
			FreeLookCam.RotXVal=MX*1;
			
			MoveArrow=1;
			}
			if(Mathf.Abs(MY)>MoveEnableVal){
			FreeLookCam.RotYVal=MY*1;
			MoveArrow=2;
			}
			MoveEnableVal=0.1f;	
			
			}else{
				FreeLookCam.RotXVal=0;
				FreeLookCam.RotYVal=0;
			}
	}

	/// <summary>
	/// Picks a tile on press: it casts from _camPlayer up to _fDistance and sends the hit name to
	/// SeledObject. It is skipped while MakeCube is busy or repeating, and for 1.55 s after each
	/// press; CheckRayTime is counted down both here and in Update.
	/// </summary>
	private void Checkray(){
		if(CheckRayTime>=0)
		{CheckRayTime -= Time.deltaTime;return;}
		if(MakeCube.BusyTime>0)return;
		if(MakeCube.RepTime>0)return;
		if(Input.GetMouseButtonDown(0) )
			{
			GetACardFlag=false;
			MouseDownFlag=true;
			CheckRayTime=1.55f;
			CheckTouchTime = 0.25f;
			
			_ray = _camPlayer.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(_ray,out _rayhit, _fDistance))
				{
				string hitName=_rayhit.collider.gameObject.name;
				Debug.Log("CheckRayMain "+hitName);
				// Only objects whose name starts with 'M' are passed on as selectable.
				if(hitName[0]=='M')
					{
					GetACardFlag=true;
					CubeManager.SendMessage("SeledObject", hitName, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		
	}
	
	
	
	
	
	/// <summary>
	/// Called only after game over; it casts through CamMenu, where "done_menu" returns to the
	/// level screen and "done_again" takes code 1, which moves to the next level.
	/// </summary>
	private void CheckMenuRay(){
				if(Input.GetMouseButtonDown(0) )
					{
					_ray = CamMenu.ScreenPointToRay(Input.mousePosition);
					if (Physics.Raycast(_ray,out _rayhit, _fDistance))
							{
							string hitName=_rayhit.collider.gameObject.name;
							Debug.Log("CheckRayMenu "+hitName);
							
				if(hitName=="done_menu")
					{
					SelMenuFunction = 3;
					KeyBusyTime=0.75f;
					}
				if(hitName=="done_again")
					{
						SelMenuFunction = 1;
						KeyBusyTime=0.75f;
					}
					
					
					}
			
					}

	}
	
	
	
	
	
			/// <summary>
			/// PageUp moves the camera closer and PageDown moves it back, in 0.15 steps within 3 to
			/// 10.
			/// </summary>
			private void CheckKeyboard(){
				if (Input.GetKeyDown(KeyCode.PageUp)){
					Debug.Log("Leng ="+ProtectCameraFromWallClip.closestDistance1);
					if(ProtectCameraFromWallClip.closestDistance1>3)
							{
							ProtectCameraFromWallClip.closestDistance1-=0.15f;
							}
					}
				if (Input.GetKeyDown(KeyCode.PageDown)){
					Debug.Log("Leng ="+ProtectCameraFromWallClip.closestDistance1);
		if(ProtectCameraFromWallClip.closestDistance1<10)
							{
							ProtectCameraFromWallClip.closestDistance1+=0.15f;
							}
					}
			}
	
	
	
	
	
	
	/// <summary>
	/// Reads and consumes ControlPanelScript.SelPbIdx, resetting it to -1, so each panel press is
	/// handled once; -1 means no press. Clearing MouseDownFlag keeps a panel press from also
	/// starting a camera drag.
	/// </summary>
	private int KeyFunction()
	{
		int SelIndex=ControlPanelScript.SelPbIdx;
		if(SelIndex<0)return -1;
		
		MouseDownFlag=false;
			switch(SelIndex)
			{
			case 99://Panel
				Debug.Log("GUI Panel");
				KeyBusyTime=0.75f;
				break;
			case 0://Home
				Debug.Log ("GUI Home");
				SelMenuFunction = 3;
				KeyBusyTime = 0.75f;
				
				
				break;
			case 1://ReShuffle
				Debug.Log ("GUI Reshuffle");
				SelMenuFunction=4;
				KeyBusyTime = 0.75f;
				break;
			case 2://Help
				Debug.Log ("GUI Hint");
				SelMenuFunction = 5;
				KeyBusyTime = 0.75f;
				
				break;
			case 3://ZoomIn
				Debug.Log ("GUI ZoomIn");
				
				SelMenuFunction = 50;
				KeyBusyTime = 0.25f;
				
				break;
			case 4://ZoomOut
				Debug.Log ("GUI ZoomOut");
				SelMenuFunction = 60;
				KeyBusyTime = 0.25f;
				
				break;
			}

		ControlPanelScript.SelPbIdx=-1;
		return SelIndex;
	}
	

	/// <summary>
	/// Spawns the result dialog from the Resources prefab "Dialog/FinalDialog" at a fixed world
	/// position.
	/// </summary>
	private void CreateFinalDialog(){
		Vector3 pos;
		UnityEngine.Object prefab = null;
		
		prefab = Resources.Load("Dialog/FinalDialog");
		pos=new Vector3(100,200,200);
		quatAng.eulerAngles=new Vector3(0,0,0);
		FinalDialog = Instantiate (prefab, pos, Quaternion.identity) as GameObject;
	}

	
	
	
	
	
	/// <summary>
	/// Input checks run here, once per GUI event. Until StartRunFlag is set, StartRunTime keeps
	/// following Time.time, so the shown time stays at zero.
	/// </summary>
	void OnGUI(){
		GUI.skin = skin;
		string strScore;
		int selectedIndex;
		if (!StartRunFlag)
		{
			StartRunTime=Time.time;
		}
		selectedIndex = SelLevel1;
		if(EnableTouchFlag){
			selectedIndex=KeyFunction();

				if(KeyBusyTime<0)
				{
				Checkray();
				CheckMouse();
				CheckKeyboard();
				CheckTouch();
				}
				if(GameOverType>0)
				{
					CheckMenuRay();
				}}
		if (GameOverType == 0) {
			float RunTime = Time.time - StartRunTime;
			// Past 6000 s the shown time stops updating. Minutes include hours, so 3725 s shows as
			// 62:05. After game over CurrentRunTime keeps the final value that WriteRecord saves.
			if (RunTime < 6000) 
				{CurrentRunTime = RunTime;}

			TimeSpan TSpan = TimeSpan.FromSeconds (CurrentRunTime);
			FinalTimeFormatted = String.Format ("{0:D2}:{1:D2}", TSpan.Hours * 60 + TSpan.Minutes
			                                    , TSpan.Seconds);
		}

		// The empty text draws only the bar texture.
		GUI.Label (new Rect(GuiBottomStartX,GuiBottomStartY,GuiBottomWidth,GuiBottomHeight),string.Empty,gsBottomBar);
	
		strScore="Level:"+SelLevel1+"\n";
		
		strScore += "Best: "+RecordTimeString + "\n";
		strScore += "Wins: "+RecordCountString + "\n";
		
		
		strScore += "Tiles:"+MakeCube.CardAmount+"("+MakeCube.enPairAmounmt+")"+"\n";
		
		strScore  +="Times:"+FinalTimeFormatted +"\n";
		GUI.Label (new Rect(GuiScoreTitleStartX,GuiScoreTitleStartY,GuiScoreTitleWidth,GuiScoreTitleHeight),strScore,smallFont);

		// Shown only after game over; a press takes code 1, as "done_again" does.
		if (GameOverType > 0 && GUI.Button (new Rect (Screen.width / 2 - GuiPlayWidth / 2, Screen.height / 2.15f - GuiPlayWidth/2, GuiPlayWidth, GuiPlayWidth), string.Empty, gsPlay)) {
			Debug.Log("GUI Play");
			SelMenuFunction = 1;
			KeyBusyTime=0.75f;
						return;
		}
	}

	/// <summary>
	/// Keys are "RecordTimeC0_&lt;level&gt;" and "RecordCountC0_&lt;level&gt;". A stored time under
	/// 5 s counts as no record and blanks both strings; 83.4 s shows as "01:23".
	/// </summary>
	private void ReadRecord (int rel){
		string key;
		int retI = 0;
						key = "RecordTimeC" + retI +"_"+ rel;
						RecordTime = PlayerPrefs.GetFloat (key);
		if(RecordTime<5)RecordTime=0;
						key = "RecordCountC" + retI +"_"+ rel;
						RecordCount = PlayerPrefs.GetInt (key);
		if (RecordTime >=5) {
						TimeSpan TSpan = TimeSpan.FromSeconds (RecordTime);
						RecordTimeString = String.Format ("{0:D2}:{1:D2}", TSpan.Hours * 60 + TSpan.Minutes
						                                  , TSpan.Seconds);
						RecordCountString = "" + RecordCount;
		} else {
			RecordTimeString = "";
			RecordCountString="";
		}
	
		Debug.Log ("Read c " + rel +" "+ RecordTime + " " + RecordCount);
		}

	/// <summary>
	/// Runs under 5 s are not saved. Because ret is forced to 0, the first argument never changes
	/// the key. The best time is replaced when none is valid or the new one is faster; the win
	/// count grows up to 999999.
	/// </summary>
	private void WriteRecord(int ret, int rel,float val){
		string key;
		if (val < 5) {
			return;
				}
		ret = 0;
						key = "RecordTimeC" + ret +"_"+ rel;
						float valOld = PlayerPrefs.GetFloat (key);
						if (valOld < 5 || val < valOld) {
								PlayerPrefs.SetFloat (key, val);
						}

						key = "RecordCountC" + ret +"_"+ rel;
						int valC = PlayerPrefs.GetInt (key);
						if (valC < 999999) {
								valC ++;
								PlayerPrefs.SetInt (key, valC);
						}

		Debug.Log ("Write c " + rel + " " + val + " " + key);
	}
}
