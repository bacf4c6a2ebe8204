// Stand-in for Unity's UnityEngine.Matrix4x4 (engine host, not rebuilt): a 4x4 matrix value (data holder for material properties).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public void SetRow(int i, Vector4 v)
        {
            switch (i)
            {
                case 0: m00 = v.x; m01 = v.y; m02 = v.z; m03 = v.w; break;
                case 1: m10 = v.x; m11 = v.y; m12 = v.z; m13 = v.w; break;
                case 2: m20 = v.x; m21 = v.y; m22 = v.z; m23 = v.w; break;
                case 3: m30 = v.x; m31 = v.y; m32 = v.z; m33 = v.w; break;
                default: throw new IndexOutOfRangeException("Invalid row index!");
            }
        }
    }
}
