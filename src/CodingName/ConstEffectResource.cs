/*
 * Effect resource entry read by RW as id, SpriteStudio flag, effect id, SE id and two replacement
 * ids.
 */
using System;


public class ConstEffectResource : ConstBaseData, System.ICloneable
{
    public bool isSpriteStudio;
    public int nEffectID;
    public int nSeID;
    public int effectReplace1;
    public int effectReplace2;

    public ConstEffectResource() {}

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        isSpriteStudio = data.RW(isSpriteStudio);
        nEffectID = data.RW_MSU(nEffectID);
        nSeID = data.RW_MSU(nSeID);
        effectReplace1 = data.RW_MSU(effectReplace1);
        effectReplace2 = data.RW_MSU(effectReplace2);
        return true;
    }

    /// <summary>
    /// MemberwiseClone copies each field, so later edits to the copy leave this instance unchanged.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}
