/*
 * Runs the main menu. Start finds the play and help buttons and the language-specific help dialog
 * and logo, resets the shared static selections, and on a LAN connection starts GetPhotos to fetch
 * an optional promotion image. OnGUI draws that image as a button and calls Checkray, which turns
 * a click on a 3D button into a pending action; Update counts the timers down and RunFunProc fires
 * the action when its delay ends, either loading a game scene or opening help. Static fields carry
 * the chosen mode and selections into the loaded scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class MenuScript : MonoBehaviour
{
    /// <summary>
    /// Static, so it persists across scenes; Start resets it to 0 and Update advances it to 1 on
    /// the first frame.
    /// </summary>
    public static int RunStep = 0;

    private GUIStyle gsMyAds = new GUIStyle();
    /// <summary>
    /// Public statics read from other scenes; Start zeroes them whenever the menu loads.
    /// </summary>
    public static int[] SelLevel = new int[3] { 0, 0, 0 };
    public static int SelPage = 0;
    public static int SelThemes = 0;

    private GameObject manager;
    private GameObject managerMenu;
    private float Scale = 0.75f;       //字型比例
    private float ButtonScale = 0.15f;    //按鈕字型比例
    private float DevScale = 1.0f;       //尺寸跟裝置螢幕有關的比例
    private float Scale2 = 1.0f;
    private string Langauge;

    private int SelPbIdx;                   //選擇符號
    private float SelPbTime;                //選擇顯示
    /// <summary>
    /// Clicks use three timers: SelPbTime restores the pressed button, RunFunWaitTime delays the
    /// action in RunFunProc, and CheckRayTime blocks further clicks.
    /// </summary>
    private float RunFunWaitTime;           //執行功能間隔

    public Camera _camPlayer;               //相機
    private Ray _ray;                       //射線
    private RaycastHit _rayhit;             //射線碰撞
    private float _fDistance = 2000f;       //射線遠方
    private float CheckRayTime;

    private GameObject[] DialogMenuObject = new GameObject[10];
    private GameObject[] DialogMenuObject1 = new GameObject[10];
    private GameObject DialogHelpObject;
    private GameObject DialogLogoEnObject;
    private GameObject DialogLogoZhObject;

    private Vector3 TextPos = Vector3.zero;
    private Texture2D texture2DWeb;
    private bool MyAdsLoadFlag;
    private bool ShowMyAdsFlag;
    private string MyAdsUrl;
    private float MyAdsWidth;
    private float MyAdsHeight;
    private float MyAdsStartX;
    private float MyAdsStartY;

    private bool KeyPressFlag;
    private float KeyPressTime;
    private float KeyBusyTime;
    private bool QuitMode;
    private int MainPage;

    private int SelFunction;
    private bool TouchMoveModeFlag;
    private int SelMenuFunction;
    private int RankAccountEnable;
    private Quaternion quatAng;
    private float GuiBusyCount;
    private float StepCount;
    public static bool InternetExistFlag;
    //Menu3 start
    public static int SelModernMode;
    public static int SelPageMax;
    public static int RunMaxSubLevelB;

    //Menu3 end
    //Menu4 start
    public static int SelPageMaxC;
    public static int RunMaxSubLevelC;
    //Menu4 end

    public static int DefMaxLevelB = 100;
    public static int SelPageB = 0;
    public static int SelLevelB = 0;

    public static int DefMaxLevelC = 80;
    public static int SelPageC = 0;
    public static int SelLevelC = 0;

    static Dictionary<String, int> cp;

    void Awake()
    {
    }

    void Start()
    {

        // DevScale ends as Screen.width / 720, the second assignment replacing the first; a 1440
        // px wide screen gives 2, making Scale 1.5 and Scale2 2.
        DevScale = Screen.width / 1280f;
        DevScale = Screen.width / 720f;
        Scale = Scale * DevScale;
        Scale2 = Scale2 * DevScale;
        Langauge = StartScript.Langauge;
        Debug.Log("Lang = " + Langauge);

        // Only slots 0 and 3 are filled, and BottonShowDown and BottonShowRestoreAll touch just
        // these two.
        DialogMenuObject[0] = GameObject.Find("MainMenuDialog/pb_play");
        DialogMenuObject1[0] = GameObject.Find("MainMenuDialog/pb_playy1");

        DialogMenuObject[3] = GameObject.Find("MainMenuDialog/pb_help");
        DialogMenuObject1[3] = GameObject.Find("MainMenuDialog/pb_help1");

        if (Langauge == "Chinese")
        {
            DialogHelpObject = GameObject.Find("HelpDialog_zh");
        }
        else
        {
            DialogHelpObject = GameObject.Find("HelpDialog");
        }
        DialogLogoEnObject = GameObject.Find("MainMenuDialog/logo_en");
        DialogLogoZhObject = GameObject.Find("MainMenuDialog/logo_zh");
        // Any language value other than "Chinese" keeps the English logo.
        if (Langauge == "Chinese")
        {
            DialogLogoEnObject.SetActive(false);
        }
        else
        {
            DialogLogoZhObject.SetActive(false);
        }

        Vector3 pos = new Vector3(0f, 0f, 0f);
        // Starts hidden at the origin; RunFunProc shows it and Checkray hides it.
        DialogHelpObject.SetActive(false);
        DialogHelpObject.transform.position = pos;

        GuiBusyCount = 0f;

        QuitMode = false;

        SelLevel[0] = 0;
        SelLevel[1] = 0;
        SelLevel[2] = 0;
        SelPage = 0;
        SelThemes = 0;
        SelFunction = 0;
        MainPage = 0;
        StepCount = 0.1f;

        MyAdsLoadFlag = false;

        // Only ReachableViaLocalAreaNetwork counts as online, so a carrier data connection skips
        // the promotion request.
        InternetExistFlag = false;
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            InternetExistFlag = true;
        }

        if (InternetExistFlag)
        {
            StartCoroutine("GetPhotos");
        }

        StartScript.InterstitialReloadFlag = true;

        RunStep = 0;
    }

    /// <summary>
    /// The three Goto methods store the theme, reset the page and set SelModernMode to 0, 1 or 2
    /// respectively before loading their scene by name; the statics outlive the scene load.
    /// </summary>
    void GotoLevel(int ret)
    {
        SelThemes = ret;
        SelPage = 0;

        SelModernMode = 0;
        Application.LoadLevel("Level");
    }

    void GotoLevelChallenge(int ret)
    {
        SelThemes = ret;
        SelPage = 0;

        SelModernMode = 1;
        Debug.Log("Goto LevelChallenge");
        Application.LoadLevel("LevelChallenge");
    }

    void GotoLevelRandom(int ret)
    {
        // Only this path sets StartScript.BannerViewReloadFlag before leaving.
        StartScript.BannerViewReloadFlag = true;

        SelThemes = ret;
        SelPage = 0;

        SelModernMode = 2;
        Debug.Log("Goto LevelRandom");
        Application.LoadLevel("LevelType1");
    }

    void Update()
    {
        if (CheckRayTime > 0f)
        {
            CheckRayTime -= Time.deltaTime;
        }

        if (SelPbTime > 0f)
        {
            SelPbTime -= Time.deltaTime;
            if (SelPbTime <= 0f)
            {
                BottonShowRestoreAll();
            }
        }
        RunFunProc();

        // SelFunction 90 comes from the promotion button in OnGUI; the URL opens here in Update,
        // and clearing SelFunction makes it open once.
        switch (SelFunction)
        {
            case 90:
                StepCount = 0.3f;
                SelFunction = 0;
                Application.OpenURL(MyAdsUrl);
                break;
            default:
                break;
        }

        if (StepCount >= 0)
        {
            StepCount = StepCount - Time.deltaTime;
        }
        // Step 0 enables the promotion button and selects the main page, after which step 1 idles.
        switch (RunStep)
        {
            case 0:
                ShowMyAdsFlag = true;
                MainPage = 0;
                RunStep++;
                break;
            case 1:
                break;

        }


        if (KeyBusyTime >= 0)
        {
            KeyBusyTime = KeyBusyTime - Time.deltaTime;
        }

    }

    void RunFunProc()
    {
        // Fires once, on the frame the delay set by Checkray crosses zero: a play click sets 0.2
        // s, so the scene loads about 0.2 s later, after the button came back at 0.1 s.
        if (RunFunWaitTime > 0f)
        {
            RunFunWaitTime -= Time.deltaTime;
            if (RunFunWaitTime <= 0f)
            {
                switch (SelPbIdx)
                {
                    case 1:
                        GotoLevelRandom(0);
                        break;
                    case 8:
                        SelPbIdx = 0;
                        // MainPage 4 makes the next click close the dialog in Checkray.
                        MainPage = 4;
                        DialogHelpObject.SetActive(true);
                        break;
                }
            }
        }
    }

    void BottonShowDown(int idx)
    {
        // Hides the clicked button as feedback: index 1 maps to slot 0 and index 8 to slot 3.
        switch (idx)
        {
            case 1:
                DialogMenuObject[0].SetActive(false);
                break;
            case 8:
                DialogMenuObject[3].SetActive(false);
                break;
        }
    }

    void BottonShowRestoreAll()
    {
        // Runs from Update when SelPbTime expires and reactivates both buttons, whichever was
        // pressed.
        DialogMenuObject[0].SetActive(true);
        DialogMenuObject[3].SetActive(true);
    }

    void Checkray()
    {
        // OnGUI can run several times per frame while GetMouseButtonDown stays true for the whole
        // frame, so this cooldown keeps one click from being handled twice.
        if (CheckRayTime > 0)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // While help is shown any click closes it without a raycast, and the 0.5 s cooldown
            // stops that same click from then hitting a button.
            if (MainPage == 4)               //hekp dialog
            {
                Debug.Log("Checkray DialogHelpObject");
                DialogHelpObject.SetActive(false);
                MainPage = 0;
                CheckRayTime = 0.5f;
                return;
            }
            _ray = _camPlayer.ScreenPointToRay(Input.mousePosition);
            // The ray reaches 2000 units and hits are matched by object name, so the scene objects
            // must keep these names.
            if (Physics.Raycast(_ray, out _rayhit, _fDistance))
            {
                string hitName = _rayhit.collider.gameObject.name;
                Debug.Log("Checkray " + hitName);
                switch (hitName)
                {
                    case "pb_play":
                        SelPbIdx = 1;
                        SelPbTime = 0.1f;
                        BottonShowDown(SelPbIdx);
                        RunFunWaitTime = 0.2f;
                        break;
                    case "pb_help":
                        SelPbIdx = 8;
                        SelPbTime = 0.1f;
                        BottonShowDown(SelPbIdx);
                        RunFunWaitTime = 0.2f;
                        // Help leaves with a 0.5 s cooldown; play and other hits get the 0.1 s one
                        // below, and a miss sets none.
                        CheckRayTime = 0.5f;
                        return;
                    default:
                        break;

                }

                CheckRayTime = 0.1f;
            }
        }
    }


    void OnGUI()
    {
        // Drawn only on the main page once GetPhotos has the image; a click here returns before
        // Checkray so it is not raycast too.
        if (MainPage == 0 && MyAdsLoadFlag && ShowMyAdsFlag)
        {
            if (GUI.Button(new Rect(MyAdsStartX, MyAdsStartY, MyAdsWidth, MyAdsHeight), string.Empty, gsMyAds))
            {
                Debug.Log("Loadurl");
                StepCount = 0.5f;
                SelFunction = 90;
                return;
            }
        }
        Checkray();
    }

    IEnumerator GetPhotos()
    {
        // PROMOTION_HOST overrides the default host, and the query sends screen size and language.
        string host = Environment.GetEnvironmentVariable("PROMOTION_HOST") ?? "http://203.0.113.5";
        string path = "/apps/games_evrera/promotion/pdoris.php?type=supremediamond";
        string query = "&height=" + Screen.height + "&width=" + Screen.width + "&lang=" + Langauge + "&seque=2000";
        WWW wwwData = new WWW(host + path + query);
        // Yielding the WWW object suspends the coroutine until the download finishes.
        yield return wwwData;
        string str = wwwData.text;

        JsonData jsonData = JsonMapper.ToObject(str);
        // The reply is read as a JSON object with an integer enable, a picture file name and a
        // url; the url is stored even when enable is not 1.
        int enable = (int)jsonData["enable"];
        string picture = (string)jsonData["picture"];
        MyAdsUrl = (string)jsonData["url"];
        Debug.Log("enable = " + enable + "picture = " + picture + "url = " + MyAdsUrl);

        // The flag and the size fields are set with no yield between them, so OnGUI never sees the
        // flag without the sizes.
        if (enable == 1)
        {
            WWW wwwPic = new WWW(host + "/apps/games_evrera/promotion/" + picture);
            yield return wwwPic;
            texture2DWeb = wwwPic.texture;
            gsMyAds.normal.background = texture2DWeb;
            MyAdsLoadFlag = true;
            float MyAdsScale;
            // Landscape scales by Screen.height / 800: a 1080-high screen gives 1.35, turning a
            // 400 x 100 image into 540 x 135. Both branches centre it horizontally and set it
            // flush with the bottom, since GUI coordinates start at the top left.
            if (Screen.width > Screen.height)
            {
                MyAdsScale = Screen.height / 100f / 8f;
                MyAdsWidth = texture2DWeb.width * MyAdsScale;
                MyAdsHeight = texture2DWeb.height * MyAdsScale;
                MyAdsStartX = Screen.width / 2f - MyAdsWidth / 2f;
                MyAdsStartY = Screen.height - MyAdsHeight;
                Debug.Log("pictureL = " + MyAdsWidth + " " + MyAdsHeight + " " + MyAdsStartX + " " + MyAdsStartY);
            }
            else
            {
                // Portrait uses a 720-wide reference, so a 1080-wide screen scales by 1.5.
                MyAdsScale = Screen.width / 720f;
                MyAdsWidth = texture2DWeb.width * MyAdsScale;
                MyAdsHeight = texture2DWeb.height * MyAdsScale;
                MyAdsStartX = Screen.width / 2f - MyAdsWidth / 2f;
                MyAdsStartY = Screen.height - MyAdsHeight;
                Debug.Log("pictureP = " + MyAdsWidth + " " + MyAdsHeight);
            }
        }
    }
}
