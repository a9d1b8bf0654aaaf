/*
 * Shows one shared tooltip for registered UI objects. AddTips stores the text for each object and
 * hooks its pointer enter and exit events. OnEnter loads the "Tips" prefab onto the top layer if
 * it is not yet loaded, then fills in and sizes it; OnExit hides it. A per-frame update,
 * registered in the static constructor, keeps the visible tooltip at the mouse position inside the
 * UI canvas. All registered objects share the one tooltip instance and the _isShow flag, so the
 * text shown is that of the object entered most recently.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Manager;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.View
{
    public static class TipsTool
    {
        /// <summary>
        /// Tooltip text for each registered object; calling AddTips again for the same object
        /// replaces its text.
        /// </summary>
        private static readonly Dictionary<GameObject, string> TipsDict;
        private static bool _isShow;
        private static GameObject _tipObj;
        private static readonly UIRoot UiRoot;

        static TipsTool()
        {
            TipsDict = new Dictionary<GameObject, string>();

            // Runs on the first use of the class, so a "UIRoot(Clone)" object must already exist
            // in the scene by then.
            Timers.Inst.AddUpdate(Update);
            UiRoot = GameObject.Find("UIRoot(Clone)").GetComponent<UIRoot>();
        }

        private static void Update(object obj)
        {
            if (_isShow == false || _tipObj == null)
            {
                return;
            }

            Vector2 pos;
			// Converts the mouse position to the canvas's local space; when the point falls
			// outside the canvas, the tooltip keeps its last position.
			var isInScreen = RectTransformUtility.ScreenPointToLocalPointInRectangle(UiRoot.UiCanvas.GetRectrf(),
				Input.mousePosition, UiRoot.UiCamera, out pos);

            if (isInScreen)
            {
                _tipObj.SetAnchoredPos(pos);
            }
        }

        public static void AddTips(GameObject go, string text)
        {
            TipsDict[go] = text;

            EventListener.Get<ClickListener>(go).OnEnter += OnEnter;

            EventListener.Get<ClickListener>(go).OnExit += OnExit;
        }

        private static void OnEnter(GameObject go)
        {
            if (TipsDict.ContainsKey(go) == false)
            {
                return;
            }

            _isShow = true;
            var text = TipsDict[go];

            CreateTips();
            _tipObj?.SetActive(true);
            SetTips(text);
        }

        private static void SetTips(string text)
        {
            var tx = _tipObj.GetComponentInChildren<Text>();
            tx.text = text;
            SetSize(tx);


            // Sizes once now, then again after the end of the frame and the next fixed update, so
            // a later change to the text's preferred size is picked up.
            Timers.Inst.StartCoroutine(DelaySetSize(tx));
        }

        private static IEnumerator DelaySetSize(Text tx)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();

            SetSize(tx);
        }

        private static void SetSize(Text tx)
        {
            var bg = _tipObj.GetComponentInChildren<Image>();
            var w = 200;

            // Width is the preferred width plus 8, capped at 200: a preferred width of 150 gives
            // 158, and one of 250 gives 200. Height is the preferred height plus 20.
            var size = tx.preferredWidth + 8 > w ? w : tx.preferredWidth + 8;

            bg.SetSizeDelta(size, tx.preferredHeight + 20);
        }

        private static void CreateTips()
        {
            if (_tipObj != null)
            {
                return;
            }

            _tipObj = ResourceManager.LoadPrefabs("Tips");
            ViewManager.Inst.SetPanelParent(_tipObj, ViewLayer.Top);
        }

        private static void OnExit(GameObject go)
        {
            // Hides the tooltip when the pointer leaves any registered object; the object argument
            // is not checked against the dictionary.
            _isShow = false;

            _tipObj?.SetActive(false);
        }

        public static void RemoveTips(GameObject go)
        {
            if (go == null || TipsDict.ContainsKey(go) == false)
            {
                return;
            }

            EventListener.Get<ClickListener>(go).OnEnter -= OnEnter;

            EventListener.Get<ClickListener>(go).OnExit -= OnExit;
            TipsDict.Remove(go);
        }
    }
}
