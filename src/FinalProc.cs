using System;
using UnityEngine;
using UnityEngine.UI;

public class FinalProc : MonoBehaviour
{
	private GameObject[] resobj;

	private Quaternion quatAng;

	private GameObject manager;

	private bool StartAni;

	private bool StartGameOverAni;

	private void Start()
	{
		resobj = new GameObject[8];
		StartAni = false;
		StartGameOverAni = false;
	}

	private void Update()
	{
		if (StartAni)
		{
			for (int i = 0; i < 8; i++)
			{
				// Each object falls at 10 units per second and is snapped to a height of 2.5.
				if (resobj[i].transform.position.y <= 2.5f)
				{
					Vector3 position = new Vector3(resobj[i].transform.position.x, 2.5f, resobj[i].transform.position.z);
					resobj[i].transform.position = position;
				}
				else
				{
					Vector3 vector = new Vector3(0f, -10f, 0f);
					vector *= Time.deltaTime;
					resobj[i].transform.Translate(vector);
				}
			}
		}
		if (StartGameOverAni)
		{
			// The banner falls from y 7 at 10 units per second, so it takes about 0.7 s to reach
			// 0, where it is snapped.
			if (resobj[0].transform.position.y <= 0f)
			{
				Vector3 position2 = new Vector3(resobj[0].transform.position.x, 0f, resobj[0].transform.position.z);
				resobj[0].transform.position = position2;
				return;
			}
			Vector3 vector2 = new Vector3(0f, -10f, 0f);
			vector2 *= Time.deltaTime;
			resobj[0].transform.Translate(vector2, Space.World);
		}
	}

	private void CreateGameOver(string str)
	{
		float num = 0f;
		float num2 = 7f;
		string path = "Text/text_gameover";
		Vector3 position = new Vector3(num, num2, -4.9f);
		// This uses the rotation last stored by CreateFinalTime.
		Quaternion rotation = quatAng;
		UnityEngine.Object @object = Resources.Load(path);
		resobj[0] = UnityEngine.Object.Instantiate(@object, position, rotation) as GameObject;
		// This sets the banner to half-transparent white on its own material instance.
		resobj[0].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.5f);
		StartGameOverAni = true;
	}

	private void CreateFinalTime(string str)
	{
		float num = 0f;
		float num2 = 0f;
		num = Camera.main.transform.position.x;
		num2 = Camera.main.transform.position.y;
		float num3 = 0.6f;
		num -= num3 * 3.5f;
		_ = Camera.main.transform.position.x;
		_ = Camera.main.transform.position.y;
		Vector3 position = new Vector3(0f, 0f, 0f);
		// The effect always plays at the world origin.
		SpecialEffectsScript.Instance.Explosion(position);
		quatAng.eulerAngles = new Vector3(-90f, 0f, 0f);
		// The last assignment wins: later banners use (-90, 180, 0).
		quatAng.eulerAngles = new Vector3(-90f, 180f, 0f);
	}
}
