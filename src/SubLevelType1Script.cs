/*
 * Builds the same tile layout as SubLevelScript, but flies the camera in. CreateLevelRandom places
 * the camera 13 units below and 4.55 in front of the target and sets CamObjectTarPos 11 units
 * higher. It sets MoveStartFlag after CreateCube, so Update then moves the camera toward that
 * point while keeping it aimed at the target. The parser here keeps the widest row and tallest
 * layer rather than the last ones, and it scans at most 5000 characters.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SubLevelType1Script : MonoBehaviour 
{
	Quaternion quatAng;
	GameObject[] childCubeObj;
	int[,,] childCubeObjLoc;	
	int DefMaxX;
	int DefMaxY;
	int DefMaxZ;		
	float MoveTime;
	float RepTime;
	float BusyTime;	
	GameObject CubeManager;
	int CardDefAmount;
	Vector3 TarPos;
	
	float MasterStepX = 0.27f;
	float MasterStepY = 0.37f;
	float MasterStepZ = 0.2f;
	
	float GuiLabelStartX1 = -1;
	float GuiLabelStartY1;
	
	float DevScale;
	float DevVScale;
	
	private GUIStyle smallFont;
	
	Vector3 screenPos;
	
	float RecordTime;
	string FinalTimeFormatted;
	Vector3 targetPosition;
	TimeSpan ConvTime;
	
	int Level1;
	int SelThemes;
	
	GameObject MasterParent;
	
	Camera CamObject;
	GameObject TargetObject;
	GameObject ObjectText;
	Text ObjectTextText;
	
	/// <summary>
	/// Stays false until the first CreateLevelRandom build. Once true it is never cleared, so
	/// Update keeps steering the camera.
	/// </summary>
	bool MoveStartFlag;
	Vector3 CamObjectTarPos;
	
	void Awake()
	{
		childCubeObj = new GameObject[500];
		childCubeObjLoc = new int[32,14,12];	
		CamObject = transform.Find("L1 Camera").GetComponent<Camera>();
		Debug.Log ( ">>>> "+CamObject );
		
		TargetObject = transform.Find("TargetObj1").gameObject;
		Debug.Log (">>>> "+TargetObject);
		MasterParent = transform.Find("BoxGroup0").gameObject;	
		
		string str = "Canvas1/Text";
		Debug.Log (("str="+str));						
		ObjectText = transform.Find(str).gameObject;
		ObjectTextText = ObjectText.GetComponent<Text>();
		
		TarPos = TargetObject.transform.position;
		Vector3 CamObjectPos = TarPos;						
		CamObject.transform.position = CamObjectPos;
		
		// Until a level is built the camera sits on the target. CreateLevelRandom replaces the y =
		// 22 goal set here before Update ever uses it.
		CamObjectPos.y = 22;
		CamObjectTarPos = CamObjectPos;
	}
	
	void Start()
	{
		DevScale = Screen.width/720f;
		DevVScale = Screen.height/1280f;
		
		GuiLabelStartX1 = 10*DevScale;
		GuiLabelStartY1 = 40*DevVScale;
		smallFont = new GUIStyle();
		smallFont.normal.textColor = Color.white;
		smallFont.fontSize = (int)(16f * DevScale);
		
		MoveStartFlag = false;
	}
	
	void Update()
	{
		if(MoveStartFlag){
			// MoveTowards moves at most 50 units per second and stops exactly on the goal, so the
			// 11-unit climb takes about 0.22 s.
			float step = 50*Time.deltaTime;
			CamObject.transform.position = Vector3.MoveTowards(CamObject.transform.position, CamObjectTarPos, step);		
			// The camera is re-aimed every frame so it keeps facing the target while it rises.
			CamObject.transform.LookAt(TargetObject.transform);			
		}
	}
	
	void SetCamName(int val) 
	{
		CamObject.name = "LCam"+(val+1);
	}
	
	void SetCamPos(Rect rect)
	{
		CamObject.rect = rect;
	} 
	
	void CallTest(int val) 
	{
		Debug.Log ("CallTest "+val);
	}
	
	void CreateLevelRandom(int val)
	{
		if(val<0) { Level1 = -1; return;}
		Level1 = val +1;			
		CopyLevelBufferRandom0(val);	
		
		Vector3 CamObjectPos = TarPos;						
		CamObjectPos.z -=4.55f;
		// Trace with the target at y 0: the camera starts at y -13 and its goal is y -2, both 4.55
		// units in front.
		CamObjectPos.y -= 13f;
		
		CamObject.transform.position = CamObjectPos;
		CamObject.transform.LookAt(TargetObject.transform);	
		CamObjectPos.y +=  11;
		CamObjectTarPos = CamObjectPos;

		Debug.Log("CamObject-> "+CamObject+" "+val);
		RecordTime = LevelRandScript.RecordTime[val];
		ConvTime = TimeSpan.FromSeconds(RecordTime);
		// Same minute format as SubLevelScript: 3725 seconds gives "62:05".
		FinalTimeFormatted = string.Format ("{0:D2}:{1:D2}", (ConvTime.Hours*60+ConvTime.Minutes), ConvTime.Seconds);
		string strText;
		if(RecordTime<5) {
			strText = "Level:"+(val+1)+"  Wins:"+LevelRandScript.RecordCount[val];
		}else {
			strText = "Level:"+(val+1)+"  Wins:"+LevelRandScript.RecordCount[val]+"  Best:"+FinalTimeFormatted;
		}
		
		CreateCube(0);
		// Set after the tiles exist, so the flight starts over a built layout.
		MoveStartFlag = true;
	}
	
	void CopyLevelBufferRandom0(int rel)
	{
		int fx, fy;		
		// Clears the full 32 by 14 by 12 grid before parsing.
		for(int z=0;z<12;z++) {
			for(int y=0;y<14;y++) {
				for(int x=0;x<32;x++) {
					childCubeObjLoc[x,y,z] = 0;
				}
			}
		}
		
		int mark = 0;			
		int k, Amount, MaxX = 0, MaxY = 0, MaxZ = 0;
		fx = 1;
		fy = 1;
		int fz = 0;
		Amount = 0;	
		
		for(k = 0; k < 5000; k++) {
			if(rel<15) {mark = LevelRandTable0.TabDef00[rel][k];}
			else {mark = LevelRandTable1.TabDef0[rel-15][k];}
			switch (mark) {
			case '-' :			    
				fy++;				
				// Keeps the widest row and tallest layer, so a short final row or layer does not
				// shrink the bounds CreateCube uses.
				if(MaxX<fx-1) {MaxX =fx-1;}
				fx = 1; 
				break;
			case '/' :
				fz++;
				if(MaxY<fy) { MaxY =fy;}
				fx = 1;
				fy = 1;
				break;
			case 'z' :
				MaxZ = fz;
				// Moving k past 5000 ends the loop.
				k = 9999;
				break;			
			case '#' :
				childCubeObjLoc[fx, fy, fz] = mark;
				Amount++;
				fx ++;
				break;
			case '@' :
				childCubeObjLoc[fx, fy, fz] = mark;
				Amount++;
				fx ++;
				break;
			default :
				fx ++;
				break;
			}
		}
		CardDefAmount = Amount;
		DefMaxX = MaxX+1;
		DefMaxY = MaxY+1;
		DefMaxZ = MaxZ;
	}
			
	float CaleLocPointX(int rex, int rez, int check)
	{
		rex--;
		float locx;
		if((DefMaxX & 1)==0) 				// (DefMaxX % 2)==  0
		{
			locx = (rex-DefMaxX/2+1f)*MasterStepX;
		}else{ 
			locx = (rex-DefMaxX/2+0.5f)*MasterStepX;
		}
		if(check !=0) {locx -= 0.5f*MasterStepX;} 
		return locx;		
	}
	
	float CaleLocPointY(int rey)
	{
		rey--;
		float locy = (rey-DefMaxY/2+0.7f)*MasterStepY;
	
		return locy;		
	}
	
	float CaleLocPointZ(int rez)
	{
		rez--;
		float locz =   -rez*MasterStepZ;
		return locz;
	}
	
	void CreateCube(int val) 
	{
		int fx, fy, fz;
		float locx, locy, locz;
		Vector3 LocV;
		UnityEngine.Object prefab = null;
		int i = 0;
		int check;
		
		for (fz = 0; fz < DefMaxZ; fz++)
		{
			for (fy = 1; fy < DefMaxY; fy++)
			{				
				for (fx = 1; fx < DefMaxX; fx++)
				{
					check = -1;
					if (childCubeObjLoc[fx, DefMaxY-fy, fz] == '#') { check = 0;}
					if (childCubeObjLoc[fx, DefMaxY-fy, fz] == '@') { check = 1;}
					if(check<0) {continue;}	//step			
					locx = CaleLocPointX(fx, fz, check);					
					locy = CaleLocPointY(fy);
					locz = CaleLocPointZ(fz);										
					LocV = new Vector3(locx, locy, locz);
					prefab = Resources.Load("MjBox/Mjbox_xempty");
					LocV += TarPos;	// add target cube pos
					quatAng.eulerAngles = new Vector3(0,0,0);
					childCubeObj[i] = Instantiate(prefab, LocV,	quatAng) as GameObject;
					quatAng.eulerAngles = new Vector3(0,0,0);
					childCubeObj[i].transform.parent = MasterParent.transform;
					// Stops after CardDefAmount instances.
					i++;if( i >= CardDefAmount) {return;}
				}
			}
		}		
	}
	
	/// <summary>
	/// Destroys this build's instances and clears the label text.
	/// </summary>
	void RemoveCube(int val)
	{		
		int i;
		
		ObjectTextText.text = ""; 
		for(i=0;i<CardDefAmount;i++) {
			if(childCubeObj[i]!=null) {
				Destroy(childCubeObj[i]);
			}
		}
		
	}
		
}
