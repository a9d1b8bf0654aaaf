// Stand-in for the Unity engine: Camera (values stored, Render draws nothing), Canvas, CanvasGroup, SceneManager.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; }
		/// <summary>Stored as given (the program sets a pixel rect and reads its size back).</summary>
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect
		{
			get { var r = rect; return r.width <= 1 && r.height <= 1 ? new Rect(r.x * TargetW, r.y * TargetH, r.width * TargetW, r.height * TargetH) : r; }
			set => rect = value;
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public float aspect { get => _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => _aspect = value; }
		float? _aspect;
		int TargetW => targetTexture != null ? targetTexture.width : Screen.width;
		int TargetH => targetTexture != null ? targetTexture.height : Screen.height;

		/// <summary>The first enabled camera tagged MainCamera in the scene, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in EngineHost.Scene.AllSceneComponents(false))
					if (c is Camera cam && cam.enabled)
					{
						if (cam.gameObject.tag == "MainCamera") return cam;
						if (first == null) first = cam;
					}
				return first;
			}
		}
		public static Camera current => main;
		public static Camera[] allCameras
		{
			get
			{
				var l = new List<Camera>();
				foreach (var c in EngineHost.Scene.AllSceneComponents(false)) if (c is Camera cam && cam.enabled) l.Add(cam);
				return l.ToArray();
			}
		}

		/// <summary>Draws nothing: there is no renderer.</summary>
		public void Render() { }
		public void ResetAspect() => _aspect = null;

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var t = transform;
			var local = Quaternion.Inverse(t.rotation) * (p - t.position);
			var pr = pixelRect;
			float nx, ny;
			if (orthographic)
			{
				nx = local.x / (orthographicSize * aspect); ny = local.y / orthographicSize;
			}
			else
			{
				float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
				nx = local.x * f / aspect / z; ny = local.y * f / z;
			}
			return new Vector3(pr.x + (nx * 0.5f + 0.5f) * pr.width, pr.y + (ny * 0.5f + 0.5f) * pr.height, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 sp)
		{
			var pr = pixelRect;
			float nx = (sp.x - pr.x) / pr.width * 2f - 1f, ny = (sp.y - pr.y) / pr.height * 2f - 1f;
			Vector3 local;
			if (orthographic) local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, sp.z);
			else { float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); local = new Vector3(nx * aspect / f * sp.z, ny / f * sp.z, sp.z); }
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); var pr = pixelRect; return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { var pr = pixelRect; return ScreenToWorldPoint(new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z)); }
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public bool pixelPerfect { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null;
		public Canvas rootCanvas
		{
			get
			{
				Canvas r = this;
				for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) r = c; }
				return r;
			}
		}
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
