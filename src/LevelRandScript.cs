/*
 * A level-select screen that shows the levels three to a page, each in a preview dialog built from
 * the "Level/SubLevelDialog" resource and given its own viewport rect. Awake copies the page and
 * theme from MenuScript, and Start finds the buttons, sizes the page count, spawns the dialogs and
 * sets RunStep to 1000. Update then runs a step machine on RunStep that fills the dialogs for the
 * current page, refills them after a page change, or loads the menu. Clicks arrive through OnGUI:
 * a click on a dialog loads MainGame with that level, and a click on a button runs its action
 * after a 0.1 s delay.
 */
using UnityEngine;

public class LevelRandScript : MonoBehaviour
{
	private float KeyBusyTime;
	/// <summary>
	/// Level counts per theme. Start uses entry 0 to size the page count, while the level checks
	/// index it by SelThemes.
	/// </summary>
	public static int[] MaxLevel={30};
	private float  Scale =0.75f;
	private float  ButtonScale =0.15f;
	private float DevScale = 1.0f;
	private float  Scale2 =1.0f;
	private float FrameWidth;
	private float FrameHeight;
	private int DefMaxX = 4;
	private int DefMaxY = 3;
	private Vector3 TextPos = Vector3.zero;

	private int RankAccountEnable;

	private bool QuitMode;

	private Quaternion quatAng;

	private float StepCount;
	public static int RunStep=0;

	private bool InternetExistFlag;

	private int LCamPosMax;
	private GameObject LightObject;
	private Vector3 LightObjectPos0;
	private Vector3 LightObjectPos1;
	private int SelPbIdx;
	private float SelPbTime;
	private float RunFunWaitTime;

	public Camera _camPlayer;
	private Ray _ray;
	private RaycastHit _rayhit;
	private float _fDistance=2000.0f;
	private float CheckRayTime;

	private float LeftBorder;
	private float RightBorder;

	/// <summary>
	/// Only the first LCamPosMax entries of these arrays are filled and used.
	/// </summary>
	private Camera[] LCamManager = new Camera[10];
	private Rect[] CamRect = new Rect[10];
	/// <summary>
	/// Rects in viewport fractions (x, y, width, height). They form three columns 0.25 wide with
	/// 0.025 gaps: 0.1–0.35, 0.375–0.625 and 0.65–0.9.
	/// </summary>
	private Rect CamRect0=new Rect(0.1f,0.3f,0.25f,0.5f);
	private Rect CamRect1=new Rect(0.375f,0.3f,0.25f,0.5f);
	private Rect CamRect2=new Rect(0.65f,0.3f,0.25f,0.5f);

	/// <summary>
	/// World-space Y band that a click must fall in to count as a hit on a dialog column.
	/// </summary>
	private float CamRangeY0=-2.5f;
	private float CamRangeY1=3.0f;

	/// <summary>
	/// Static so other scripts can read them. ReadRecord fills only the first 100 entries.
	/// </summary>
	public static float[] RecordTime=new float[250];
	public static int[] RecordCount=new int[250];

	private GameObject DialogFinalObjectText;
	private GameObject []DialogMenuObject=new GameObject[10];
	private GameObject []DialogMenuObject1=new GameObject[10];
	private GameObject []DialogLevel=new GameObject[10];
	private TextMesh DialogFinalObjectTextMesh;

	private int MenuMax=4;
	private string MenuNameStringHead="ControlPanel";
	private string []MenuNameString0={"pblv_left","pblv_random","pblv_home","pblv_right"};
	private string []MenuNameString1={"pblv_left1","pblv_random1","pblv_home1","pblv_right1"};
	private int SelPage;
	void Awake()
	{
		SelPage=MenuScript.SelPageC;
		SelThemes=MenuScript.SelThemes;
		// SelLevel follows the page index here, not a level number.
		SelLevel=SelPage;
		SelLevel1=SelLevel+1;
	}

	private int SelThemes;
	private int SelLevel;
	private int SelLevel1;	
	// Use this for initialization
	void Start ()
	{
		// Sizes scale with screen width against a 720 px base. For example, 1080 px gives DevScale
		// 1.5 and Scale 0.75 × 1.5 = 1.125.
		DevScale=Screen.width/720.0f;
		Scale*=DevScale;
		Scale2*=DevScale;

		LCamPosMax=3;

		FrameWidth=1.5f;	
		FrameHeight=0.75f;

		LightObject=GameObject.Find("DynamicLight");
		LightObjectPos0=LightObject.transform.position;
		LightObjectPos1=LightObjectPos0;
		LightObjectPos1.x+=11.0f;

		// World x of the left and right screen edges at this object's depth. GetTouchObjXY maps
		// the column rects onto this span.
		float DistanceZ=(this.transform.position - Camera.main.transform.position).z;
		LeftBorder = Camera.main.ViewportToWorldPoint(new Vector3(0,0,DistanceZ)).x;
		RightBorder = Camera.main.ViewportToWorldPoint(new Vector3(1,0,DistanceZ)).x;

		InternetExistFlag=MenuScript.InternetExistFlag;
		QuitMode=false;
		{
			ReadRecord(0);
			int n;
			for(n=0;n<MenuMax;n++)
			{
				DialogMenuObject[n]=GameObject.Find(MenuNameStringHead+"/"+MenuNameString0[n]);
				DialogMenuObject1[n]=GameObject.Find(MenuNameStringHead+"/"+MenuNameString1[n]);
			}
		}
		DialogFinalObjectText=GameObject.Find("ControlPanel/Message");
		DialogFinalObjectTextMesh=(TextMesh)DialogFinalObjectText.GetComponent(typeof(TextMesh));
		// Pages hold LCamPosMax levels, so this is a ceiling division. With 30 levels, (30−1)/3+1
		// = 10; with 31 levels it gives 11.
		MenuScript.SelPageMaxC=(MaxLevel[0]-1)/LCamPosMax+1;

		Debug.Log("Clicked!"+MaxLevel[0]+" "+SelThemes);
		{
			StepCount=0.1f;

			CamRect[0]=CamRect0;
			CamRect[1]=CamRect1;
			CamRect[2]=CamRect2;

			// Each dialog sits at its own z far from the main view, and SetCamPos hands it the
			// rect for its column.
			Vector3 pos=new Vector3(-100.0f,-100.0f,100.0f);
			Object prefab = Resources.Load("Level/SubLevelDialog");
			quatAng.eulerAngles = new Vector3(0, 0, 0);
			DialogLevel[0] = Instantiate(prefab, pos,quatAng) as GameObject;
			quatAng.eulerAngles = new Vector3(0, 0, 0);
			DialogLevel[0].name="SubLevelDialog"+0;
			DialogLevel[0].SendMessage("SetCamPos",CamRect0,SendMessageOptions.DontRequireReceiver);

			pos=new Vector3(-100.0f,-100.0f,200.0f);
			quatAng.eulerAngles = new Vector3(0, 0, 0);
			DialogLevel[1] = Instantiate(prefab, pos,quatAng) as GameObject;
			quatAng.eulerAngles = new Vector3(0, 0, 0);
			DialogLevel[1].name="SubLevelDialog"+1;
			DialogLevel[1].SendMessage("SetCamPos",CamRect1,SendMessageOptions.DontRequireReceiver);

			pos=new Vector3(-100.0f,-100.0f,300.0f);
			quatAng.eulerAngles = new Vector3(0, 0, 0);
			DialogLevel[2] = Instantiate(prefab, pos,quatAng) as GameObject;
			quatAng.eulerAngles = new Vector3(0, 0, 0);
			DialogLevel[2].name="SubLevelDialog"+2;
			DialogLevel[2].SendMessage("SetCamPos",CamRect2,SendMessageOptions.DontRequireReceiver);
		}

		// Step 1000 makes Update reread the records and fill the dialogs once 0.1 s has passed.
		RunStep=1000;
	}

	void CreateAllCube(int page)
	{
		int n,level;
		// Page 2 shows levels 6, 7 and 8. Any slot at or past the level count gets −1.
		int idx=page*LCamPosMax;

		for(n=0;n<LCamPosMax;n++)
		{
			level=idx+n;
			if(level<MaxLevel[SelThemes])
			{
				DialogLevel[n].SendMessage("CreateLevelRandom",level,SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				DialogLevel[n].SendMessage("CreateLevelRandom",-1,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	void RemoveAllCube()
	{
		int n;
		for(n=0;n<LCamPosMax;n++)
		{
			DialogLevel[n].SendMessage("RemoveCube",n,SendMessageOptions.DontRequireReceiver);
		}
	}

	void Update ()
	{
		if(CheckRayTime>0.0f)CheckRayTime-=Time.deltaTime;
		if(SelPbTime>0.0f)
		{
			SelPbTime-=Time.deltaTime;
			if(SelPbTime<=0.0f)
			{
				BottonShowRestoreAll();
			}
		}
		RunFunProc();
		if(StepCount>=0.0f)StepCount-=Time.deltaTime;
		switch(RunStep)
		{
		case 0:
			RunStep++;
			break;
		case 1000:
			{
				ReadRecord(0);
				StepCount=0.1f;
				RunStep++;
			}
			break;
		case 1001:
			if(StepCount>0.0f)break;
			CreateAllCube(SelPage);
			StepCount=1.0f;
			StepCount=-1.0f;
			RunStep++;
			break;

		// RunFunProc sets 4000 after a left press and 5000 after a right press. Each rebuilds the
		// dialogs once, then moves to a step with no case, so nothing more runs.
		case 4000:
			RemoveAllCube();
			CreateAllCube(SelPage);
			RunStep++;
			break;
		case 5000:
			RemoveAllCube();
			CreateAllCube(SelPage);
			RunStep++;
			break;

		// Reached from the home button (index 2).
		case 9900:
			RunStep=9999;
			QuitMode=true;
			Application.LoadLevel("Menu");
			RunStep=9999;
			break;
		case 11000:
			StepCount=0.5f;
			RunStep++;
			break;
		}

		if (KeyBusyTime >= 0)
		{
			KeyBusyTime -= Time.deltaTime;
		}

	    if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			Application.LoadLevel("Menu");
		}
	}

	/// <summary>
	/// Reads records stored under "RecordTimeC{ret}_{n}" and "RecordCountC{ret}_{n}". Missing keys
	/// come back as PlayerPrefs' default 0, and negative values are set to 0.
	/// </summary>
	void ReadRecord(int ret)
	{
		int n;
		int max=100;
		for(n=0;n<max;n++)
		{
			string key="RecordTimeC"+ret+"_"+n;
			RecordTime[n]=PlayerPrefs.GetFloat(key);
			if(RecordTime[n]<=0)
			{
				RecordTime[n]=0;
			}
			key="RecordCountC"+ret+"_"+n;
			RecordCount[n]=PlayerPrefs.GetInt(key);
			if(RecordCount[n]<=0)
			{
				RecordCount[n]=0;
			}
		}
	}

	/// <summary>
	/// Returns a 1-based column number for a world point, or −1 if the point hits no column.
	/// </summary>
	int GetTouchObjXY(float thx,float thy)
	{
		float gw = RightBorder - LeftBorder;
		int n;
		for(n=0;n<LCamPosMax;n++)
		{
			// Example: borders -5 and 5 give gw = 10. Slot 0 spans x -4 to -1.5, slot 1 spans -1.25
			// to 1.25 and slot 2 spans 1.5 to 4. Taps in the gaps hit nothing.
			float gx=LeftBorder +gw*CamRect[n].x ;

			if(thx<gx)continue;

			gx=LeftBorder +gw*(CamRect[n].x+CamRect[n].width) ;

			if(thx>gx)continue;

			if(thy<CamRangeY0)continue;
			if(thy>CamRangeY1)continue;

			return n+1;
		}
		return -1;
	}
	/// <summary>
	/// Runs the pressed button's action once RunFunWaitTime counts down past zero. Left and right
	/// wrap around: with 10 pages, going left from page 0 gives page 9, and going right from page 9
	/// gives page 0.
	/// </summary>
	void RunFunProc()
	{
		if(RunFunWaitTime>0.0f)
		{
			RunFunWaitTime-=Time.deltaTime;
			if(RunFunWaitTime<=0.0f)
			{
				switch(SelPbIdx)
				{
				case 0:	//left
					{
						if(SelPage>0)
						{
							SelPage--;
						}
						else
						{
							SelPage=MenuScript.SelPageMaxC-1;
						}
						MenuScript.SelPageC=SelPage;
						SelLevel=SelPage;
						SelLevel1=SelLevel+1;
						RunStep=4000;

						Debug.Log("sel Left"+SelPage);
					}
					break;
				case 1:	//random
					{
						// The integer Range excludes its upper bound, so this picks from 0 to
						// count−1.
						int level=UnityEngine.Random.Range(0,MaxLevel[SelThemes]);
						MenuScript.SelLevelC=level;
						{
							SelLevel=level;	
							SelLevel1=level+1;
						}
						StartScript.BannerViewReloadFlag=true;
						Application.LoadLevel("MainGame");

					}
					break;
				case 2:
					RunStep=9900;
					break;
				case 3:	//right
					if(SelPage<MenuScript.SelPageMaxC-1)
					{
						SelPage++;
					}
					else
					{
						SelPage=0;
					}
					MenuScript.SelPageC=SelPage;
					SelLevel=SelPage;
					SelLevel1=SelLevel+1;
					RunStep=5000;

					break;
				}
			}
		}
	}
	/// <summary>
	/// Hides the button's normal sprite as pressed feedback. Update shows it again once SelPbTime
	/// runs out.
	/// </summary>
	void BottonShowDown(int idx)
	{
		DialogMenuObject[idx].SetActive(false);
	}
	void BottonShowRestoreAll()
	{
		int n;
		for(n=0;n<MenuMax;n++)
		{
			DialogMenuObject[n].SetActive(true);
		}
	}

	/// <summary>
	/// A hit on a dialog column wins over the button raycast. For example, column 3 on page 1 gives
	/// (3−1)+1×3 = level 5. A hit on an empty column still returns, so the button raycast is
	/// skipped for that click.
	/// </summary>
	void Checkray()
	{
		if(CheckRayTime>0.0f)return;


		if(Input.GetMouseButtonDown (0))
		{
			var touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			var wpos            = new Vector2 (touchPos.x,touchPos.y);

			int SelIdx=GetTouchObjXY(wpos.x,wpos.y);
			if(SelIdx>=1)
			{
				SelIdx--;
				SelIdx+=SelPage*LCamPosMax;
				if(SelIdx<MaxLevel[SelThemes])
				{
					MenuScript.SelLevelC=SelIdx;
					QuitMode=true;
					Debug.Log("Sel "+SelIdx);
					StartScript.BannerViewReloadFlag=true;
					Application.LoadLevel("MainGame");
				}
				return;
			}

			_ray= _camPlayer.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(_ray,out _rayhit, _fDistance))
			{
				string hitName=_rayhit.collider.gameObject.name;

				Debug.Log("Checkray "+hitName);
				int n;
				for(n=0;n<MenuMax;n++)
				{
					if(hitName==MenuNameString0[n])
					{
						SelPbIdx=n;
						SelPbTime=0.1f;
						BottonShowDown(SelPbIdx);
						RunFunWaitTime=0.1f;
					}
				}
				// Only Update counts CheckRayTime down, so after a button hit any further Checkray
				// calls in the same frame return early.
				CheckRayTime=0.01f;
			}
		}
	}

	/// <summary>
	/// OnGUI can run several times per frame, and GetMouseButtonDown stays true for that whole
	/// frame. That is why Checkray is gated by CheckRayTime.
	/// </summary>
	void OnGUI()
	{
		Checkray();
	}
}
