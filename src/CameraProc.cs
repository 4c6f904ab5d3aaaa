/*
 * Moves the camera and the "MjMast" object in short timed bursts. Each Cam* request method stores
 * a speed and a countdown, and Update applies that speed times Time.deltaTime on every frame while
 * the countdown stays positive. Rotation orbits the camera around target. Panning moves MjMast in
 * world space. Zoom moves the camera along its own forward axis. Most request methods ignore a new
 * call until the current burst for that channel has run out; CamZoom1 and CamZPos act at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraProc : MonoBehaviour
{
	public Transform target;

	private GameObject MjMastObj;

	private float TargetXSpeed;

	private float TargetYSpeed;

	private float CamZoomTime;

	private float CamRotXTime;

	private float CamRotYTime;

	private int DragRLCount;

	private int DragUDCount;

	private float CamMoveXTime;

	private float CamMoveXSpeed;

	private float CamMoveYTime;

	private float CamMoveYSpeed;

	private int CamZoomIOCount;

	private float CamZoomIOSpeed;

	private float CamZoomVal;

	private int CamMoveXCount;

	private int CamMoveYCount;

	private void Awake()
	{
	}

	private void Start()
	{
		// Puts the camera at a fixed start pose; panning requires a scene object named "MjMast",
		// since it is looked up by that name here.
		transform.position = new Vector3(0f, -0.15f, -8f);
		transform.eulerAngles = new Vector3(0f, 0f, 0f);
		MjMastObj = GameObject.Find("MjMast");
		CamZoomIOCount = 0;
	}

	private void Update()
	{
		// The yaw window lets positive speed turn only while y is below 40 or above 180, and
		// negative speed only while y is above 320 or below 180, which keeps yaw near ±40°. Each
		// frame's turn is checked before it is applied, so one step can pass the edge.
		if (CamRotXTime > 0f)
		{
			Vector3 eulerAngles = transform.eulerAngles;
			CamRotXTime -= Time.deltaTime;
			if (TargetXSpeed > 0f)
			{
				if (eulerAngles.y > 180f || eulerAngles.y < 40f)
				{
					transform.RotateAround(target.transform.position, Vector3.up, Time.deltaTime * TargetXSpeed);
				}
			}
			else if ((eulerAngles.y > 320f && eulerAngles.y < 360f) || eulerAngles.y < 180f)
			{
				transform.RotateAround(target.transform.position, Vector3.up, Time.deltaTime * TargetXSpeed);
			}
		}
		if (CamRotYTime > 0f)
		{
			Vector3 eulerAngles = transform.eulerAngles;
			CamRotYTime -= Time.deltaTime;
			if (TargetYSpeed > 0f)
			{
				if (eulerAngles.x > 180f || eulerAngles.x < 45f)
				{
					transform.RotateAround(target.transform.position, Vector3.right, Time.deltaTime * TargetYSpeed);
				}
			}
			else if ((eulerAngles.x > 315f && eulerAngles.x < 360f) || eulerAngles.x < 180f)
			{
				transform.RotateAround(target.transform.position, Vector3.right, Time.deltaTime * TargetYSpeed);
			}
		}
		// Self space moves along the camera's own forward axis, so a positive speed moves toward
		// where the camera faces.
		if (CamZoomTime > 0f)
		{
			CamZoomTime -= Time.deltaTime;
			transform.Translate(Vector3.forward * Time.deltaTime * CamZoomIOSpeed, Space.Self);
		}
		if (CamMoveXTime > 0f)
		{
			CamMoveXTime -= Time.deltaTime;
			MjMastObj.transform.Translate(Vector3.right * Time.deltaTime * CamMoveXSpeed, Space.World);
		}
		if (CamMoveYTime > 0f)
		{
			CamMoveYTime -= Time.deltaTime;
			MjMastObj.transform.Translate(Vector3.up * Time.deltaTime * CamMoveYSpeed, Space.World);
		}
	}

	private void CamMoveX(float val)
	{
		// Calls that arrive during a running burst are dropped rather than queued.
		if (!(CamMoveXTime > 0f))
		{
			Vector3 position = MjMastObj.transform.position;
			if (val > 0f)
			{
				// The position is tested before moving, so MjMast can end slightly past ±1.5.
				if (position.x > 1.5f)
				{
					return;
				}
				CamMoveXCount++;
			}
			else
			{
				if (position.x < -1.5f)
				{
					return;
				}
				CamMoveXCount--;
			}
			// For val = 2, the speed is 0.8 units/s for 0.02 s, which moves MjMast about 0.016
			// units.
			CamMoveXSpeed = val * 0.4f;
			CamMoveXTime = 0.02f;
		}
	}

	private void CamMoveY(float val)
	{
		if (!(CamMoveYTime > 0f))
		{
			Vector3 position = MjMastObj.transform.position;
			if (val > 0f)
			{
				if (position.y >= 1f)
				{
					return;
				}
				CamMoveYCount++;
			}
			else
			{
				if (position.y <= -1f)
				{
					return;
				}
				CamMoveYCount--;
			}
			CamMoveYSpeed = val * 0.6f;
			CamMoveYTime = 0.02f;
		}
	}

	private void CamZoom(float val)
	{
		if (!(CamZoomTime > 0f))
		{
			if (val > 0f)
			{
				// CamZoomVal adds up the speeds of past zoom bursts, not the distance moved.
				// Zooming stops once that sum reaches 120 going in or -80 going out.
				if (CamZoomVal >= 120f)
				{
					return;
				}
				if (val > 5f)
				{
					val = 5f;
				}
				// For val = 10, val is clamped to 5, giving a speed of 8 for 0.02 s (about 0.16
				// units). CamZoomVal grows by 8.
				CamZoomIOSpeed = 1.6f * val;
				CamZoomVal += CamZoomIOSpeed;
			}
			else
			{
				if (CamZoomVal <= -80f)
				{
					return;
				}
				if (val < -5f)
				{
					val = -5f;
				}
				CamZoomIOSpeed = 1.5f * val;
				CamZoomVal += CamZoomIOSpeed;
			}
			CamZoomTime = 0.02f;
		}
	}

	/// <summary>
	/// Has no guard or limit, and it replaces any zoom burst already running with a 0.12 s burst.
	/// </summary>
	private void CamZoom1(float val)
	{
		CamZoomIOSpeed = 1f * val;
		CamZoomVal += CamZoomIOSpeed;
		CamZoomTime = 0.12f;
	}

	private void CamRotX(float val)
	{
		if (!(CamRotXTime > 0f))
		{
			if (val > 0f)
			{
				// The sign of val sets the direction. For val = 5, the camera turns 8°/s for 0.1
				// s, about 0.8°.
				TargetXSpeed = val / 5f * 8f;
				CamRotXTime = 0.1f;
			}
			else
			{
				TargetXSpeed = val / 5f * 8f;
				CamRotXTime = 0.1f;
			}
		}
	}

	private void CamRotY(float val)
	{
		if (!(CamRotYTime > 0f))
		{
			if (val > 0f)
			{
				TargetYSpeed = val / 5f * 8f;
				CamRotYTime = 0.1f;
			}
			else
			{
				TargetYSpeed = val / 5f * 8f;
				CamRotYTime = 0.1f;
			}
		}
	}

	/// <summary>
	/// Sets z directly and leaves CamZoomVal unchanged, so the zoom limits no longer match the
	/// distance.
	/// </summary>
	private void CamZPos(float val)
	{
		Vector3 position = transform.position;
		position.z = val;
		transform.position = position;
	}
}
