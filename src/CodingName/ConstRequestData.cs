/// <summary>
/// Request record with a type, count, affection reward, three skill/rate pairs, a release id,
/// reward type and id, and an image id, read by RW in that order after the id. REQUEST_LIMIT splits
/// request ids in the conversation lookup: ids up to 16 use the per-daimyo friend levels.
/// hasKillerSkill is true only while GameWorkData.Instance.isNonDaimyo is set and at least one pair
/// has both a positive skill id and a positive rate. getKillerSkillId and getKillerSkillRate take a
/// 0-based slot from 0 to 2, so slot 1 gives skill_id_2 and rate_2. Any other slot returns 0.
/// </summary>
public class ConstRequestData : ConstBaseData
{
    // n要求種別
    // n数
    // n好感度取得値
    // nスキル要素ID
    // n倍率1
    // nスキル要素ID2 
    // n倍率２
    // nスキル要素ID3
    // n倍率３
    // n開放ID
    // 依頼報酬区分
    // 依頼報酬ID
    // 依頼画像ID
    public const int REQUEST_LIMIT = 16;
    
    public int type;
    public int count;
    public int affection_reward_id;
    public int skill_id_1;
    public int rate_1;
    public int skill_id_2;
    public int rate_2;
    public int skill_id_3;
    public int rate_3;
    public int release_id;

    public int reward_type;
    public int reward_id;
    public int image_id;
    
    public ConstRequestData()
    {
        id = 0;
        type = 0;
        count = 0;
        affection_reward_id = 0;
        skill_id_1 = 0;
        rate_1 = 0;
        skill_id_2 = 0;
        rate_2 = 0;
        skill_id_3 = 0;
        rate_3 = 0;
        release_id = 0;
        reward_type = 0;
        reward_id = 0;
        image_id = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        type = data.RW_MSU(type);
        count = data.RW_MSU(count);
        affection_reward_id = data.RW_MSU(affection_reward_id);
        skill_id_1 = data.RW_MSU(skill_id_1);
        rate_1 = data.RW_MSU(rate_1);
        skill_id_2 = data.RW_MSU(skill_id_2);
        rate_2 = data.RW_MSU(rate_2);
        skill_id_3 = data.RW_MSU(skill_id_3);
        rate_3 = data.RW_MSU(rate_3);
        release_id = data.RW_MSU(release_id);
        reward_type = data.RW_MSU(reward_type);
        reward_id = data.RW_MSU(reward_id);
        image_id = data.RW_MSU(image_id);
        return true;
    }
    
    public bool hasKillerSkill()
    {
        if(GameWorkData.Instance.isNonDaimyo)
 	    {
	   		return (skill_id_1 > 0 && rate_1 > 0) || (skill_id_2 > 0 && rate_2 > 0) || (skill_id_3 > 0 && rate_3 > 0);
	    }
        return false;
    }
    
    public int getKillerSkillId(int id)
    {
        switch(id)
        {
            case 0:
            return skill_id_1;
            
            case 1:
            return skill_id_2;
            
            case 2:
            return skill_id_3;
        }

        return 0;
    }

    public int getKillerSkillRate(int id)
    {
	    switch(id)
	    {
		    case 0:
			    return rate_1;
		
		    case 1:
			    return rate_2;
		
		    case 2:
			    return rate_3;
	    }

	    return 0;
    }
}
