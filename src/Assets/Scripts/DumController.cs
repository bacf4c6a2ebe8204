/*
 * Drives one battle-replay unit sprite. It spawns its body, effect, damage-text and status
 * animators as children, places and walks the unit on a grid, and replays skill scenes. doAction
 * works out the facing from the scene's targets and extra bits, plays the cast and cut-ins, then
 * StartReaction fills each target unit's reactionList and runs Reactioning on it while the caster
 * waits for all of them. Health, DoT values and face panels live in CationBattleReplayFactory and
 * are reached through 1-based unit ids. Most animated paths have a Quick twin that applies the
 * health, status and position changes at once with no waiting, sound or effect playback. init must
 * run before any other call, because it creates the animators and arrays the rest use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class DumController : MonoBehaviour
{
    /// <summary>
    /// _Effect ordinals index _effectControllers directly: SKILL_CHARGE is slot 0, ATTACK slot 4
    /// and DAMAGE slot 5. The order here must match the effectControllers array. LAST marks a step
    /// or action that plays no effect.
    /// </summary>
    [SerializeField]
    public enum _Effect
    {
        SKILL_CHARGE, STAT_UP, STAT_DOWN, SKILL_PROP, ATTACK, DAMAGE, LAST,
    }
    private enum _Military
    {
        E_YARI, E_KIBA, E_TEPPO, P_YARI, P_KIBA, P_TEPPO
    }
    /// <summary>
    /// Military is cast straight to MilitaryType in init, so its member order has to line up with
    /// that type's values.
    /// </summary>
    public enum Military
    {
        YARI, KIBA, TEPPO, END,
    }
    /// <summary>
    /// OutLineState picks the sprite material in ChangeOutLine, and NONE puts back the default
    /// material.
    /// </summary>
    public enum OutLineState
    {
        NONE, SHRINE_CANSELECT, SHRINE_SELECTED
    }
    /// <summary>
    /// The public prefab fields masterAnimeCon, effectControllers, statusController and damageText
    /// are templates only. init clones each of them, and the underscored copies are the ones that
    /// actually play.
    /// </summary>
    public AnimeController masterAnimeCon;
    private AnimeController _animeCon;
    public AnimeController[] effectControllers;
    private AnimeController[] _effectControllers;
    /// <summary>
    /// _effectCon holds whichever effect animator was started last. isAnimeOver waits on it, so
    /// replacing it changes what every waiting caller blocks on.
    /// </summary>
    private AnimeController _effectCon;
    public AnimeController statusController;
    private AnimeController _statusCon;
    /// <summary>
    /// _statuses has 8 slots filled by updateStatus. Slot 0 is true when any of slots 1 to 7 is
    /// set, and StatusAnimation cycles through the set ones.
    /// </summary>
    private bool[] _statuses;
    /// <summary>
    /// _statsUpDowns has 11 slots. Slots 1 to 5 are stat-up flags and 6 to 10 are the matching
    /// stat-down flags five places later. Slot 0 is their OR, and updateStatus hands this same
    /// array to the face panel.
    /// </summary>
    public bool[] _statsUpDowns;
    public DamageTextController damageText;
    private DamageTextController _damageText;
    public GameObject leaderIcon;
    /// <summary>
    /// A Reaction that also makes another unit (cause) play causeReaction at the moment this unit's
    /// step starts. StartReaction uses it for cover fire, so the hit on one unit and the shot from
    /// another appear together.
    /// </summary>
    private class ReactionPlus : Reaction
    {
        public DumController cause;
        public Reaction causeReaction;
        public ReactionPlus() { }
        public ReactionPlus(AnimeController.AnimeEnum anm, AnimeController.DirecEnum direc, _Effect eff, PropType prp, DumController cse = null, Reaction cseR = null, int dmg = 0, bool crit = false)
        {
            this.anime = anm;
            this.dir = direc;
            this.effect = eff;
            this.prop = prp;
            this.damage = dmg;
            this.cause = cse;
            this.causeReaction = cseR;
        }
    }
    /// <summary>
    /// One step of a unit's reaction queue: body pose and facing, an optional effect with its
    /// variant, a damage value for the damage text and face panel, a critical flag and an optional
    /// sound. Reactioning plays the steps in list order and waits for each to finish.
    /// </summary>
    private class Reaction
    {
        public AnimeController.AnimeEnum anime;
        public AnimeController.DirecEnum dir;
        public _Effect effect;
        public PropType prop;
        public int damage;
        public bool critical;
        public SE_ID sound;
        public Reaction() { }
        public Reaction(AnimeController.AnimeEnum anm, AnimeController.DirecEnum direc, _Effect eff, PropType prp, int dmg = 0, bool crit = false, SE_ID se = SE_ID.None)
        {
            this.anime = anm;
            this.dir = direc;
            this.effect = eff;
            this.prop = prp;
            this.damage = dmg;
            this.critical = crit;
            this.sound = se;
        }
    }
    /// <summary>
    /// Every reaction build (StartReaction, StartReactionQuick, hpChangeOverTime and its quick
    /// form) assigns a new list, so steps never carry over between scenes.
    /// </summary>
    [SerializeField]
    private List<Reaction> reactionList;
    /// <summary>
    /// reactionOver is false while Reactioning runs and true once the queue is done. StartReaction
    /// polls it on every target to know when the scene is over.
    /// </summary>
    public bool reactionOver;
    /// <summary>
    /// player also picks the default facing (right for player units, left otherwise) and the
    /// direction of the off-grid row in moveOut.
    /// </summary>
    public bool player;
    /// <summary>
    /// id is 1-based: id - 1 indexes dummies, healths, faces and dots. Ids 1 to 5 are treated as
    /// the player side for charge bars and shrine face panels.
    /// </summary>
    private int id;
    private int gridX; //左から順に0,1,2
    private int gridY; //上から順に0,-1,-2
    /// <summary>
    /// oldPos, newPosX and newPosXY are the start, corner and end of the L-shaped path Moving
    /// walks, horizontal leg first. fTime and moveTime time the current leg, and callers set all of
    /// them before starting Moving.
    /// </summary>
    private Vector3 oldPos;
    private Vector3 newPosX;
    private Vector3 newPosXY;
    private float fTime;
    private float moveTime;
    /// <summary>
    /// outing is set when a reaction leaves health at 0. Moving reads it to choose the OWK walk
    /// over WLK, and the moveOut methods clear it.
    /// </summary>
    public bool outing;
#region シャリン
    //シャリンで使用する変数
    private ConstSkillData csd;
    /// <summary>
    /// csd, csbd and dir_id come from the current scene's skill. dir_id decides how targets react
    /// in StartReaction and StartReactionQuick.
    /// </summary>
    private ConstSkillBaseData csbd;
    private int dir_id;
    /// <summary>
    /// These flags are cleared at the start of each skill scene and set from the scene's extra
    /// bits. They decide which target index plays the avoid, counter, guard or cover-fire step.
    /// </summary>
    private bool bProtect;
    private bool bCounter;
    private bool bCoverFire;
    private bool bReflect;
    /// <summary>
    /// One flag per target index, 10 in all. StartReaction skips the property effect for a target
    /// whose flag is set.
    /// </summary>
    private bool[] bAvoid = new bool[10];
#endregion

    /// <summary>
    /// Must run once before anything else. It builds the body animator from masterAnimeCon, and
    /// when effects is true it also builds the effect, damage-text and status animators, all as
    /// children of this object. job and sex are passed on to the body animation setup unchanged.
    /// The status flags start cleared and the StatusAnimation loop begins here.
    /// </summary>
    public void init(Military mil, bool player, int id, bool effects, byte job = 99, byte sex = 0)
    {
        this.player = player;
        this.id = id;
        _animeCon = Instantiate(masterAnimeCon);
        // SetParent with worldPositionStays false keeps the clone's prefab-local offset relative
        // to this unit, so it moves with the unit.
        _animeCon.transform.SetParent(transform, false);
        _animeCon.gameObject.SetActive(true);
        _animeCon.InitDumAnimation((MilitaryType)mil, player, job, sex);
        _animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, this.player ? AnimeController.DirecEnum.RIGHT : AnimeController.DirecEnum.LEFT);
        if (effects)
        {
            this._effectControllers = new AnimeController[this.effectControllers.Length];
            for (int i = 0; i < this.effectControllers.Length; ++i)
            {
                this._effectControllers[i] = Instantiate(this.effectControllers[i]);
                this._effectControllers[i].transform.SetParent(this.transform, false);
            }
            this._damageText = Instantiate(this.damageText);
            this._damageText.transform.SetParent(this.transform, false);
            this._statusCon = Instantiate(this.statusController);
            this._statusCon.transform.SetParent(this.transform, false);
        }
        this.reactionList = new List<Reaction>();
        this.reactionOver = true;
        this.outing = false;
        this._statuses = new bool[8];
        for (int j = 0; j < this._statuses.Length; ++j)
        {
            this._statuses[j] = false;
        }
        this._statsUpDowns = new bool[11];
        for (int j = 0; j < this._statsUpDowns.Length; ++j)
        {
            this._statsUpDowns[j] = false;
        }
        // This coroutine belongs to this component, so reset's StopAllCoroutines ends it and reset
        // has to start it again.
        StartCoroutine(this.StatusAnimation());
    }
    /// <summary>
    /// Returns the unit to an idle state. Every coroutine on this component stops (walks, reactions
    /// and the status loop), effects stop, position goes back to local zero and all flags are
    /// cleared. With keepDir true the current facing stays; otherwise the side's default facing
    /// comes back. gridX and gridY are not changed, so they no longer match the position until
    /// teleportTo or moveTo runs.
    /// </summary>
    public void reset(bool keepDir = false)
    {
        StopAllCoroutines();
        if (this._effectCon != null) this._effectCon.StopAnimation();
        if (this._statusCon != null) this._statusCon.StopAnimation();
        this.outing = false;
        this.transform.localPosition = Vector3.zero;
        ChangeOutLine(OutLineState.NONE);
        if (keepDir)
        {
            this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
        }
        else
        {
            this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, this.player ? AnimeController.DirecEnum.RIGHT : AnimeController.DirecEnum.LEFT);
        }
        for (int i = 0; i < this._statuses.Length; ++i)
        {
            this._statuses[i] = false;
        }
        for (int i = 0; i < this._statsUpDowns.Length; ++i)
        {
            this._statsUpDowns[i] = false;
        }
        this._damageText.Clear();
        // Restarted last, after the flags are cleared, because StopAllCoroutines above ended the
        // previous loop.
        StartCoroutine(this.StatusAnimation());
    }
    /// <summary>
    /// Plays one body animation, plus the effect animator chosen by effect with prop as its variant
    /// unless effect is LAST. It returns once both end and leaves the unit standing with the same
    /// facing.
    /// </summary>
    public IEnumerator animateAction(AnimeController.AnimeEnum anm, AnimeController.DirecEnum dir, _Effect effect, int prop = 0)
    {
        this._animeCon.ChangeDumAnimation(anm, dir);
        if (effect != DumController._Effect.LAST)
        {
            this._effectCon = this._effectControllers[(int)effect];
            this._effectCon.PlayAnimation(prop);
        }
        // WaitWhile on the negated check waits until isAnimeOver, which also covers the effect
        // just started.
        yield return new WaitWhile(() => !isAnimeOver());
        this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
    }
    public int getGridX()
    {
        return this.gridX;
    }
    public int getGridY()
    {
        return this.gridY;
    }
    /// <summary>
    /// Maps a grid cell to a local position. Increasing x moves right and down; increasing y moves
    /// left and down. z is -0.016 per unit of x + y, for draw order. For (0, 0) the raw vector is
    /// (-0.188, 1.286, 0), scaled to (-0.282, 1.929, 0). For (1, 0) it is (0.262, 1.126, -0.16),
    /// scaled to (0.393, 1.689, -0.016).
    /// </summary>
    public static Vector3 convertCoords(float x, float y)
    {
        return Vector3.Scale(new Vector3(x * 0.45f - y * 0.4f - 0.188f, 1.286f - x * 0.16f - y * 0.16f, -x * 0.16f - y * 0.16f), new Vector3(1.5f, 1.5f, 0.1f));
    }
    /// <summary>
    /// The Vector3 overloads read only x and y and ignore z, which is why callers can pass 1 there.
    /// </summary>
    public static Vector3 convertCoords(Vector3 old)
    {
        return convertCoords(old.x, old.y);
    }
    /// <summary>
    /// Diamond layout for the shrine view: (1, 0) maps to (0.79, -0.46, 0) and (0, 1) to (-0.79,
    /// -0.46, 0). (0, 0) is the local origin, and z is always 0.
    /// </summary>
    public static Vector3 convertCoordsShrine(float x, float y)
    {
        return new Vector3(-(y * 0.79f) + x * 0.79f, -(y * 0.46f) - x * 0.46f, 0f);
    }
    public static Vector3 convertCoordsShrine(Vector3 old)
    {
        return convertCoordsShrine(old.x, old.y);
    }
    /// <summary>
    /// Places the unit at once and records its cell. Unlike moveTo it plays no walk and leaves the
    /// current animation as it is.
    /// </summary>
    public void teleportTo(int x, int y)
    {
        this.transform.localPosition = convertCoords((float)x, (float)y);
        this.gridX = x;
        this.gridY = y;
    }
    /// <summary>
    /// Guard pose used when this unit covers another. It stands half a cell from (x, y) on the side
    /// given by dir; for example, RIGHT at (1, 0) stands at convertCoords(1.5, 0). It plays GRD
    /// facing dir and waits 1.5 seconds regardless of replay speed. Then it snaps back to its own
    /// recorded cell with the GRD pose still set. Any dir other than the four listed leaves the
    /// position unchanged.
    /// </summary>
    public IEnumerator protectAt(float x, float y, AnimeController.DirecEnum dir)
    {
        switch (dir)
        {
            case AnimeController.DirecEnum.DOWN:
                this.transform.localPosition = convertCoords(x, y + 0.5f);
                break;
            case AnimeController.DirecEnum.RIGHT:
                this.transform.localPosition = convertCoords(x + 0.5f, y);
                break;
            case AnimeController.DirecEnum.UP:
                this.transform.localPosition = convertCoords(x, y - 0.5f);
                break;
            case AnimeController.DirecEnum.LEFT:
                this.transform.localPosition = convertCoords(x - 0.5f, y);
                break;
        }
        this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.GRD, dir);
        yield return new WaitForSeconds(1.5f);
        this.transform.localPosition = convertCoords((float)gridX, (float)gridY);
    }
    /// <summary>
    /// Walks to (x, y) over several frames, horizontal leg first, then vertical. The corner point
    /// uses the old gridY. gridX and gridY are written only after Moving ends, because Moving
    /// compares the target with the current cell to pick the facing and the leg lengths.
    /// </summary>
    public IEnumerator moveTo(int x, int y)
    {
        this.oldPos = this.transform.localPosition;
        this.newPosX = convertCoords(new Vector3((float)x, (float)gridY, 1f));
        this.newPosXY = convertCoords(new Vector3((float)x, (float)y, 1f));
        this.fTime = 0f;
        yield return StartCoroutine(this.Moving(x, y));
        this.gridX = x;
        this.gridY = y;
    }
    /// <summary>
    /// Same field setup as moveTo, but it finishes in one call: MovingQuick teleports and faces the
    /// direction of travel.
    /// </summary>
    public void moveToQuick(int x, int y)
    {
        this.oldPos = this.transform.localPosition;
        this.newPosX = convertCoords(new Vector3((float)x, (float)gridY, 1f));
        this.newPosXY = convertCoords(new Vector3((float)x, (float)y, 1f));
        this.fTime = 0f;
        this.MovingQuick(x, y);
        this.gridX = x;
        this.gridY = y;
    }
    /// <summary>
    /// Each leg lasts 0.15 seconds per cell divided by battleReplaySpeed, so moving 2 cells at
    /// speed 2 takes 0.15 seconds. A leg of zero cells gets moveTime 0 and its loop is skipped.
    /// isOut is read once, before the first yield, so a later change to outing doesn't switch the
    /// walk animation mid-move.
    /// </summary>
    private IEnumerator Moving(int x, int y)
    {
        bool isOut = this.outing;
        if (x > this.gridX)
        {
            this._animeCon.ChangeDumAnimation(isOut ? AnimeController.AnimeEnum.OWK : AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.RIGHT);
        }
        if (x < this.gridX)
        {
            this._animeCon.ChangeDumAnimation(isOut ? AnimeController.AnimeEnum.OWK : AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.LEFT);
        }
        this.moveTime = Mathf.Abs(this.gridX - x) * 0.15f / ClientSettingData.Instance.battleReplaySpeed;
        while (this.fTime < this.moveTime)
        {
            this.fTime += Time.deltaTime;
            // Vector3.Lerp clamps t to 0..1, so a last frame that overshoots moveTime still lands
            // exactly on newPosX.
            this.transform.localPosition = Vector3.Lerp(this.oldPos, this.newPosX, this.fTime / this.moveTime);
            yield return null;
        }
        // fTime is reset so the vertical leg is timed from zero. It then lerps from newPosX, so it
        // starts where the horizontal leg stopped.
        this.fTime = 0f;
        if (y > this.gridY)
        {
            this._animeCon.ChangeDumAnimation(isOut ? AnimeController.AnimeEnum.OWK : AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.DOWN);
        }
        if (y < this.gridY)
        {
            this._animeCon.ChangeDumAnimation(isOut ? AnimeController.AnimeEnum.OWK : AnimeController.AnimeEnum.WLK, AnimeController.DirecEnum.UP);
        }
        this.moveTime = Mathf.Abs(this.gridY - y) * 0.15f / ClientSettingData.Instance.battleReplaySpeed;
        while (this.fTime < this.moveTime)
        {
            this.fTime += Time.deltaTime;
            this.transform.localPosition = Vector3.Lerp(this.newPosX, this.newPosXY, this.fTime / this.moveTime);
            yield return null;
        }
        // Back to standing, keeping the facing of the last walk leg.
        this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
    }
    /// <summary>
    /// Chooses a facing from the move and teleports. The checks run in order, so a vertical move
    /// overrides a horizontal one: moving from (0, 0) to (2, -1) faces UP. With no change the
    /// facing stays NOCHANGE.
    /// </summary>
    private void MovingQuick(int x, int y)
    {
        AnimeController.DirecEnum dir = AnimeController.DirecEnum.NOCHANGE;
        if (x > this.gridX)
        {
            dir = AnimeController.DirecEnum.RIGHT;
        }
        if (x < this.gridX)
        {
            dir = AnimeController.DirecEnum.LEFT;
        }
        if (y > this.gridY)
        {
            dir = AnimeController.DirecEnum.DOWN;
        }
        if (y < this.gridY)
        {
            dir = AnimeController.DirecEnum.UP;
        }
        this.teleportTo(x, y);
        this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, dir);
    }
    /// <summary>
    /// Plays one scene in which this unit uses scene.skill; a skill of 0 or less does nothing. It
    /// finds the facing toward the main target and looks up the skill data. It then plays the cast,
    /// or a joint cast with scene.partner that also pays the charge cost and shows the start
    /// animation. After waiting for the cast effect it sets replayState to 1. Unless the skill is
    /// joint, it plays the attack or magic pose. Finally it runs StartReaction and waits until this
    /// unit and its partner stop animating.
    /// </summary>
    public IEnumerator doAction(CationBattleReplayData.Scene scene)
    {
        bool jointFlag = false;
        DumController partner = null;
        if (scene.skill > 0)
        {
            this.bProtect = false;
            this.bCounter = false;
            this.bCoverFire = false;
            this.bReflect = false;
            // bAvoid is reallocated for every scene, so flags from an earlier scene never carry
            // over.
            this.bAvoid = new bool[10];
            for (int i = 0; i < 10; ++i)
            {
                this.bAvoid[i] = false;
            }
            // tgtId only decides which way the caster faces. By default it is targets[0]. With
            // PROTECT it is targets[1], the unit being covered. With COUNTER it is targets[1] only
            // when a third target exists, which marks cover fire; a COUNTER with targets[2].id of
            // 0 is a plain counter. Ids are 1-based, so id 3 is dummies[2].
            int tgtId = scene.targets[0].id;
            if (CationBattleReplayData.isExtraBitFlag(CationBattleReplayData.ExtraBit.PROTECT, scene.extra))
            {
                tgtId = scene.targets[1].id;
                this.bProtect = true;
            }
            if (CationBattleReplayData.isExtraBitFlag(CationBattleReplayData.ExtraBit.COUNTER, scene.extra))
            {
                if (scene.targets[2].id != 0)
                {
                    tgtId = scene.targets[1].id;
                    this.bCoverFire = true;
                }
                else
                {
                    this.bCounter = true;
                }
            }
            if (CationBattleReplayData.isExtraBitFlag(CationBattleReplayData.ExtraBit.REFLECT, scene.extra))
            {
                this.bReflect = true;
            }
            int tgt_grid_x = CationBattleReplayFactory.dummies[tgtId - 1].getGridX();
            int tgt_grid_y = CationBattleReplayFactory.dummies[tgtId - 1].getGridY();
            this.csd = ConstData.Instance.skillData[scene.skill];
            this.csbd = ConstData.Instance.skillBaseData[this.csd.nSkillBaseId];
            this.dir_id = this.csbd.nDirectionId;
            // Joint skills are those whose direction id is 7 to 15 or 18; they also involve
            // scene.partner.
            jointFlag = (this.dir_id >= 7 && this.dir_id <= 15) || (this.dir_id == 18);
            AnimeController.DirecEnum dir = AnimeController.getDirection(this.gridX, this.gridY, tgt_grid_x, tgt_grid_y);
            // Direction id 1 skips the whole cast presentation but still reaches the reaction
            // phase below.
            if (this.dir_id != 1)
            {//グロウアップ以外ならスキルエフェクト表示
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCast);
                this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, dir);
                this._effectCon = this._effectControllers[0];
                // Slot 0 is the SKILL_CHARGE effect. Its variant is nProperty - 1, so property 1
                // plays variant 0, the same index the cut-in sound switch below uses.
                this._effectCon.PlayAnimation(this.csbd.nProperty - 1);
                if (jointFlag)
                {
                    partner = CationBattleReplayFactory.dummies[scene.partner - 1];
                    // The partner turns toward the caster, not the target, and plays the same
                    // charge effect. The 0.3-second pause is divided by battleReplaySpeed, so
                    // speed 2 waits 0.15 seconds.
                    AnimeController.DirecEnum partner_dir = AnimeController.getDirection(partner.getGridX(), partner.getGridY(), this.gridX, this.gridY);
                    partner._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, partner_dir);
                    partner._effectCon = partner._effectControllers[0];
                    partner._effectCon.PlayAnimation(this.csbd.nProperty - 1);
                    yield return new WaitForSeconds(0.3f/ClientSettingData.Instance.battleReplaySpeed);
                }
                // Ids 1 to 5 pay from the player bar, others from the enemy bar. The cost is
                // scaled by 100, so nCastCost 3 removes 300 charge.
                if (jointFlag)
                {
                    if (this.id <= 5)
                    {
                        CationBattleReplayController.Instance.pChargeBar.AddCharge(-this.csbd.nCastCost * 100);
                    }
                    else
                    {
                        CationBattleReplayController.Instance.eChargeBar.AddCharge(-this.csbd.nCastCost * 100);
                    }
                    // The start animation is parented under the CanvasBR object. The loop relies
                    // on Unity's overloaded null check, which becomes true once that object is
                    // destroyed, so the coroutine waits for as long as the animation exists.
                    CationOugiAnimationController ougi =  Instantiate(CationBattleReplayController.Instance.prefabOugiStartAnimation, GameObject.Find("CanvasBR").transform);
                    ougi.SetParameters(id <= 5, CationBattleReplayFactory.faces[this.id - 1].cardFace.face.faceID,  CationBattleReplayFactory.faces[scene.partner - 1].cardFace.face.faceID, csbd);
                    while(ougi != null)
                    {
                        yield return null;
                    }
                    CationBattleReplayFactory.faces[this.id - 1].showSkillDetail(csbd);
                }
                else
                {
                    // Only property indices 0 to 4 have a cut-in sound; any other property plays
                    // none.
                    switch (this.csbd.nProperty - 1)
                    {
                        case 0:
                            SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinFire);
                            break;
                        case 1:
                            SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinEarth);
                            break;
                        case 2:
                            SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinWind);
                            break;
                        case 3:
                            SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinWater);
                            break;
                        case 4:
                            SoundManager.Instance.PlaySE(SE_ID.Battle_SkillCutinSky);
                            break;
                    }
                    // faces is used in the regular replay. When it is null, one of the two shrine
                    // face panels is picked by side, and ids above 5 use the enemy panel.
                    if (CationBattleReplayFactory.faces != null)
                    {
                        int count = 0;
                        // count is 0 here, so the cut-in always starts with no delay.
                        yield return StartCoroutine(CationBattleReplayFactory.faces[this.id - 1].showSkillCutin(csbd, count * 0.5f));
                        CationBattleReplayFactory.faces[this.id - 1].showSkillDetail(csbd);
                    }
                    else if (id > 5)
                    {
                        yield return StartCoroutine(CationBattleReplayFactory.sbEFace.showSkillCutin(csbd, 0f, true));
                        CationBattleReplayFactory.sbEFace.showSkillDetail(csbd);
                    }
                    else
                    {
                        yield return StartCoroutine(CationBattleReplayFactory.sbPFace.showSkillCutin(csbd, 0f, true));
                        CationBattleReplayFactory.sbPFace.showSkillDetail(csbd);
                    }
                }
            }
            // Waits for the last effect started, which is the charge effect unless direction id 1
            // skipped it. A null _effectCon means no wait.
            while(this._effectCon != null && !this._effectCon.isAnimeOver())
            {
                yield return null;
            }
            // replayState is shared with CationBattleReplayController. 1 is written when the cast
            // phase ends, and Reactioning writes 3 when it shows a critical hit.
            CationBattleReplayController.replayState = 1;

            // Non-joint skills with direction id 1 or 2 play ATK with attack-effect variant 0.
            // Every other non-joint skill plays MGC with variant 1, and joint skills play neither
            // here.
            if(!jointFlag)
            {
                if(this.dir_id == 1 || this.dir_id == 2)
                {
                    this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.ATK, dir);
                    this._effectCon = this._effectControllers[4];
                    this._effectCon.PlayAnimation(0);
                }
                else
                {
                    this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.MGC, dir);
                    this._effectCon = this._effectControllers[4];
                    this._effectCon.PlayAnimation(1);
                }
            }
            // StartReaction runs to completion first, so every target's queue has ended before the
            // caster's own pose and effect are checked.
            yield return StartCoroutine(this.StartReaction(scene));
            while (!this._animeCon.isAnimeOver() || (this._effectCon != null && !this._effectCon.isAnimeOver()))
            {
                yield return null;
            }
            this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
            // partner is only set for joint skills that passed the direction-id check, so single
            // skills skip this wait.
            if (partner != null)
            {
                while (!partner._animeCon.isAnimeOver())
                {
                    yield return null;
                }
                partner._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
            }
        }
    }
    /// <summary>
    /// Same flag and skill lookups as doAction, with no sound, effect, cut-in, charge change or
    /// waiting. It only sets facings, runs StartReactionQuick and returns the caster and any
    /// partner to standing in the same call.
    /// </summary>
    public void doActionQuick(CationBattleReplayData.Scene scene)
    {
        bool jointFlag = false;
        DumController partner = null;
        if (scene.skill > 0)
        {
            this.bProtect = false;
            this.bCounter = false;
            this.bCoverFire = false;
            this.bReflect = false;
            this.bAvoid = new bool[10];
            for (int i = 0; i < 10; ++i)
            {
                this.bAvoid[i] = false;
            }
            int tgtId = scene.targets[0].id;
            if (CationBattleReplayData.isExtraBitFlag(CationBattleReplayData.ExtraBit.PROTECT, scene.extra))
            {
                tgtId = scene.targets[1].id;
                this.bProtect = true;
            }
            if (CationBattleReplayData.isExtraBitFlag(CationBattleReplayData.ExtraBit.COUNTER, scene.extra))
            {
                if (scene.targets[2].id != 0)
                {
                    tgtId = scene.targets[1].id;
                    this.bCoverFire = true;
                }
                else
                {
                    this.bCounter = true;
                }
            }
            if (CationBattleReplayData.isExtraBitFlag(CationBattleReplayData.ExtraBit.REFLECT, scene.extra))
            {
                this.bReflect = true;
            }
            int tgt_grid_x = CationBattleReplayFactory.dummies[tgtId - 1].getGridX();
            int tgt_grid_y = CationBattleReplayFactory.dummies[tgtId - 1].getGridY();
            this.csd = ConstData.Instance.skillData[scene.skill];
            this.csbd = ConstData.Instance.skillBaseData[this.csd.nSkillBaseId];
            this.dir_id = this.csbd.nDirectionId;
            jointFlag = (this.dir_id >= 7 && this.dir_id <= 15) || (this.dir_id == 18);
            AnimeController.DirecEnum dir = AnimeController.getDirection(this.gridX, this.gridY, tgt_grid_x, tgt_grid_y);
            if (this.dir_id != 1)
            {//グロウアップ以外ならスキルエフェクト表示
                this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, dir);
                if (jointFlag)
                {
                    partner = CationBattleReplayFactory.dummies[scene.partner - 1];
                    AnimeController.DirecEnum partner_dir = AnimeController.getDirection(partner.getGridX(), partner.getGridY(), this.gridX, this.gridY);
                    partner._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, partner_dir);
                }
            }
            this.StartReactionQuick(scene);
            this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
            if (partner != null)
            {
                partner._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
            }
        }
    }
    /// <summary>
    /// Builds and starts every target's reaction queue, then waits until all have ended. Pass one
    /// resets each target's list, applies damage to the shared health table and adds the hit, heal,
    /// avoid or counter step chosen by dir_id. Pass two appends the property effect, the status
    /// steps and a knock-out step, updates statuses and starts each target's Reactioning so the
    /// targets react side by side. Target id 0 marks an empty slot and is skipped in every pass.
    /// </summary>
    private IEnumerator StartReaction(CationBattleReplayData.Scene scene)
    {
        this.reactionOver = false;
        for (int i = 0; i < scene.targets.Length; ++i)
        {
            CationBattleReplayData.Target t = scene.targets[i];
            if (t.id == 0)
            {
                continue;
            }
            DumController dum = CationBattleReplayFactory.dummies[t.id - 1];
            dum.reactionList = new List<Reaction>();
            AnimeController.DirecEnum dir = AnimeController.getDirection(dum.getGridX(), dum.getGridY(), this.gridX, this.gridY);
            int dmg = t.damage;
            // Bit 0 of the target's effect mask is the critical flag. getReactionList starts at
            // bit 1, so it never reads this bit as a status.
            bool crit = (t.effect & 1) > 0;
            // Positive damage lowers health and negative damage heals, and the result is clamped
            // to 0..maxhealth. Health 50 hit for 80 becomes 0, and 90 of 100 with damage -20
            // becomes 100.
            CationBattleReplayFactory.healths[t.id - 1] -= dmg;
            CationBattleReplayFactory.healths[t.id - 1] = Mathf.Clamp(CationBattleReplayFactory.healths[t.id - 1], 0, CationBattleReplayFactory.cbrd.stats[t.id - 1].maxhealth);
            //このスキルOがどうか（赤グロウ以外で同じ）
            bool isOugi = false;
            // Direction ids 7, 8, 12 and 13 mark skills whose positive damage adds the G_079 hit
            // sound.
            switch (dir_id)
            {
                case 7:
                case 8:
                case 12:
                case 13:
                    isOugi = true;
                    break;
            }
            switch (dir_id)
            {
                case 1:
                case 2:
                case 3:
                case 7:
                case 8:
                case 12:
                case 13:
                    // Zero damage counts as an avoid. Without reflect, a target dodges when it
                    // isn't the caster and the scene has no protect, or when it is index 1 of a
                    // counter or cover-fire scene. In a counter that isn't cover fire, index 0
                    // also strikes back with an ATK step using the attack effect.
                    if (dmg == 0)
                    {//回避
                        if (!bReflect)
                        {
                            if (!this.bProtect && !this.bCounter && t.id != this.id
                            || this.bCounter && i == 1
                            || !this.bProtect && !this.bCoverFire && t.id != this.id
                            || this.bCoverFire && i == 1)
                            {
                                dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.AVD, dir,_Effect.LAST, PropType.END));
                            }
                        }
                        if (this.bCounter && !this.bCoverFire && i == 0)
                        {
                            dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.ATK, dir,DumController._Effect.ATTACK, PropType.FIRE));
                        }
                    }
                    else
                    {//回避でない
                        AnimeController.AnimeEnum anm = AnimeController.AnimeEnum.DMG;
                        PropType effProp = PropType.FIRE;
                        SE_ID ougiDmgSE = SE_ID.None;
                        // A negative value is a heal, shown with the HEAL pose and the WIND
                        // variant. Positive damage from the skills flagged above adds the G_079
                        // sound. Otherwise a critical hit uses the EARTH variant, and a normal hit
                        // keeps FIRE. So a critical hit from direction id 7 keeps FIRE, because
                        // the sound branch is taken first.
                        if (dmg < 0) { anm = AnimeController.AnimeEnum.HEAL; effProp = PropType.WIND; }
                        else if (dmg > 0 && isOugi) { ougiDmgSE = SE_ID.G_079; }//Oグロウの場合の被ダメージ音
                        else if (crit) { effProp = PropType.EARTH; }
                        // In a protect scene, target index 0 is the guard. Its damage number and
                        // face damage are shown at once instead of being queued, and the coroutine
                        // waits out its protectAt pose at targets[1]'s cell before handling the
                        // next target.
                        if (!this.bCoverFire && this.bProtect && i == 0)
                        {//かばう
                            dum._damageText.setDamage(dmg, crit);
                            if (crit) { CationBattleReplayController.replayState = 3; }
                            CationBattleReplayFactory.faces[scene.targets[0].id - 1].takeDamage(dmg);
                            yield return StartCoroutine(dum.protectAt(CationBattleReplayFactory.dummies[scene.targets[1].id - 1].gridX, CationBattleReplayFactory.dummies[scene.targets[1].id - 1].gridY, dir));
                        }
                        else if (this.bCoverFire && i == 2)
                        {
                            // In a cover-fire scene, index 2 gets its damage step as a
                            // ReactionPlus. When the step plays, the unit at targets[0] performs
                            // an ATK step facing from targets[1]'s cell toward the caster.
                            AnimeController.DirecEnum tmpDir;
                            tmpDir = AnimeController.getDirection(CationBattleReplayFactory.dummies[scene.targets[1].id - 1].gridX, CationBattleReplayFactory.dummies[scene.targets[1].id - 1].gridY, this.gridX, this.gridY);
                            dum.reactionList.Add(new ReactionPlus(anm, dir, DumController._Effect.DAMAGE, effProp, CationBattleReplayFactory.dummies[scene.targets[0].id - 1], new Reaction(AnimeController.AnimeEnum.ATK, tmpDir, DumController._Effect.ATTACK, effProp), dmg, crit));
                        }
                        else
                        {
                            dum.reactionList.Add(new Reaction(anm, dir, DumController._Effect.DAMAGE, effProp, dmg, crit, ougiDmgSE));
                        }
                    }
                    break;
                // Direction ids 4, 9 and 14 react only to heals here. The remaining ids add
                // nothing in this pass and get only what pass two adds.
                case 4:
                case 9:
                case 14:
                    if (dmg < 0)
                    {
                        dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.HEAL, dir, DumController._Effect.DAMAGE, PropType.WIND, dmg, crit));
                    }
                    break;
                case 5:
                case 10:
                case 15:
                    break;
                case 6:
                case 11:
                    break;
                case 17:
                    break;
                case 18:
                    break;
            }
        }
        // Pass two runs only after every target's list has been reset, so its steps follow the
        // pass-one steps in each list.
        for (int i = 0; i < scene.targets.Length; ++i)
        {
            CationBattleReplayData.Target t = scene.targets[i];
            if (t.id == 0)
            {
                continue;
            }
            DumController dum = CationBattleReplayFactory.dummies[t.id - 1];
            AnimeController.DirecEnum dir = AnimeController.getDirection(dum.getGridX(), dum.getGridY(), this.gridX, this.gridY);
            // Direction id 1 shows no property effect. Ids 2, 3, 4, 7 and 12 show it only on
            // targets other than the caster that were hit, healed or reflected and aren't flagged
            // in bAvoid. Every other id shows it on every target, using nProperty - 1 cast to
            // PropType.
            switch (this.dir_id)
            {
                case 1:
                    break;
                case 2:
                case 3:
                case 4:
                case 7:
                case 12:
                    if (t.id != this.id && !this.bAvoid[i])
                    {
                        //無効は演出を省略する。（ターゲットが対象者の場合はしない）(MISS/完全回避時も演出を省略する）
                        if (t.damage != 0 || this.bReflect)
                        {
                            dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, _Effect.SKILL_PROP, (PropType)(this.csbd.nProperty - 1)));
                        }
                    }
                    break;
                default:
                    dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, _Effect.SKILL_PROP, (PropType)(this.csbd.nProperty - 1)));
                    break;
            }
            // getReactionList also stores the new DoT value and updates the face panel, so it has
            // to run exactly once per target per scene.
            dum.reactionList.AddRange(this.getReactionList(t, dir));
            // checkExpire is false, so statuses whose set bit is absent from this mask stay as
            // they were; only set bits and explicit clear bits change anything.
            dum.updateStatus(t.effect, false);
            // Health was already reduced in pass one. A target left at 0 gets a final OUT step and
            // is flagged outing for moveOut.
            if (CationBattleReplayFactory.healths[t.id - 1] <= 0)
            {
                dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.OUT, AnimeController.DirecEnum.NOCHANGE,DumController._Effect.LAST, PropType.END));
                dum.outing = true;
            }
            // Started without yield, so all targets react in parallel. Reactioning first waits for
            // whatever that target is already playing.
            StartCoroutine(dum.Reactioning());
        }
        // Polls once per frame until every target is idle and has finished its queue. The loop
        // always yields at least once, so the caller never resumes in the same frame.
        bool lastAnimeDone = false;
        while (!lastAnimeDone)
        {
            lastAnimeDone = true;
            for (int i = 0; i < scene.targets.Length; ++i)
            {
                CationBattleReplayData.Target t = scene.targets[i];
                if (t.id == 0)
                {
                    continue;
                }
                DumController dum = CationBattleReplayFactory.dummies[t.id - 1];
                lastAnimeDone = lastAnimeDone && dum.isAnimeOver() && dum.reactionOver;
            }
            yield return null;
        }

    }
    /// <summary>
    /// Instant counterpart of StartReaction. It applies the same health changes, status updates and
    /// knock-outs, but its steps carry no effect (LAST), no sound and no critical flag, and
    /// ReactioningQuick applies them at once. Here the avoid checks for counter and cover fire use
    /// target index 0. In a protect scene the guard's damage goes straight to targets[0]'s face
    /// panel without a queued step.
    /// </summary>
    private void StartReactionQuick(CationBattleReplayData.Scene scene)
    {
        this.reactionOver = false;
        for (int i = 0; i < scene.targets.Length; ++i)
        {
            CationBattleReplayData.Target t = scene.targets[i];
            if (t.id == 0)
            {
                continue;
            }
            DumController dum = CationBattleReplayFactory.dummies[t.id - 1];
            dum.reactionList = new List<Reaction>();
            AnimeController.DirecEnum dir = AnimeController.getDirection(dum.getGridX(), dum.getGridY(), this.gridX, this.gridY);
            int dmg = t.damage;
            CationBattleReplayFactory.healths[t.id - 1] -= dmg;
            CationBattleReplayFactory.healths[t.id - 1] = Mathf.Clamp(CationBattleReplayFactory.healths[t.id - 1], 0, CationBattleReplayFactory.cbrd.stats[t.id - 1].maxhealth);
            switch (this.dir_id)
            {
                case 1:
                case 2:
                case 3:
                case 7:
                case 8:
                case 12:
                case 13:
                    if (dmg == 0)
                    {
                        if (!bReflect)
                        {
                            if (!this.bProtect && !this.bCounter && t.id != this.id
                            || this.bCounter && i == 0
                            || !this.bProtect && !this.bCoverFire && t.id != this.id
                            || this.bCoverFire && i == 0)
                            {
                                dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.AVD, dir,_Effect.LAST, PropType.END));
                            }
                        }
                        if (this.bCounter && !this.bCoverFire && i == 0)
                        {
                            dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.ATK, dir,_Effect.LAST, PropType.END));
                        }
                    }
                    else
                    {
                        AnimeController.AnimeEnum anm = AnimeController.AnimeEnum.DMG;
                        if (dmg < 0) { anm = AnimeController.AnimeEnum.HEAL; }
                        if (!this.bCoverFire && this.bProtect && i == 0)
                        {
                            CationBattleReplayFactory.faces[scene.targets[0].id - 1].takeDamage(dmg);
                        }
                        else if (this.bCoverFire && i == 2)
                        {
                            AnimeController.DirecEnum tmpDir;
                            tmpDir = AnimeController.getDirection(CationBattleReplayFactory.dummies[scene.targets[1].id - 1].gridX, CationBattleReplayFactory.dummies[scene.targets[1].id - 1].gridY, this.gridX, this.gridY);
                            // In this path the unit that plays the cover-fire attack is the one at
                            // targets[1].
                            dum.reactionList.Add(new ReactionPlus(anm, dir,_Effect.LAST, PropType.END, CationBattleReplayFactory.dummies[scene.targets[1].id - 1], new Reaction(AnimeController.AnimeEnum.ATK, tmpDir,_Effect.LAST, PropType.END), dmg));
                        }
                        else
                        {
                            dum.reactionList.Add(new Reaction(anm, dir,DumController._Effect.LAST, PropType.END, dmg));
                        }
                    }
                    break;
                case 4:
                case 9:
                case 14:
                    if (dmg < 0)
                    {
                        dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.HEAL, dir,_Effect.LAST, PropType.END, dmg));

                    }
                    break;
                case 5:
                case 10:
                case 15:
                    break;
                case 6:
                case 11:
                    break;
                case 17:
                case 18:
                    break;
            }
        }

        for (int i = 0; i < scene.targets.Length; ++i)
        {
            CationBattleReplayData.Target t = scene.targets[i];
            if (t.id == 0)
            {
                continue;
            }
            DumController dum = CationBattleReplayFactory.dummies[t.id - 1];
            AnimeController.DirecEnum dir = AnimeController.getDirection(dum.getGridX(), dum.getGridY(), this.gridX, this.gridY);
            // Status steps come before the property step here, and getReactionList updates the
            // stored DoT value just as in the animated path.
            dum.reactionList.AddRange(this.getReactionList(t, dir));
            switch (this.dir_id)
            {
                case 1:
                    break;
                case 2:
                case 3:
                case 4:
                case 7:
                case 12:
                    if (t.id != this.id && !this.bAvoid[i])
                    {
                        if (t.damage != 0 || this.bReflect)
                        {
                            dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE,_Effect.SKILL_PROP, (PropType)(this.csbd.nProperty - 1)));
                        }
                    }
                    break;
                default:
                    dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE, _Effect.SKILL_PROP, (PropType)(this.csbd.nProperty - 1)));
                    break;
            }
            // As in StartReaction, checkExpire is false, so only set and clear bits in this mask
            // change the flags.
            dum.updateStatus(t.effect, false);
            if (CationBattleReplayFactory.healths[t.id - 1] <= 0)
            {
                dum.reactionList.Add(new Reaction(AnimeController.AnimeEnum.OUT, AnimeController.DirecEnum.NOCHANGE,_Effect.LAST, PropType.END));
                dum.outing = true;
            }
            dum.ReactioningQuick();
        }
    }
    /// <summary>
    /// Plays this unit's reactionList step by step. It first waits for whatever the unit is already
    /// playing. For each step it sets the pose, plays its sound, shows the damage and applies it to
    /// the face panel, starts the effect and its sound, and triggers a ReactionPlus cause unit. It
    /// then waits until body and effect have ended. At the end the unit stands and reactionOver
    /// turns true, which StartReaction polls.
    /// </summary>
    private IEnumerator Reactioning()
    {
        while (!isAnimeOver())
        {
            yield return null;
        }
        this.reactionOver = false;
        for (int i = 0; i < this.reactionList.Count; ++i)
        {
            Reaction reaction = this.reactionList[i];
            this._animeCon.ChangeDumAnimation(reaction.anime, reaction.dir);
            if (reaction.sound != SE_ID.None)
            {
                SoundManager.Instance.PlaySE(reaction.sound);
            }
            // A step with damage 0 shows no number and leaves the face panels alone. A negative
            // value is passed on as a heal.
            if (reaction.damage != 0)
            {
                this._damageText.setDamage(reaction.damage, reaction.critical);
                if (reaction.critical)
                {
                    CationBattleReplayController.replayState = 3;
                }
                // In the regular replay each unit has its own face panel. When faces is null,
                // damage goes to a shrine face panel by side only if a ShrineBattle instance
                // exists; otherwise no panel is updated.
                if (CationBattleReplayFactory.faces != null)
                {
                    CationBattleReplayFactory.faces[this.id - 1].takeDamage(reaction.damage);
                }
                else if (ShrineBattle.Instance != null)
                {
                    if (id <= 5)
                    {
                        CationBattleReplayFactory.sbPFace.takeDamage(reaction.damage);
                    }
                    else
                    {
                        CationBattleReplayFactory.sbEFace.takeDamage(reaction.damage);
                    }
                }
            }
            if (reaction.effect != DumController._Effect.LAST)
            {
                this._effectCon = this._effectControllers[(int)reaction.effect];
                this._effectCon.PlayAnimation((int)reaction.prop);
                // Only SKILL_PROP, STAT_DOWN and STAT_UP tie a sound to the effect. Other effects
                // rely on the step's own sound field.
                if (reaction.effect == _Effect.SKILL_PROP)
                {
                    this.playReactionPropSE(reaction.prop);
                }
                else if (reaction.effect == _Effect.STAT_DOWN)
                {
                    SoundManager.Instance.PlaySE(SE_ID.G_040);
                }
                else if (reaction.effect == _Effect.STAT_UP)
                {
                    SoundManager.Instance.PlaySE(SE_ID.G_039);
                }
            }
            // For a ReactionPlus, the cause unit switches pose in the same frame as this unit. Its
            // effect animator is taken from this unit's _effectControllers by the cause step's
            // effect. The wait below checks only this unit, not the cause unit.
            if (reaction is ReactionPlus && ((ReactionPlus)reaction).cause != null && ((ReactionPlus)reaction).causeReaction != null)
            {
                ((ReactionPlus)reaction).cause._animeCon.ChangeDumAnimation(((ReactionPlus)reaction).causeReaction.anime, ((ReactionPlus)reaction).causeReaction.dir);
                if (reaction.effect != DumController._Effect.LAST)
                {
                    ((ReactionPlus)reaction).cause._effectCon = this._effectControllers[(int)((ReactionPlus)reaction).causeReaction.effect];
                    ((ReactionPlus)reaction).cause._effectCon.PlayAnimation((int)((ReactionPlus)reaction).causeReaction.prop);
                    if (reaction.effect == _Effect.SKILL_PROP)
                    {
                        this.playReactionPropSE(reaction.prop);
                    }
                }
            }
            // isAnimeOver checks the body and the latest effect. A step with effect LAST therefore
            // waits on the body, plus any earlier effect still running.
            while (!this.isAnimeOver())
            {
                yield return null;
            }
        }
        this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
        this.reactionOver = true;
    }
    /// <summary>
    /// Maps a property to its effect sound; END or any other value plays nothing.
    /// </summary>
    private void playReactionPropSE(PropType prop)
    {
        switch (prop)
        {
            case PropType.FIRE:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillEffectFire);
                break;
            case PropType.EARTH:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillEffectEarth);
                break;
            case PropType.WIND:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillEffectWind);
                break;
            case PropType.WATER:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillEffectWater);
                break;
            case PropType.SKY:
                SoundManager.Instance.PlaySE(SE_ID.Battle_SkillEffectSky);
                break;
        }
    }
    /// <summary>
    /// Instant version of Reactioning. It applies each step's damage to the face panels in order,
    /// records effect animators without playing them and sets cause units' poses. Then it stands
    /// the unit up and sets reactionOver in the same call. Damage text and sounds are skipped.
    /// </summary>
    private void ReactioningQuick()
    {
        for (int i = 0; i < this.reactionList.Count; ++i)
        {
            Reaction reaction = this.reactionList[i];
            if (reaction.damage != 0)
            {
                if (CationBattleReplayFactory.faces != null)
                {
                    CationBattleReplayFactory.faces[this.id - 1].takeDamage(reaction.damage);
                }
                else if (ShrineBattle.Instance != null)
                {
                    if (id <= 5)
                    {
                        CationBattleReplayFactory.sbPFace.takeDamage(reaction.damage);
                    }
                    else
                    {
                        CationBattleReplayFactory.sbEFace.takeDamage(reaction.damage);
                    }
                }
            }
            if (reaction.effect != DumController._Effect.LAST)
            {
                this._effectCon = this._effectControllers[(int)reaction.effect];
            }
            if (reaction is ReactionPlus && ((ReactionPlus)reaction).cause != null && ((ReactionPlus)reaction).causeReaction != null)
            {
                ((ReactionPlus)reaction).cause._animeCon.ChangeDumAnimation(((ReactionPlus)reaction).causeReaction.anime, ((ReactionPlus)reaction).causeReaction.dir);
                if (reaction.effect != DumController._Effect.LAST)
                {
                    ((ReactionPlus)reaction).cause._effectCon = this._effectControllers[(int)((ReactionPlus)reaction).causeReaction.effect];
                }
            }
        }
        this._animeCon.ChangeDumAnimation(AnimeController.AnimeEnum.STD, AnimeController.DirecEnum.NOCHANGE);
        this.reactionOver = true;
    }
    /// <summary>
    /// True when the body animation has ended and, if an effect animator was ever assigned, that
    /// one has ended too. _effectCon keeps its last value, so a finished effect goes on answering
    /// true.
    /// </summary>
    public bool isAnimeOver()
    {
        return this._animeCon.isAnimeOver() && (this._effectCon != null ? this._effectCon.isAnimeOver() : true);
    }
    /// <summary>
    /// Turns a target's effect mask into status-change steps, testing bit n as i = n + 1. Bits 1 to
    /// 5 give STAT_UP with variant n - 1, so bit 3 gives variant 2. Bits 6 to 10 give STAT_DOWN
    /// with variant n - 6. Bits 11 and 13 give STAT_UP SKY, bits 14 to 17 give STAT_DOWN SKY, and
    /// bit 27 compares DoT values. Other bits, including 0 and 12, add nothing.
    /// </summary>
    private List<Reaction> getReactionList(CationBattleReplayData.Target target, AnimeController.DirecEnum dir)
    {
        List<Reaction> result = new List<Reaction>();
        for (int i = 1; i <= 29; ++i)
        {
            if ((target.effect & (1 << (i - 1))) > 0)
            {
                if (i >= 2 && i <= 6)
                {
                    _Effect eff = _Effect.STAT_UP;
                    PropType prp = (PropType)(i - 2);
                    result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                }
                if (i >= 7 && i <= 11)
                {
                    _Effect eff = _Effect.STAT_DOWN;
                    PropType prp = (PropType)(i - 7);
                    result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                }
                if (i == 12)
                {
                    _Effect eff = _Effect.STAT_UP;
                    PropType prp = PropType.SKY;
                    result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                }
                if (i == 14)
                {
                    _Effect eff = _Effect.STAT_UP;
                    PropType prp = PropType.SKY;
                    result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                }
                if (i >= 15 && i <= 18)
                {
                    _Effect eff = _Effect.STAT_DOWN;
                    PropType prp = PropType.SKY;
                    result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                }
                if (i == 28)
                {
                    int diff;
                    // diff compares the scene's DoT value with the last one stored for this unit.
                    // With stored 10, a new 15 gives diff 5 and a STAT_DOWN WATER step, and a new
                    // 5 gives STAT_UP. With no change the sign of the value decides, so 10 again
                    // still shows STAT_DOWN and 0 shows nothing.
                    diff = target.dot - CationBattleReplayFactory.dots[target.id - 1];
                    if (diff > 0)
                    {
                        _Effect eff = _Effect.STAT_DOWN;
                        PropType prp = PropType.WATER;
                        result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                    }
                    else if (diff < 0)
                    {
                        _Effect eff = _Effect.STAT_UP;
                        PropType prp = PropType.WATER;
                        result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                    }
                    else if (target.dot > 0)
                    {
                        _Effect eff = _Effect.STAT_DOWN;
                        PropType prp = PropType.WATER;
                        result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                    }
                    else if (target.dot < 0)
                    {
                        _Effect eff = _Effect.STAT_UP;
                        PropType prp = PropType.WATER;
                        result.Add(new Reaction(AnimeController.AnimeEnum.STD, dir, eff, prp));
                    }
                    // The new value is stored and sent to the face panel here. This changes shared
                    // state, so a second call for the same target in the same scene would see diff
                    // 0.
                    CationBattleReplayFactory.dots[target.id - 1] = target.dot;
                    if (CationBattleReplayFactory.faces != null)
                    {
                        CationBattleReplayFactory.faces[target.id - 1].updateDot(target.dot);
                    }
                    else if (target.id > 5)
                    {
                        CationBattleReplayFactory.sbEFace.updateDot(target.dot);
                    }
                    else
                    {
                        CationBattleReplayFactory.sbPFace.updateDot(target.dot);
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Plays a damage-over-time tick. A positive dot shows DMG with the damage effect, FIRE variant
    /// and G_079 sound; zero or negative shows HEAL with the WIND variant. healths is only read
    /// here, to decide on the OUT step; this method doesn't change it.
    /// </summary>
    public IEnumerator hpChangeOverTime(int dot)
    {
        this.reactionList = new List<Reaction>();
        if (dot > 0)
        {
            this.reactionList.Add(new Reaction(AnimeController.AnimeEnum.DMG, AnimeController.DirecEnum.NOCHANGE, _Effect.DAMAGE, PropType.FIRE, dot, false, SE_ID.G_079));
        }
        else
        {
            // dot 0 also lands here, giving a HEAL step with damage 0, which shows no number.
            this.reactionList.Add(new Reaction(AnimeController.AnimeEnum.HEAL, AnimeController.DirecEnum.NOCHANGE, _Effect.DAMAGE, PropType.WIND, dot));
        }
        if (CationBattleReplayFactory.healths[this.id - 1] <= 0)
        {
            this.reactionList.Add(new Reaction(AnimeController.AnimeEnum.OUT, AnimeController.DirecEnum.NOCHANGE,_Effect.LAST, PropType.END));
            this.outing = true;
        }
        yield return StartCoroutine(this.Reactioning());
    }
    /// <summary>
    /// Instant version: the steps carry no effect or sound, and ReactioningQuick applies the face
    /// panel change in the same call.
    /// </summary>
    public void hpChangeOverTimeQuick(int dot)
    {
        this.reactionList = new List<Reaction>();
        if (dot > 0)
        {
            this.reactionList.Add(new Reaction(AnimeController.AnimeEnum.DMG, AnimeController.DirecEnum.NOCHANGE,_Effect.LAST, PropType.END, dot));
        }
        else
        {
            this.reactionList.Add(new Reaction(AnimeController.AnimeEnum.HEAL, AnimeController.DirecEnum.NOCHANGE,_Effect.LAST, PropType.END, dot));
        }
        if (CationBattleReplayFactory.healths[this.id - 1] <= 0)
        {
            this.reactionList.Add(new Reaction(AnimeController.AnimeEnum.OUT, AnimeController.DirecEnum.NOCHANGE, _Effect.LAST, PropType.END));
            this.outing = true;
        }
        this.ReactioningQuick();
    }
    /// <summary>
    /// Walks a knocked-out unit off the grid in its own column, to row 27 for player units or -27
    /// for others, and does nothing unless outing is set. From row 0 at replay speed 1 the walk
    /// takes 27 × 0.15 = 4.05 seconds.
    /// </summary>
    public void moveOut()
    {
        if (!this.outing)
        {
            return;
        }
        // outing is cleared after StartCoroutine. Unity runs the started coroutine up to its first
        // yield at once, so Moving has already read outing as true and uses the OWK walk.
        StartCoroutine(this.moveTo(this.gridX, 3 * (this.player ? 9 : -9)));
        this.outing = false;
    }
    /// <summary>
    /// Same as moveOut, but it teleports to the off-grid row in one call.
    /// </summary>
    public void moveOutQuick()
    {
        if (!this.outing)
        {
            return;
        }
        this.teleportTo(this.gridX, 3 * (this.player ? 9 : -9));
        this.outing = false;
    }
    /// <summary>
    /// Shrine version of leaving. It returns false and does nothing unless outing is set. The grid
    /// is set to (0, 0) first, so Moving skips the horizontal leg and runs one vertical leg of 18
    /// cells, 2.7 seconds at speed 1. That leg runs from the local origin to (-14.22, -8.28, 0) for
    /// player units or (14.22, 8.28, 0) for others. gridX and gridY stay 0 afterwards.
    /// </summary>
    public bool moveOutShrine()
    {
        if (!this.outing)
        {
            return false;
        }
        this.oldPos = this.transform.localPosition;
        this.newPosX = convertCoordsShrine(new Vector3(0, 0, 0));
        this.newPosXY = convertCoordsShrine(new Vector3(0, 18 * (this.player ? 1 : -1), 0)) - newPosX;
        this.newPosX = Vector3.zero;
        this.fTime = 0f;
        this.gridX = 0;
        this.gridY = 0;
        StartCoroutine(this.Moving(0, 18 * (this.player ? 1 : -1)));
        this.outing = false;
        return true;
    }
    /// <summary>
    /// Walks a unit into the shrine field. It is placed at convertCoordsShrine(0, ±9) minus the
    /// current newPosX, which is (-7.11, -4.14, 0) for a player unit when newPosX is zero. It then
    /// walks to the local origin in 9 × 0.15 = 1.35 seconds at speed 1, player units facing UP and
    /// others DOWN. It doesn't check outing and always returns true.
    /// </summary>
    public bool moveInWar()
    {
        this.transform.localPosition = convertCoordsShrine(new Vector3(0, 9 * (this.player ? 1 : -1), 0)) - newPosX;
        this.oldPos = this.transform.localPosition;
        this.newPosX = this.oldPos;
        this.newPosXY = convertCoordsShrine(new Vector3(0, 0, 0));
        this.fTime = 0f;
        this.gridX = 0;
        this.gridY = 0;
        StartCoroutine(this.Moving(0, 9 * (this.player ? -1 : 1)));
        return true;
    }
    /// <summary>
    /// Rebuilds the status and stat flags from a bit mask and pushes them to the unit's face panel.
    /// Clear bits are checked after set bits, so a clear wins: bits 14 and 13 together leave slot 2
    /// off. With checkExpire true, an absent set bit also clears its slot, and a missing bit 27
    /// zeroes the DoT display. With false, only set and clear bits change anything.
    /// </summary>
    public void updateStatus(int sts, bool checkExpire = true)
    {
        // Slot 0 is rebuilt as the OR of slots 1 to 7 during the loop below.
        this._statuses[0] = false;
        // Set and clear bits per slot: 1 uses 11 and 12; 2 to 4 use 14 to 16, with bit 13 clearing
        // all three; 5 uses 17 and 23; 6 uses 24 and has no clear bit; 7 uses 25 and 26.
        for (int i = 1; i <= 7; ++i)
        {
            switch (i)
            {
                case 1:
                    if ((sts & (1 << 11)) > 0)
                    {//凍結
                        this._statuses[i] = true;
                    }
                    else if (checkExpire)
                    {//凍結解除とゴースト(見えにくいので)以外は解除
                        this._statuses[i] = false;
                    }
                    if ((sts & (1 << 12)) > 0)
                    {//凍結解除
                        this._statuses[i] = false;
                    }
                    break;
                case 2:
                    if ((sts & (1 << 14)) > 0)
                    {//火傷
                        this._statuses[i] = true;
                    }
                    else if (checkExpire)
                    {//そっとくとゴーストは解除
                        this._statuses[i] = false;
                    }
                    if ((sts & (1 << 13)) > 0)
                    {//そっとくとゴースト
                        this._statuses[i] = false;
                    }
                    break;
                case 3:
                    if ((sts & (1 << 15)) > 0)
                    {//麻痺
                        this._statuses[i] = true;
                    }
                    else if (checkExpire)
                    {//そっとくとゴーストは解除
                        this._statuses[i] = false;
                    }
                    if ((sts & (1 << 13)) > 0)
                    {//そっとくとゴースト
                        this._statuses[i] = false;
                    }
                    break;
                case 4:
                    if ((sts & (1 << 16)) > 0)
                    {//睡眠
                        this._statuses[i] = true;
                    }
                    else if (checkExpire)
                    {//そっとくとゴーストは解除
                        this._statuses[i] = false;
                    }
                    if ((sts & (1 << 13)) > 0)
                    {//そっとくとゴースト
                        this._statuses[i] = false;
                    }
                    break;
                case 5://暗闇
                    if ((sts & (1 << 17)) > 0)
                    {
                        this._statuses[i] = true;
                    }
                    else if (checkExpire)
                    {
                        this._statuses[i] = false;
                    }
                    if ((sts & (1 << 23)) > 0)
                    {
                        this._statuses[i] = false;
                    }
                    break;
                case 6:
                    if ((sts & (1 << 24)) > 0)
                    {//猛毒
                        this._statuses[i] = true;
                    }
                    else if (checkExpire)
                    {
                        this._statuses[i] = false;
                    }
                    break;
                case 7://封印
                    if ((sts & (1 << 25)) > 0)
                    {
                        this._statuses[i] = true;
                    }
                    else if (checkExpire)
                    {
                        this._statuses[i] = false;
                    }
                    if ((sts & (1 << 26)) > 0)
                    {
                        this._statuses[i] = false;
                    }
                    break;
            }
            this._statuses[0] |= this._statuses[i];
        }
        // The unit's own status icon is toggled only in the regular replay; the shrine branches
        // toggle only the face panel's icon.
        if (CationBattleReplayFactory.faces != null)
        {
            // The face panel gets this same array, not a copy, so later changes here show up there
            // without another assignment.
            CationBattleReplayFactory.faces[this.id - 1]._statuses = _statuses;
            if (!this._statuses[0])
            {
                this._statusCon.gameObject.SetActive(false);
                CationBattleReplayFactory.faces[this.id - 1].statusCon.gameObject.SetActive(false);
            }
            else
            {
                this._statusCon.gameObject.SetActive(true);
                CationBattleReplayFactory.faces[this.id - 1].statusCon.gameObject.SetActive(true);
            }
        }
        else if (this.id > 5)
        {
            CationBattleReplayFactory.sbEFace._statuses = this._statuses;
            CationBattleReplayFactory.sbEFace.statusCon.gameObject.SetActive(this._statuses[0]);
        }
        else
        {
            CationBattleReplayFactory.sbPFace._statuses = this._statuses;
            CationBattleReplayFactory.sbPFace.statusCon.gameObject.SetActive(this._statuses[0]);
        }

        // Stat flags: bits 1 to 5 turn on up slots 1 to 5 and clear the matching down slot, and
        // bits 6 to 10 turn on down slots 6 to 10 and clear the matching up slot. Bits 18 to 22
        // clear both. Downs are checked after ups and resets after both, so bits 1 and 6 together
        // leave only slot 6 set, and adding bit 18 leaves neither.
        _statsUpDowns[0] = false;
        //攻撃UP判定
        if ((sts & (1 << 1)) > 0)
        {
            _statsUpDowns[1] = true;
            _statsUpDowns[6] = false;
        }
        else if (checkExpire)
        {
            _statsUpDowns[1] = false;
        }
        //防御UP判定
        if ((sts & (1 << 2)) > 0)
        {
            _statsUpDowns[2] = true;
            _statsUpDowns[7] = false;
        }
        else if (checkExpire)
        {
            _statsUpDowns[2] = false;
        }
        //魔力UP判定
        if ((sts & (1 << 3)) > 0)
        {
            _statsUpDowns[3] = true;
            _statsUpDowns[8] = false;
        }
        else if (checkExpire)
        {
            _statsUpDowns[3] = false;
        }
        //精神UP判定
        if ((sts & (1 << 4)) > 0)
        {
            _statsUpDowns[4] = true;
            _statsUpDowns[9] = false;
        }
        else if (checkExpire)
        {
            _statsUpDowns[4] = false;
        }
        //俊敏UP判定
        if ((sts & (1 << 5)) > 0)
        {
            _statsUpDowns[5] = true;
            _statsUpDowns[10] = false;
        }
        else if (checkExpire)
        {
            _statsUpDowns[5] = false;
        }
        if ((sts & (1 << 6)) > 0)
        {//攻撃ダウン
            _statsUpDowns[6] = true;
            _statsUpDowns[1] = false;//攻撃UP解除
        }
        else if (checkExpire)
        {
            _statsUpDowns[6] = false;
        }
        if ((sts & (1 << 7)) > 0)
        {//防御ダウン
            _statsUpDowns[7] = true;
            _statsUpDowns[2] = false;//防御解除
        }
        else if (checkExpire)
        {
            _statsUpDowns[7] = false;
        }
        if ((sts & (1 << 8)) > 0)
        {//魔力ダウン
            _statsUpDowns[8] = true;
            _statsUpDowns[3] = false;//魔力UP解除
        }
        else if (checkExpire)
        {
            _statsUpDowns[8] = false;
        }
        if ((sts & (1 << 9)) > 0)
        {//精神ダウン
            _statsUpDowns[9] = true;
            _statsUpDowns[4] = false;//精神UP解除
        }
        else if (checkExpire)
        {
            _statsUpDowns[9] = false;
        }
        if ((sts & (1 << 10)) > 0)
        {//俊敏ダウン
            _statsUpDowns[10] = true;
            _statsUpDowns[5] = false;//俊敏UP解除
        }
        else if (checkExpire)
        {
            _statsUpDowns[10] = false;
        }
        if ((sts & (1 << 18)) > 0)
        {//攻撃回復
            _statsUpDowns[1] = false;//攻撃UP解除
            _statsUpDowns[6] = false;//攻撃ダウン解除
        }
        if ((sts & (1 << 19)) > 0)
        {//防御回復
            _statsUpDowns[2] = false;//防御UP解除
            _statsUpDowns[7] = false;//防御ダウン解除
        }
        if ((sts & (1 << 20)) > 0)
        {//魔力回復
            _statsUpDowns[3] = false;//魔力UP解除
            _statsUpDowns[8] = false;//魔力ダウン解除
        }
        if ((sts & (1 << 21)) > 0)
        {//精神回復
            _statsUpDowns[4] = false;//精神UP解除
            _statsUpDowns[9] = false;//精神ダウン解除
        }
        if ((sts & (1 << 22)) > 0)
        {//俊敏回復
            _statsUpDowns[5] = false;//俊敏UP解除
            _statsUpDowns[10] = false;//俊敏ダウン解除
        }
        //いずれかのアイコンが点けば全体フラグ点灯
        for (int i = 1; i < this._statsUpDowns.Length; ++i)
        {
            // Slot 0 was set false above, so it ends true exactly when any up or down flag is set.
            this._statsUpDowns[0] |= this._statsUpDowns[i];
        }
        if (!this._statsUpDowns[0])
        {
            if (CationBattleReplayFactory.faces != null)
            {
                CationBattleReplayFactory.faces[this.id - 1].statsUpDownCon.gameObject.SetActive(false);
            }
            else if (this.id > 5)
            {
                CationBattleReplayFactory.sbEFace.statsUpDownCon.gameObject.SetActive(false);
            }
            else
            {
                CationBattleReplayFactory.sbPFace.statsUpDownCon.gameObject.SetActive(false);
            }
        }
        //全体フラグ点灯時に顔アイコンの状態異常全体を点灯
        else
        {
            if (CationBattleReplayFactory.faces != null)
            {
                CationBattleReplayFactory.faces[this.id - 1].statsUpDownCon.gameObject.SetActive(true);
            }
            else if (this.id > 5)
            {
                CationBattleReplayFactory.sbEFace.statsUpDownCon.gameObject.SetActive(true);
            }
            else
            {
                CationBattleReplayFactory.sbPFace.statsUpDownCon.gameObject.SetActive(true);
            }
        }
        //点いてる物のみ顔アイコンに供給
        if (CationBattleReplayFactory.faces != null)
        {
            CationBattleReplayFactory.faces[this.id - 1]._statsUpDowns = this._statsUpDowns;
        }
        else if (this.id > 5)
        {
            CationBattleReplayFactory.sbEFace._statsUpDowns = this._statsUpDowns;
        }
        else
        {
            CationBattleReplayFactory.sbPFace._statsUpDowns = this._statsUpDowns;

        }
        //DoT解除
        if (checkExpire)
        {
            // Bit 27 marks an active DoT. The stored dots entry is reset only in the regular
            // replay branch; the shrine branches reset only the panel display.
            if ((sts & (1 << 27)) == 0)
            {
                if(CationBattleReplayFactory.faces != null)
                {
                    CationBattleReplayFactory.faces[this.id - 1].updateDot(0);
                    CationBattleReplayFactory.dots[this.id - 1] = 0;
                }else if (this.id > 5)
                {
                    CationBattleReplayFactory.sbEFace.updateDot(0);
                }
                else
                {
                    CationBattleReplayFactory.sbPFace.updateDot(0);
                }

            }
        }
    }
    /// <summary>
    /// Endless loop for the status icon. While slot 0 is set, it plays each active status's icon
    /// (animation i - 1) for one second in turn. It yields one frame per pass, so an empty set
    /// doesn't spin, and it runs until reset's StopAllCoroutines.
    /// </summary>
    private IEnumerator StatusAnimation()
    {
        while (true)
        {
            for (int i = 1; i < this._statuses.Length; ++i)
            {
                if (this._statuses[0])
                {
                    if (this._statuses[i])
                    {
                        this._statusCon.PlayAnimation(i - 1, false);
                        yield return new WaitForSeconds(1f);
                    }
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Endless loop that glows the outline in the colour of each active stat-up, slots 1 to 5 in
    /// order, for one second each. Stat-down slots are not shown. After each pass it waits one
    /// frame and resets the outline, which stays reset only when no stat-up is active.
    /// </summary>
    private IEnumerator StatsUpDownAnimation()
    {
        while (true)
        {
            for (int i = 1; i <= 5; ++i)
            {
                if (this._statsUpDowns[0])
                {
                    if (this._statsUpDowns[i])
                    {
                        switch (i - 1)
                        {
                            case 0:
                                this.ChangeOutLine(AnimeController.EffectPattern.FireUp);
                                break;
                            case 1:
                                this.ChangeOutLine(AnimeController.EffectPattern.EarthUp);
                                break;
                            case 2:
                                this.ChangeOutLine(AnimeController.EffectPattern.WindUp);
                                break;
                            case 3:
                                this.ChangeOutLine(AnimeController.EffectPattern.WaterUp);
                                break;
                            case 4:
                                this.ChangeOutLine(AnimeController.EffectPattern.SkyUp);
                                break;
                        }
                        yield return new WaitForSeconds(1f);
                    }
                }
            }
            yield return null;
            this.ChangeOutLine(AnimeController.EffectPattern.None);
        }
    }
    /// <summary>
    /// Lets other scripts drive the body animation; dir and speed are passed on unchanged.
    /// </summary>
    public void ChangeDumAnimation(AnimeController.AnimeEnum anm, AnimeController.DirecEnum dir = AnimeController.DirecEnum.NOCHANGE, float speed = 1f)
    {//アニメーションを切り替える
        this._animeCon.ChangeDumAnimation(anm, dir, speed);
    }
	/// <summary>
	/// The colour change goes to the body animator only, not to the effect or status animators.
	/// </summary>
	public void ChangeColor(Vector4 color)
	{
		this._animeCon.ChangeColor(color);
	}
	public void ResetColor()
	{
		this._animeCon.ResetColor();
	}
    /// <summary>
    /// シャリンで使用されるアウト時の敵VS味方半透明エフェクト
    /// </summary>
    public void ChangeOutLine(OutLineState st)
    {
        // SHRINE_CANSELECT uses the additive blue outline and SHRINE_SELECTED the plain outline
        // material. NONE puts back SpriteDefault.
        switch (st)
        {
            case OutLineState.NONE:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.SpriteDefault);
                break;
            case OutLineState.SHRINE_CANSELECT:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.OutLineAdd_Blue);
                break;
            case OutLineState.SHRINE_SELECTED:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.OutLine);
                break;
        }
    }
    //対応するステータスUPの色でアウトラインを光らせる
    public void ChangeOutLine(AnimeController.EffectPattern effects)
    {
        // Any pattern outside the five stat-up colours, including None, falls through to
        // ResetOutline.
        switch (effects)
        {
            case AnimeController.EffectPattern.FireUp:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.OutLineAdd_Red);
                break;
            case AnimeController.EffectPattern.EarthUp:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.OutLineAdd_Green);
                break;
            case AnimeController.EffectPattern.WindUp:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.OutLineAdd_Yellow);
                break;
            case AnimeController.EffectPattern.WaterUp:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.OutLineAdd_Blue);
                break;
            case AnimeController.EffectPattern.SkyUp:
                _animeCon.ChangeOutline(SpriteCorrecter.MaterialID.OutLineAdd_Purple);
                break;
            default:
                _animeCon.ResetOutline();
                break;
        }
    }
    public void ResetOutLine()
    {
        _animeCon.ResetOutline();
    }
    /// <summary>
    /// leaderIcon is the serialized object itself; init doesn't clone it, so this toggles it
    /// directly.
    /// </summary>
    public void ShowLeader(bool isLeader)
    {
        leaderIcon.SetActive(isLeader);
    }
}
