public class ConstNpcCardData : ConstBaseData
{
    // skip
    // s名称
    // n表記順
    // n飼育
    // n出撃
    public int nCardId; // n武将基本データid
    public uint nImageId = 0; // n画像ID
    public int nMaxHp = 0; // n最大HP
    public int nAtk = 0; // n攻撃
    public int nDef = 0; // n防御
    public int nSpd = 0; // n速度
    public int nStg = 0; // n策略
    public int nVir = 0; // n威厳
    public int nSkillIndex1 = 0; // n特技１
    public int nSkillIndex2 = 0; // n特技２
    public int nSkillIndex3 = 0; // n特技３
    /*
n武将基本データid	nCardData_base_id
n画像ID	potrate_id
n最大HP	max_hp
n攻撃	Attack
n防御	Defense
n速度	Speed
n策略	Tactics
n威厳	Authority
n特技１	sp_skill_1
n特技２	sp_skill_2
n特技３	sp_skill_3
    */

    public ConstNpcCardData()
    {
        id = 0;
		nCardId = 0;
		nImageId = 0;
		nMaxHp = 0;
		nAtk = 0;
		nDef = 0;
		nSpd = 0;
		nStg = 0;
		nVir = 0;
		nSkillIndex1 = 0;
		nSkillIndex2 = 0;
		nSkillIndex3 = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        nCardId = data.RW_MSU(nCardId);
		nImageId = data.RW_MS(nImageId);
        nMaxHp = data.RW_MSU(nMaxHp);
        nAtk = data.RW_MSU(nAtk);
        nDef = data.RW_MSU(nDef);
        nSpd = data.RW_MSU(nSpd);
        nStg = data.RW_MSU(nStg);
        nVir = data.RW_MSU(nVir);
        nSkillIndex1 = data.RW_MSU(nSkillIndex1);
        nSkillIndex2 = data.RW_MSU(nSkillIndex2);
        nSkillIndex3 = data.RW_MSU(nSkillIndex3);
        return true;
    }

    public CardData getCardData()
    {
        var ret = new CardData();
        ret.id = nCardId;
        ret.nMaxHp = (short)nMaxHp;
        ret.nParameters[(int)CardParameter.ATK] = nAtk;
        ret.nParameters[(int)CardParameter.DEF] = nDef;
        ret.nParameters[(int)CardParameter.SPD] = nSpd;
        ret.nParameters[(int)CardParameter.VIR] = nVir;
        ret.nParameters[(int)CardParameter.STG] = nStg;
        ret.nSkillIndex[0] = nSkillIndex1;
        ret.nSkillIndex[1] = nSkillIndex2;
        ret.nSkillIndex[2] = nSkillIndex3;
        return ret;
    }
}
