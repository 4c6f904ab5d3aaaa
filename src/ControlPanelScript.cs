/*
 * Uses mouse-click raycasts from this camera to pick buttons under a "ControlPanel" child and
 * publishes the choice in the static SelPbIdx. Start caches the button objects by name. OnGUI
 * calls CheckRay only while nothing is selected. A hit stores the index and hides that button, and
 * Update shows all buttons again once SelPbTime runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlPanelScript : MonoBehaviour
{
	private Camera camera;

	private float _fDistance = 20f;

	private Ray _ray;

	private RaycastHit _rayhit;

	private float CheckRayTime;

	private float CheckTouchTime;

	private float CheckTouchTime1;

	private float ZoomingTime;

	private float MoveEnableVal = 1f;

	/// <summary>
	/// Static so other scripts can read it. -1 means no selection, 99 means the panel background,
	/// and 0 or more is a button index.
	/// </summary>
	public static int SelPbIdx;

	private GameObject DialogPanelObject;

	private int MenuObjectCount = 6;

	private GameObject[] DialogMenuObject = new GameObject[10];

	private GameObject[] DialogMenuObject1 = new GameObject[10];

	private string[] MenuObjectName0 = new string[11]
	{
		"pblv_panel", "pblv_f00", "pblv_f10", "pblv_f20", "pblv_f30", "pblv_f40", "pblv_f50", "pblv_f60", "pblv_f70", "pblv_f80",
		"pblv_f90"
	};

	private string[] MenuObjectName1 = new string[11]
	{
		"pblv_panel", "pblv_f01", "pblv_f11", "pblv_f21", "pblv_f31", "pblv_f41", "pblv_f51", "pblv_f61", "pblv_f71", "pblv_f81",
		"pblv_f91"
	};

	private float SelPbTime;

	private float RunFunWaitTime;

	private float LeftBorder;

	private float RightBorder;

	private void Start()
	{
		SelPbIdx = -1;
		camera = GetComponent<Camera>();
		Debug.Log("camera " + camera);
		// Only the first MenuObjectCount (6) names are used. A missing child makes Find return
		// null, and the .gameObject access then fails.
		for (int i = 0; i < MenuObjectCount; i++)
		{
			DialogMenuObject[i] = transform.Find("ControlPanel/" + MenuObjectName0[i]).gameObject;
			DialogMenuObject1[i] = transform.Find("ControlPanel/" + MenuObjectName1[i]).gameObject;
			Debug.Log("DialogMenuObjectTest " + i + " " + DialogMenuObject[i]);
		}
		DialogPanelObject = transform.Find("ControlPanel").gameObject;
		Debug.Log("Size " + DialogPanelObject + " " + DialogMenuObject[0].GetComponent<Renderer>().bounds.size);
		Vector3 position = DialogMenuObject[0].transform.position;
		Vector3 screenCentre = camera.WorldToScreenPoint(position);
		Debug.Log("target is " + screenCentre.x + " pixels from the left");
		// Shifting by half the renderer width gives the screen x of the panel's right edge.
		position.x += DialogMenuObject[0].GetComponent<Renderer>().bounds.size.x / 2f;
		Vector3 screenRight = camera.WorldToScreenPoint(position);
		Debug.Log("target is " + screenRight.x + " pixels from the left");
	}

	private void Update()
	{
		// The timer goes below zero once and then stays there, which leaves CheckRay open for
		// clicks.
		if (CheckRayTime >= 0f)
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
	}

	private void BottonShowRestoreAll()
	{
		for (int i = 0; i < MenuObjectCount; i++)
		{
			DialogMenuObject[i].SetActive(true);
		}
	}

	private int CheckRay()
	{
		if (CheckRayTime > 0f)
		{
			return -1;
		}
		if (Input.GetMouseButtonDown(0))
		{
			// OnGUI can run several times per frame while GetMouseButtonDown stays true. The 0.3 s
			// lockout stops one click from being handled twice.
			CheckRayTime = 0.3f;
			_ray = camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(_ray, out _rayhit, _fDistance))
			{
				string hitName = _rayhit.collider.gameObject.name;
				for (int i = 0; i < MenuObjectCount; i++)
				{
					Debug.Log("CheckRay " + hitName);
					if (hitName == MenuObjectName0[i])
					{
						SelPbTime = 0.2f;
						RunFunWaitTime = 0.3f;
						// A hit on "pblv_panel" (i = 0) gives 99. A hit on "pblv_f00" (i = 1)
						// gives 0, and the other buttons follow the same shift. The return value
						// is always -1.
						SelPbIdx = (i == 0) ? 99 : (i - 1);
						if (i > 0)
						{
							DialogMenuObject[i].SetActive(false);
						}
					}
				}
			}
		}
		return -1;
	}

	private void OnGUI()
	{
		// After one selection, clicks are ignored until SelPbIdx is set negative again.
		if (SelPbIdx < 0)
		{
			CheckRay();
		}
	}
}
