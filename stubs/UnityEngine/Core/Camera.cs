// Stand-in for the Unity engine: Camera (values stored, Render draws nothing), Canvas, CanvasGroup, SceneManager.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; } = 60f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		/// <summary>Stored as given (the program sets a pixel rect and reads its size back).</summary>
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect
		{
			get { var r = rect; return r.width <= 1 && r.height <= 1 ? new Rect(r.x * TargetW, r.y * TargetH, r.width * TargetW, r.height * TargetH) : r; }
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
		int TargetW => targetTexture != null ? targetTexture.width : Screen.width;
		int TargetH => targetTexture != null ? targetTexture.height : Screen.height;

		/// <summary>Draws nothing: there is no renderer.</summary>
		public void Render() { }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var t = transform;
			var local = Quaternion.Inverse(t.rotation) * (p - t.position);
			var pr = pixelRect;
			// A perspective camera (the program's cameras are never orthographic).
			float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			float nx = local.x * f / aspect / z, ny = local.y * f / z;
			return new Vector3(pr.x + (nx * 0.5f + 0.5f) * pr.width, pr.y + (ny * 0.5f + 0.5f) * pr.height, local.z);
		}
	}

	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
