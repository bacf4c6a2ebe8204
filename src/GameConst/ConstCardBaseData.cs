/*
 * Card row holding breed, sex, assigned daimyo, birthplace, role, growth, parent and spouse card
 * ids, marriage flag, troop type, five liked and five disliked items, personality and a type byte.
 * One RW reads and writes these in that order, so the layout always holds exactly five likes and
 * five dislikes. The getters build localisation keys from these values, and several return ー when
 * the value is 0.
 */
using UnityEngine;

public class ConstCardBaseData : ConstBaseData
{
    public byte nCatType;           // 猫種
    public byte nSex;               // 性別
    public byte nAssignDaimyoIndex; // 配属大名
    public int nNativeMapIndex;     // 出生地
    public byte nJob;               // 戦場での役割 BaseConstData.table.CAT_JOB参照
    public byte nGrowth;            // 成長タイプ
    public int nFatherIndex;        // 父親
    public int nMotherIndex;        // 母親
    public int nMarriageIndex;      // 配偶者
    public byte nAffinity;          // 婚姻フラグ
    public byte nMilType;           // 兵科 BaseConstData.table.MIL_TYPE参照
    public int[] nLike;             // 好きなもの
    public int[] nDislike;          // 嫌いなもの
    public byte nEgo;               // 性格 BaseConstData.table.EGO参照
    public byte nType;

    public ConstCardBaseData()
    {
        nCatType = 0;
        nSex = 0;
        nAssignDaimyoIndex = 0;
        nNativeMapIndex = 0;
        nJob = 0;
        nGrowth = 0;
        nFatherIndex = 0;
        nMotherIndex = 0;
        nMarriageIndex = 0;
        nAffinity = 0;
        nMilType = 0;
        // Fixed at five entries each because RW reads and writes exactly indexes 0 to 4; resizing
        // these arrays needs matching RW changes.
        nLike = new int[5];
        nDislike = new int[5];
        nEgo = 0;
        nType = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = (int)data.RW_MS((uint)id);
        nCatType = data.RW_MS(nCatType);
        nSex = data.RW_MS(nSex);
        nAssignDaimyoIndex = data.RW_MS(nAssignDaimyoIndex);
        nNativeMapIndex = data.RW_MSU(nNativeMapIndex);
        nJob = data.RW_MS(nJob);
        nGrowth = data.RW_MS(nGrowth);
        nFatherIndex = data.RW_MSU(nFatherIndex);
        nMotherIndex = data.RW_MSU(nMotherIndex);
        nMarriageIndex = data.RW_MSU(nMarriageIndex);
        nAffinity = data.RW_MS(nAffinity);       // 婚姻フラグ
        nMilType = data.RW_MS(nMilType);
        nLike[0] = data.RW_MSU(nLike[0]);
        nLike[1] = data.RW_MSU(nLike[1]);
        nLike[2] = data.RW_MSU(nLike[2]);
        nLike[3] = data.RW_MSU(nLike[3]);
        nLike[4] = data.RW_MSU(nLike[4]);
        nDislike[0] = data.RW_MSU(nDislike[0]);
        nDislike[1] = data.RW_MSU(nDislike[1]);
        nDislike[2] = data.RW_MSU(nDislike[2]);
        nDislike[3] = data.RW_MSU(nDislike[3]);
        nDislike[4] = data.RW_MSU(nDislike[4]);
        nEgo = data.RW_MS(nEgo);
        nType = data.RW_MS(nType);
        return true;
    }

    // 名前取得
    public string GetCatName()
    {
        // The key uses the unpadded id, so id 12 gives MSG_BUSHO_BASE_CATNAME_12; there is no zero
        // check here.
        return LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_BASE_CATNAME_" + id.ToString());
    }

    // 猫種名取得
    public string GetCatBreed()
    {
        // Breed 0 shows ー; otherwise the key is padded to three digits, so breed 5 gives
        // MSG_BUSHO_CATBREED_005.
        return nCatType == 0 ? "ー" : LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_CATBREED_" + nCatType.ToString("000"));
    }

    // 部隊種類（兵科）
    public string GetTroopType()
    {
        // Troop type, job and personality keys use the raw unpadded value and have no zero
        // fallback.
        return LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_TROOPS_TYPE_" + nMilType.ToString());
    }

    // 職業
    public string GetOccupation()
    {
        return LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_OCCUPATION_" + nJob.ToString());
    }

    // 性格
    public string GetPersonality()
    {
        return LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_PERSONALITY_" + nEgo.ToString());
    }

    // 出生領地
    public string GetOrigin()
    {
        // Birthplace and daimyo also map 0 to ー and use unpadded values.
        return nNativeMapIndex == 0 ? "ー" : LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_ORIGIN_" + nNativeMapIndex.ToString());
    }

    // 出仕大名名取得
    public string GetDaimyo()
    {
        return nAssignDaimyoIndex == 0 ? "ー" : LocalizationManager.instance.GetLocalizedValue("MSG_DAIMYO_DAIMYO_" + nAssignDaimyoIndex.ToString());
    }

    // 父親取得
    public string GetFather()
    {
        // Father, mother and spouse resolve through the same name key as GetCatName, so each holds
        // another card's id; 0 means none and shows ー.
        return nFatherIndex == 0 ? "ー" : LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_BASE_CATNAME_" + nFatherIndex.ToString());
    }

    // 母親取得
    public string GetMother()
    {
        return nMotherIndex == 0 ? "ー" : LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_BASE_CATNAME_" + nMotherIndex.ToString());
    }

    // 配偶者取得
    public string GetSpouse()
    {
        return nMarriageIndex == 0 ? "ー" : LocalizationManager.instance.GetLocalizedValue("MSG_BUSHO_BASE_CATNAME_" + nMarriageIndex.ToString());
    }
}
