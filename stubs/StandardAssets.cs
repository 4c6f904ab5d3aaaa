// Stand-in for Unity's Standard Assets (cross-platform input and the free-look camera rig).
// Only what the game's scripts touch.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput {
	public static class CrossPlatformInputManager {
		public static float GetAxis(string name) => Input.GetAxis(name);
	}
}

namespace UnityStandardAssets.Cameras {
	// On the rig's root; child 0 is the pivot, whose child 0 is the camera.
	public class FreeLookCam : MonoBehaviour {
		public static float RotXVal, RotYVal;
		float lookAngle, tiltAngle;
		void Update() {
			lookAngle += RotXVal;
			transform.localRotation = Quaternion.Euler(0, lookAngle, 0);
			// Clamped so the stack stays in view.
			tiltAngle = Mathf.Clamp(tiltAngle - RotYVal, -15f, 15f);
			transform.GetChild(0).localRotation = Quaternion.Euler(tiltAngle, 0, 0);
		}
	}

	// Keeps the camera closestDistance1 behind the pivot along the pivot's view axis.
	public class ProtectCameraFromWallClip : MonoBehaviour {
		public static float closestDistance1 = 6;
		void LateUpdate() {
			Transform cam = transform.GetChild(0).GetChild(0);
			cam.localPosition = new Vector3(0, 0, -closestDistance1);
			cam.localRotation = Quaternion.Euler(0, 0, 0);
		}
	}
}
