using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class MakeCube : MonoBehaviour {

	// ****************************
	//	Variables

	Quaternion quatAng;
	GameObject MjMastObj;

	GameObject[] childCubeObj;
	int [,,] childCubeObjLoc;
	int [,,] childCubeObjIdx;
	int [,,] childCubeObjType;
	Vector3 [,,] childCubeObjOrgPos;
	float [,,] childCubeObjDistance;
	GameObject childCubeMask0;
	GameObject childCubeMask1;
	GameObject childCubeHint0;
	GameObject childCubeHint1;


	float MasterStepX = 0.26f;
	float MasterStepY = 0.26f;
	float MasterStepZ = 0.17f;

	int [,,] childCubeObjEnChk;
	int [,,] childCubeObjTempB;

	int [] childPreRemovedCubeIdx;
	int [] childPreRemovedCubeStep;
	float [] childPreRemovedCubeTime;
	float [] childPreRemovedCubeObjDistance;
	Vector3[] childPreRemovedCubeObjNewPos;

	int enPairHitX1 = -1;
	int enPairHitY1 = -1;
	int enPairHitZ1 = -1;
	int enPairHitX2 = -1;
	int enPairHitY2 = -1;
	int enPairHitZ2 = -1;

	float MoveSpeedStep;

	public static int DefMaxX=0;
	public static int DefMaxY=0;
	public static int DefMaxZ=0;

	int [] TabDefBuf = new int[500];

	int [] TabDefInit = {1, 2, 3, 4, 5, 6, 7, 8, 17,18,19,20,21,22,23,24,33,34,35,36,37,38,39,40,49,50,51,52,53,54,55,56,65,66,67,68,69,70,71,72,81,82,83,84,85,86,87,88,97,98,99,100,101,102,103,104,113,114,115,116,117,118,119,120,129,130,131,132,133,134,135,136,0};

	string [] TabDefName = { "DimBox/dm_01_00", "DimBox/dm_01_01", "DimBox/dm_01_02", "DimBox/dm_01_03",
							 "DimBox/dm_02_00", "DimBox/dm_02_01", "DimBox/dm_02_02", "DimBox/dm_02_03",
							 "DimBox/dm_03_00", "DimBox/dm_03_01", "DimBox/dm_03_02", "DimBox/dm_03_03",
							 "DimBox/dm_04_00", "DimBox/dm_04_01", "DimBox/dm_04_02", "DimBox/dm_04_03",
							 "DimBox/dm_05_00", "DimBox/dm_05_01", "DimBox/dm_05_02", "DimBox/dm_05_03",
							 "DimBox/dm_06_00", "DimBox/dm_06_01", "DimBox/dm_06_02", "DimBox/dm_06_03",
							 "DimBox/dm_07_00", "DimBox/dm_07_01", "DimBox/dm_07_02", "DimBox/dm_07_03",
							 "DimBox/dm_08_00", "DimBox/dm_08_01", "DimBox/dm_08_02", "DimBox/dm_08_03",
							 "DimBox/dm_09_00", "DimBox/dm_09_01", "DimBox/dm_09_02", "DimBox/dm_09_03",
							 "DimBox/dm_10_00", "DimBox/dm_10_01", "DimBox/dm_10_02", "DimBox/dm_10_03",
							 "DimBox/dm_11_00", "DimBox/dm_11_01", "DimBox/dm_11_02", "DimBox/dm_11_03",
							 "DimBox/dm_12_00", "DimBox/dm_12_01", "DimBox/dm_12_02", "DimBox/dm_12_03",
							 "DimBox/dm_13_00", "DimBox/dm_13_01", "DimBox/dm_13_02", "DimBox/dm_13_03",
							 "DimBox/dm_14_00", "DimBox/dm_14_01", "DimBox/dm_14_02", "DimBox/dm_14_03",
							 "DimBox/dm_15_00", "DimBox/dm_15_01", "DimBox/dm_15_02", "DimBox/dm_15_03",
							 "DimBox/dm_16_00", "DimBox/dm_16_01", "DimBox/dm_16_02", "DimBox/dm_16_03",
							 "DimBox/dm_17_00", "DimBox/dm_17_01", "DimBox/dm_17_02", "DimBox/dm_17_03",
							 "DimBox/dm_18_00", "DimBox/dm_18_01", "DimBox/dm_18_02", "DimBox/dm_18_03",
							 "DimBox/dm_19_00", "DimBox/dm_19_01", "DimBox/dm_19_02", "DimBox/dm_19_03",
							 "DimBox/dm_20_00", "DimBox/dm_20_01", "DimBox/dm_20_02", "DimBox/dm_20_03",
							 string.Empty };



	float ScrOffsetY;

	string BoxMaskName = "DimBox/DimBoxMask";
	string BoxHintName = "DimBox/DimBoxHint";

	float MoveTime;
	float MoveSpeed;
	bool RandomRunedFlag = false;
	public static float RepTime;
	public static float BusyTime;

	GameObject CubeManager;

	public Camera _camPlayer;


	public static int enPairAmounmt;
	int enPairSel1;
	int enPairSel2;
	bool CheckAllEnPairFlag = false;

	public static bool FinalFlag = false;
	float FinalDelayTime;

	GameObject SeledExpFinal;


	int TouchType0;
	int TouchType1;
	int TouchLocXR;
	int TouchLocYR;
	int TouchLocZR;

	int TouchLocX0;
	int TouchLocY0;
	int TouchLocZ0;
	int TouchLocX1;
	int TouchLocY1;
	int TouchLocZ1;
	int SelectOneOnlyX;
	int SelectOneOnlyY;
	int SelectOneOnlyZ;

	public static int SeledCount=0;
	string SeledName0;
	string SeledName1;
	Vector3 SeledPos0;
	Vector3 SeledPos1;
	GameObject SeledExp;
	GameObject SeledExp1;
	GameObject HintExpObj;
	GameObject HintExpObj1;

	int SelThemes;

	Vector3 TrackPos0;
	Vector3 TrackPos1;
	int TrackPosCount;
	float DrawLineTime;

	GameObject childLinePoint0;
	GameObject childLinePoint1;
	GameObject childLineLine0;
	GameObject childLineLine1;
	GameObject childLineLine2;

	float MaskCanbeSelectTime;

	float ShowHintTime;

	bool ChooseFlowerFlag = false;

	public static string FileTabDef0;
	public static int CardDefAmount;
	public static int CardAmount;


	//	Funcsion
	// ***************************


	void Awake() {

	}

	// Use this for initialization
	void Start () {
		childCubeObj = new GameObject[300];
		childCubeObjLoc = new int[32,14,12];
		childCubeObjIdx = new int[32,14,12];
		childCubeObjOrgPos = new Vector3[32,14,12];
		childCubeObjType = new int[32,14,10];
		childCubeObjDistance = new float[32,14,12];
		childCubeObjEnChk = new int[32,14,10];
		childCubeObjTempB = new int[32,14,10];
		childPreRemovedCubeIdx = new int[12];
		childPreRemovedCubeStep = new int[12];
		childPreRemovedCubeTime = new float[12];
		childPreRemovedCubeObjDistance = new float[12];
		childPreRemovedCubeObjNewPos = new Vector3[12];


		MjMastObj = GameObject.Find("MjMast");

		ScrOffsetY = 0.4f;

		FinalDelayTime = -1;
		FinalFlag = false;

		SeledCount = 0;

		RandomRunedFlag = false;

	}


	//	major API
	// *******************************************

	void StartFile(int rel) {
		FinalFlag = false;
		SelThemes = 0;
		LoadData();
		CopyLevelBufferFile();
		SetLevel0Init(CardDefAmount);
		CreateCube(0);
		CreateMaskCube();
		RepTime = 0.01f;
	}

	void StartRandom0(int rel) {
		FinalFlag = false;
		SelThemes = 0;
		CopyLevelBufferR0(rel);
		SetLevel0Init(CardDefAmount);
		CreateCube(0);
		CreateMaskCube();
		RepTime = 0.01f;
		
	}

	void Update() {

		PreRemovedCubeProc();

		if(FinalDelayTime > 0) {
			FinalDelayTime -= Time.deltaTime;
			if(FinalDelayTime <= 0f) {
				FinalFlag = true;
			}
		}

		if(ShowHintTime > 0f) {
			ShowHintTime -= Time.deltaTime;
			if(ShowHintTime < 0f) {
				if(childCubeHint0 != null) {
					Destroy(childCubeHint0);
				}
				if(childCubeHint1 != null) {
					Destroy(childCubeHint1);
				}
			}
		}

		if(BusyTime >= 0f) {
			BusyTime -= Time.deltaTime;
		}

		if(RepTime > 0f) {
			RepTime -= Time.deltaTime;
			if(RepTime <= 0f) {
				for(int i=0;i<500;i++) {
					RandomStartup();
					MaskCanbeSelect();
					int ret = CheckAllEnPair();
					if(ret>0) {
						break;
					}
				}
			}
		}

		if(MaskCanbeSelectTime > 0f) {
			MaskCanbeSelectTime -= Time.deltaTime;
			if(MaskCanbeSelectTime <= 0f) {
				int ret = MaskCanbeSelect();
				if(ret==1) {
					ret = CaleZAmount();
					MoveSpeed = 3.25f;
					MoveTime = 1.2f;
					BusyTime = 1.2f;
					if(ret==1) {
						CheckAllEnPairFlag = true;
					}
				}else {
					ret = CheckAllEnPair();
					if(ret==0) {
						if(ShowHintTime > 0.1f) {
							ShowHintTime = 0.1f;
						}
						RepTime = 1.5f;
						BusyTime = 2f;
					}
				}
			}
		}

		MoveRandom();

	}


	void SetLevel0Init(int amount) {
		int ii;
		int rand;
		int rand1;
		int [] tmpTab = new int[42];
		for(ii=0;ii<34;ii++) {
			tmpTab[ii] = TabDefInit[ii];
		}
		for(ii=0;ii<200;ii++) {
			rand = UnityEngine.Random.Range(0, 34);
			rand1 = UnityEngine.Random.Range(0, 34);
			int temp = tmpTab[rand];
			tmpTab[rand] = tmpTab[rand1];
			tmpTab[rand1] = temp;
		}

		int num=0;
		int kinds;
		int pairs;
		if(amount <=136) {
			kinds = amount / 4;
			pairs = amount - kinds;
			pairs /= 2;
			for(ii=0;ii<kinds;ii++) {
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
			}
			if((amount % 4) != 0) {
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
			}
		}else if(amount <= 136+68) {
			Debug.Log("Amount204 " + amount);
			kinds = 34;
			pairs = amount-136+1;
			pairs /= 2;
			for(ii=0;ii<kinds;ii++) {
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
			}
			for(ii=0;ii<pairs;ii++) {
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
			}
		}else if(amount <= 136+136) {
			Debug.Log("Amount272 " + amount);
			kinds = 34;
			pairs = amount-204+1;
			pairs /= 2;
			for(ii=0;ii<kinds;ii++) {
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
			}
			for(ii=0;ii<pairs;ii++) {
				TabDefBuf[num++] = tmpTab[ii];
				TabDefBuf[num++] = tmpTab[ii];
			}
		}else {
			return;
		}
		for(ii=0;ii<500;ii++) {
			rand = UnityEngine.Random.Range(0, amount);
			rand1 = UnityEngine.Random.Range(0, amount);
			int temp = TabDefBuf[rand];
			TabDefBuf[rand] = TabDefBuf[rand1];
			TabDefBuf[rand1] = temp;
		}
	}


	void LoadData() {
		FileInfo fi = new FileInfo("mjdef.txt");
		StreamReader strR = fi.OpenText();
		char[] charsToTrim = {'"',' ',',','+','\r','\t'};
		FileTabDef0 = null;
		string strUnitInfo;
		string strTrim;
		while(true) {
			strUnitInfo = strR.ReadLine();
			if(strUnitInfo == null) {
				break;
			}
			if(strUnitInfo.Length >= 3) {
				strTrim = strUnitInfo.Trim(charsToTrim);
				FileTabDef0 += strTrim;
				if(strTrim[0] == 'z') {
					break;
				}
			}
		}
		strR.Close();
	}

	void CopyLevelBufferFile() {
		int j;
		int k, kk;
		int px=0,py=0;
		int cnt;
		int [,,] destLoc = new int [32,14,12];
		int MaxX=0;
		int MaxY=0;
		int MaxZ=0;

		for(kk=0;kk<12;kk++) {
			for(j=0;j<14;j++) {
				for(k=0;k<32;k++) {
					destLoc[k,j,kk] = 0;
					childCubeObjLoc[k,j,kk] = 0;
				}
			}
		}

		int tmpc;
		MaxX = 0;
		MaxY = 0;
		MaxZ = 0;

		px = 1;	py=1;	kk = 0;
		cnt = 0;
		for(int ji=0;ji<5000;ji++) {
			tmpc = FileTabDef0[ji];
			switch(tmpc) {
			case '-':
				py++;
				if(MaxX < px-1) {
					MaxX = px-1;
				}
				px = 1;
				break;
			case '/':
				kk++;
				if(MaxY < py) {
					MaxY = py;
				}
				px = 1;
				py = 1;
				break;
			case 'z':
				MaxZ = kk;
				ji = 9999;
				break;
			case '#':
				destLoc[px,py,kk] = tmpc;
				cnt += 1;
				px++;
				break;
			case '@':
				destLoc[px,py,kk] = tmpc;
				cnt += 1;
				px++;
				break;
			default:
				px++;
				break;
			}
		}
		CardDefAmount = cnt;
		DefMaxX = MaxX+1;
		DefMaxY = MaxY+1;
		DefMaxZ = MaxZ;
		CardAmount = cnt;
		Debug.Log("File Max " + DefMaxX + " " + DefMaxY + " " +  DefMaxZ + " " + CardDefAmount);
		for(kk=0;kk<DefMaxZ;kk++) {
			for(j=0;j<DefMaxY;j++) {
				for(k=0;k<DefMaxX;k++) {
					childCubeObjLoc[k,j,kk] = destLoc[k,DefMaxY-j,kk];
				}
			}
		}
	}

	void CopyLevelBufferR0(int rel) {
		int j;
		int k, kk;
		int px=0,py=0;
		int cnt;
		int [,,] destLoc = new int [32,14,12];
		int MaxX=0;
		int MaxY=0;
		int MaxZ=0;
		
		for(kk=0;kk<12;kk++) {
			for(j=0;j<14;j++) {
				for(k=0;k<32;k++) {
					destLoc[k,j,kk] = 0;
					childCubeObjLoc[k,j,kk] = 0;
				}
			}
		}
		
		int tmpc;
		MaxX = 0;
		MaxY = 0;
		MaxZ = 0;
		px = 1;	py=1;	kk = 0;
		cnt = 0;
		for(int ji=0;ji<5000;ji++) {
			if(rel<15) {
				tmpc = LevelRandTable0.TabDef00[rel][ji];
			}else {
				tmpc = LevelRandTable1.TabDef0[rel-15][ji];
			}
			switch(tmpc) {
			case '-':
				py++;
				if(MaxX < px-1) {
					MaxX = px-1;
				}
				px = 1;
				break;
			case '/':
				kk++;
				if(MaxY < py) {
					MaxY = py;
				}
				px = 1;
				py = 1;
				break;
			case 'z':
				MaxZ = kk;
				ji = 9999;
				break;
			case '#':
				destLoc[px,py,kk] = tmpc;
				cnt += 1;
				px++;
				break;
			case '@':
				destLoc[px,py,kk] = tmpc;
				cnt += 1;
				px++;
				break;
			default:
				px++;
				break;
			}
		}
		CardDefAmount = cnt;
		CardAmount = cnt;
		DefMaxX = MaxX+1;
		DefMaxY = MaxY+1;
		DefMaxZ = MaxZ;
		Debug.Log("Check Amount = "+rel + " " + cnt);
		for(kk=0;kk<DefMaxZ;kk++) {
			for(j=0;j<DefMaxY;j++) {
				for(k=0;k<DefMaxX;k++) {
					childCubeObjLoc[k,j,kk] = destLoc[k,DefMaxY-j,kk];
				}
			}
		}
	}

	void StartupRemovedCube(int rei) {
		int i;
		for(i=0;i<10;i++) {
			if(childPreRemovedCubeIdx[i] <= 0) {
				break;
			}
		}
		if(i > 9) {
			Destroy(childCubeObj[rei]);
			return;
		}
		childPreRemovedCubeIdx[i] = rei;
		Vector3 temp = childCubeObj[childPreRemovedCubeIdx[i]].transform.position;
		childCubeObj[childPreRemovedCubeIdx[i]].name = "Deaded" + rei;
		Vector3 dest = temp;
		dest.z -= (MasterStepZ * 4);
		childPreRemovedCubeObjNewPos[i] = dest;
		childPreRemovedCubeObjDistance[i] = Vector3.Distance(temp, dest);
		childPreRemovedCubeTime[i] = 0.2f;
		childPreRemovedCubeStep[i] = 0;
		MoveSpeedStep = 3.5f;
	}

	void StartupRemovedCube2(int count) {
		Vector3 temp = childCubeObj[childPreRemovedCubeIdx[count]].transform.position;
		Vector3 dest = temp;
		dest.y += 2f;
		childPreRemovedCubeObjNewPos[count] = dest;
		childPreRemovedCubeObjDistance[count] = Vector3.Distance(temp, dest);
		childPreRemovedCubeTime[count] = 0.5f;
		childPreRemovedCubeStep[count] = 1;
		MoveSpeedStep = 1.5f;
	}

	void PreRemovedCubeProc() {
		for(int i=0;i<10;i++) {
			int rei = childPreRemovedCubeIdx[i];
			if(rei <= 0) {
				continue;
			}
			if(childPreRemovedCubeTime[i] > 0) {
				childPreRemovedCubeTime[i] -= Time.deltaTime;
				if(childPreRemovedCubeStep[i] == 0) {
					float rest = childPreRemovedCubeObjDistance[i];
					float fch = MoveSpeedStep*rest*Time.deltaTime;
					childCubeObj[rei].transform.position = Vector3.MoveTowards(childCubeObj[rei].transform.position,childPreRemovedCubeObjNewPos[i] ,fch);
					if(childPreRemovedCubeTime[i] <= 0) {
						childPreRemovedCubeTime[i] = 0.2f;
						childPreRemovedCubeStep[i] = 1;
					}
				}else if(childPreRemovedCubeStep[i] == 1) {
					Vector3 templ = childCubeObj[rei].transform.localScale;
					templ -= new Vector3(0.15f,0.15f,0.15f);
					if((templ.x > 0) && (templ.y > 0) && (templ.z > 0)) {
						childCubeObj[rei].transform.localScale = templ;
					}
					if(childPreRemovedCubeTime[i] <= 0) {
						Destroy(childCubeObj[childPreRemovedCubeIdx[i]]);
						childPreRemovedCubeIdx[i] = -1;
					}
				}
			}
		}
	}

	
	float CaleLocPointX(int rex, int rez, int check) {
		float returnV;
		rex--;
		if((DefMaxX & 1)==0) {
			returnV  = (rex-(DefMaxX/2)+1f)*MasterStepX;
		}else {
			returnV  = (rex-(DefMaxX/2)+0.5f)*MasterStepX;
		}
		if(check != 0) {
			returnV -= 0.5f*MasterStepX;
		}
			return returnV;
	}
	
	float CaleLocPointY(int rey) {
		rey--;
		return (rey-DefMaxY/2f+ScrOffsetY)*MasterStepY;
	}

	float CaleLocPointZ(int rez) {
		rez -= 4;
		return (-rez*MasterStepZ)-(MasterStepZ*2f);
	}

	void CreateCube(int val) {

		int i,j,k;
		float fX, fY, fZ;
		Vector3 v;
		UnityEngine.Object obj = null;

		for(k=0;k<=DefMaxZ;k++) {
			for(j=0;j<=DefMaxY;j++) {
				for(i=0;i<=DefMaxX;i++) {
					childCubeObjIdx[i,j,k] = -1;
				}
			}
		}

		int numberOfCube = 0;
		int n;

		for(k=0;k<DefMaxZ;k++) {
			for(j=1;j<DefMaxY;j++) {
				for(i=1;i<DefMaxX;i++) {
					int check=-1;
					if(childCubeObjLoc[i,j,k] == '#') {
						check = 0;
					}
					if(childCubeObjLoc[i,j,k] == '@') {
						check = 1;
					}
					if(check < 0) {
						continue;
					}
					fX = CaleLocPointX(i, k,check);
					fY = CaleLocPointY(j);
					fZ = CaleLocPointZ(k);
					int cardType;
					cardType = TabDefBuf[numberOfCube];
					string prefabName = string.Empty;
					for(n=0;n<34;n++) {
						if(TabDefInit[n]==cardType) {
							prefabName = TabDefName[n];
							break;
						}
					}
					v = new Vector3(fX,fY,fZ);

					obj = Resources.Load(prefabName);

					quatAng.eulerAngles = new Vector3(0,180,0);
					childCubeObj[numberOfCube+1] = Instantiate(obj,v,quatAng) as GameObject;
					quatAng.eulerAngles = new Vector3(0,0,0);
					childCubeObj[numberOfCube+1].name = "MJ:"+numberOfCube+":"+i+":"+j+":"+k;
					childCubeObj[numberOfCube+1].transform.parent = MjMastObj.transform;
					childCubeObjOrgPos[i,j,k] = v;
					childCubeObjIdx[i,j,k] = numberOfCube + 1;
					childCubeObjType[i,j,k] = cardType;
					numberOfCube++;
					if(numberOfCube >= CardDefAmount) {
						return;
					}
				}
			}
		}
	}

	void CreateMaskCube() {
		float fX, fY, fZ;
		Vector3 v;
		UnityEngine.Object obj = null;

		fX = CaleLocPointX(0, 0, 0);
		fY = CaleLocPointY(0);
		fZ = CaleLocPointZ(0);
		v = new Vector3(fX,fY,fZ);
		obj = Resources.Load(BoxMaskName);
		quatAng.eulerAngles = new Vector3(0,180,0);
		childCubeMask0 = Instantiate(obj,v,quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0,0,0);
		childCubeMask0.name = "MJMask0";
		childCubeMask0.SetActive(false);
		childCubeMask0.transform.parent = MjMastObj.transform;

		fX = CaleLocPointX(0, 0,0);
		fY = CaleLocPointY(0);
		fZ = CaleLocPointZ(0);
		v = new Vector3(fX,fY,fZ);
		quatAng.eulerAngles = new Vector3(0,0,0);
		childCubeMask1 = Instantiate(obj,v,quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0,0,0);
		childCubeMask1.name = "MJMask1";
		childCubeMask1.SetActive(false);
		childCubeMask1.transform.parent = MjMastObj.transform;
	}

	void ShowMaskCube0(Vector3 pos) {
		childCubeMask0.transform.position = pos;
		childCubeMask0.SetActive(true);
	}

	void ShowMaskCube1(Vector3 pos) {
		childCubeMask1.transform.position = pos;
		childCubeMask1.SetActive(true);
	}

	void HideMaskCube0(int rei) {
		if(childCubeMask0 != null) {
			childCubeMask0.SetActive(false);
		}
	}

	void HideMaskCube1(int rei) {
		if(childCubeMask1 != null) {
			childCubeMask1.SetActive(false);
		}
	}
	
	void CreateExp(Vector3 pos) {
		pos.y += MasterStepZ * 0.5f;
		if(SeledExp != null) {
			Destroy(SeledExp);
		}
		UnityEngine.Object obj = null;
		obj = Resources.Load("Playing/Particle/glitter_small21");
		SeledExp = Instantiate(obj,pos,quatAng) as GameObject;
	}
	void CreateExp1(Vector3 pos) {
		pos.y += MasterStepZ * 0.5f;
		if(SeledExp1 != null) {
			Destroy(SeledExp1);
		}
		UnityEngine.Object obj = null;
		obj = Resources.Load("Playing/Particle/glitter_small21");
		SeledExp1 = Instantiate(obj,pos,quatAng) as GameObject;
	}
	void CreateExpFinal(string str) {
		UnityEngine.Object obj;
		obj = Resources.Load("Playing/Particle/glitter_21");
		Vector3 pos = new Vector3(0f,-0.5f,-0.2f);
		SeledExpFinal = Instantiate(obj,pos,quatAng) as GameObject;
	}

	void CreateHint(Vector3 pos0, Vector3 pos1) {
		string stys = "Playing/Particle/glitter_small21_hint";
		UnityEngine.Object obj = Resources.Load(stys);
		pos0.y += MasterStepZ * 0.5f;
		pos1.y += MasterStepZ * 0.5f;

		if(HintExpObj != null) {
			Destroy(HintExpObj);
		}
		if(HintExpObj1 != null) {
			Destroy(HintExpObj1);
		}

		HintExpObj = Instantiate(obj,pos0,quatAng) as GameObject;
		HintExpObj1 = Instantiate(obj,pos1,quatAng) as GameObject;
	}
	
	void HideHint() {
		if(HintExpObj != null) {
			HintExpObj.SetActive(false);
		}
		if(HintExpObj1 != null) {
			HintExpObj1.SetActive(false);
		}
	}

	void RandomStartup() {
		int [] idxList = new int[500];
		int [] typeList = new int[500];
		int idx;
		int count=0;

		int i1,i2,i3;
		for(i3=0;i3<DefMaxZ;i3++) {
			for(i2=0;i2<DefMaxY;i2++) {
				for(i1=0;i1<DefMaxX;i1++) {
					idx = childCubeObjIdx[i1,i2,i3];
					if(idx <= 0) {
						continue;
					}
					idxList[count] = childCubeObjIdx[i1,i2,i3];
					typeList[count] = childCubeObjType[i1,i2,i3];
					count += 1;
				}
			}
		}
		for(int i=0;i<300;i++) {
			int rand = UnityEngine.Random.Range(0, count);
			int rand1 = UnityEngine.Random.Range(0, count);
			int temp = idxList[rand];
			idxList[rand] = idxList[rand1];
			idxList[rand1] = temp;
			temp = typeList[rand];
			typeList[rand] = typeList[rand1];
			typeList[rand1] = temp;
		}

		count = 0;
		for(i3=0;i3<DefMaxZ;i3++) {
			for(i2=0;i2<DefMaxY;i2++) {
				for(i1=0;i1<DefMaxX;i1++) {
					idx = childCubeObjIdx[i1,i2,i3];
					if(idx <= 0) {
						continue;
					}
					childCubeObjIdx[i1,i2,i3] = idxList[count];
					childCubeObjType[i1,i2,i3] = typeList[count];

					count += 1;
				}
			}
		}
		
		for(i3=0;i3<DefMaxZ;i3++) {
			for(i2=0;i2<DefMaxY;i2++) {
				for(i1=0;i1<DefMaxX;i1++) {
					idx = childCubeObjIdx[i1,i2,i3];
					if(idx <= 0) {
						continue;
					}
					float fX,fY,fZ;
					Vector3 v;
					int check = 0;
					if(childCubeObjLoc[i1,i2,i3]=='@') {
						check = 1;
					}
					fX = CaleLocPointX(i1, i3,check);
					fY = CaleLocPointY(i2);
					fZ = CaleLocPointZ(i3);
					v = new Vector3(fX,fY,fZ);
					v = v + MjMastObj.transform.position; 
					childCubeObjOrgPos[i1,i2,i3] = childCubeObj[idx].transform.position;
					childCubeObjDistance[i1,i2,i3] = Vector3.Distance(childCubeObjOrgPos[i1,i2,i3],v);
					childCubeObj[idx].name = "MJ:"+idx+":"+i1+":"+i2+":"+i3;
				}
			}
		}


		MoveSpeed = 2.75f;
		MoveTime = 1.5f;

		if(RandomRunedFlag == false) {
			MoveSpeed = 2.25f;
			MoveTime = 0.01f;
			RandomRunedFlag = true;
		}

	}
	void MoveRandom() {
		int i;
		if(MoveTime <= 0f) {
			return;
		}
		RandomRunedFlag = true;
		MoveTime -= Time.deltaTime;
		int id,jd,kd;
		float fX,fY,fZ;
		Vector3 v;
		bool FinalA = false;

		i = 0;
		for(kd=0;kd<DefMaxZ;kd++) {
			for(jd=0;jd<DefMaxY;jd++) {
				for(id=0;id<DefMaxX;id++) {
					i = childCubeObjIdx[id,jd,kd];
					if(i <= 0) {
						continue;
					}
					int check = 0;
					if(childCubeObjLoc[id,jd,kd]=='@') {
						check = 1;
					}
					
					fX = CaleLocPointX(id, kd,check);
					
					fY = CaleLocPointY(jd);
					
					fZ = CaleLocPointZ(kd);
					v = new Vector3(fX,fY,fZ);
					v = v + MjMastObj.transform.position; 
					if(childCubeObj[i].transform.position == v) {
						childCubeObjOrgPos[id,jd,kd] = v;
						childCubeObj[i].name = "MJ:"+i+":"+id+":"+jd+":"+kd;
						FinalA = true;
					}else {
						float rest = childCubeObjDistance[id,jd,kd];
						float fch = MoveSpeed*rest*Time.deltaTime;
						childCubeObj[i].transform.position = Vector3.MoveTowards(childCubeObj[i].transform.position,v ,fch);
						if(MoveTime <= 0f) {
							childCubeObj[i].transform.position = v;
							childCubeObjOrgPos[id,jd,kd] = v;
							childCubeObj[i].name = "MJ:"+i+":"+id+":"+jd+":"+kd;
							FinalA = true;
						}
					}
				}
			}
			if(CheckAllEnPairFlag) {
				if(FinalA) {
					int retn;
					retn = CheckAllEnPair();
					if(retn==0) {
						RepTime = 0.2f;
					}
					CheckAllEnPairFlag = false;
				}
			}
		}
	}

	int CaleZAmount() {
		int i,j,k;
		int ZAmount;
		float ftx, fty, ftz;
		int [,] FindReply = { {1,1},	{-1,1},		{-1,2},		{-1,-2},	{2,2},		{-2,2},		{-2,2},		{-2,-2},
					{3,1},	{-3,1},		{-3,1},		{3,1},		{3,2},		{-3,2},		{-3,-2},	{3,-2} };

		ZAmount = 0;
		for(k=0;k<DefMaxZ;k++) {
			if(childCubeObjIdx[SelectOneOnlyX,SelectOneOnlyY,k] <=0) {
				continue;
			}
			for(i=0;i<16;i++) {
				j = FindReply[i,0];
				int jj = FindReply[i,1];
				j += SelectOneOnlyX;
				jj += SelectOneOnlyY;
				if((j >= DefMaxX) || (jj >= DefMaxY)) {
					continue;
				}
				if((j < 1) || (jj < 1)) {
					continue;
				}
				if(childCubeObjIdx[j,jj,0] > 0) {			// data is alive!
					continue;
				}
				childCubeObjIdx[j,jj,0] = childCubeObjIdx[SelectOneOnlyX,SelectOneOnlyY,k];
				childCubeObjType[j,jj,0] = childCubeObjType[SelectOneOnlyX,SelectOneOnlyY,k];
				childCubeObjIdx[SelectOneOnlyX,SelectOneOnlyY,k] = -1;
				
				ftx = CaleLocPointX(j, 0, 0);
				fty = CaleLocPointY(jj);
				ftz = CaleLocPointZ(0);
				Vector3 vd = new Vector3(ftx, fty, ftz);
				int idx = childCubeObjIdx[j,jj,0];
				childCubeObjOrgPos[j,jj,0] = childCubeObj[idx].transform.position;
				childCubeObjDistance[j,jj,0] = Vector3.Distance(childCubeObjOrgPos[j,jj,0],vd);
				ZAmount += 1;

				break;
			}
		}
		return ZAmount;
	}

	void SetHint(int rei) {
		if(BusyTime > 0f) {
			return;
		}
		if(enPairHitX1 < 0) {
			return;
		}
		if(PlayScript.HintCount > 0) {
			PlayScript.HintCount -= 1;
		}else {
			return;
		}

		UnityEngine.Object obj ;
		Vector3 v;
		float fx,fy,fz;
		int tk = 0;

		if(childCubeObjLoc[enPairHitX1,enPairHitY1,enPairHitZ1]=='@') {
			tk = 1;
		}

		if(childCubeHint0 != null) {
			Destroy(childCubeHint0);
		}
		tk = 0;
		if(childCubeObjLoc[enPairHitX1,enPairHitY1,enPairHitZ1]=='@') {
			tk = 1;
		}
		fx = CaleLocPointX(enPairHitX1, enPairHitZ1, tk);
		fy = CaleLocPointY(enPairHitY1);
		fz = CaleLocPointZ(enPairHitZ1);
		v = new Vector3(fx,fy,fz);
		v = v + MjMastObj.transform.position; 
		obj = Resources.Load(BoxHintName);
		quatAng.eulerAngles = new Vector3(0,180,0);
		childCubeHint0 = Instantiate(obj,v,quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0,0,0);
		childCubeHint0.transform.parent = MjMastObj.transform;

		if(childCubeHint1 != null) {
			Destroy(childCubeHint1);
		}
		tk = 0;
		if(childCubeObjLoc[enPairHitX2,enPairHitY2,enPairHitZ2]=='@') {
			tk = 1;
		}
		fx = CaleLocPointX(enPairHitX2, enPairHitZ2, tk);
		fy = CaleLocPointY(enPairHitY2);
		fz = CaleLocPointZ(enPairHitZ2);
		v = new Vector3(fx,fy,fz);
		v = v + MjMastObj.transform.position; 
		quatAng.eulerAngles = new Vector3(0,180,0);
		childCubeHint1 = Instantiate(obj,v,quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3(0,0,0);
		childCubeHint1.transform.parent = MjMastObj.transform;
		HideMaskCube0(0);
		HideMaskCube1(0);
		SeledCount = 0;
		ShowHintTime = 10.5f;
		BusyTime = 0.35f;
	}

	void SetReshuffle(int rei) {
		if(BusyTime > 0f) {
			return;
		}
		if(PlayScript.ReshuffleCount > 0) {
			PlayScript.ReshuffleCount -= 1;
		}else {
			return;
		}
		RepTime = 0.5f;
		BusyTime = 1.2f;
		HideMaskCube0(0);
		HideMaskCube1(0);
		SeledCount = 0;
		if(childCubeHint0 != null) {
			Destroy(childCubeHint0);
		}
		if(childCubeHint1 != null) {
			Destroy(childCubeHint1);
		}
	}

	int MaskCanbeSelect() {
		int i,j,k;
		int numberOfCube = 0;
		for(k=0;k<DefMaxZ;k++) {
			for(j=0;j<DefMaxY;j++) {
				for(i=0;i<DefMaxX;i++) {
					childCubeObjEnChk[i,j,k] = 0;
					childCubeObjTempB[i,j,k] = 0;
				}
			}
		}

		for(k=0;k<DefMaxZ;k++) {
			for(j=1;j<DefMaxY;j++) {
				for(i=1;i<DefMaxX;i++) {
					if(childCubeObjIdx[i,j,k] <= 0) {
						continue;
					}
					bool flag = CheckOneCanbeSelect(i,j,k,0);
					if(flag) {
						childCubeObjEnChk[i,j,k] = 1;
						SelectOneOnlyX = i;
						SelectOneOnlyY = j;
						SelectOneOnlyZ = k;
						numberOfCube += 1;
					}
				}
			}
		}
		return numberOfCube;
	}


	bool CheckNeiCanbeSelect1(int rex, int rey, int rez) {
		bool flag = CheckSelTwo(rex+1,rey,rez, 0);
		#if true
		if(flag) {
			if(childCubeObjType[rex+1,rey,rez] == childCubeObjType[rex,rey,rez]) {
				enPairHitX1 = rex;
				enPairHitY1 = rey;
				enPairHitZ1 = rez;
				enPairHitX2 = rex+1;
				enPairHitY2 = rey;
				enPairHitZ2 = rez;
				return true;
			}
		}
		#endif
		flag = CheckSelTwo(rex-1,rey,rez,0);
		#if true
		if(flag) {
			if(childCubeObjType[rex-1,rey,rez] == childCubeObjType[rex,rey,rez]) {
				enPairHitX1 = rex;
				enPairHitY1 = rey;
				enPairHitZ1 = rez;
				enPairHitX2 = rex-1;
				enPairHitY2 = rey;
				enPairHitZ2 = rez;
				return true;
			}
		}
		#endif
		return false;
	}
	


	bool CheckSelTwo(int selx, int sely, int selz, int selc) {
		int kk = selz+1;
		if(childCubeObjLoc[selx,sely,selz]=='@') {
			if((childCubeObjLoc[selx,sely,kk]=='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			} 
			if((childCubeObjLoc[selx,sely,kk]!='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			} 
			if(selx > 0) {
				if((childCubeObjLoc[selx-1,sely,kk]!='@') && (childCubeObjIdx[selx-1,sely,kk] > 0)) {
					return false;
				}
			}
		}else {
			Debug.Log("Check " + selx + " " + sely + " " + kk);
			if((childCubeObjLoc[selx,sely,kk]!='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			} 
			if((childCubeObjLoc[selx,sely,kk]=='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			} 
			if((childCubeObjLoc[selx+1,sely,kk]=='@') && (childCubeObjIdx[selx+1,sely,kk] > 0)) {
				return false;
			}
		}
		return true;
	}
	
	bool CheckOneCanbeSelect(int selx, int sely, int selz, int selc) {
		int kk = selz+1;
		if(childCubeObjLoc[selx,sely,selz]=='@') {
			if((childCubeObjLoc[selx,sely,kk]=='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			}
			if((childCubeObjLoc[selx,sely,kk]!='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			}
			if((childCubeObjLoc[selx-1,sely,kk]!='@') && (childCubeObjIdx[selx-1,sely,kk] > 0)) {
				return false;
			}
		}else {
			if((childCubeObjLoc[selx,sely,kk]!='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			}
			if((childCubeObjLoc[selx,sely,kk]=='@') && (childCubeObjIdx[selx,sely,kk] > 0)) {
				return false;
			}
			if((childCubeObjLoc[selx+1,sely,kk]=='@') && (childCubeObjIdx[selx+1,sely,kk] > 0)) {
				return false;
			}
		}
		if((childCubeObjIdx[selx+1,sely,selz] > 0) && (childCubeObjIdx[selx-1,sely,selz] > 0)) {
			return false;
		}
		return true;
	}

	bool CheckGropEnPair(int selx, int sely, int selz) {
		int i,j;
		int k;
		for(k=0;k<DefMaxZ;k++) {
			for(j=1;j<DefMaxY;j++) {
				for(i=1;i<DefMaxX;i++) {
					if((i==selx) &&(j==sely) && (k==selz)) {
						continue;
					}
					if(childCubeObjTempB[i,j,k] == 1) {
						continue;
					}
					if(childCubeObjEnChk[i,j,k] == 0) {
						continue;
					}
					if(childCubeObjIdx[i,j,k] <= 0) {
						continue;
					}
					if(childCubeObjType[i,j,k] == childCubeObjType[selx,sely,selz]) {
						childCubeObjTempB[i,j,k] = 1;
						childCubeObjTempB[selx,sely,selz] = 1;
						enPairHitX1 = i;
						enPairHitY1 = j;
						enPairHitZ1 = k;
						enPairHitX2 = selx;
						enPairHitY2 = sely;
						enPairHitZ2 = selz;
						return true;
					}
				}
			}
		}
		
		return false;
	}

	int CheckAllEnPair() {
		int enPair =0;
		int i,j,k;
		bool flag;
		int ccnt =0;
		enPairHitX1 = -1;
		enPairHitY1 = -1;
		enPairHitZ1 = -1;
		enPairHitX2 = -1;
		enPairHitY2 = -1;
		enPairHitZ2 = -1;
		for(k=0;k<DefMaxZ;k++) {
			for(j=1;j<DefMaxY;j++) {
				for(i=1;i<DefMaxX;i++) {
					if(childCubeObjIdx[i,j,k] <= 0) {
						continue;
					}
					if(childCubeObjEnChk[i,j,k] == 0) {
						continue;
					}
					if(childCubeObjTempB[i,j,k] == 1) {
						continue;
					}
					ccnt += 1;
					flag = CheckGropEnPair(i,j,k);
					if(flag) {
						enPair += 1;
					}
				}
			}
		}
		enPairAmounmt = enPair;
		return enPair;
	}

	void SeledObject(string str) {
		int retn;
		GameObject obj = GameObject.Find(str);
		Vector3 pos=obj.transform.position;
		if(BusyTime > 0f) {
			return;
		}
		if(str[0] != 'M') {
			return;
		}
		GetTouchedIndexXY(str);
		bool flag = CheckOneCanbeSelect(TouchLocXR,TouchLocYR,TouchLocZR, SeledCount);
		Debug.Log("CheckRayMain " + flag + " " + childCubeObjType[TouchLocXR,TouchLocYR,TouchLocZR]);
		if(!flag) {
			return;
		}
		HideHint();
		if(ShowHintTime > 0.3f) {
			ShowHintTime = 0.3f;
		}
		bool ksflag = false;
		if(SeledCount == 1) {
			if(SeledName0 == str) {
				return;
			}
			TouchLocX1 = TouchLocXR;
			TouchLocY1 = TouchLocYR;
			TouchLocZ1 = TouchLocZR;
			if(childCubeObjType[TouchLocX0,TouchLocY0,TouchLocZ0] != childCubeObjType[TouchLocX1,TouchLocY1,TouchLocZ1]) {
				ksflag = true;
			}else{
				SeledPos1 = pos;
				SeledName1 = str;
				SeledCount++;
				CardAmount -= 2;
				retn = childCubeObjIdx[TouchLocX0,TouchLocY0,TouchLocZ0];
				StartupRemovedCube(retn);
				retn = childCubeObjIdx[TouchLocX1,TouchLocY1,TouchLocZ1];
				StartupRemovedCube(retn);
				childCubeObjIdx[TouchLocX0,TouchLocY0,TouchLocZ0] = -1;
				childCubeObjIdx[TouchLocX1,TouchLocY1,TouchLocZ1] = -1;
				childCubeObjType[TouchLocX0,TouchLocY0,TouchLocZ0] = -1;
				childCubeObjType[TouchLocX1,TouchLocY1,TouchLocZ1] = -1;
				CreateExp(SeledPos0);		CreateExp1(SeledPos1);
				HideMaskCube0(0);		HideMaskCube1(0);
				if(CardAmount == 0) {
					enPairAmounmt = 0;
					SeledCount = 0;
					BusyTime = 2f;
					FinalDelayTime = 0.5f;
					CreateExpFinal(string.Empty);
					return;
				}
				MaskCanbeSelectTime = 0.01f;
				SeledCount = 0;
				return;
			}
		}
		if(SeledCount == 0) {
			ksflag = true;
		}
		if(ksflag) {
			TouchLocX0 = TouchLocXR;
			TouchLocY0 = TouchLocYR;
			TouchLocZ0 = TouchLocZR;
			SeledName0 = str;
			SeledPos0 = pos;
			SeledCount = 1;
			ShowMaskCube0(pos);
			HideMaskCube1(0);
			return;
		}
	}
	
	void GetTouchedIndexXY(string str) {
		string strm;
		int i1 = str.IndexOf(':',0);
		int i2 = str.IndexOf(':',i1+1);
		int i3 = str.IndexOf(':',i2+1);
		int i4 = str.IndexOf(':',i3+1);
		strm = str.Substring(i1+1);
		int idx = strm[0]-'0';
		if((strm[1] >= '0') && (strm[1] <= '9')) {
			idx *=10;idx += strm[1]-'0';
		}
		if((strm[2] >= '0') && (strm[2] <= '9')) {
			idx *=10;idx += strm[2]-'0';
		}
		strm = str.Substring(i2+1);
		int locX = strm[0]-'0';
		if((strm[1] >= '0') && (strm[1] <= '9')) {
			locX *=10;locX += strm[1]-'0';
		}
		strm = str.Substring(i3+1);
		int locY = strm[0]-'0';
		if((strm[1] >= '0') && (strm[1] <= '9')) {
			locY *=10;locY += strm[1]-'0';
		}
		strm = str.Substring(i4+1);
		int locZ = strm[0]-'0';
		if((strm.Length > 1) && (strm[1] >= '0') && (strm[1] <= '9')) {
			locZ *=10;locZ += strm[1]-'0';
		}
		TouchLocXR = locX;
		TouchLocYR = locY;
		TouchLocZR = locZ;
	}
	
}
