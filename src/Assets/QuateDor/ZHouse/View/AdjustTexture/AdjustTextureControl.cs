/*
 * Opens the texture-adjust view for a model preview and captures a camera's output into a
 * transparent thumbnail texture. OpenView stores the preview and the hide flag in the shared model
 * before opening the view, because the view reads both while it opens. With the flag set, the view
 * is opened and then hidden at once, and it takes the capture itself. GetImage delivers the result
 * through the UpdateModelThumbnail event instead of returning it.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.Model;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.AdjustTexture
{
    public class AdjustTextureControl : ControlBase<AdjustTextureControl, AdjustTextureModel>
    {
        public void OpenView(ModelPreview preview, bool needHideview = false)
        {
            if (preview.ModelInfo?.Model == null)
            {
                ViewManager.Inst.OpenView<Tip.TipView>().InitShow("未上传模型");
                return;
            }

            Model.Preview = preview;
            Model.NeedHideview = needHideview;

            ViewManager.Inst.OpenView<AdjustTextureView>();
            if (needHideview)
            {
                ViewManager.Inst.HideView<AdjustTextureView>();
            }
        }

        public void GetImage(Camera captureCamera, Rect rect)
        {
            if (captureCamera == null)
            {
                Debug.Log("截图相机为空");
                return;
            }

            // The camera's own target is saved and restored afterwards, so the capture leaves the
            // live preview rendering as it was.
            RenderTexture backup = captureCamera.targetTexture;

            captureCamera.rect = rect;
            // The size is read back from camera.rect after the assignment, so it follows whatever
            // the camera keeps of the given rect.
            Vector2 textureSize = captureCamera.rect.size;
            Color bgColor = captureCamera.backgroundColor;
            captureCamera.backgroundColor = new Color(bgColor.r, bgColor.g, bgColor.b, 0); //透明
            RenderTexture renderTexture = new RenderTexture((int)textureSize.x, (int)textureSize.y, 32, RenderTextureFormat.ARGB32) { antiAliasing = 8 };
            captureCamera.targetTexture = renderTexture;
            captureCamera.Render();
            // ReadPixels copies from the active render texture, so this must be set after Render
            // and before the read.
            RenderTexture.active = renderTexture;

            Texture2D texture = new Texture2D((int)textureSize.x, (int)textureSize.y, TextureFormat.ARGB32, false);

            texture.ReadPixels(captureCamera.rect, 0, 0);
            texture.Apply();

            // The camera gets its old target back before the temporary texture is destroyed, so
            // the camera never points at a destroyed texture.
            captureCamera.targetTexture = backup;
            RenderTexture.active = null;
            Object.Destroy(renderTexture);
            captureCamera.backgroundColor = bgColor;
            Resources.UnloadUnusedAssets();
            // Marks in the detail model that a thumbnail has been set, then hands the texture to
            // event listeners.
            ModelDetailControl.Model.IsSetThumbnail = true;
            EventDispatcher.Trigger(ViewEvent.UpdateModelThumbnail, texture);
        }
    }
}
