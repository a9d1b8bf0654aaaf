/*
 * A singleton that creates and tracks UI views on the UI canvas. Construction builds one stretched
 * child object per ViewLayer under the canvas, in enum order, so a layer's integer value indexes
 * _layerList and later layers draw above earlier ones. Views are keyed by their class name without
 * its namespace. OpenView shows a cached view again, or loads the prefab, creates the view, caches
 * it only when its Mode is None, and calls Init before Show. Close, hide and lookup act only on
 * cached views.
 */
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.View.Code;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;

/// <summary>
/// Order matters: InitLayer builds one object per value from 0 to 4 and SetPanelParent indexes by
/// the integer value, so a new value also needs the loop count changed.
/// </summary>
public enum ViewLayer
{
    Bottom,
    Normal,
    Middle,
    PopUp,
    Top
}

/// <summary>
/// OpenView caches only None views; HideOther and Multiple views are created fresh on every call
/// and cannot be reached through CloseView, HideView or GetView.
/// </summary>
public enum ViewMode
{
    None,
    HideOther,
    Multiple
}

namespace Assets.QuateDor.ZHouse.View
{
    public class ViewManager : Singleton<ViewManager>
    {
        private readonly GameObject _canvasObj;
        /// <summary>
        /// Cache of shown or hidden views keyed by class name; entries are added only by OpenView
        /// and removed only by RemoveViewFromDict.
        /// </summary>
        private readonly Dictionary<string, ViewBase> _viewDict = new Dictionary<string, ViewBase>();
        private readonly List<Transform> _layerList = new List<Transform>();

        public ViewManager()
        {
            // The canvas has to be fetched before InitLayer, which parents each layer under it.
            _canvasObj = GetCanvas();
            InitLayer();
        }

        /// <summary>
        /// 初始化层级
        /// </summary>
        private void InitLayer()
        {
            for (var i = 0; i < 5; i++)
            {
                var obj = new GameObject(((ViewLayer)i).ToString());
                var rectTransform = obj.AddComponent<RectTransform>();
                obj.layer = LayerMask.NameToLayer("UI");
                obj.transform.SetParent(_canvasObj.transform, false);
                // A zero size delta with anchors from 0 to 1 makes each layer fill the canvas
                // exactly.
                rectTransform.sizeDelta = Vector2.zero;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                _layerList.Add(obj.transform);
            }
        }

        /// <summary>
        /// 获取Canvas
        /// </summary>
        /// <returns>GameObject</returns>
        private GameObject GetCanvas()
        {
            return UIRoot.Inst.UiCanvas.gameObject;
        }

        /// <summary>
        /// 打开视图
        /// </summary>
        public T OpenView<T>() where T : ViewBase, new()
        {
            var viewName = GetClassName<T>();
            // A cached view is shown again as it is; its panel is not reloaded and Init is not
            // called again.
            if (_viewDict.ContainsKey(viewName))
            {
                (_viewDict[viewName] as T).Show();
                return (T)_viewDict[viewName];
            }
            var panel = ResourceManager.LoadView(viewName);
            panel.name = viewName;
            var view = new T();
            // Mode is read right after construction, so a view must set it in its constructor for
            // caching to work.
            if (view.Mode == ViewMode.None)
                _viewDict.Add(viewName, view);
            view.Init(panel);
            view.Show();
            return view;
        }

        /// <summary>
        /// 根据视图名称关闭视图
        /// </summary>
        public void CloseView<T>() where T : ViewBase
        {
            var viewName = GetClassName<T>();
            if (!_viewDict.ContainsKey(viewName))
            {
                return;
            }
            // Only the view's own Close runs; this method leaves the dictionary entry in place.
            _viewDict[viewName].Close();
        }

        /// <summary>
        /// 隐藏视图
        /// </summary>
        public void HideView<T>() where T : ViewBase
        {
            var viewName = GetClassName<T>();
            if (!_viewDict.ContainsKey(viewName))
            {
                return;
            }
            _viewDict[viewName].Hide();
        }

        /// <summary>
        /// 根据视图名称返回视图
        /// </summary>
        /// <returns>ViewBase</returns>
        public T GetView<T>() where T : ViewBase
        {
            var viewName = GetClassName<T>();
            if (!_viewDict.ContainsKey(viewName))
            {
                return null;
            }
            return (T)_viewDict[viewName];
        }

        /// <summary>
        /// 关闭全部界面
        /// </summary>
        public void CloseAllView()
        {
            // Keys are copied to an array so the loop still works if a Close call changes the
            // dictionary, and ContainsKey skips any key removed in the meantime.
            var viewNameKeys = _viewDict.Keys.ToArray();
            foreach (var key in viewNameKeys)
            {
                if (_viewDict.ContainsKey(key))
                {
                    _viewDict[key].Close();
                }
            }
        }

        /// <summary>
        /// 关闭除自己外所有界面
        /// </summary>
        public void CloseOtherView<T>() where T : ViewBase
        {
            var viewName = GetClassName<T>();
            // Keys are copied first so closing views does not enumerate a changing dictionary; the
            // entry named after T is skipped.
            var viewNameKeys = _viewDict.Keys.ToArray();
            foreach (var key in viewNameKeys)
            {
                if (key == viewName)
                {
                    continue;
                }
                _viewDict[key].Close();
            }
        }

        /// <summary>
        /// 从字典中删除视图
        /// </summary>
        /// <param name="viewName">视图名称</param>
        public void RemoveViewFromDict(string viewName)
        {
            if (!_viewDict.ContainsKey(viewName))
            {
                return;
            }
            _viewDict.Remove(viewName);
        }

        /// <summary>
        /// 将视图添加到不同的父类
        /// </summary>
        /// <param name="panel">视图游戏物体</param>
        /// <param name="layer">视图类型</param>
        public void SetPanelParent(GameObject panel, ViewLayer layer)
        {
            // For example, Bottom goes to index 0 and Top to index 4; passing false keeps the
            // panel's local layout rather than its world position.
            var layerIndex = (int)layer;
            panel.transform.SetParent(_layerList[layerIndex], false);
        }

        /// <summary>
        /// 获得去掉Namespace后的ClassName
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>只有ClassName的字符串</returns>
        private string GetClassName<T>() where T : class
        {
            // Example: "Assets.QuateDor.ZHouse.View.UploadFinish.UploadFinishView" gives
            // "UploadFinishView". Views in different namespaces with the same class name share one
            // key.
            var str = typeof(T).ToString();
            var index = str.LastIndexOf(".", StringComparison.Ordinal);
            // A type in the global namespace has no dot and is returned whole, while a nested type
            // keeps its outer class, as in Outer+Inner.
            if (index == -1)
            {
                return str;
            }
            return str.Substring(index + 1);
        }
    }
}
