/*
 * Spawns result text and animates it falling. CreateGameOver loads a half-transparent prefab at y
 * = 7 and enables the drop in Update, which moves it 10 units/s downward in world space and clamps
 * it at y = 0. The StartAni branch drops all eight resobj entries to y = 2.5, so every entry must
 * be filled first. Start must run before any Create call, because it allocates resobj.
 */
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
				// Translate without a Space argument moves along the object's local down axis,
				// while the clamp checks world y.
				if (resobj[i].transform.position.y <= 2.5f)
				{
					resobj[i].transform.position = new Vector3(resobj[i].transform.position.x, 2.5f, resobj[i].transform.position.z);
				}
				else
				{
					resobj[i].transform.Translate(new Vector3(0f, -10f, 0f) * Time.deltaTime);
				}
			}
		}
		if (StartGameOverAni)
		{
			if (resobj[0].transform.position.y <= 0f)
			{
				resobj[0].transform.position = new Vector3(resobj[0].transform.position.x, 0f, resobj[0].transform.position.z);
				return;
			}
			resobj[0].transform.Translate(new Vector3(0f, -10f, 0f) * Time.deltaTime, Space.World);
		}
	}

	private void CreateGameOver(string str)
	{
		Vector3 position = new Vector3(0f, 7f, -4.9f);
		UnityEngine.Object prefab = Resources.Load("Text/text_gameover");
		// quatAng holds whatever value CreateFinalTime last assigned.
		resobj[0] = Instantiate(prefab, position, quatAng) as GameObject;
		resobj[0].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.5f);
		StartGameOverAni = true;
	}

	private void CreateFinalTime(string str)
	{
		SpecialEffectsScript.Instance.Explosion(new Vector3(0f, 0f, 0f));
		quatAng.eulerAngles = new Vector3(-90f, 0f, 0f);
		// Only this second assignment is kept, so the stored rotation is (-90, 180, 0).
		quatAng.eulerAngles = new Vector3(-90f, 180f, 0f);
	}
}
