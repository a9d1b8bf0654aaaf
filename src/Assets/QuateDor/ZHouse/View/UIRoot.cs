/*
 * Startup object for the UI. Awake publishes the instance as Inst, finds the canvas and camera,
 * sets the canvas scaler's reference resolution from AppGlobal.Resolution and opens LoginView.
 */
using Assets.QuateDor.ZHouse.View.Login;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View
{
	public class UIRoot : MonoBehaviour
	{
		public static UIRoot Inst;

		public Canvas UiCanvas { get; private set; }
		public Camera UiCamera { get; private set; }

		public void Awake()
		{
			Inst = this;
			UiCanvas = transform.Find("UICanvas").GetComponent<Canvas>();
			UiCamera = transform.Find("UICamera").GetComponent<Camera>();
			UiCanvas.GetComponent<CanvasScaler>().referenceResolution = Common.AppGlobal.Resolution;

			ViewManager.Inst.OpenView<LoginView>();
		}
	}
}
