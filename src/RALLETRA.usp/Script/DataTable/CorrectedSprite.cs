/*
 * Holds a named sprite under an integer hash, so these entries can be sorted or searched by that
 * hash.
 */
using UnityEngine;
using System;
/// <summary>  
/// TextureAtlasの補正情報を入れておく.  
/// 分割位置に端数が生まれ境界線が見える問題を回避するための補正  
/// </summary>  
[Serializable]
public class CorrectedSprite : System.IComparable
{
    public int hash { get; set; }
    public string name;
    public Sprite sprite;

    #region IComparable メンバー

    public int CompareTo(object obj)
    {
        // Orders entries by ascending hash alone; name and sprite play no part.
        return hash.CompareTo(((CorrectedSprite)obj).hash);
    }

    #endregion
}
