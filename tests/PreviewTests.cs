using System.Reflection;
using Assets.QuateDor.ZHouse.House3D.Camera3D;
using Assets.QuateDor.ZHouse.View.AdjustTexture;
using Assets.QuateDor.ZHouse.View.Example;
using Assets.QuateDor.ZHouse.View.Loading;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace ZHouse.Tests
{
    public class PreviewTests
    {
        const string Render = "UpExampleView/Content/Render";

        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Loop.RunFrame();
        }

        static void Press(int button, bool down)
        {
            InputState.SetMouseButton(button, down);
            Loop.RunFrame();
        }

        /// <summary>Drags the render image by dx, dy with a button, over a few frames, and lets go.</summary>
        static void DragOnRender(int button, float dx, float dy)
        {
            Ui.DragPointer(Render, new Vector2(dx, dy), button);
            Loop.RunFrame();
        }

        static Vector3 TargetOf(Camera3DCtrl ctrl)
        {
            var field = typeof(Camera3DCtrl).GetField("_target", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((Transform)field.GetValue(ctrl)).position;
        }

        [Fact]
        public void DragRotatesWheelZoomsDoubleClickResetsAndTogglesShow()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Model");
                app.Click("BtnNew");
                app.PickFile("UpBtn", App.DataFile("cube.fbx"));
                Assert.NotNull(app.View<AdjustTextureView>());
                app.Click("MakeSureBtn");

                var cam = app.Find("ModelPreview(Clone)/Camera").transform;
                var ctrl = cam.GetComponent<Camera3DCtrl>();
                InputState.MousePosition = new Vector3(900, 500, 0);
                Ui.Hover(Render, true);
                Frames(60);
                var yaw = cam.eulerAngles.y;
                var start = TargetOf(ctrl);
                float Distance() => Vector3.Distance(cam.position, TargetOf(ctrl));

                // A left drag to the right turns the camera about the target (250 degrees a screen width);
                // the easing after release goes on until the yaw is there.
                DragOnRender(0, 192, 0);
                Frames(60);
                Assert.InRange(Mathf.DeltaAngle(yaw, cam.eulerAngles.y), 24f, 25.5f);
                Assert.Equal(start, TargetOf(ctrl));

                // One notch of the wheel towards the screen brings the camera nearer, one away takes it back.
                var far = Distance();
                InputState.ScrollDelta = 1;
                Frames(90);
                var near = Distance();
                Assert.InRange(far - near, 0.5f, 1.5f);
                InputState.ScrollDelta = -1;
                Frames(90);
                Assert.InRange(Distance(), far - 0.2f, far + 0.2f);

                // A right drag moves the target across the floor; a double click puts it back where the model placed it.
                DragOnRender(1, 300, 0);
                Frames(30);
                Assert.NotEqual(start.x, TargetOf(ctrl).x, 2);
                Frames(30);
                Press(0, true);
                Press(0, false);
                Press(0, true);
                Press(0, false);
                Frames(60);
                Assert.Equal(start, TargetOf(ctrl));
                Assert.InRange(Distance(), far - 0.2f, far + 0.2f);

                // A notch just before the pointer leaves the image zooms one notch and then stops.
                InputState.ScrollDelta = 1;
                Loop.RunFrame();
                Ui.Hover(Render, false);
                Frames(90);
                var left = Distance();
                Assert.InRange(far - left, 0.8f, 1.2f);
                Frames(60);
                Assert.Equal(left, Distance(), 3);

                // The house and box toggles show and hide the room and the size box.
                var house = app.Find("ModelPreview(Clone)/Model").transform.parent.Find("Scene").gameObject;
                var cube = app.Find("ModelPreview(Clone)/Model/Cube");
                Assert.False(house.activeSelf);
                Assert.Null(cube);
                app.Click("ShowHouse");
                Assert.True(house.activeSelf);
                app.Click("ShowCube");
                Assert.NotNull(app.Find("ModelPreview(Clone)/Model/Cube"));
                app.Click("ShowHouse");
                app.Click("ShowCube");
                Assert.False(house.activeSelf);
                Assert.Null(app.Find("ModelPreview(Clone)/Model/Cube"));

                // A model loaded after a pan is aimed at from its centre again.
                DragOnRender(1, 300, 0);
                Frames(60);
                app.PickFile("UpBtn", App.DataFile("cube.fbx"));
                app.Click("MakeSureBtn");
                Assert.Equal(start, TargetOf(ctrl));
            }
        }

        [Fact]
        public void TutorialPlaysPausesAndStops()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Model");
                app.Click("BtnNew");
                app.Click("ShowTipBtn");
                Assert.NotNull(app.View<ExampleView>());
                Assert.Null(app.View<LoadingView>());
                var player = app.Find("ExampleView/VideoPlayer").GetComponent<VideoPlayer>();
                var slider = app.Find("ExampleView/VideoTexture/Slider").GetComponent<Slider>();
                Assert.True(player.isPlaying);

                app.Wait(3);
                Assert.Equal("00:03/00:10", app.TextOf("VideoTexture/Time"));
                Assert.InRange(slider.value, 0.25f, 0.35f);

                app.Click("PauseBtn");
                Assert.False(player.isPlaying);
                Assert.NotNull(app.Find("VideoTexture/PlayBtn"));
                Assert.Null(app.Find("VideoTexture/PauseBtn"));
                app.Wait(2);
                Assert.Equal("00:03/00:10", app.TextOf("VideoTexture/Time"));

                app.Click("PlayBtn");
                Assert.True(player.isPlaying);
                app.Wait(2);
                Assert.Equal("00:05/00:10", app.TextOf("VideoTexture/Time"));

                app.Click("StopBtn");
                Assert.False(player.isPlaying);
                Assert.Equal("00:00/00:10", app.TextOf("VideoTexture/Time"));
                Assert.Equal(0, slider.value);
                Assert.NotNull(app.Find("VideoTexture/PlayBtn"));
                Assert.Null(app.Find("VideoTexture/PauseBtn"));

                // Played to the end, the view turns back to its play button.
                app.Click("PlayBtn");
                app.Wait(11);
                Assert.False(player.isPlaying);
                Assert.Equal("00:10/00:10", app.TextOf("VideoTexture/Time"));
                Assert.NotNull(app.Find("VideoTexture/PlayBtn"));

                app.Click("CloseBtn");
                Assert.Null(app.View<ExampleView>());
            }
        }
    }
}
