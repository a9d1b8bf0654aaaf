/*
 * Makes sure an external model tool is present and runs it. OpenView stores the server's update
 * response. If the tool file already exists with the expected MD5, it is launched and the app
 * quits; otherwise DownloadView opens. The view downloads the tool with a time query, shows
 * progress, saves the bytes through SaveFile, checks the MD5, then runs the tool and quits,
 * showing a message box on a failure. In the Windows editor the tool sits in the project root;
 * elsewhere it sits in a folder under the user's application data.
 */
using System;
using System.Diagnostics;
using System.IO;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.FileManage;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.MsgBox;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;
using Debug = UnityEngine.Debug;

namespace Assets.QuateDor.ZHouse.View.Download
{
    public class DownloadControl : ControlBase<DownloadControl,DownloadModel> {
        // 下载文件夹及工具名
        private string _toolName = "ModelTool.exe";
        private string _toolDir = "ModelTool";

        public void OpenView(ToolUpdateResponse data)
        {
            // Set first because DownloadView reads ToolData from the model when it opens.
            Model.ToolData = data;
            // 工具存在
            if (File.Exists(ToolPath) && FileUtility.MatchFileMd5(ToolPath, data.toolSetupMD5))
            {
                // A missing file, or one whose hash differs (stale or partial), falls through to
                // downloading instead.
                StartUpdate();
            }
            else
            {
                ViewManager.Inst.OpenView<DownloadView>();
            }
        }
        // 删除下载文件
        public void DeleteUpdateFile()
        {
            var filePath = ToolPath;
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // Logs, then rethrows the original exception to the caller.
                throw;
            }
        }

        /// <summary>
        /// Overwrites any existing tool file. It returns the path on success and an empty string on
        /// failure, which LoadNewFile treats as a save error.
        /// </summary>
        public string SaveFile(byte[] bytes)
        {
            var filePath = ToolPath;
            try
            {
                File.WriteAllBytes(filePath, bytes);
                return  filePath;
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
                
            }
            return string.Empty;
        }

        /// <summary>
        /// The process is started before quitting, so the tool outlives the app.
        /// </summary>
        public void StartUpdate()
        {
            Process.Start(ToolPath);
            KeyEventListener.Quit();
        }

        /// <summary>
        /// Each read may create the application-data folder as a side effect, so writes to the path
        /// have a directory to land in.
        /// </summary>
        private string ToolPath
        {
            get
            {
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    return Application.dataPath + "/../" + _toolName;
                }

                // 改为当前用户目录下
                var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/"+ _toolDir;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path + "/" + _toolName;
                
            }
        }
        


    }

    public class DownloadModel : ModelBase {
        public ToolUpdateResponse ToolData;
    }

    public class DownloadView : ViewBase {
        private Image _progress;
        private Text _txProgress;
        private DownloadModel _model;

        protected override void OnOpen() {
            _progress = GetChildComponent<Image>(ViewObj, "Content/Progress");
            _txProgress = GetChildComponent<Text>(_progress.gameObject, "Image/Text");
            _model = DownloadControl.Model;
            // The download begins as soon as the view opens, using the URL from the stored
            // response.
            Timers.Inst.StartCoroutine(LoadNewFile(_model.ToolData.toolDownloadUrl));
        }

        
        private System.Collections.IEnumerator LoadNewFile(string url) {
            // A current timestamp makes each request URL different, so no cached copy of an older
            // tool is returned.
            url = url + "?time=" + System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            WWW www = new WWW(url);
            // Polled once per frame, updating the bar until the request finishes.
            while (!www.isDone) {
                SetProgress(www.progress);
                yield return null;
            }
            if (string.IsNullOrEmpty(www.error))
            {
                // The hash is checked on the file as written to disk, not on the downloaded bytes.
                var filePath = DownloadControl.Inst.SaveFile(www.bytes);
                if (string.IsNullOrEmpty(filePath))
                {
                    ViewManager.Inst.OpenView<MsgBoxView>().Display("保存程序失败", null, "确定");
                }
                // 验证文件
                else if (!FileUtility.MatchFileMd5(filePath, _model.ToolData.toolSetupMD5))
                {
                    ViewManager.Inst.OpenView<MsgBoxView>().Display("下载文件的MD5错误", null, "确定");
                }
                else 
                {

                    // The view closes before the tool starts and the app quits.
                    Close();
                    Process.Start(filePath);
                    KeyEventListener.Quit();
                }
            }
            else
            {
                ViewManager.Inst.OpenView<MsgBoxView>().Display(www.error, null, "确定");
            }
            // 释放内存
            www.Dispose();
        }

        private void SetProgress(float progress)
        {
            // For example, 0.456 shows "46%" and sets the bar width to 136.8 of a full 300.
            _txProgress.text = (progress*100).ToString("0") + "%";
            _progress.SetSizeDeltaX(300*progress);
        }
    }
}
