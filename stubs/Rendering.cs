// Stand-in for Unity's cameras, ray tests, renderers, GUI and WWW (UnityEngine): geometry only,
// nothing is drawn. Only the members this project uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		// The viewport rect, as fractions of the screen.
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
		internal Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		// Half the height of the view at a distance along the view axis.
		float HalfHeight(float depth) => orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		public Vector3 WorldToScreenPoint(Vector3 position) {
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			var r = pixelRect;
			float hy = HalfHeight(local.z), hx = hy * r.width / r.height;
			return new Vector3(r.x + (local.x / hx + 1f) * 0.5f * r.width, r.y + (local.y / hy + 1f) * 0.5f * r.height, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			var r = pixelRect;
			float hy = HalfHeight(position.z), hx = hy * r.width / r.height;
			var local = new Vector3(((position.x - r.x) / r.width * 2f - 1f) * hx, ((position.y - r.y) / r.height * 2f - 1f) * hy, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			var r = pixelRect;
			return ScreenToWorldPoint(new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z));
		}
		public Ray ScreenPointToRay(Vector3 position) {
			var near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(near, transform.forward);
			return new Ray(near, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	// The box is the unit cube through its object's transform.
	public class BoxCollider : Collider {
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics {
		// The nearest box collider on an active object that the ray meets within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			bool hit = false;
			foreach (var box in Engine.Active<BoxCollider>().Where(b => b.enabled)) {
				var o = box.transform.InverseTransformPoint(ray.origin);
				var d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int axis = 0; axis < 3; axis++) {
					float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					if (Mathf.Abs(da) < 1e-9f) {
						if (oa < -0.5f || oa > 0.5f) far = float.NegativeInfinity;
						continue;
					}
					float t1 = (-0.5f - oa) / da, t2 = (0.5f - oa) / da;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near > far || near < 0f || near > maxDistance || (hit && near >= hitInfo.distance)) continue;
				hit = true;
				hitInfo = new RaycastHit { collider = box, distance = near, point = ray.GetPoint(near) };
			}
			return hit;
		}
	}

	public class Material {
		public Color color = Color.white;
	}

	public class Renderer : Component {
		Material own;
		public Material material { get => own ??= new Material(); set => own = value; }
		public string sortingLayerName = "Default";
		public int sortingOrder;
		// The world box around the unit cube through the object's transform.
		public Bounds bounds {
			get {
				var b = new Bounds(transform.TransformPoint(new Vector3(-0.5f, -0.5f, -0.5f)), Vector3.zero);
				for (int i = 1; i < 8; i++) b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
				return b;
			}
		}
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class ParticleSystem : Component {
		public float startLifetime = 5f;
	}

	public class Texture2D : Object {
		public int width = 8, height = 8;
		// Width and height are read from the PNG header.
		internal Texture2D(byte[] png) {
			if (png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return;
			width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
			height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
		}
	}

	public class GUIStyleState {
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}

	public class GUISkin : Object {
	}

	public static class GUI {
		public static GUISkin skin;
		// The texts of this frame's labels, for Player's show; nothing is drawn.
		internal static readonly List<string> labels = new List<string>();
		public static void Label(Rect position, string text, GUIStyle style) { if (text != "") labels.Add(text); }
		// True in the frame the left button is released inside the rect (GUI y runs from the top).
		public static bool Button(Rect position, string text, GUIStyle style) =>
			Input.up && position.Contains(new Vector2(Input.mouse.x, Screen.height - Input.mouse.y));
	}

	public static class GeometryUtility {
		// Left, right, bottom, top, near and far, each facing into the view.
		public static Plane[] CalculateFrustumPlanes(Camera camera) {
			Vector3 P(int x, int y, float z) => camera.ViewportToWorldPoint(new Vector3(x, y, z));
			float n = camera.nearClipPlane, f = camera.farClipPlane;
			Vector3 nbl = P(0, 0, n), nbr = P(1, 0, n), ntl = P(0, 1, n), ntr = P(1, 1, n);
			Vector3 fbl = P(0, 0, f), fbr = P(1, 0, f), ftl = P(0, 1, f), ftr = P(1, 1, f);
			var inside = (nbl + ntr + fbl + ftr) / 4f;
			Plane Face(Vector3 a, Vector3 b, Vector3 c) {
				var p = new Plane(a, b, c);
				return p.GetDistanceToPoint(inside) < 0f ? new Plane(-p.normal, a) : p;
			}
			return new[] { Face(nbl, ntl, fbl), Face(nbr, fbr, ntr), Face(nbl, fbl, nbr), Face(ntl, ntr, ftl), Face(nbl, nbr, ntl), Face(fbl, ftl, fbr) };
		}
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
			foreach (var p in planes) {
				var e = bounds.extents;
				var far = bounds.center + new Vector3(p.normal.x < 0 ? -e.x : e.x, p.normal.y < 0 ? -e.y : e.y, p.normal.z < 0 ? -e.z : e.z);
				if (p.GetDistanceToPoint(far) < 0f) return false;
			}
			return true;
		}
	}

	// An HTTP GET started at once; a coroutine that yields it resumes when it is done.
	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> download;
		public WWW(string url) { download = Get(url); }
		static async Task<byte[]> Get(string url) {
			try { return await client.GetByteArrayAsync(url); }
			catch (Exception) { return new byte[0]; }
		}
		internal void Wait() => download.Wait();
		public string text => Encoding.UTF8.GetString(download.Result);
		public Texture2D texture => new Texture2D(download.Result);
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}
}
