/*
 * Measures a model. The constructor gets triangle and vertex counts and a size from ModelUtil and
 * rescales that size, and the memory helpers format mesh and texture estimates as text. A null
 * model leaves every count and size at zero.
 */
using UnityEngine;

namespace Assets.QuateDor.ZHouse.Model
{
    public class ModelInfo
    {
        private readonly GameObject _model;
        public int TrisCount;
        public int VertsCount;

        public Vector3 Size;
        public Vector3 ModelSize;
        public ModelInfo(GameObject go,bool fbx=true)
        {
            _model = go;
            if(_model==null)
                return;
            var faceZ=ModelUtil.GetTrisVerts(go, out TrisCount, out VertsCount, out Size);
            // For an FBX, y and z first swap when faceZ exceeds 1 in magnitude. Size then becomes
            // one hundredth of the measured size and ModelSize ten times it, so (200, 100, 300)
            // gives Size (2, 1, 3) and ModelSize (2000, 1000, 3000).
            if (fbx)
            {
                if(Mathf.Abs(faceZ)>1.0f)
                    Size = new Vector3(Size.x, Size.z, Size.y);
                ModelSize = Size*10;
                Size *= 0.01f;
            }
            else
            {
                if (Mathf.Abs(go.transform.localEulerAngles.x) > 1.0f)
                    Size = new Vector3(Size.x, Size.z, Size.y);
                ModelSize = Size*1000;
            }
        }

        public GameObject Model
        {
            get { return _model; }
        }

        public int GetMeshMemory()
        {
            return ModelUtil.GetMeshMemory(TrisCount, VertsCount);
        }

        public string GetMeshMemoryStr()
        {
            return GetMemoryStr(GetMeshMemory());
        }

        public string GetTextureMemoryStr()
        {
            return GetMemoryStr(GetTextureMemory());
        }

        public string GetTotalMemoryStr()
        {
            return GetMemoryStr(GetTextureMemory() + GetMeshMemory());
        }

        public int GetTextureMemory()
        {
            if (_model == null)
                return 0;
            return ModelUtil.GetTextureMemory(_model);
        }

        /// <summary>
        /// Above 1,048,576 bytes the text is in megabytes with two decimals, and otherwise in
        /// kilobytes with one. For example, 1,572,864 gives "1.50M" and 2048 gives "2.0KB".
        /// </summary>
        private string GetMemoryStr(int memory)
        {
            if (memory > 1024*1024)
                return (memory/1024.0f/1024.0f).ToString("0.00") + "M";
            return (memory/1024f).ToString("0.0") + "KB";
        }
    }
}
