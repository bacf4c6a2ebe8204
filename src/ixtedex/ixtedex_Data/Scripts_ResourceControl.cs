/*
 * Shares one MaterialPropertyBlock and cached shader property IDs. Get creates the block once and
 * clears it on later calls, so a caller must finish with it before anyone calls Get again.
 */
using UnityEngine;

public class TempMaterialPropertyBlock
{
    private static MaterialPropertyBlock m_mpb = null;

    ///共用プロパティ
    public static int ID_Color      = Shader.PropertyToID("_Color");
    public static int ID_ImageTex   = Shader.PropertyToID("_ImageTex");

    ///マテリアルプロパティ
    ////撮影
    public static int ID_FrameColor    = Shader.PropertyToID("_FrameColor");

    /// <summary>
    /// 一時的なマテリアルプロパティ参照
    /// </summary>
    /// <returns></returns>
    public static MaterialPropertyBlock Get()
    {
        if (m_mpb == null)
        {
            m_mpb = new MaterialPropertyBlock();
        }
        else
        {
            m_mpb.Clear();
        }

        return m_mpb;
    }

}
