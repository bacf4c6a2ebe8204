/*
 * Turns replay JSON into an object whose arrays always have their fixed lengths, so playback can
 * index by unit number minus one without null or bounds checks. Create deserializes with
 * Newtonsoft.Json, pads both health arrays to 5, stats to 10 and each scene's targets to 3,
 * replaces null stats and targets with empty instances, and looks up card data for each occupied
 * slot. Turn and Scene are structs, so every padded copy has to be written back into its list.
 * total_turn ends up clamped to the number of turns actually present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 戦闘リプレイデータ（サーバーの DownloadReplay の rp: JSON）
/// ユニット番号は 1～5 が味方、6～10 が敵（配列の添字は番号 - 1）
/// </summary>
public class CationBattleReplayData
{
	public const int UNIT_NUM = 10;
	public const int TARGET_NUM = 3;

	// Scene.extra のフラグ
	public enum ExtraBit
	{
		PROTECT = 1,	// 庇う (targets[1] が庇った者)
		COUNTER = 2,	// 反撃 (targets[2] があれば援護射撃)
		REFLECT = 4,	// 反射
	}

	public static bool isExtraBitFlag(ExtraBit bit, int extra)
	{
		// Tests one bit of extra; for example extra 3 has PROTECT and COUNTER set but not REFLECT.
		return (extra & (int)bit) != 0;
	}

	// ユニットの能力
	public class Stats
	{
		public int cat;			// ConstCardData id (0: 空き)
		public int maxhealth;
		public int atk;
		public int def;
		public int spd;
		public int vir;
		public int stg;
	}

	// 行動の対象
	public class Target
	{
		public int id;			// ユニット番号 (0: 無し)
		public int damage;		// ダメージ (マイナスで回復, 0で回避)
		public int effect;		// bit0:会心 bit1～:ステータス変化 (DumController.getReactionList)
		public int dot;			// 行動後の継続ダメージ
	}

	// 1ユニットの1行動
	public struct Scene
	{
		public int scene;
		public int active;		// 行動するユニット番号
		public int partner;		// 連携の相手 (0: 無し)
		public int skill;		// ConstSkillData id (0: 行動無し)
		public int x;			// 移動先
		public int y;
		public int dot;			// 行動前の継続ダメージ
		public int charge;		// 合戦ゲージの増加
		public int state;		// 行動後の状態 (DumController.updateStatus)
		public int extra;		// ExtraBit
		public Target[] targets;
	}

	// 1ターン (値型: 再生前の既定値は turn 0)
	public struct Turn
	{
		public int turn;
		public List<Scene> scenes;
	}

	public int result;				// 勝敗 (BattleResult.init)
	public int weather;				// 0: 晴れ 1～: 雨
	public int land_type;			// 戦場 (BattleBGIcon)
	public int player_side;
	public int player_formation;	// ConstFormationData id
	public int opponent_formation;
	public int player_leader;		// 大将のユニット番号 (1～5)
	public int opponent_leader;		// 大将のユニット番号 (1～5)
	public int[] player_healths;	// 開始時のHP
	public int[] opponent_healths;
	public Stats[] stats;
	public int total_turn;
	public List<Turn> turns;

	// stats[].cat から引いたカード（空きは null）
	[JsonIgnore]
	public ConstCardData[] cardData;
	[JsonIgnore]
	public ConstCardBaseData[] cardBaseData;

	/// <summary>
	/// JSONから作る（足りない配列は空きで埋める）
	/// </summary>
	public static CationBattleReplayData Create(string json)
	{
		// Nothing here catches exceptions, so malformed JSON throws to the caller; a JSON null
		// yields null and returns early.
		CationBattleReplayData data = JsonConvert.DeserializeObject<CationBattleReplayData>(json);
		if (data == null)
		{
			return null;
		}

		// Each side has UNIT_NUM / 2 = 5 slots; a missing or shorter array becomes a zero-filled
		// array of 5, while a longer one is kept as it is.
		data.player_healths = Fill(data.player_healths, UNIT_NUM / 2);
		data.opponent_healths = Fill(data.opponent_healths, UNIT_NUM / 2);
		// A stats array longer than 10 is kept; a shorter one is padded with nulls, which the loop
		// below turns into empty Stats with cat 0.
		if (data.stats == null || data.stats.Length < UNIT_NUM)
		{
			Stats[] stats = new Stats[UNIT_NUM];
			for (int i = 0; i < UNIT_NUM; i++)
			{
				stats[i] = (data.stats != null && i < data.stats.Length) ? data.stats[i] : null;
			}
			data.stats = stats;
		}

		data.cardData = new ConstCardData[UNIT_NUM];
		data.cardBaseData = new ConstCardBaseData[UNIT_NUM];
		for (int i = 0; i < UNIT_NUM; i++)
		{
			if (data.stats[i] == null)
			{
				data.stats[i] = new Stats();
			}
			// cat 0 marks an empty slot and leaves both card entries null; cardBaseData is looked
			// up only when the card itself was found.
			if (data.stats[i].cat > 0)
			{
				data.cardData[i] = ConstData.Instance.cardData[data.stats[i].cat];
				if (data.cardData[i] != null)
				{
					data.cardBaseData[i] = ConstData.Instance.cardBaseData[data.cardData[i].nCardBaseId];
				}
			}
		}

		if (data.turns == null)
		{
			data.turns = new List<Turn>();
		}
		for (int t = 0; t < data.turns.Count; t++)
		{
			// turn is a copy of the struct, so a newly created scenes list only reaches the list
			// through the write-back below.
			Turn turn = data.turns[t];
			if (turn.scenes == null)
			{
				turn.scenes = new List<Scene>();
				data.turns[t] = turn;
			}
			for (int s = 0; s < turn.scenes.Count; s++)
			{
				// scene is also a struct copy; the padded targets take effect only through the
				// assignment back into turn.scenes, a list shared with the stored turn.
				Scene scene = turn.scenes[s];
				if (scene.targets == null || scene.targets.Length < TARGET_NUM)
				{
					Target[] targets = new Target[TARGET_NUM];
					for (int i = 0; i < TARGET_NUM; i++)
					{
						// Existing targets keep their positions and missing ones become new Target
						// with id 0; one target gives [original, empty, empty].
						targets[i] = (scene.targets != null && i < scene.targets.Length) ? scene.targets[i] : new Target();
					}
					scene.targets = targets;
					turn.scenes[s] = scene;
				}
			}
		}
		// With 4 turns, total_turn 0 gives 4, total_turn 6 gives 4 and total_turn 3 stays 3.
		data.total_turn = System.Math.Min(data.total_turn > 0 ? data.total_turn : data.turns.Count, data.turns.Count);
		return data;
	}

	/// <summary>
	/// Returns the same array when it is long enough, otherwise a new zero-filled array of length
	/// holding a copy of the old values.
	/// </summary>
	private static int[] Fill(int[] array, int length)
	{
		if (array != null && array.Length >= length)
		{
			return array;
		}
		int[] result = new int[length];
		for (int i = 0; array != null && i < array.Length; i++)
		{
			result[i] = array[i];
		}
		return result;
	}
}
