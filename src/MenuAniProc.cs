/*
 * Builds a menu backdrop of randomly chosen tile prefabs laid out from a character level map, and
 * keeps rocking the view around it. Awake places this object below and in front of target. Start
 * calls CreateLevel, which first parses the map into childCubeObjLoc through CopyLevelBuffer and
 * then spawns one prefab per marked cell through CreateCube, using the CaleLocPoint helpers for
 * positions.
 */
using UnityEngine;

public class MenuAniProc : MonoBehaviour
{
    public Transform target;
    private Quaternion quatAng;

    /// <summary>
    /// World spacing between neighbouring columns (X), rows (Y) and layers (Z); the CaleLocPoint
    /// helpers multiply grid offsets by these.
    /// </summary>
    private float MasterStepX = 0.27f;
    private float MasterStepY = 0.37f;
    private float MasterStepZ = 0.2f;

    private GameObject[] childCubeObj;              //存放卡片的陣列
    /// <summary>
    /// Indexed [column, row, layer]; a cell holds '#' or '@' where a tile sits and 0 elsewhere.
    /// </summary>
    private int[,,] childCubeObjLoc;                //存放卡片的記錄陣列

    private int DefMaxX;                            //區域大小 X 最大
    private int DefMaxY;                            //區域大小 Y 最大
    private int DefMaxZ;                            //區域大小 Z 最大
    private int CardDefAmount;                      //定義卡片總數
    private float CamRotRTime;                      //鏡頭旋轉時間
    private float CamRotLTime;                      //鏡頭旋轉時間
    private Vector3 TarPos;                         //看的位置
    private float DevScale;                         //尺寸跟裝置螢幕有關的比例
    private float DevVScale;                        //尺寸跟裝置Y螢幕有關的比例
    private Vector3 targetPosition;

    /// <summary>
    /// CreateCube picks from these 34 names under Resources/MjBox, and Random.Range(0, 34) covers
    /// every index.
    /// </summary>
    public static string[] TabDefName = {
        "Mjbox_w1","Mjbox_w2","Mjbox_w3","Mjbox_w4","Mjbox_w5","Mjbox_w6","Mjbox_w7","Mjbox_w8","Mjbox_w9",
        "Mjbox_c1","Mjbox_c2","Mjbox_c3","Mjbox_c4","Mjbox_c5","Mjbox_c6","Mjbox_c7","Mjbox_c8","Mjbox_c9",
        "Mjbox_t1","Mjbox_t2","Mjbox_t3","Mjbox_t4","Mjbox_t5","Mjbox_t6","Mjbox_t7","Mjbox_t8","Mjbox_t9",
        "Mjbox_ee","Mjbox_ss","Mjbox_ww","Mjbox_nn","Mjbox_cc","Mjbox_ff","Mjbox_bb"
    };

    //建構
    void Awake()
    {
        childCubeObj = new GameObject[500];       //存放卡片的陣列
        childCubeObjLoc = new int[30, 30, 10];       //存放卡片的記錄陣列

        TarPos = target.transform.position;

        // The view sits 3.5 units below the target and 3.5 units toward -Z, facing it, so layers
        // that CaleLocPointZ pushes toward -Z stack up toward the viewer.
        Vector3 pos = TarPos;
        pos.z -= 3.5f;
        pos.y -= 3.5f;

        transform.position = pos;
        transform.LookAt(target.transform);

        TarPos = target.transform.position;

    }

    void Start()
    {
        CreateLevel(1);

        // Starting 45 degrees the other way, with 10 s at 7 degrees per second each way, the view
        // rocks between about -45 and +25 degrees of its Awake position.
        transform.RotateAround(TarPos, -Vector3.forward, 45);
        CamRotRTime = 10.0f;

    }

    void CreateLevel(int val)
    {
        CopyLevelBuffer(val);

        CreateCube(0);              //產生麻將牌
    }

    void Update()
    {
        // Each timer starts the other when it runs out; on that frame both blocks run, so the two
        // rotations cancel.
        if (CamRotRTime > 0f)
        {
            CamRotRTime -= Time.deltaTime;
            if (CamRotRTime <= 0f)
            {
                CamRotLTime = 10.0f;
            }
            transform.RotateAround(TarPos, Vector3.forward, Time.deltaTime * 7f);
        }
        if (CamRotLTime > 0f)
        {
            CamRotLTime -= Time.deltaTime;
            if (CamRotLTime <= 0f)
            {
                CamRotRTime = 10.0f;
            }
            transform.RotateAround(TarPos, -Vector3.forward, Time.deltaTime * 7f);
        }
    }

    void CopyLevelBuffer(int rel)
    {
        int y, z, x;

        for (z = 0; z < 9; z++)
        {
            for (x = 0; x < 30; x++)
            {
                for (y = 0; y < 30; y++)
                {
                    childCubeObjLoc[y, x, z] = 0;
                }
            }
        }

        int val = 0;
        int maxx = 0;
        int maxy = 0;
        int maxz = 0;

        // y is the column and x the row, both starting at 1 so index 0 stays empty. '-' ends a
        // row, '+' ends a layer, 'z' ends the map, '#' and '@' place a tile, and any other
        // character leaves a gap.
        y = 1;
        x = 1;
        z = 0;
        int cardTotle = 0;

        // At most 1000 characters are read, and 'z' stops early by pushing k past the bound; e.g.
        // row "##.#-" puts tiles in columns 1, 2 and 4 and sets maxx to 4.
        for (int k = 0; k < 1000; k++)
        {
            val = LevelTable0.TabDef0[rel][k];
            switch (val)
            {
                case '-':  //換行
                    x++;
                    maxx = y - 1;
                    y = 1;
                    break;
                case '+':
                    z++;
                    maxy = x;
                    y = 1;
                    x = 1;
                    break;
                case 'z':
                    maxz = z;
                    k = 99999;
                    break;
                case '#':
                    childCubeObjLoc[y, x, z] = val;
                    cardTotle++;
                    y++;
                    break;
                case '@':
                    childCubeObjLoc[y, x, z] = val;
                    cardTotle++;
                    y++;
                    break;
                default:    //中間卡片間隔
                    y++;
                    break;
            }
        }
        // The +1 turns counts into exclusive bounds for CreateCube's loops from 1; four columns
        // give DefMaxX 5.
        CardDefAmount = cardTotle;

        DefMaxX = maxx + 1;
        DefMaxY = maxy + 1;
        DefMaxZ = maxz;
    }

    float CaleLocPointX(int rex, int rez, int check)
    {
        float ret;
        rex -= 1;

        // Centres the columns on the target: DefMaxX 5 puts x=1 at -1.5*0.27 = -0.405 and x=4 at
        // +0.405, while an '@' cell shifts half a step left.
        if ((DefMaxX & 0x1) == 0)
        {
            ret = (rex - DefMaxX / 2 + 1f) * MasterStepX;
        }
        else
        {
            ret = (rex - DefMaxX / 2 + 0.5f) * MasterStepX;
        }
        if (check != 0)
        {
            ret -= 0.5f * MasterStepX;
        }
        return ret;
    }

    float CaleLocPointY(int rey)
    {
        rey -= 1;

        float ret;

        ret = (rey - DefMaxY / 2 + 0.7f) * MasterStepY;

        return ret;

    }

    float CaleLocPointZ(int rez)
    {
        rez -= 1;

        float ret;

        // Layer 0 lands at +0.2, layer 1 at 0 and layer 2 at -0.2, one step nearer the viewer
        // each.
        ret = -rez * MasterStepZ;

        return ret;

    }

    void CreateCube(int val)
    {
        int x, y, z;
        float px, py, pz;
        Vector3 pos;
        Object prefab = null;

        int idx;
        int numberOfCube = 0;

        // With y=1 reading map row DefMaxY-1, the last map row is placed lowest.
        for (z = 0; z < DefMaxZ; z++)
        {
            for (y = 1; y < DefMaxY; y++)
            {
                for (x = 1; x < DefMaxX; x++)
                {
                    int check_flag = -1;
                    if (childCubeObjLoc[x, DefMaxY - y, z] == '#')
                    {
                        check_flag = 0;
                    }
                    if (childCubeObjLoc[x, DefMaxY - y, z] == '@')
                    {
                        check_flag = 1;
                    }
                    if (check_flag < 0)
                    {
                        continue;
                    }

                    px = CaleLocPointX(x, z, check_flag);
                    py = CaleLocPointY(y);
                    pz = CaleLocPointZ(z);

                    // Each tile draws its face independently and is spawned unrotated, offset by
                    // the target position.
                    idx = Random.Range(0, 34);

                    pos = new Vector3(px, py, pz);
                    prefab = Resources.Load("MjBox/" + TabDefName[idx]);
                    pos = pos + TarPos;
                    quatAng.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                    childCubeObj[numberOfCube] = (Instantiate(prefab, pos, quatAng) as GameObject);
                    quatAng.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

                    numberOfCube++;
                    // Stops once CopyLevelBuffer's tile count is reached.
                    if (numberOfCube >= CardDefAmount)
                    {
                        return;
                    }
                }
            }
        }

    }
}
