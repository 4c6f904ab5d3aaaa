/*
 * Turns one random-level layout from the LevelRandTable text tables into a grid of box prefabs
 * centered on TargetObj1, and labels the level with its win count and best time. CreateLevelRandom
 * drives the build. CopyLevelBufferRandom0 parses the text into childCubeObjLoc and sets
 * CardDefAmount and the DefMax bounds. CreateCube then walks that grid and places each tile with
 * the CaleLocPoint helpers. RemoveCube undoes a build using the CardDefAmount from the last parse.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SubLevelScript : MonoBehaviour
{
  /// <summary>
  /// Scratch rotation whose default value is all zeros, not identity, so CreateCube sets its euler
  /// angles before each Instantiate.
  /// </summary>
  Quaternion quatAng;
  /// <summary>
  /// Instances made by CreateCube, in creation order. There are 500 slots, so a layout may hold at
  /// most that many tiles.
  /// </summary>
  GameObject[] childCubeObj;
  /// <summary>
  /// Tile grid indexed [column, row, layer]. It holds 0 for empty, otherwise the tile character '#'
  /// or '@'.
  /// </summary>
  int[,,] childCubeObjLoc;
  /// <summary>
  /// DefMaxX and DefMaxY are one more than the parsed column and row counts and serve as exclusive
  /// bounds in CreateCube. DefMaxZ is the number of closed layers.
  /// </summary>
  int DefMaxX;
  int DefMaxY;
  int DefMaxZ;
  float MoveTime;
  float RepTime;
  float BusyTime;
  GameObject CubeManager;
  /// <summary>
  /// Tiles counted by the last parse. CreateCube stops at this many and RemoveCube destroys this
  /// many.
  /// </summary>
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

  void Awake()
  {
    childCubeObj = new GameObject[500];
    childCubeObjLoc = new int[32, 14, 12];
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
    // Starts the camera 2.75 units below and in front of the target (negative y and z), aimed at
    // it. CreateLevelRandom later pulls it back to 4.55.
    CamObjectPos.z -= 2.75f;
    CamObjectPos.y -= 2.75f;
    CamObject.transform.position = CamObjectPos;
    CamObject.transform.LookAt(TargetObject.transform);
    TarPos = TargetObject.transform.position;
  }
	
  void Start()
  {
    // Scales against a 720 by 1280 reference screen. On a 1080-wide screen DevScale is 1.5 and the
    // font size is 24.
    DevScale = Screen.width/720f;
    DevVScale = Screen.height/1280f;

    GuiLabelStartX1 = 10*DevScale;
    GuiLabelStartY1 = 40*DevVScale;
    smallFont = new GUIStyle();
    smallFont.normal.textColor = Color.white;
    smallFont.fontSize = (int)(16f * DevScale);

  }

  void SetCamName(int val) {
    CamObject.name = "LCam" + (val + 1);
  }
  
  void SetCamPos(Rect rect) {
    CamObject.rect = rect;
  }
    
  void CallTest(int val) {
    Debug.Log ("CallTest "+val);
  }
    
  void CreateLevelRandom(int val) {
    // A negative index only marks Level1 as -1 and builds nothing.
    if (val < 0) {
      Level1 = -1;
      return;
    }
    Level1 = val +1;
    CopyLevelBufferRandom0(val);

    Vector3 CamObjectPos = TarPos;					
    CamObjectPos.z -= 4.55f;
    CamObjectPos.y -= 4.55f;
    CamObject.transform.position = CamObjectPos;
    CamObject.transform.LookAt(TargetObject.transform);

    RecordTime = LevelRandScript.RecordTime[val];
    ConvTime = TimeSpan.FromSeconds(RecordTime);
    // Hours fold into minutes: 3725 seconds is 1 h 2 min 5 s, shown as "62:05".
    FinalTimeFormatted = string.Format("{0:D2}:{1:D2}", (ConvTime.Hours*60+ConvTime.Minutes),
                                       ConvTime.Seconds);
    string strText;
    // A RecordTime under 5 leaves the Best field out of the label.
    if (RecordTime < 5) {
      strText = "Level:"+(val+1)+"  Wins:"+LevelRandScript.RecordCount[val];
    }else {
      strText = "Level:"+(val+1)+"  Wins:"+LevelRandScript.RecordCount[val]+"  Best:"+FinalTimeFormatted;
    }
    ObjectTextText.text = strText;
					
    // Must follow the parse, because CreateCube reads the grid and bounds that the parse just set.
    CreateCube(0);
  }
    
  /// <summary>
  /// Layout parser: '-' ends a row, '+' ends a layer, 'z' ends the level, '#' and '@' place tiles,
  /// anything else skips a column. Columns and rows start at 1, leaving index 0 empty.
  /// </summary>
  void CopyLevelBuffer0(int rel) {
    int fx, fy;
    int fz = 0;
    // The whole grid is cleared because parsing writes only tile cells; without this, tiles from
    // an earlier level would remain.
    for (; fz < 12; ++fz) {
      fy = 0;
      for (; fy < 14; ++fy) {
        fx = 0;
        for (; fx < 32; ++fx) {
          childCubeObjLoc[fx, fy, fz] = 0;
        }
      }
    }
    int mark = 0;
    int k;
    int amount;
    int maxx = 0;
    int maxy = 0;
    int maxz = 0;
    fx = 1;
    fy = 1;
    fz = 0;
    amount = 0;
    // Trace of "##-#@-+z": row 1 leaves fx at 3 and '-' sets maxx to 2, and row 2 does the same.
    // '+' sets maxy to 3 and fz to 1, then 'z' sets maxz to 1. The result is 4 tiles, DefMaxX 3,
    // DefMaxY 4 and DefMaxZ 1.
    for (k = 0; k < 5000; ++k) {
      mark = LevelTable0.TabDef0[rel][k];
      switch (mark) {
      case '-':
        ++fy;
        // maxx and maxy keep the size of the last closed row and layer, not the largest.
        maxx = (fx - 1);
        fx = 1;
        break;
      case '+':
        ++fz;
        maxy = fy;
        fx = 1;
        fy = 1;
        break;
      case 'z':
        // A layer still open at 'z' is not counted, since CreateCube draws only layers below
        // DefMaxZ, so each layer needs its closing mark first.
        maxz = fz;
        // Pushing k past the bound ends the loop at the next check.
        k = 99999;
        break;
      case '#':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      case '@':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      default:
        ++fx;
        break;
      }
    }
    CardDefAmount = amount;
    DefMaxX = (maxx + 1);
    DefMaxY = (maxy + 1);
    DefMaxZ = maxz;
  }
    
  /// <summary>
  /// Same parser reading LevelTable1, scanning at most 1000 characters.
  /// </summary>
  void CopyLevelBuffer1(int rel) {
    int fx, fy;
    int fz = 0;
    // Clears only the 20 by 14 by 9 corner.
    for (; fz < 9; ++fz) {
      fy = 0;
      for (; fy < 14; ++fy) {
        fx = 0;
        for (; fx < 20; ++fx) {
          childCubeObjLoc[fx, fy, fz] = 0;
        }
      }
    }
    int mark = 0;
    int k;
    int amount;
    int maxx = 0;
    int maxy = 0;
    int maxz = 0;
    fx = 1;
    fy = 1;
    fz = 0;
    amount = 0;
    for (k = 0; k < 1000; ++k) {
      mark = LevelTable1.TabDef1[rel][k];
      switch (mark) {
      case '-':
        ++fy;
        maxx = (fx - 1);
        fx = 1;
        break;
      case '+':
        ++fz;
        maxy = fy;
        fx = 1;
        fy = 1;
        break;
      case 'z':
        maxz = fz;
        k = 99999;
        break;
      case '#':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      case '@':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      default:
        ++fx;
        break;
      }
    }
    CardDefAmount = amount;
    DefMaxX = (maxx + 1);
    DefMaxY = (maxy + 1);
    DefMaxZ = maxz;
  }
    
  /// <summary>
  /// Same parser reading LevelTable2, scanning at most 8000 characters.
  /// </summary>
  void CopyLevelBuffer2(int rel) {
    int fx, fy;
    int fz = 0;
    for (; fz < 9; ++fz) {
      fy = 0;
      for (; fy < 14; ++fy) {
        fx = 0;
        for (; fx < 20; ++fx) {
          childCubeObjLoc[fx, fy, fz] = 0;
        }
      }
    }
    int mark = 0;
    int k;
    int amount;
    int maxx = 0;
    int maxy = 0;
    int maxz = 0;
    fx = 1;
    fy = 1;
    fz = 0;
    amount = 0;
    for (k = 0; k < 8000; ++k) {
      mark = LevelTable2.TabDef2[rel][k];
      switch (mark) {
      case '-':
        ++fy;
        maxx = (fx - 1);
        fx = 1;
        break;
      case '+':
        ++fz;
        maxy = fy;
        fx = 1;
        fy = 1;
        break;
      case 'z':
        maxz = fz;
        k = 99999;
        break;
      case '#':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      case '@':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      default:
        ++fx;
        break;
      }
    }
    CardDefAmount = amount;
    DefMaxX = (maxx + 1);
    DefMaxY = (maxy + 1);
    DefMaxZ = maxz;
  }

  /// <summary>
  /// Same parser, but a layer ends on '/' instead of '+', and rel 15 or above reads entry rel minus
  /// 15.
  /// </summary>
  void CopyLevelBufferRandom0(int rel) {
    int fx, fy;
    int fz = 0;
    for (; fz < 12; ++fz) {
      fy = 0;
      for (; fy < 14; ++fy) {
        fx = 0;
        for (; fx < 32; ++fx) {
          childCubeObjLoc[fx, fy, fz] = 0;
        }
      }
    }
    int mark = 0;
    int k;
    int amount;
    int maxx = 0;
    int maxy = 0;
    int maxz = 0;
    fx = 1;
    fy = 1;
    fz = 0;
    amount = 0;
    // Scans at most 13000 characters of the layout.
    for (k = 0; k < 13000; ++k) {
      if (rel < 15) {
        mark = LevelRandTable0.TabDef00[rel][k];
      } else {
        mark = LevelRandTable1.TabDef0[rel - 15][k];
      }
      switch (mark) {
      case '-':
        ++fy;
        maxx = (fx - 1);
        fx = 1;
        break;
      case '/':
        ++fz;
        maxy = fy;
        fx = 1;
        fy = 1;
        break;
      case 'z':
        { 
          maxz = fz;
          k = 99999;
        }
        break;
      case '#':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      case '@':
        childCubeObjLoc[fx, fy, fz] = mark;
        ++amount;
        ++fx;
        break;
      default:
        ++fx;
        break;
      }
    }
    CardDefAmount = amount;
    DefMaxX = (maxx + 1);
    DefMaxY = (maxy + 1);
    DefMaxZ = maxz;
  }
	
  /// <summary>
  /// Centers columns around zero: with DefMaxX 5, column 1 gives (0 - 2 + 0.5) * 0.27 = -0.405.
  /// Tiles coded '@' shift half a step left.
  /// </summary>
  float CaleLocPointX(int rex, int rez, int check) {
    // Columns are 1-based, so rex is made 0-based first.
    rex--;
    float locx;
    if ((DefMaxX & 1) == 0) 				
      // (DefMaxX % 2) ==  0
    {
      // Even DefMaxX: with DefMaxX 4, columns 1 to 3 give -0.27, 0 and 0.27. DefMaxX / 2 is
      // integer division.
      locx = (rex - DefMaxX / 2 + 1f) * MasterStepX;
    } else {
      locx = (rex - DefMaxX / 2 + 0.5f) * MasterStepX;
    }
    if (check != 0) {
      locx -= 0.5f * MasterStepX;
    } 
    return locx;
  }

  float CaleLocPointY(int rey) {
    rey--;
    // With DefMaxY 4, row 1 gives (0 - 2 + 0.7) * 0.37 = -0.481.
    float locy = (rey - DefMaxY / 2 + 0.7f) * MasterStepY;
    return locy;
  }

  float CaleLocPointZ(int rez) {
    rez--;
    // Layer 0 sits at +0.2, and each later layer lies 0.2 further toward negative z, the side the
    // camera is on.
    float locz = -rez * MasterStepZ;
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

    // Rows are read as DefMaxY - fy, so the first text row gets the largest fy and is drawn
    // highest.
    for (fz = 0; fz < DefMaxZ; ++fz) {
      for (fy = 1; fy < DefMaxY; ++fy) {
        for (fx = 1; fx < DefMaxX; ++fx) {
          check = -1;
          if (childCubeObjLoc[fx, DefMaxY - fy, fz] == '#') {
            check = 0;
          }
          if (childCubeObjLoc[fx, DefMaxY - fy, fz] == '@') {
            check = 1;
          }
					
          if (check < 0) { continue; } //step
          locx = CaleLocPointX(fx, fz, check);					
          locy = CaleLocPointY(fy);
          locz = CaleLocPointZ(fz);										
          LocV = new Vector3(locx, locy, locz);
          // The prefab is loaded from Resources again for every tile.
          prefab = Resources.Load("MjBox/Mjbox_xempty");
          LocV += TarPos;	// add target cube pos
          quatAng.eulerAngles = new Vector3(0, 0, 0);
          childCubeObj[i] = Instantiate(prefab, LocV,	quatAng) as GameObject;
          quatAng.eulerAngles = new Vector3(0, 0, 0);
          childCubeObj[i].transform.parent = MasterParent.transform;
          ++i;
          // Stops once all counted tiles exist and skips the rest of the grid.
          if (i >= CardDefAmount) { return; }
        }
      }
    }
  }

  /// <summary>
  /// Clears the label and destroys the instances from the last build. The array slots are left as
  /// they are, and CreateCube overwrites them from index 0.
  /// </summary>
  void RemoveCube(int val) {		
    int i;

    ObjectTextText.text = String.Empty ;
    for (i = 0; i < CardDefAmount; ++i) {
      if (childCubeObj[i] != null) {
				Destroy(childCubeObj[i]);
      }
    }
  }        
}
