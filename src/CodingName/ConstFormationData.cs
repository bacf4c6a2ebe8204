/// <summary>
/// Formation record holding a name, its reading and comments, then five unit x/y byte pairs, a
/// movement algorithm, five strategy detail ids and two effect id/value pairs. RW exchanges these
/// after the id in exactly this order, so moving a field shifts all later ones. The constructor
/// sets the strings to empty, so a record that has not been read holds no null strings.
/// getStrategyOfPos takes a 0-based position from 0 to 4. Any other value, negative or above 4,
/// falls through default to the first strategy, so 7 returns strategy_detail_id_1 rather than 0.
/// </summary>
public class ConstFormationData : ConstBaseData
{
    public string name;
    public string yomigana;
    public string comments;
    public byte  unit_1_x;
    public byte  unit_1_y;
    public byte  unit_2_x;
    public byte  unit_2_y;
    public byte  unit_3_x;
    public byte  unit_3_y;
    public byte  unit_4_x;
    public byte  unit_4_y;
    public byte  unit_5_x;
    public byte  unit_5_y;
    public byte  move_algo;
    public byte  strategy_detail_id_1;
    public byte  strategy_detail_id_2;
    public byte  strategy_detail_id_3;
    public byte  strategy_detail_id_4;
    public byte  strategy_detail_id_5;
    public byte  formation_effect_id_1;
    public byte  effect_value_1;
    public byte  formation_effect_id_2;
    public byte  effect_value_2;
    
    public ConstFormationData()
    {
        id = 0;
        name = string.Empty;
        yomigana = string.Empty;
        comments = string.Empty;
        unit_1_x = 0;
        unit_1_y = 0;
        unit_2_x = 0;
        unit_2_y = 0;
        unit_3_x = 0;
        unit_3_y = 0;
        unit_4_x = 0;
        unit_4_y = 0;
        unit_5_x = 0;
        unit_5_y = 0;
        move_algo = 0;
        strategy_detail_id_1 = 0;
        strategy_detail_id_2 = 0;
        strategy_detail_id_3 = 0;
        strategy_detail_id_4 = 0;
        strategy_detail_id_5 = 0;
        formation_effect_id_1 = 0;
        effect_value_1 = 0;
        formation_effect_id_2 = 0;
        effect_value_2 = 0;
    }

    protected override bool RW(DataRW data)
    {
        id = data.RW_MSU(id);
        name = data.RW(name);
        yomigana = data.RW(yomigana);
        comments = data.RW(comments);
        unit_1_x = data.RW_MS(unit_1_x);
        unit_1_y = data.RW_MS(unit_1_y);
        unit_2_x = data.RW_MS(unit_2_x);
        unit_2_y = data.RW_MS(unit_2_y);
        unit_3_x = data.RW_MS(unit_3_x);
        unit_3_y = data.RW_MS(unit_3_y);
        unit_4_x = data.RW_MS(unit_4_x);
        unit_4_y = data.RW_MS(unit_4_y);
        unit_5_x = data.RW_MS(unit_5_x);
        unit_5_y = data.RW_MS(unit_5_y);
        move_algo = data.RW_MS(move_algo);
        strategy_detail_id_1 = data.RW_MS(strategy_detail_id_1);
        strategy_detail_id_2 = data.RW_MS(strategy_detail_id_2);
        strategy_detail_id_3 = data.RW_MS(strategy_detail_id_3);
        strategy_detail_id_4 = data.RW_MS(strategy_detail_id_4);
        strategy_detail_id_5 = data.RW_MS(strategy_detail_id_5);
        formation_effect_id_1 = data.RW_MS(formation_effect_id_1);
        effect_value_1 = data.RW_MS(effect_value_1);
        formation_effect_id_2 = data.RW_MS(formation_effect_id_2);
        effect_value_2 = data.RW_MS(effect_value_2);
        return true;
    }
    
    public byte getStrategyOfPos(int id)
    {
        switch(id)
        {
            default:
            case 0:
                return strategy_detail_id_1;
            case 1:
                return strategy_detail_id_2;
            case 2:
                return strategy_detail_id_3;
            case 3:
                return strategy_detail_id_4;
            case 4:
                return strategy_detail_id_5;
        }
    }
}
