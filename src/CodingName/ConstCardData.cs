/*
 * Card master records and lookups over the loaded card table. RW fills each card's fields from a
 * DataRW in a fixed order. The extension methods scan the table by image id, stopping at the first
 * null slot, to get a rank or every matching card. Each card maps its stat, property and skill
 * slots to fields, builds localization keys from its id, and tests a bit in the player's
 * collection data to tell whether it has been collected.
 */
using System;
using System.Collections.Generic;

public static class ConstCardDataArrayExtension
{
    /// <summary>
    /// Returns the rank of the first card whose nImageId equals faceId, and sets noSpine when that
    /// card's nSpine is 0. With no match, or on reaching a null slot first, it returns 0 and
    /// noSpine stays false.
    /// </summary>
    public static int getRankFromFace(this ConstBaseDataArray<ConstCardData> cardData, int faceId, out bool noSpine)
    {
        noSpine = false;
        for (int i = 0; i < cardData.Length; i++)
        {
            // A null slot is taken as the end of the filled table, so entries after it are never
            // checked.
            if (cardData[i] == null)
            {
                return 0;
            }
            if (cardData[i].nImageId == faceId)
            {
                noSpine = noSpine || (cardData[i].nSpine == 0);
                return (int)cardData[i].nRank;
            }
        }
        return 0;
    }

    /// <summary>
    /// Collects every card with the given image id, in table order, up to the first null slot.
    /// Gives an empty array when none match.
    /// </summary>
    public static ConstCardData[] getConstCardDataFromFace(this ConstBaseDataArray<ConstCardData> cardData, int faceId)
    {
        List<ConstCardData> listData = new List<ConstCardData>();
        for (int i = 0; i < cardData.Length; i++)
        {
            if (cardData[i] == null)
            {
                break;
            }
            if (cardData[i].nImageId == faceId)
            {
                listData.Add(cardData[i]);
            }
        }
        return listData.ToArray();
    }
}

public class ConstCardData : ConstBaseData
{
    public int nCardBaseId = 0;
    public byte nRank = 0;
    public short nImageId = 0;
    public byte nSpine = 0;
    public byte nProperty = 0;	// enum相性
    public byte nCost = 0;
    public int nAtk = 0;
    public int nDef = 0;
    public int nSpd = 0;
    public int nVir = 0;
    public int nStg = 0;
    public int nSkillIndex_1 = 0;
    public int nSkillIndex_2 = 0;
    public int nSkillIndex_3 = 0;
    public int nSkillIndex_4 = 0;
    public int nSkillIndex_5 = 0;
    public int nSkillIndex_6 = 0;
    public int nSkillIndex_7 = 0;
    public int nSkillIndex_8 = 0;
    public int nSkillIndex_9 = 0;
    public int nSkillIndex_10 = 0;
    public byte nPropFire = 0;
    public byte nPropEarth = 0;
    public byte nPropWind = 0;
    public byte nPropWater = 0;
    public byte nPropSky = 0;
    public int nInitSkill = 0;
    public short nHp = 0;
    public byte nReleaseFlag = 0;

    /// <summary>
    /// Fields are exchanged in exactly this order, so moving or adding one shifts every field after
    /// it.
    /// </summary>
    protected override bool RW(DataRW data)
    {
        id = (int) data.RW_MS((uint)id);
        nCardBaseId = data.RW_MSU(nCardBaseId);
        nRank = data.RW_MS(nRank);
        nImageId = data.RW_MS(nImageId);
        nSpine = data.RW_MS(nSpine);
        nProperty = data.RW_MS(nProperty);
        nCost = data.RW_MS(nCost);
        nAtk = data.RW_MSU(nAtk);
        nDef = data.RW_MSU(nDef);
        nSpd = data.RW_MSU(nSpd);
        nVir = data.RW_MSU(nVir);
        nStg = data.RW_MSU(nStg);
        nSkillIndex_1 = data.RW_MSU(nSkillIndex_1);
        nSkillIndex_2 = data.RW_MSU(nSkillIndex_2);
        nSkillIndex_3 = data.RW_MSU(nSkillIndex_3);
        nSkillIndex_4 = data.RW_MSU(nSkillIndex_4);
        nSkillIndex_5 = data.RW_MSU(nSkillIndex_5);
        nSkillIndex_6 = data.RW_MSU(nSkillIndex_6);
        nSkillIndex_7 = data.RW_MSU(nSkillIndex_7);
        nSkillIndex_8 = data.RW_MSU(nSkillIndex_8);
        nSkillIndex_9 = data.RW_MSU(nSkillIndex_9);
        nSkillIndex_10 = data.RW_MSU(nSkillIndex_10);
        nPropFire = data.RW_MS(nPropFire);
        nPropEarth = data.RW_MS(nPropEarth);
        nPropWind = data.RW_MS(nPropWind);
        nPropWater = data.RW_MS(nPropWater);
        nPropSky = data.RW_MS(nPropSky);
        nInitSkill  = data.RW_MSU(nInitSkill);
        nHp = data.RW_MS(nHp);
        nReleaseFlag = data.RW_MS(nReleaseFlag);
        return true;
    }

    /// <summary>
    /// Maps the five CardParameter values to the base stats; any other value returns 0.
    /// </summary>
    public int getParamValue(CardParameter parameter)
    {
        switch (parameter)
        {
            case CardParameter.ATK:
                return nAtk;
            case CardParameter.DEF:
                return nDef;
            case CardParameter.SPD:
                return nSpd;
            case CardParameter.VIR:
                return nVir;
            case CardParameter.STG:
                return nStg;
        }
        return 0;
    }

    /// <summary>
    /// Uses the same five keys but returns the property bytes: ATK gives fire, DEF earth, SPD wind,
    /// VIR water and STG sky. Other values return 0.
    /// </summary>
    public byte getParamTrainExtValue(CardParameter parameter)
    {
        switch (parameter)
        {
            case CardParameter.ATK:
                return nPropFire;
            case CardParameter.DEF:
                return nPropEarth;
            case CardParameter.SPD:
                return nPropWind;
            case CardParameter.VIR:
                return nPropWater;
            case CardParameter.STG:
                return nPropSky;
        }
        return 0;
    }

    /// <summary>
    /// Slots are 1-based: 1 gives nSkillIndex_1 and 10 gives nSkillIndex_10, while 0 or anything
    /// above 10 returns 0.
    /// </summary>
    public int getSkillIndex(int id)
    {
        switch(id)
        {
            case 1:
                return nSkillIndex_1;
            case 2:
                return nSkillIndex_2;
            case 3:
                return nSkillIndex_3;
            case 4:
                return nSkillIndex_4;
            case 5:
                return nSkillIndex_5;
            case 6:
                return nSkillIndex_6;
            case 7:
                return nSkillIndex_7;
            case 8:
                return nSkillIndex_8;
            case 9:
                return nSkillIndex_9;
            case 10:
                return nSkillIndex_10;
        }
        return 0;
    }

    /// <summary>
    /// The key is the prefix plus the decimal id, so id 12 looks up MSG_BUSHO_NAME_12. The reading
    /// and category-name getters below follow the same pattern.
    /// </summary>
    public string GetName()
    {
        return LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_NAME_" + this.id.ToString());
    }

    public string GetRead()
    {
        return LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_READ_" + this.id.ToString());
    }

    public string GetCatName()
    {
        return LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATNAME_" + this.id.ToString());
    }

    /// <summary>
    /// collectionData is a bitset of 32-bit words indexed by id minus one. For id 40, idx 39 lands
    /// in word 1 at bit 7, mask 128. A word past the end of the list counts as not collected.
    /// </summary>
    public bool IsComplete()
    {
        List<int> ibg = GameData.Instance.collectionData;
        int idx = id - 1;

        int sec = idx / 32;
        if (sec >= ibg.Count) { return false; }
        int mask = 1 << (idx % 32);

        return (ibg[sec] & mask) != 0;
    }
}
