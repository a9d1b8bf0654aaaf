/*
 * Shows one 3D model in a preview rig that its own camera renders into a RenderTexture. A path is
 * loaded either as an FBX through FbxLoader or as a downloaded asset bundle. On success the new
 * object replaces the old model and has its materials remapped, and its size drives a proxy box, a
 * floor circle, the camera distance and red dimension lines. The stored distance type and
 * distance, the axis type and whether the scene is shown together decide how high the box and the
 * model sit, and SetDistance, SetAxisType and ShowHouse each recompute this. Awake must run first,
 * since it finds every child object the other methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.TriLib.Scripts;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.House3D.Camera3D;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.View;
using Assets.QuateDor.ZHouse.View.AdjustTexture;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.Tip;
using UnityEngine;
using UnityEngine.Rendering;

// ReSharper disable once CheckNamespace

namespace Assets.QuateDor.ZHouse.Model
{
    public class ModelPreview : BehaviourBase
    {
        /// <summary>
        /// Created in Awake and destroyed in Dispose; hidden in the inspector because it is built
        /// at runtime.
        /// </summary>
        [HideInInspector]
        public RenderTexture CameraTexture;
        /// <summary>
        /// Must be assigned and carry a Camera3DCtrl, since ShowHouse and SetModelCamera fetch that
        /// component from it.
        /// </summary>
        public Camera ModelCamera;

        #region 属性

        /// <summary>
        /// Shared by the FBX and bundle paths: while either load runs, a second request of either
        /// kind only shows a tip and returns.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// Returns the raw int set by SetAxisType, which SetModelPos compares with AxisType values.
        /// </summary>
        public int AxistType
        {
            get { return _axisType; }
        }

        private Transform _parent;

        #endregion

        //模型的信息
        private ModelInfo _modelInfo;

        /// <summary>
        /// Null until the first successful load; UpdateLine and SetModelPos return early while it
        /// is null.
        /// </summary>
        public ModelInfo ModelInfo
        {
            get { return _modelInfo; }
        }

        /// <summary>
        /// Invoked in OnLoaded after the new model is parented and its materials set, but before
        /// the box, camera, circle and lines are updated for it.
        /// </summary>
        public Action OnChange;

        #region 可变物体

        //数据体
        private GameObject _cube;
        /// <summary>
        /// Half the loaded model's height, e.g. 1 for a height of 2; SetDistance offsets the box
        /// from this value.
        /// </summary>
        private float _startY;

        #endregion

        #region 场景

        private GameObject _house;
        /// <summary>
        /// The instance now on show; OnLoaded destroys it when a new model arrives.
        /// </summary>
        private GameObject _model;

        #endregion

        #region Gimink

        /// <summary>
        /// Scaled to the model's footprint in SetCircle; its "arrow" child is turned by
        /// SetOrientation.
        /// </summary>
        private GameObject _circleObj;

        #endregion

        /// <summary>
        /// 贴图最大尺寸
        /// </summary>
        public int ImageMaxSize;

        protected override void Awake()
        {
            // 1840×1200 colour target with depth 0, so no depth buffer, and 2× multisampling.
            CameraTexture = new RenderTexture(1840, 1200, 0, RenderTextureFormat.ARGB32)
            {
                antiAliasing = 2
            };
            ModelCamera.targetTexture = CameraTexture;
            // Each Find expects the child to exist; a missing one makes the .gameObject access
            // throw and stops Awake.
            _center = transform.Find("Center").gameObject;
            _parent = transform.Find("Model");
            _cube = _parent.Find("Cube").gameObject;
            _house = transform.Find("Scene").gameObject;
            _circleObj = _house.transform.Find("House/circle").gameObject;
            _loading = false;
            // ShowHouse(false) also runs SetDistance, which with no model yet only moves the box;
            // UpdateLine and SetModelPos return because _modelInfo is still null.
            ShowHouse(false);
            ShowDataModel(false);
        }

        /// <summary>
        /// 轴朝向
        /// </summary>
        private int _axisType;

        #region 模型

        /// <summary>
        /// 大小
        /// </summary>
        private int _fileSize;

        /// <summary>
        /// 距离的参考
        /// </summary>
        private int _distanceType;

        /// <summary>
        /// 距离值
        /// </summary>
        private int _distance;

        public void LoadModel(string path)
        {
            // Any path that does not end in ".zbj" is treated as a local FBX file; ".zbj" paths
            // are loaded as packages relative to the asset server. IsFbx follows the model shown,
            // so it is set once a load succeeds.
            if (!path.EndsWith(".zbj"))
            {
                LoadFbx(path);
            }
            else
            {
                // The server base and the package path are joined with a single "/".
                LoadAb(AppConfig.ServerConfig.AssetServer + "/" + path);
            }
        }

        //当前模型是不是fbx
        public bool IsFbx;

        /// <summary>
        /// 加载fbx模型
        /// </summary>
        private void LoadFbx(string fbxPath)
        {
            // The same flag guards LoadAb, so an FBX load is refused while a bundle is still
            // downloading.
            if (_loading)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("正在加载FBX");
                return;
            }

            _loading = true;
            // The callback closes this view and clears _loading before checking the result, so
            // both happen on success and on failure.
            ViewManager.Inst.OpenView<LoadingView>().InitContent("加载中");
            FbxLoader.Load(fbxPath, (obj) =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                _loading = false;
                if (obj == null)
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("加载fbx失败");
                    Debug.Log("加载失败:" + fbxPath);
                    return;
                }

                // CheckTextureSize only raises ImageMaxSize, so it is reset here; otherwise a
                // larger texture from an earlier model would carry over.
                ImageMaxSize = 0;
                if (CheckTextureSize(obj))
                {
                    // The refused object is destroyed unseen; the current model, IsFbx and
                    // _modelInfo stay as they were.
                    Destroy(obj);
                    ViewManager.Inst.OpenView<TipView>().InitShow("贴图尺寸不能超过2048");
                    return;
                }

                IsFbx = true;
                // The file uploaded is the one shown, not one that was refused after it.
                ModelDetailControl.Model.CurModelData.Path = fbxPath;
                _modelInfo = new ModelInfo(obj);
                OnLoaded(obj);
                // Only FBX loads open the texture adjust view, and only after OnLoaded has placed
                // the model.
                AdjustTextureControl.Inst.OpenView(this);
            });
        }

        /// <summary>
        /// 加载资源包
        /// </summary>
        private void LoadAb(string url)
        {
            if (_loading)
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("正在加载模型");
                return;
            }

            _loading = true;
            ViewManager.Inst.OpenView<LoadingView>().InitContent("加载中");
            LoadAbModel(url, (obj) =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                _loading = false;
                if (obj == null)
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("加载模型失败");
                    Debug.Log("加载失败:" + url);
                    return;
                }

                IsFbx = false;
                _modelInfo = new ModelInfo(obj, false);
                OnLoaded(obj);
            });
        }

        /// <summary>
        /// 加载AB模型
        /// </summary>
        private void LoadAbModel(string url, Action<GameObject> finish)
        {
            // Runs as a coroutine on this component, so finish is called on the main thread in a
            // later frame.
            StartCoroutine(Load(url, finish));
        }

        IEnumerator Load(string url, Action<GameObject> finish)
        {
            // Yielding the WWW waits until the download completes or fails.
            var www = new WWW(url);
            yield return www;


            // The bundle is unloaded with false, so the instantiated copy keeps its assets. Every
            // failure path, including a bundle with no "zbj" object, reports null to the caller.
            if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
            {
                var go = www.assetBundle.LoadAsset<GameObject>("zbj");
                // Set from the download even when the bundle has no "zbj" object, so GetSizeStr
                // reflects the last bundle fetched.
                _fileSize = www.bytesDownloaded;
                if (go != null)
                {
                    // The copy is made before Unload(false), so it survives the bundle being
                    // unloaded.
                    finish?.Invoke(Instantiate(go));
                    www.assetBundle.Unload(false);
                    www.Dispose();
                    yield break;
                }
                www.assetBundle.Unload(false);
            }

            finish?.Invoke(null);
            www.Dispose();
        }

        /// <summary>
        /// 检测Texture的大小
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        bool CheckTextureSize(GameObject obj)
        {
            // Looks at the main texture and "_BumpMap" of every material and keeps the largest
            // side. A 4096×1024 main texture gives 4096 and returns true; exactly 2048 passes.
            var renderers = obj.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                foreach (var tMat in renderer.materials)
                {
                    if (tMat.mainTexture != null)
                    {
                        var mainT = tMat.mainTexture;
                        ImageMaxSize = Mathf.Max(mainT.width, mainT.height, ImageMaxSize);
                    }

                    var normalT = tMat.GetTexture("_BumpMap");
                    if (normalT != null)
                    {
                        ImageMaxSize = Mathf.Max(normalT.width, normalT.height, ImageMaxSize);
                    }
                }
            }

            // ImageMaxSize keeps the largest side found, so callers can read it after the check.
            return ImageMaxSize > 2048;
        }

        #endregion

        private void OnLoaded(GameObject obj)
        {
            obj.SetParent(_parent, false);
            obj.SetLayer(LayerConfig.Preview);
            // The old model is destroyed only after the new one is parented, so a new object is
            // never left without a parent.
            if (_model != null) Destroy(_model);
            _model = obj;
            SetObjMaterial(obj);
            OnChange?.Invoke();
            // The box is 1% larger than the model on each axis, e.g. 1×2×0.5 becomes
            // 1.01×2.02×0.505.
            _cube.transform.localScale = _modelInfo.Size * 1.01f;
            _startY = _modelInfo.Size.y * 0.5f;
            _cube.SetLocalPosY(_startY);
            // The target goes back to the model's centre, whatever an earlier pan left.
            _center.transform.localPosition = new Vector3(0, _startY, 0);
            // Runs before SetDistance, so the camera is framed on the size and not on the box's
            // height.
            SetModelCamera(_modelInfo.Size);
            SetCircle();
            // Places the box and the model at the stored distance and redraws the size lines.
            SetDistance(_distanceType, _distance);
        }

        private void SetObjMaterial(GameObject obj)
        {
            var renderers = obj.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                // Maps material slot index to a Resources path, for slots that get a shared
                // material instead of being edited.
                var replacementPaths = new Dictionary<int, string>();
                var len = renderer.materials.Length;
                for (var i = 0; i < len; ++i)
                {
                    // Edits to mat stick because Unity gives the renderer its own material
                    // instances on first access to materials.
                    var mat = renderer.materials[i];
                    //替换成我们自己的shader
                    if (mat.shader.name == "Standard")
                    {
                        mat.shader = Shader.Find("Custom/Standard");
                        if (mat.mainTexture != null) mat.color = Color.white;
                    }

                    // The checks run in order and the first match wins; "mirror" has no
                    // underscore, so it matches anywhere in the name.
                    if (mat.name.Contains("_trans"))
                    {
                        //有透明度的
                        mat.shader = Shader.Find("Standard");
                        // Alpha 50 of 255, about 0.2 opacity.
                        mat.color = new Color32(255, 255, 255, 50);
                        mat.SetFloat("_Glossiness", 0.8f);
                        // Setting _Mode alone does not change how Standard blends, so the blend
                        // factors, ZWrite, keywords and the transparent queue 3000 are all set
                        // here too.
                        mat.SetFloat("_Mode", 3);
                        mat.SetInt("_SrcBlend", (int) BlendMode.SrcAlpha);
                        mat.SetInt("_DstBlend", (int) BlendMode.OneMinusSrcAlpha);
                        mat.SetInt("_ZWrite", 0);
                        mat.DisableKeyword("_ALPHATEST_ON");
                        mat.EnableKeyword("_ALPHABLEND_ON");
                        mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                        mat.renderQueue = 3000;
                    }
                    else if (mat.name.Contains("_wood"))
                    {
                        mat.SetFloat("_Glossiness", 0.5f);
                    }
                    else if (mat.name.Contains("_plastic"))
                    {
                        mat.SetFloat("_Glossiness", 0.8f);
                    }
                    else if (mat.name.Contains("_blackmetal"))
                    {
                        replacementPaths.Add(i, "Block/BlackMetal");
                    }
                    else if (mat.name.Contains("_gold"))
                    {
                        replacementPaths.Add(i, "Block/GoldMetal");
                    }
                    else if (mat.name.Contains("_metal"))
                    {
                        replacementPaths.Add(i, "Block/Metal");
                    }
                    else if (mat.name.Contains("_ceramic"))
                    {
                        replacementPaths.Add(i, "Block/Ceramic");
                    }
                    else if (mat.name.Contains("mirror"))
                    {
                        replacementPaths.Add(i, "Block/Metal");
                    }
                }

                // Renderers with no mapped slot keep their edited materials and skip the rebuild.
                if (replacementPaths.Count <= 0) continue;
                var newMats = new Material[len];
                for (int i = 0; i < len; ++i)
                {
                    if (replacementPaths.ContainsKey(i))
                    {
                        // Replaced slots get the loaded asset, so the edits made above do not
                        // reach them.
                        newMats[i] = ResourceManager.LoadAsset<Material>(replacementPaths[i]);
                    }
                    else
                    {
                        newMats[i] = renderer.materials[i];
                    }
                }

                // The whole array is assigned because materials returns a copy; changing its
                // elements would not reach the renderer.
                renderer.materials = newMats;
            }
        }

        private void SetCircle()
        {
            // Uses the larger horizontal side: a size of 1.2×0.8 in x and z gives a scale of 0.6.
            var max = Mathf.Max(_modelInfo.Size.x, _modelInfo.Size.z);
            _circleObj.transform.localScale = Vector3.one * max / 2;
        }

        /// <summary>
        /// 设置朝向
        /// </summary>
        public void SetOrientation(bool forward)
        {
            // Forward sets rotation 0 and a positive z; otherwise 180 and a negative z. For
            // example, z -0.5 becomes 0.5 when forward.
            var arrow = _circleObj.transform.Find("arrow").gameObject;
            arrow.transform.localEulerAngles = new Vector3(0, forward ? 0 : 180, 0);
            var pos = arrow.transform.localPosition.z;
            arrow.SetLocalPosZ(Mathf.Abs(pos) * (forward ? 1 : -1));
        }


        /// <summary>
        /// 设置模型的距离
        /// </summary>
        /// <param name="type"></param>
        /// <param name="distance"></param>
        public void SetDistance(int type, int distance)
        {
            // The requested values are always stored, even while the scene is hidden, so showing
            // the scene again brings them back.
            _distanceType = type;
            _distance = distance;
            // While the scene is hidden, placement uses type 0 and distance 0.
            if (!_house.activeSelf)
            {
                type = 0;
                distance = 0;
            }

            if (_cube != null)
            {
                if (type == 0)
                {
                    // With _startY 1 and distance 300, type 0 puts the box at 1.3 and any other
                    // type puts it at 2.8 - 0.3 - 1 = 1.5.
                    _cube.SetLocalPosY(_startY + distance * 0.001f);
                }
                else
                {
                    _cube.SetLocalPosY(2.8f - distance * 0.001f - _startY);
                }
            }

            // Lines copy the box's position, so they are rebuilt after it moves.
            UpdateLine();
            SetModelPos();
        }

        /// <summary>
        /// 显示数据模型
        /// </summary>
        public void ShowDataModel(bool isShow = true)
        {
            if (_cube == null) return;
            _cube.SetActive(isShow);
            // Lines are drawn only while the box is active, so toggling it rebuilds or removes
            // them.
            UpdateLine();
        }

        /// <summary>
        /// 朝向变化
        /// </summary>
        /// <param name="type"></param>
        public void SetAxisType(int type)
        {
            _axisType = type;
            SetModelPos();
        }


        public string GetSizeStr()
        {
            // The threshold is 1,048,576 bytes: 1,572,864 gives "1.50M" and 2048 gives "2.00KB",
            // while exactly 1 MiB still shows "1024.00KB".
            if (_fileSize > 1024 * 1024)
            {
                return (_fileSize / 1024f / 1024f).ToString("0.00") + "M";
            }

            return (_fileSize / 1024f).ToString("0.00") + "KB";
        }

        /// <summary>
        /// 设置模型的位置
        /// </summary>
        private void SetModelPos()
        {
            if (_model == null || _modelInfo == null) return;
            var sizeY = _modelInfo.Size.y;
            // Uses copies so that a hidden scene does not overwrite the stored distance settings.
            var distanceType = _distanceType;
            var distance = _distance;
            if (!_house.activeSelf)
            {
                distanceType = 0;
                distance = 0;
            }

            if (distanceType == 0)
            {
                // A Bottom axis lifts the model by half its height, a Back axis by its full height,
                // anything else by 0. Distance is in millimetres, so 300 adds 0.3.
                var pos = _axisType == (int)AxisType.Bottom ? sizeY * 0.5f : _axisType == (int)AxisType.Back ? sizeY : 0;
                _model.SetLocalPosY(pos + distance * 0.001f);
            }
            else
            {
                // Here a Bottom axis subtracts half the height and an axis value of 0 the full
                // height; for Bottom, sizeY 2 and distance 300 the Y is 2.8 - 1 - 0.3 = 1.5.
                var pos = _axisType == (int)AxisType.Bottom ? sizeY * 0.5f : _axisType == 0 ? sizeY : 0;
                _model.SetLocalPosY(2.8f - pos - distance * 0.001f);
            }
        }

        /// <summary>
        /// 显示场景
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowHouse(bool isShow = true)
        {
            if (_house == null) return;
            _house.SetActive(isShow);
            // SetDistance then reapplies the stored settings, so hiding the scene drops the box
            // and the model to type 0 and distance 0.
            ModelCamera.GetComponent<Camera3DCtrl>().CameraFar(isShow);
            SetDistance(_distanceType, _distance);
        }

        //设置相机的距离
        public void SetModelCamera(Vector3 size, bool isClose = true)
        {
            if (ModelCamera == null) return;
            // isClose is passed to Camera3DCtrl.SetDistance unchanged; OnLoaded uses the default
            // true.
            ModelCamera.GetComponent<Camera3DCtrl>().SetDistance(size, isClose);
        }

        protected override void Dispose()
        {
            if (CameraTexture != null)
            {
                Destroy(CameraTexture);
            }
        }

        #region 大小线

        /// <summary>
        /// 母体的gameObject
        /// </summary>
        private GameObject _lineParent;

        /// <summary>
        /// 更新线
        /// </summary>
        private void UpdateLine()
        {
            // Every call rebuilds all the lines; the old group and each line's own material are
            // destroyed first, and Unity removes them at the end of the frame.
            if (_lineParent != null)
            {
                foreach (var line in _lineParent.GetComponentsInChildren<LineRenderer>()) Destroy(line.sharedMaterial);
                Destroy(_lineParent);
            }
            if (_modelInfo == null || _modelInfo.Model == null) return;
            if (!_cube.activeSelf) return;
            _lineParent = new GameObject("Line");
            _lineParent.SetParent(gameObject, false);
            _lineParent.layer = LayerConfig.Preview;
            // Copies the box's current local position, so lines must be rebuilt whenever the box
            // moves.
            _lineParent.transform.localPosition = _cube.transform.localPosition;
            // Used both as the offset of each dimension line from the box and as the half-length
            // of its end ticks.
            var gap = 0.05f;

            var size = _modelInfo.Size;
            SetHeightLine(size, gap);
            SetWidthLine(size, gap);
            SetThickLine(size, gap);
        }

        /// <summary>
        /// 设置高度有关的线
        /// </summary>
        private void SetHeightLine(Vector3 size, float len)
        {
            // For size (1,2,0.5) the line runs at x -0.55 from y 1 to y -1, with ticks from -0.6
            // to -0.5 at each end.
            var line = GetLine(_lineParent);
            var pos = new Vector3(-size.x * 0.5f - len, size.y * 0.5f, 0);
            var pos2 = new Vector3(-size.x * 0.5f - len, -size.y * 0.5f, 0);
            line.SetPosition(0, pos);
            line.SetPosition(1, pos2);

            line = GetLine(_lineParent);
            line.SetPosition(0, pos - new Vector3(len, 0, 0));
            line.SetPosition(1, pos + new Vector3(len, 0, 0));

            line = GetLine(_lineParent);
            line.SetPosition(0, pos2 - new Vector3(len, 0, 0));
            line.SetPosition(1, pos2 + new Vector3(len, 0, 0));

            var textObj = ResourceManager.LoadPrefabs("3DText");
            textObj.SetParent(_lineParent, false);
            var text = textObj.GetComponent<TextMesh>();
            // The label shows ModelSize rounded to a whole number, while the geometry uses Size.
            text.text = _modelInfo.ModelSize.y.ToString("0");
            textObj.transform.localPosition = new Vector3(-size.x * 0.5f - len - 0.2f, 0, 0);
        }

        /// <summary>
        /// 设置宽度有关的线
        /// </summary>
        private void SetWidthLine(Vector3 size, float len)
        {
            // Drawn 0.05 above the top face across the full width; for size (1,2,0.5) from
            // (-0.5,1.05) to (0.5,1.05).
            var line = GetLine(_lineParent);
            var pos = new Vector3(-size.x * 0.5f, size.y * 0.5f + len, 0);
            var pos2 = new Vector3(size.x * 0.5f, size.y * 0.5f + len, 0);
            line.SetPosition(0, pos);
            line.SetPosition(1, pos2);

            line = GetLine(_lineParent);
            line.SetPosition(0, pos - new Vector3(0, len, 0));
            line.SetPosition(1, pos + new Vector3(0, len, 0));

            line = GetLine(_lineParent);
            line.SetPosition(0, pos2 - new Vector3(0, len, 0));
            line.SetPosition(1, pos2 + new Vector3(0, len, 0));
            var textObj = ResourceManager.LoadPrefabs("3DText");
            var text = textObj.GetComponent<TextMesh>();
            textObj.SetParent(_lineParent, false);
            text.text = _modelInfo.ModelSize.x.ToString("0");
            textObj.transform.localPosition = new Vector3(0, size.y * 0.5f + len + 0.2f, 0);
        }

        /// <summary>
        /// 设置深度有关的线
        /// </summary>
        private void SetThickLine(Vector3 size, float len)
        {
            // Drawn along z at y 0, 0.05 beyond the +x face, with ticks along x at each end.
            var line = GetLine(_lineParent);
            var pos = new Vector3(size.x * 0.5f + len, 0, -size.z * 0.5f);
            var pos2 = new Vector3(size.x * 0.5f + len, 0, size.z * 0.5f);
            line.SetPosition(0, pos);
            line.SetPosition(1, pos2);

            line = GetLine(_lineParent);
            line.SetPosition(0, pos - new Vector3(len, 0, 0));
            line.SetPosition(1, pos + new Vector3(len, 0, 0));

            line = GetLine(_lineParent);
            line.SetPosition(0, pos2 - new Vector3(len, 0, 0));
            line.SetPosition(1, pos2 + new Vector3(len, 0, 0));
            var textObj = ResourceManager.LoadPrefabs("3DText");
            textObj.SetParent(_lineParent, false);
            var text = textObj.GetComponent<TextMesh>();
            text.text = _modelInfo.ModelSize.z.ToString("0");
            textObj.transform.localPosition = new Vector3(size.x * 0.5f + len + 0.2f, 0, 0);
        }

        /// <summary>
        /// Lines are placed in the local space of _lineParent, so the positions set by callers are
        /// relative to the box's copied position.
        /// </summary>
        private LineRenderer GetLine(GameObject parent)
        {
            var gObj = new GameObject("line");
            gObj.layer = LayerConfig.Preview;
            gObj.SetParent(_lineParent, false);
            var line = gObj.AddComponent<LineRenderer>();
            // Each line makes its own material, which UpdateLine destroys with the line.
            line.material = new Material(Shader.Find("Sprites/Default"));
            line.startColor = line.endColor = Color.red;
            line.startWidth = line.endWidth = 0.02f;
            line.receiveShadows = false;
            line.shadowCastingMode = ShadowCastingMode.Off;
            line.useWorldSpace = false;
            return line;
        }

        #endregion

        /// <summary>
        /// Found in Awake and moved to the model's mid-height by OnLoaded.
        /// </summary>
        private GameObject _center;
    }
}
