/*
 * Runs a level-selection screen: it loads saved best times and win counts from PlayerPrefs, shows
 * the current page's level in one instantiated sub-dialog, and lets the player page left or right,
 * go home, or tap the preview to start that level. Start finds scene objects, creates the dialog
 * and sets RunStep to 1000. Update then drives a step machine that reloads records and, after a
 * short delay, asks the dialog to build the page. Button taps found by Checkray, which OnGUI
 * calls, set a pressed index and a 0.1 s wait. RunFunProc acts when the wait ends, changing the
 * page and setting RunStep so that Update rebuilds the dialog. Page and level choices are written
 * back into MenuScript's static fields.
 */
using UnityEngine;

public class LevelType1Script : MonoBehaviour {

	private float Scale = 0.75f;
	private float ButtonScale = 0.15f;
	private float KeyBusyTime = 0.0f;
	private float FrameWidth = 0.0f;
	private float FrameHeight = 0.0f;
	private float DevScale = 1.0f;
	private float Scale2 = 1.0f;
	private int DefMaxX = 4;
	private int DefMaxY = 3;
	private int RankAccountEnable=0;
	
	private bool QuitMode = false;
	
	private Quaternion quatAng;
	private GUIStyle smallFont;
	private Vector3 TextPos = Vector3.zero;
	
	private float StepCount = 0.0f;
	
	private bool InternetExistFlag = false;
	
	/// <summary>
	/// Level count per theme; the page count in Start is computed from entry 0.
	/// </summary>
	public static int[] MaxLevel = {30};
	/// <summary>
	/// Step counter that Update switches on; a value with no case, such as 1002 or 4001, leaves the
	/// machine idle until another step is set.
	/// </summary>
	public static int RunStep = 0;
	private GameObject LightObject;  
	private Vector3 LightObjectPos0;  
	private Vector3 LightObjectPos1;  

  private int SelPbIdx = 0;
  private float SelPbTime=0.0f;
  private float RunFunWaitTime=0.0f;
  public Camera  _camPlayer = null;
 	private Ray _ray;
  private RaycastHit _rayhit;
	private float CheckRayTime=0.0f;

  private float LeftBorder=0.0f;
  private float RightBorder=0.0f;
  private float GuiLabelStartX1=0.0f;
  private float GuiLabelStartY=0.0f;

	/// <summary>
	/// Levels per page; the DialogLevel and CamRect slots are looped up to this count.
	/// </summary>
	private int LCamPosMax=1;
	private Camera[]  LCamManager = new Camera[10];
	private Rect[]  CamRect = new Rect[10];
	/// <summary>
	/// Viewport-style fractions (x, y, width, height); GetTouchObjXY uses only x and width to find
	/// the tappable horizontal span.
	/// </summary>
	private Rect CamRect0 = new Rect(0.20f,0.30f,0.6f,0.5f);
	private Rect CamRect1 = new Rect(0.375f,0.30f,0.25f,0.5f);
	private Rect CamRect2 = new Rect(0.650f,0.30f,0.25f,0.5f);

  GameObject DialogFinalObjectText;
  TextMesh DialogFinalObjectTextMesh;


  private float _fDistance = 2000;
  /// <summary>
  /// World Y band in which a tap counts as hitting a level preview.
  /// </summary>
  private float CamRangeY0=-2.5f;
  private float CamRangeY1=3.0f;
	private GameObject[]  DialogMenuObject = new GameObject[10];
	private GameObject[]  DialogMenuObject1 = new GameObject[10];
	private GameObject[]  DialogLevel = new GameObject[10];
	private int MenuMax = 3;
	private string MenuNameStringHead = "ControlPanel";
	private string[] MenuNameString0 =  new string[]{"pblv_left","pblv_home","pblv_right"};
	private string[] MenuNameString1 =  new string[]{"pblv_left1","pblv_home1","pblv_right1"};
	
	private Camera[]  SubCamera = new Camera[10];
	private 	Vector3[]  SubCameraPos = new Vector3[10];
	private bool[]  MoveStartFlag = new bool[10];
	
	private int SelPage;
	private int SelThemes;
	private int SelLevel;
	private int SelLevel1;

	//--------------
  public static float[] RecordTime = new float[250];
  public static int[] RecordCount = new int[250];

  /// <summary>
  /// One level per page, so the level index equals the page; SelLevel1 is the 1-based number shown
  /// to the player.
  /// </summary>
  private void Awake(){
    SelPage = MenuScript.SelPageC;
    SelThemes = MenuScript.SelThemes;
    SelLevel = SelPage; 
    SelLevel1 = SelLevel+1; 
  }
	void Start () {
	
		// Scale against a 720-pixel-wide reference; a 1080-pixel screen gives 1.5 and a font size
		// of 78.
		DevScale =Screen.width/720.0f;
		
		Scale *= DevScale;
		Scale2 *= DevScale;
		
		FrameWidth = 1.5f; 
		FrameHeight = 0.75f; 		
		smallFont = new GUIStyle();
    smallFont.normal.textColor = new Color(1f, 1f, 1f, 0.75f);
    smallFont.fontSize = (int)(52.0f*DevScale);


		LightObject  = GameObject.Find ("DynamicLight");
		LightObjectPos0 = LightObject.transform.position;
		LightObjectPos1 = LightObjectPos0;
		LightObjectPos1.x += 11;



    // The Z gap between this object and the main camera sets the depth at which the left and right
    // screen edges are turned into world X borders for hit testing.
    float distance = (transform.position - Camera.main.transform.position).z;
    LeftBorder = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, distance)).x;
    RightBorder = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f, distance)).x;
			
		InternetExistFlag = MenuScript.InternetExistFlag; 
		QuitMode = false;
      
      {	
					int i;
        				
			ReadRecord(0);

			for(i=0;i<MenuMax;i++){
				DialogMenuObject[i] = GameObject.Find(MenuNameStringHead+"/"+MenuNameString0[i]);
				DialogMenuObject1[i] = GameObject.Find(MenuNameStringHead+"/"+MenuNameString1[i]);
			}
			
      DialogFinalObjectText = GameObject.Find("ControlPanel/Message");
      DialogFinalObjectTextMesh = (TextMesh)DialogFinalObjectText.GetComponent(typeof(TextMesh));
			
			// Ceiling division for the page count: with 30 levels and 1 per page, (29)/1+1 = 30;
			// with 4 per page it would be 29/4+1 = 8.
			MenuScript.SelPageMaxC = (MaxLevel[0]-1)/LCamPosMax+1;
			
Debug.Log("Clicked!"+MaxLevel[0]+" "+SelThemes);
			StepCount = 0.1f;
	
			CamRect[0] = CamRect0;
			CamRect[1] = CamRect1;
			CamRect[2] = CamRect2;
	
			GameObject prefabDialog;
			Vector3 vec0 = new Vector3(-100.0f,-100.0f,100.0f);
				prefabDialog = Resources.Load("Level/SubLevelType1Dialog") as GameObject;
				quatAng.eulerAngles = new Vector3(0,0,0);			
				// Spawned at a far-off position; the dialog is told its viewport rect next.
				DialogLevel[0] = (GameObject)Instantiate(prefabDialog, vec0, quatAng);
				quatAng.eulerAngles = new Vector3(0,0,0);			
				DialogLevel[0].name = "SubLevelDialog0";

				DialogLevel[0].SendMessage("SetCamPos",CamRect0,SendMessageOptions.DontRequireReceiver);
			
			// The first Update then reloads records and schedules the page build.
			RunStep = 1000;
			}
	}
	

	/// <summary>
	/// Slot i on a page gets level page*LCamPosMax+i, or -1 when that index is past the theme's
	/// last level.
	/// </summary>
	private void CreateAllCube(int page){
		int i;
		int n;
		int base0 = page*LCamPosMax;
		for(i=0;i<LCamPosMax;i++){
			n = base0 + i;
			if(n<MaxLevel[SelThemes]){
				DialogLevel[i].SendMessage("CreateLevelRandom",n,SendMessageOptions.DontRequireReceiver);
			}else{
				DialogLevel[i].SendMessage("CreateLevelRandom",-1,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	private void RemoveAllCube(){
		int i;
		for(i=0;i<LCamPosMax;i++){
			DialogLevel[i].SendMessage("RemoveCube",i,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void Update () {

    if(CheckRayTime>0.0f){
        CheckRayTime -= Time.deltaTime;
    }
    
    if(SelPbTime>0.0f){
        SelPbTime -= Time.deltaTime;
        if( SelPbTime <= 0.0f ){
            BottonShowRestoreAll();
        }
    }
    RunFunProc();

		if(StepCount>=0.0f){
			StepCount -= Time.deltaTime;
		}
		switch(RunStep){
		case 0:
			RunStep++;
			break;
		case 1000:
			ReadRecord(0);
			StepCount = 0.1f;
			RunStep++;
			break;
		// Waits until the 0.1 s StepCount set in step 1000 runs out, then builds the page once.
		case 1001:
			if(StepCount>0.0f){
				break;
			}
			StepCount = -1.0f;
			RunStep++;
			CreateAllCube(SelPage);
			StepCount = 1.0f;
			break;
			//--------
			
		case 4000:
				// The old page is removed before the new one is built; the step then becomes 4001,
				// which has no case and so idles.
				RemoveAllCube();
				CreateAllCube(SelPage);
			RunStep++;
			break;
			
		case 5000:
				RemoveAllCube();
				CreateAllCube(SelPage);
			RunStep++;
			break;
		
		// Set by the Home button in RunFunProc.
		case 9900:
			RunStep  = 9999;
			QuitMode = true;
			Application.LoadLevel ("Menu");
			RunStep  = 9999;
			break;
		case 11000:
			StepCount = 0.5f;
			RunStep++;
			break;
		}
		
		if(KeyBusyTime>=0.0f){
			KeyBusyTime -= Time.deltaTime;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.LoadLevel("Menu");
		}
	}
	
	/// <summary>
	/// Reads 100 entries under keys like "RecordTimeC0_5". Absent keys give PlayerPrefs' default of
	/// 0, and negative values are clamped to 0.
	/// </summary>
	private void ReadRecord(int ret){
			int i;
			
			int max = 100; 
			for(i=0;i<max;i++){
        		string key = "RecordTimeC"+ret+"_"+i;
				    RecordTime[i] = PlayerPrefs.GetFloat(key);
				    if(RecordTime[i]<=0){
				        RecordTime[i] = 0;
				    }
				    key = "RecordCountC"+ret+"_"+i;
				    RecordCount[i] = PlayerPrefs.GetInt(key);
				    if(RecordCount[i]<=0){
				        RecordCount[i] = 0;
				    }
			}
	}
	
	/// <summary>
	/// Returns the 1-based slot under the point, or -1. Example: with borders -5 and 5, CamRect0
	/// spans x from -3 to 3.
	/// </summary>
	private int GetTouchObjXY(float thx,float thy){
    		int i;
    		float gw = RightBorder-LeftBorder;

    			for(i=0;i<LCamPosMax;i++){
    				float gx;
    				gx = LeftBorder + gw*CamRect[i].x;         // 左
    				if(thx<gx){
    					continue;
    				}
    				gx = LeftBorder + gw*(CamRect[i].x+CamRect[i].width);     // 右
    				if(thx>gx){
    					continue;
    				}
    				if(thy<CamRangeY0){     // 下 -2.5 - 3.0
    					continue;
    				}
    				if(thy>CamRangeY1){
    					continue;
    				}
    				return i+1;
    			}
    			return -1;
	}


  /// <summary>
  /// The 0.1 s wait lets the pressed-button look show before the action runs. Paging wraps, so
  /// going back from page 0 goes to the last page.
  /// </summary>
  private void RunFunProc(){
  
  
    	if(RunFunWaitTime>0.0f){
    		RunFunWaitTime-=Time.deltaTime;
    		if(RunFunWaitTime<=0.0f){
    			switch(SelPbIdx){
    			case 0:		// backward 前頁
    				if(SelPage>0){
    					SelPage--;
    				}else{
    					SelPage = MenuScript.SelPageMaxC-1;
    				}
    				MenuScript.SelPageC = SelPage;
    				SelLevel = SelPage; 
    				SelLevel1 = SelLevel+1; 
    				RunStep = 4000;
					Debug.Log("sel Left"+SelPage);
    				break;
    			case 1:					// HOME
    				RunStep = 9900;
    				break;
    			case 2:
    				 if(SelPage<MenuScript.SelPageMaxC-1){
    					SelPage++;
    				}else{
    					SelPage = 0;
    				}
    				MenuScript.SelPageC = SelPage;
    				SelLevel = SelPage; 
    				SelLevel1 = SelLevel+1; 
    				RunStep = 5000;
    				break;
    			}
    		}
    	}
  }
  
  private void BottonShowDown(int idx){
      DialogMenuObject[idx].SetActive(false);
  }
  
  /// <summary>
  /// Called when SelPbTime expires, undoing BottonShowDown.
  /// </summary>
  private void BottonShowRestoreAll(){
      int i;
      for(i=0;i<MenuMax;i++){
          DialogMenuObject[i].SetActive(true);
      }
  }  
	
	/// <summary>
	/// Runs from OnGUI, which can fire several times in a frame while GetMouseButtonDown stays
	/// true. The short CheckRayTime set after a raycast hit makes the later calls in that frame
	/// return early.
	/// </summary>
	private	void Checkray() {
   	if(CheckRayTime>0.0f){
   			return;
   	}
 
 		if (Input.GetMouseButtonDown(0)){
       Vector3    touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
       Vector2    worldPoint = new Vector2(touchPos.x, touchPos.y);
 
 			int SelIdx = GetTouchObjXY( worldPoint.x,worldPoint.y);
 			if(SelIdx>=1){
 			    // Turns the slot into a global level index: slot 1 on page 3 with one level per
 			    // page gives 0+3 = 3.
 			    SelIdx--;
 			    SelIdx += SelPage*LCamPosMax;
  				if(SelIdx<MaxLevel[SelThemes]){
	        		MenuScript.SelLevelC = SelIdx;
	        		QuitMode = true;
Debug.Log("Sel "+SelIdx);
					    StartScript.InterstitialShowFlag = true;
						Application.LoadLevel("MainGame");
			    }
			    return;
			}
 
            // Buttons are found by a physics raycast from _camPlayer and matched by object name
            // against MenuNameString0.
            _ray = _camPlayer.ScreenPointToRay (Input.mousePosition);
            if (Physics.Raycast (_ray, out _rayhit, _fDistance)){
 				
                 string hitName = _rayhit.collider.gameObject.name;       
Debug.Log("Checkray "+hitName);			
				int i;
				
					for(i=0;i<MenuMax;i++){
						if(hitName==MenuNameString0[i]){
							SelPbIdx = i;
							SelPbTime = 0.1f;
							BottonShowDown(SelPbIdx);		// ボタンアニメ
							RunFunWaitTime = 0.1f;
						}
					}
				CheckRayTime = 0.01f;
			}
		}
	}
	
	void OnGUI () {

      string txt;
			// A best time is shown only when at least 5 s is recorded. Hours are folded into
			// minutes, so 3725 s shows as "62:05".
			if(LevelType1Script.RecordTime[SelLevel]>=5.0f){
      		System.TimeSpan ts = System.TimeSpan.FromSeconds(LevelType1Script.RecordTime[SelLevel]); 
			string bestTime = System.String.Format("{0:D2}:{1:D2}",(ts.Hours*60+ts.Minutes),ts.Seconds); //"mm\":\"ss\""
				txt = "Level:"+SelLevel1 +"   Best:"+bestTime + "  Wins:"+LevelType1Script.RecordCount[SelLevel];
			}else{
				txt = "Level:"+SelLevel1;
			}
			
  		DialogFinalObjectTextMesh.text = txt;
		
		Checkray();
		
	}
}
