/*
 * Drives the model upload page. It gets a uuid, uploads the model file, then polls the processing
 * status every `_spaceTime` seconds until the server reports completion. After that it previews
 * the result and enables the upload button, which hands `_baseData` to `BlockUploadControl`. The
 * progress bar has five steps of 25 percent each; while a step runs, `SliderStart` advances it by
 * 0.5 until it is just short of that step's end. Both per-frame callbacks are registered with
 * `Timers.Inst` and are removed on completion, on error codes, and in `OnClose`.
 */
using System;
using System.Collections.Generic;

using Assets.QuateDor.ZHouse.Model;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.House3D.Camera3D;

using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Tip;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.MsgBox;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.UploadFinish;

using QuateDor.ZHouse.Unity.Common;
using Assets.QuateDor.ZHouse.Server.Exo;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.View.BlockUpload
{
    /// <summary>
    /// 模型上传页面
    /// </summary>
    public class BlockUploadView : ViewBase
    {
        /// <summary>
        /// Set in the `GetUUid` callback and then used for the model upload, status polling, model
        /// URLs and the thumbnail upload.
        /// </summary>
        private string _uuid;
        /// <summary>
        /// The five step label objects `Upload/Status0`..`Status4`, indexed the same way as
        /// `StateList`.
        /// </summary>
        private GameObject[] _statusObjs;

        private TaskStatus _status;
        private GameObject _upload;
        private ModelPreview _preview;
        private ModelInfo _modelInfo;//新模型的文件信息
        private RawImage _render;
        private GameObject _attrObj;
        private Button _btnUpload;
        private ModelData _modelData; //上传的模型数据
        private BlockBaseData _baseData; //上传的模型基础数据
        /// <summary>
        /// True while a status request is pending; `Update` skips polling meanwhile, so at most one
        /// status request is out at a time.
        /// </summary>
        private bool _isRequest;

        private Slider _stateSlider;
        private Text _statesText;
        private Text _progressText;

        /// <summary>
        /// Makes the move from step 2 to step 3 happen once, even though Process/UploadCDN replies
        /// repeat on every poll.
        /// </summary>
        private bool _startCompress;
        /// <summary>
        /// The step whose range `SliderStart` fills: from index*25 up to (index+1)*25-1.
        /// </summary>
        private int _stateIndex;
        private float _curSliderTime;

        /// <summary>
        /// `Time.time` of the model upload success or of the last status reply; the next poll is
        /// due `_spaceTime` seconds after it.
        /// </summary>
        private float _curTime; // 计时
        /// <summary>
        /// Seconds between two steps of the bar; _curSliderTime is reset at each step.
        /// </summary>
        private float _speedTime = 0.02f; // 进度条走动时间
        /// <summary>
        /// With 3, a new status request goes out on the first timer tick after more than 3 seconds
        /// have passed since `_curTime`.
        /// </summary>
        private float _spaceTime = 3f; // 请求间隔时间

        protected override void OnOpen()
        {
            Transform content = ViewObj.transform.Find("Content");

            _upload = content.Find("UploadState").gameObject;
            _statusObjs = new GameObject[5];
            // The preview object is created outside `ViewObj`, so `OnClose` has to destroy it
            // separately.
            _preview = ResourceManager.LoadPrefabs("ModelPreview").GetComponent<ModelPreview>();
            _preview.gameObject.SetPosX(1000);

            _render = GetChildComponent<RawImage>(ViewObj, "Content/Render");

            _stateSlider = GetChildComponent<Slider>(content.gameObject, "UploadState/Slider");
            _statesText = GetChildComponent<Text>(content.gameObject, "UploadState/StateText");
            _progressText = GetChildComponent<Text>(_stateSlider.gameObject, "Handle Slide Area/Handle/Text");
            var ctrl = _preview.ModelCamera.GetComponent<Camera3DCtrl>();
            ctrl.SetDragImage(_render.gameObject);


            _attrObj = ViewObj.transform.Find("Content/Attribute").gameObject;
            _attrObj.SetActive(false);

            _btnUpload = GetChildComponent<Button>(content.gameObject, "BtnUpload");
            // Stays disabled until `ShowModel` has filled the model URLs.
            _btnUpload.interactable = false;

            _modelData = ModelDetailControl.Model.CurModelData;
            // `ShowModel` writes the platform URLs into this object, and the upload then sends it.
            _baseData = ModelDetailControl.Model.CurBaseData;


            // 初始化状态标签按钮
            for (int i = 0; i < 5; i++)
            {
                _statusObjs[i] = content.Find("Upload/Status" + i).gameObject;
            }
            // Step 0 is started before the uuid request, so the bar starts moving at once.
            ChangeTaskStatus(0, TaskStatus.Start);
            GetUUid();
        }

        // 获取唯一标识
        private void GetUUid()
        {
            // On failure a tip is shown and the flow stops at step 0; the bar keeps advancing
            // toward 24 until the view closes.
            UploadServer.RequestUUid(uuid =>
            {
                if (string.IsNullOrEmpty(uuid))
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("获取订单号失败");
                    return;
                }
                ChangeTaskStatus(0, TaskStatus.Finish);
                _uuid = uuid;
                UploadFbx();
            });
        }

        // 改变任务状态
        private void ChangeTaskStatus(int index, TaskStatus status)
        {
            // The step label and the progress bar are always updated together for the same index.
            SetStatus(index, status);
            // 设置进度条
            SetUpStates(index, status);
        }

        private void SetStatus(int index, TaskStatus status)
        {
            _status = status;

            var obj = _statusObjs[index];
            if (obj == null)
            {
                return;
            }
            // The sprite is picked by the enum name, e.g. `BlockUploadView/Finish` for
            // `TaskStatus.Finish`.
            obj.GetComponent<Image>().sprite = ResourceManager.LoadViewUI<Sprite>("BlockUploadView/" + _status);
            Image line = this.GetChildComponent<Image>(obj, "Line");
            line.color = _status == TaskStatus.Finish ? new Color32(210, 210, 210, 255) : new Color32(255, 102, 0, 255);

            Text text = this.GetChildComponent<Text>(obj, "Text");
            // Text is dark when finished, orange when started, and light grey for any other
            // status.
            if (_status == TaskStatus.Finish)
            {
                text.color = new Color32(51, 51, 51, 255);
            }
            else if (_status == TaskStatus.Start)
            {
                text.color = new Color32(255, 102, 0, 255);
            }
            else
            {
                text.color = new Color32(204, 204, 204, 255);
            }
        }

        // 设置进度条显示的数据
        private void SetSliderValue(float value, string stateMsg)
        {
            _stateSlider.value = value;
            // The cast truncates, so a value of 37.5 shows as "37%".
            _progressText.text = (int)_stateSlider.value + "%";
            // A null message keeps the current state text; `SliderStart` relies on this when it
            // only moves the bar.
            if (string.IsNullOrEmpty(stateMsg))
            {
                return;
            }
            _statesText.text = stateMsg;
        }

        private void SetUpStates(int index, TaskStatus status)
        {
            _stateIndex = index;
            // Start sets the bar to index*25 and starts the advance; Finish jumps to (index+1)*25
            // and stops it. For index 2, Start gives 50 and Finish gives 75.
            int value = 0;
            if (status == TaskStatus.Start)
            {
                _curSliderTime = 0;
                value = index * 25;
                Timers.Inst.AddUpdate(SliderStart);
            }
            if (status == TaskStatus.Finish)
            {
                value = (index + 1) * 25;
                Timers.Inst.Remove(SliderStart);
            }
            SetSliderValue(value, BlockUploadControl.Model.StateList[index]);
        }

        // 进度条开始动
        private void SliderStart(object ob)
        {
            // Adds frame time. Once `_speedTime` has built up, it adds 0.5, at most one step per
            // call. For index 1 the bar goes 25, 25.5, … up to 49, where `value < 49` fails and
            // the bar waits for Finish.
            _curSliderTime += Time.deltaTime;
            // 更新进度条
            if (_curSliderTime >= _speedTime && _stateSlider.value < (_stateIndex + 1) * 25 - 1)
            {
                _curSliderTime = 0;
                SetSliderValue(_stateSlider.value + 0.5f, null);
            }
        }

        /// <summary>
        /// 上传模型
        /// </summary>
        private void UploadFbx()
        {
            // Step 1 starts here; step 0 was finished in the uuid callback just before.
            ChangeTaskStatus(1, TaskStatus.Start);

            UploadServer.RequestUploadFbx(_uuid, ModelDetailControl.Model.CurModelData, path =>
            {
                // An empty path is a failure: polling never starts and the bar keeps advancing
                // inside step 1.
                if (string.IsNullOrEmpty(path))
                {
                    ViewManager.Inst.OpenView<TipView>().InitShow("上传模型失败");
                    return;
                }
                // 成功
                _curTime = Time.time;
                _isRequest = false;
                ChangeTaskStatus(1, TaskStatus.Finish);
                ChangeTaskStatus(2, TaskStatus.Start);
                _startCompress = false; // 重置压缩状态

                // Polling starts only after a successful model upload.
                Timers.Inst.AddUpdate(Update);
            });
        }

        /// <summary>
        /// Named `Update` but driven by `Timers.Inst.AddUpdate`; it is called each tick and decides
        /// whether a poll is due.
        /// </summary>
        private void Update(object obj)
        {
            if (_isRequest)
            {
                return;
            }
            if (Time.time <= _curTime + _spaceTime)
            {
                return;
            }
            // 请求状态
            ReqeustStatus();
        }

        /// <summary>
        /// 请求模型状态
        /// </summary>
        private void ReqeustStatus()
        {
            // Set before sending, so ticks that arrive while the reply is pending send nothing.
            _isRequest = true;
            UploadServer.RequestUploadStatus(_uuid, json =>
            {
                // Cleared and re-timed on every reply, including empty ones; an empty reply simply
                // waits for the next poll.
                _isRequest = false;
                _curTime = Time.time;

                if (string.IsNullOrEmpty(json))
                {
                    return;
                }
                ProgressResponse res = JsonUtility.FromJson<ProgressResponse>(json);
                ChangeStatus(res);
            });
        }

        // 改变当前任务状态状态
        private void ChangeStatus(ProgressResponse res)
        {
            // Codes 0 and -1 end the flow: the server message is shown in a confirm box with
            // `Close` as its callback, and polling stops.
            if (res.code == 0 || res.code == -1)
            {
                MsgBoxParam p = new MsgBoxParam(res.msg, MsgBoxType.Confirm);
                ViewManager.Inst.OpenView<MsgBoxView>().Display(p, Close, null);

                Timers.Inst.Remove(Update);
                return;
            }

            // At 100 percent the server message is not shown, so the `StateList` text set by the
            // Finish calls below stays.
            if (res.progress < 100)
            {
                _statesText.text = res.msg;
            }
            switch (res.stat)
            {
                // Early server stages leave step 2 running with its bar advancing.
                case (int)ModelStates.Start:
                case (int)ModelStates.Fetch:
                case (int)ModelStates.Dispatch:
                case (int)ModelStates.Export:
                    break;
                case (int)ModelStates.Process:
                case (int)ModelStates.UploadCDN:
                    // The first Process or UploadCDN reply ends step 2 and starts step 3; later
                    // ones skip this.
                    if (!_startCompress)
                    {
                        ChangeTaskStatus(2, TaskStatus.Finish);
                        ChangeTaskStatus(3, TaskStatus.Start);
                        _startCompress = true;
                    }
                    // Completion finishes steps 3 and 4, stops polling and loads the preview. The
                    // Finish of step 3 also removes `SliderStart`.
                    if (res.progress >= 100)
                    {
                        ChangeTaskStatus(3, TaskStatus.Finish);
                        ChangeTaskStatus(4, TaskStatus.Finish);

                        Timers.Inst.Remove(Update);
                        ShowModel();
                    }
                    break;
            }
        }

        // 显示模型
        private void ShowModel()
        {
            _upload.SetActive(false);
            _render.gameObject.SetActive(true);

            // `{0}` is left for the platform. For category `c` and uuid `u`, the windows URL is
            // `upload/c/u/windows/` plus the model name for `u`.
            var path = "upload/" + _modelData.Category + "/" + _uuid + "/{0}/" + UploadServer.GetModelNameByUUid(_uuid);
            string pcModelUrl = string.Format(path, "windows");
            _baseData.pcModelUrl = pcModelUrl;
            _baseData.androidModelUrl = string.Format(path, "android");
            _baseData.iosModelUrl = string.Format(path, "ios");
            _baseData.highModelUrl = string.Format(path, "high");

            // The render image shows the preview camera's texture; only the windows model is
            // loaded for the preview.
            _render.texture = _preview.CameraTexture;
            _preview.LoadModel(pcModelUrl);

            // From here on, both the button and the Enter key can start the upload.
            _btnUpload.interactable = true;

            _preview.SetAxisType(_baseData.axisType);
        }

        protected override void OnShow()
        {
        }

        // 关闭
        protected override void OnClose()
        {
            // Both timer callbacks are removed so neither runs against a closed view.
            if (Timers.Inst.Exists(Update))
            {
                Timers.Inst.Remove(Update);
            }

            if (Timers.Inst.Exists(SliderStart))
            {
                Timers.Inst.Remove(SliderStart);
            }

            // `_preview` is set to null after it is destroyed. `OnRemoveEvent` runs before this in
            // `ViewBase.Close`, so unsubscribing from it still works.
            if (_preview != null)
            {
                GameObject.Destroy(_preview.gameObject);
                _preview = null;
            }
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="go"></param>
        protected override void OnClick(GameObject go)
        {
            // `go.name` is the clicked object's name; `ViewBase` wires clicks for every Button or
            // Toggle under the view.
            switch (go.name)
            {
                case "BtnBack":
                    Close();
                    break;

                case "BtnUpload":
                    UploadModel();
                    break;
            }
        }

        // 上传模型
        private void UploadModel()
        {
            // Needed because Enter calls this too. The button is interactable only from
            // `ShowModel` until a new-model upload finishes.
            if (!_btnUpload.interactable)
            {
                return;
            }
            BlockUploadControl.Inst.UploadModel(_uuid, _baseData, (msg, data) =>
            {
                // An empty message from the server means success.
                if (string.IsNullOrEmpty(msg))
                {
                    OnUploadFinish(data);
                    return;
                }
                ViewManager.Inst.OpenView<TipView>().InitShow("上传失败");
            }, ModelDetailControl.Model.IsUpdate);
        }

        /// <summary>
        /// 模型上传成功
        /// </summary>
        /// <param name="baseData"></param>
        private void OnUploadFinish(BlockBaseData baseData)
        {
            ViewManager.Inst.CloseView<LoadingView>();

            // Updating closes this and the detail view and refreshes the list; a new model opens
            // the finish view instead, and is not saved again from here (Enter included).
            bool isUpdate = ModelDetailControl.Model.IsUpdate;
            if (isUpdate)
            {
                this.Close();
                ViewManager.Inst.CloseView<ModelDetailView>();
                BlockListControl.Model.GetChildList(string.Empty, true);

                ViewManager.Inst.OpenView<TipView>().InitShow("更新成功");
            }
            else
            {
                _btnUpload.interactable = false;
                UploadFinishControl.Inst.OpenView(baseData);

            }
        }

        // 模型属性改变
        private void OnChangeModel()
        {
            // Compares the detail view's preview model with the processed one in `_preview`; it is
            // triggered by `_preview.OnChange`.
            SetAttribute(ModelDetailControl.Model.Preview.ModelInfo, _preview.ModelInfo);
        }

        // 设置属性显示
        private void SetAttribute(ModelInfo oldInfo, ModelInfo info)
        {
            // The attribute panel is hidden in `OnOpen` and first appears on the first model
            // change.
            _attrObj.SetActive(true);
            Text oldFaces = this.GetChildComponent<Text>(_attrObj, "face");
            oldFaces.text = "原始面数:" + oldInfo.TrisCount;
            Text faces = this.GetChildComponent<Text>(_attrObj, "face1");
            faces.text = "当前面数:" + info.TrisCount;
            Text oldMemory = this.GetChildComponent<Text>(_attrObj, "tiling");
            oldMemory.text = "原始内存:" + oldInfo.GetTotalMemoryStr();
            Text memory = this.GetChildComponent<Text>(_attrObj, "tiling1");
            memory.text = "当前内存:" + info.GetTotalMemoryStr();
            Text size = this.GetChildComponent<Text>(_attrObj, "size");
            size.text = "文件大小:" + _preview.GetSizeStr();
        }

        protected override void OnRegistEvent()
        {
            // Runs from `Init` after `OnOpen`, so `_preview` already exists.
            _preview.OnChange += OnChangeModel;
            KeyEventListener.Add(KeyEvent.Enter, UploadModel);
        }
        protected override void OnRemoveEvent()
        {
            _preview.OnChange -= OnChangeModel;
            KeyEventListener.Remove(KeyEvent.Enter, UploadModel);
        }
    }
}
