/*
 * Plays a tutorial video from a URL inside a view. On show, a coroutine opens a loading view,
 * points the player at the URL, binds its target texture to the raw image, and plays once
 * preparation completes. While registered, a per-frame update refreshes the minutes:seconds label
 * and the progress slider. Clicks are dispatched by object name to close, play, pause or stop, and
 * the play and pause buttons are swapped to match.
 */
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.Example
{
    public class ExampleView : ViewBase
    {
        private VideoPlayer _videoPlayer;
        private RawImage _rawImage;
        private Text _timeText;
        private GameObject _playBtn;
        private GameObject _pauseBtn;
        private Slider _videoSlider;

        public ExampleView() : base(ViewLayer.Middle,ViewMode.None) {}

        protected override void OnOpen()
        {
            _videoPlayer=GetChildComponent<VideoPlayer>(ViewObj, "VideoPlayer");
            _rawImage= GetChildComponent<RawImage>(ViewObj, "VideoTexture");
            _timeText=GetChildComponent<Text>(ViewObj, "VideoTexture/Time");
            _playBtn=GetChildComponent<Transform>(_rawImage.gameObject, "PlayBtn").gameObject;
            _pauseBtn = GetChildComponent<Transform>(_rawImage.gameObject, "PauseBtn").gameObject;
            _videoSlider = GetChildComponent<Slider>(_rawImage.gameObject, "Slider");
        }

        protected override void OnShow()
        {
            Timers.Inst.StartCoroutine(PlayVideo());
        }

        protected override void OnClose()
        {
            
        }

        protected override void OnClick(GameObject go)
        {
            // Matches on the clicked object's name, so a renamed button no longer responds.
            switch (go.name)
            {
                case "CloseBtn":
                    _videoPlayer.Stop();
                    Close();
                    break;
                case "PlayBtn":
                    _videoPlayer.Play();
                    SetPlayState(true);
                    break;
                case "PauseBtn":
                    _videoPlayer.Pause();
                    SetPlayState(false);
                    break;
                case "StopBtn":
                    _videoPlayer.Stop();
                    SetPlayState(false);
                    break;
            }
        }
        protected override void OnRegistEvent()
        {
            Timers.Inst.AddUpdate(OnUpdate);
        }

        protected override void OnRemoveEvent()
        {
            Timers.Inst.Remove(OnUpdate);
        }

        private void OnUpdate(object ob)
        {
            _timeText.text = GetTimeStr(_videoPlayer);
            UpdateSlider(_videoPlayer);
        }

        private System.Collections.IEnumerator PlayVideo()
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("视频加载中");
            _videoPlayer.source=VideoSource.Url;
            _videoPlayer.url = "http://media.example/zhouse-model/tools/教程.mp4";
            yield return new WaitForEndOfFrame();
            _rawImage.texture = _videoPlayer.targetTexture;
            // The loading view closes and playback starts only after preparation finishes; Prepare
            // below begins it.
            _videoPlayer.prepareCompleted+= source =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                _videoPlayer.Play();
            };
            _videoPlayer.Prepare();
        }

        private string GetTimeStr(VideoPlayer player)
        {
            var curStr = GetTimeText(player.time);
            // Duration is frames over frame rate; 1500 frames at 25 fps is 60 s. A zero frame rate
            // yields 0.
            var totalTime = player.frameRate > 0 ? (float)player.frameCount/player.frameRate : 0;
            var totalStr = GetTimeText(totalTime);
            return curStr + "/" + totalStr;
        }

        /// <summary>
        /// Whole minutes and leftover seconds, each padded to two digits, so 125.7 s gives "02:05".
        /// Minutes past 99 print more digits.
        /// </summary>
        private string GetTimeText(double secends)
        {
            // 分
            var m = (int)(secends/60);
            // 秒
            var s = (int) (secends%60);

            string mStr = (m < 10 ? "0" : string.Empty) + m;
            string sStr = (s < 10 ? "0" : string.Empty) + s;
            return mStr + ":" + sStr;
        }

        private void SetPlayState(bool isPlaying)
        {
            _playBtn.SetActive(!isPlaying);
            _pauseBtn.SetActive(isPlaying);
        }

        private void UpdateSlider(VideoPlayer player)
        {
            var cur = player.time;
            var total = (float)player.frameCount/player.frameRate;
            _videoSlider.value = total > 0 ? (float)cur/total : 0;
            // Once playback has stopped within 1% of the end, it counts as finished, and the play
            // button is shown again.
            if ( _videoPlayer.isPlaying == false && Mathf.Abs(_videoSlider.value - 1) < 0.01f)
            {
                SetPlayState(false);
            }
        }
    }
}
