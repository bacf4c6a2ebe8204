/*
 * Drives one unit's card slot in a battle view: it clones a card face, tracks health and an
 * over-time readout, holds status flags and plays damage, death, skill cut-in and description
 * effects. One of three init methods sets it up: initShrine for a live shrine battle, or
 * initPreBattleReplay and initBattleReplay, which read the shared CationBattleReplayFactory.cbrd
 * record by slot id. Slot ids 0 to 4 are the player's side and 5 upward the opponent's, and the
 * layout, reset and charge code branch on that split. Two endless coroutines display the status
 * and stat-change flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TMPro;
public class FaceController : KTUIButton
{
    /// <summary>
    /// Template that each init method clones into cardFace, placed as this slot's first child.
    /// </summary>
    public CardFace masterCardFaceRadial;
    [HideInInspector] public CardFace cardFace;
    bool activated = false;
    bool selected = false;
    Image baseImg;
    ShrineUnitInterface unit;
    bool friendly = false;

    public RectTransform catStatus;
    public TMP_Text catName;
    public TMP_Text atk;
    public TMP_Text def;
    public TMP_Text spd;
    public TMP_Text vir;
    public TMP_Text stg;
    public TMP_Text dot;
    public CardFrameHealthController healthFrame;
    [HideInInspector] public int health;
    [HideInInspector] public int maxhealth;
    RectTransform skillName;
    public BattleStillController masterSkillStill_E;
    public BattleStillController masterSkillStill_M;
    [HideInInspector] public BattleStillController skillStill;
    public GameObject masterSkillDescription;
    [HideInInspector] public GameObject skillDescription;
    Sprite stillSprite;
    public ParticleAnime dotAnime;
    public ParticleAnime hotAnime;
    public AnimeController statsUpDownCon;
    public GameObject[] statsUpDown;
    /// <summary>
    /// Index 0 of _statsUpDowns and _statuses is a master switch; entries from 1 up show only while
    /// it is true.
    /// </summary>
    [HideInInspector] public bool[] _statsUpDowns;
    public AnimeController statusCon;
    [HideInInspector] public bool[] _statuses;
    public GameObject damageSlash;
    public GameObject deathCross;

    RectTransform rt = null;
    Image img = null;
    [SerializeField] int id = 0;
    Vector3 originalPos;

    /// <summary>
    /// With a live unit the press selects it in ShrineBattle; in replays, where unit is never set,
    /// it toggles the stats panel instead.
    /// </summary>
    public void OnPushButton(){
        if (unit != null){
            ShrineBattle.Instance.selectFace (unit);
        }else{
            catStatus.gameObject.SetActive (!catStatus.gameObject.activeSelf);
        }
    }
    /// <summary>
    /// Stores the rest position that setActiveUnit offsets from and returns to, and recentres the
    /// card face in the slot.
    /// </summary>
    public void setPosition (Vector3 pos){
        if (rt == null){
            rt = GetComponent<RectTransform> ();
        }
        originalPos = pos;
        rt.anchoredPosition = pos;
        cardFace.transform.localPosition = Vector3.zero;
        ResetPositionOrg ();
    }

    // selected active unit
    public void setActiveUnit (bool active){
        activated = active;
        if (active){
            if (!friendly) {
                rt.anchoredPosition = originalPos + Vector3.left * 10;
            }else{
                rt.anchoredPosition = originalPos + Vector3.right * 10;
            }
        }else{
            rt.anchoredPosition = originalPos;
        }
        cardFace.ShowSelected (active);
        ResetPositionOrg ();
    }
    public void initShrine (ShrineUnitInterface unit, bool friendly){
        // Only 0 or 5 is stored, which is enough for the id >= 5 side checks such as those in
        // takeDamage.
        id = friendly ? 0 : 5;
        if (rt == null){
            rt = GetComponent<RectTransform> ();
        }
        dotAnime.Clear ();
        hotAnime.Clear ();
        this.unit = unit;

        cardFace = Instantiate (masterCardFaceRadial);
        cardFace.transform.SetParent (transform, false);
        cardFace.GetComponent<RectTransform> ().anchoredPosition = Vector3.zero;
        cardFace.transform.SetAsFirstSibling ();

        cardFace.InitByShrineUnitData (unit.shrineUnitData);
        cardFace.SetCardFace (unit.shrineUnitData.getCardData(),false);

        health = unit.shrineUnitData.nHp;
        maxhealth = unit.shrineUnitData.nMaxHp;

        cardFace.UpdateHealth (health,maxhealth);

        catStatus.gameObject.SetActive (false);

        messageReciever = gameObject;
        this.friendly = friendly;

        // New arrays start all false, so nothing shows until a caller sets index 0 and an entry.
        _statuses = new bool[8];
        for(int i = 0; i < _statuses.Length; i++){
            _statuses [i] = false;
        }
        _statsUpDowns = new bool[11];
        for(int i = 0; i < _statsUpDowns.Length; i++){
            _statsUpDowns [i] = false;
        }
        // Both loops run until StopAllCoroutines, which reset calls before restarting them.
        StartCoroutine (StatusAnimation ());
        StartCoroutine (StatsUpDownAnimation ());
    }

    public void initPreBattleReplay(int id){
        this.id = id;
        if (rt == null) {
            rt = GetComponent<RectTransform> ();
        }
        dotAnime.Clear ();
        hotAnime.Clear ();
        cardFace = Instantiate (masterCardFaceRadial);
        cardFace.transform.SetParent (transform, false);
        cardFace.GetComponent<RectTransform> ().anchoredPosition = Vector3.zero;
        cardFace.transform.SetAsFirstSibling ();
        cardFace.SetCardFace (CationBattleReplayFactory.cbrd.cardData [id], CationBattleReplayFactory.cbrd.cardBaseData[id]);

        if (id >= 5) {
            friendly = false;
            health = CationBattleReplayFactory.cbrd.opponent_healths[id-5];
        }else{
            friendly = true;
            health = CationBattleReplayFactory.cbrd.player_healths[id];
        }
        maxhealth = CationBattleReplayFactory.cbrd.stats [id].maxhealth;

        cardFace.UpdateHealth (health, maxhealth);

        catStatus.gameObject.SetActive (false);
        // Sets the inherited disable flag; no flag arrays or coroutines are created here, which
        // setDeadFace's null checks allow for.
        disable = true;

    }

    public void initBattleReplay(int id){
        this.id = id;
        if (rt == null){
            rt = GetComponent<RectTransform> ();
        }
        dotAnime.Clear ();
        hotAnime.Clear ();
        cardFace = Instantiate (masterCardFaceRadial);
        cardFace.transform.SetParent (transform, false);
        cardFace.GetComponent<RectTransform> ().anchoredPosition = Vector3.zero;
        cardFace.transform.SetAsFirstSibling ();

        cardFace.SetCardFace (CationBattleReplayFactory.cbrd.cardData [id], CationBattleReplayFactory.cbrd.cardBaseData[id]);
        cardFace.HideIcons ();
        
        messageReciever = gameObject;

        stillSprite = CardCharaReader.Instance.Get(CationBattleReplayFactory.cbrd.cardData [id].nImageId).resource;
        if (id >= 5) {
            // Opponents stack down the right at x 1198, 130 units apart: id 7 gives (1198, -270).
            rt.anchoredPosition = new Vector3 (1198, -10 - 130 * (id - 5), 0);
            catStatus.anchoredPosition = new Vector2(-490,-14);
            health = CationBattleReplayFactory.cbrd.opponent_healths [id - 5];

            friendly = false;
            // Leader numbers are 1-based per side, so opponent leader 1 marks id 5.
            if (CationBattleReplayFactory.cbrd.opponent_leader == id+1-5){
                setLeader ();
            }
        }else{
            rt.anchoredPosition = new Vector3 (10, -10 - 130 * id, 0);
            health = CationBattleReplayFactory.cbrd.player_healths [id];

            friendly = true;
            if (CationBattleReplayFactory.cbrd.player_leader == id + 1) {
                setLeader ();
            }
        }
        // Read after the layout so setActiveUnit nudges from the replay position.
        originalPos = rt.anchoredPosition;

        catName.text = LocalizationManager.instance.GetLocalizedValue( "MSG_BUSHO_CATNAME_" + CationBattleReplayFactory.cbrd.cardData [id].id);

        atk.text = CationBattleReplayFactory.cbrd.stats [id].atk.ToString ();
        def.text = CationBattleReplayFactory.cbrd.stats [id].def.ToString ();
        spd.text = CationBattleReplayFactory.cbrd.stats [id].spd.ToString ();
        vir.text = CationBattleReplayFactory.cbrd.stats [id].vir.ToString ();
        stg.text = CationBattleReplayFactory.cbrd.stats [id].stg.ToString ();

        maxhealth = CationBattleReplayFactory.cbrd.stats [id].maxhealth;
        dot.text = "0";

        cardFace.UpdateHealth (health,maxhealth);

        catStatus.gameObject.SetActive (false);

        _statuses = new bool[8];
        for(int i = 0; i < _statuses.Length; i++){
            _statuses [i] = false;
        }
        _statsUpDowns = new bool[11];
        for(int i = 0; i < _statsUpDowns.Length; i++){
            _statsUpDowns [i] = false;
        }
        StartCoroutine (StatusAnimation ());
        StartCoroutine (StatsUpDownAnimation ());

    }
    /// <summary>
    /// Restores a replay slot from cbrd by id, so it expects a slot set up by a replay init.
    /// Stopping every coroutine first keeps the two status loops from running twice once restarted
    /// below. It also cancels a pending skill description, and leftover cut-in and description
    /// objects are destroyed at the end.
    /// </summary>
    public void reset (bool resetPos = true, bool resetHp = true){
        StopAllCoroutines ();

        if (!friendly) {
            if (resetHp) {
                health = CationBattleReplayFactory.cbrd.opponent_healths [id - 5];
            }
            if (resetPos) {
                rt.anchoredPosition = new Vector3 (1198, -10 - 130 * (id - 5), 0);
            }
        }else{
            if (resetHp) {
                health = CationBattleReplayFactory.cbrd.player_healths [id];
            }
            if (resetPos) {
                rt.anchoredPosition = new Vector3 (10, -10 - 130 * id, 0);
            }
        }
        cardFace.ShowSelected (false);
        cardFace.GetComponent<RectTransform> ().anchoredPosition = Vector3.zero;
        ResetPositionOrg ();
        cardFace.UpdateHealth (health,maxhealth);
        dot.text = "0";

        for (int i = 0; i < _statuses.Length; i++) {
            _statuses [i] = false;
        }
        for (int i = 0; i < _statsUpDowns.Length; i++) {
            _statsUpDowns [i] = false;
        }
        statusCon.gameObject.SetActive(false);
        StartCoroutine (StatusAnimation ());
        StartCoroutine (StatsUpDownAnimation ());

        dotAnime.Clear ();
        hotAnime.Clear ();

        damageSlash.SetActive (false);
        deathCross.SetActive (false);
        setDeadFace (false);
        setBlackFace(false);
        if (skillStill != null){
            Destroy (skillStill.gameObject);
        }
        if (skillDescription != null){
            Destroy (skillDescription);
        }
    }
    DG.Tweening.Tweener damageShake;
    /// <summary>
    /// A negative dmg heals, and health is clamped to 0..maxhealth either way. The shake starts
    /// only when none is playing, lasting 0.3 s divided by replay speed, e.g. 0.15 s at speed 2.
    /// Returns true once health is 0.
    /// </summary>
    public bool takeDamage(int dmg, bool quick = false){
        if (dmg > 0) {
            if (damageShake == null || !damageShake.IsPlaying ()) {
                damageShake = cardFace.GetComponent<RectTransform> ().DOShakeAnchorPos (0.3f/ClientSettingData.Instance.battleReplaySpeed,40,30,0f);
            }
        }
        health = health - dmg;
        if (health < 0){
            health = 0;
        }
        if (health > maxhealth){
            health = maxhealth;
        }
        // Adds 5 to pChargeBar for opponent slots and to eChargeBar for player slots even when dmg
        // is zero or negative; a kill adds another 50 below.
        if(CationBattleReplayController.Instance != null)
        {
            if (id >= 5)
                CationBattleReplayController.Instance.pChargeBar.AddCharge(5);
            else
                CationBattleReplayController.Instance.eChargeBar.AddCharge(5);
        }
        cardFace.UpdateHealth (health,maxhealth);
        // quick skips the slash effect, which restarts through SendMessage without error if
        // nothing handles it.
        if (!quick && dmg > 0) {
            damageSlash.SetActive (true);
            damageSlash.SendMessage ("restartAnime",false,SendMessageOptions.DontRequireReceiver);
        }
        if (health <= 0){
            setDeadFace (true);
            if (CationBattleReplayController.Instance != null)
            {
                if (id >= 5)
                    CationBattleReplayController.Instance.pChargeBar.AddCharge(50);
                else
                    CationBattleReplayController.Instance.eChargeBar.AddCharge(50);
            }
            setBlackFace(true);
        }
        return health == 0;
    }
    public void updateHealth (int hp, int maxhp){
        health = hp;
        maxhealth = maxhp;
        cardFace.UpdateHealth (hp,maxhp);
    }
	public void updateDot (int newdot){
        if (dot != null) {
            // Shows the value negated: newdot -3 reads 3, starts dotAnime and stops hotAnime's
            // loop; positive values start hotAnime instead, and zero stops both.
            dot.text = (-newdot).ToString ();
        }
        if (newdot > 0){
            hotAnime.restartAnime ();
            dotAnime.stopLoop ();
        }else if (newdot < 0){
            dotAnime.restartAnime ();
            hotAnime.stopLoop ();
        }else{
            dotAnime.stopLoop ();
            hotAnime.stopLoop ();
        }
    }

    /// <summary>
    /// Must be run as a coroutine. After delay it spawns the side's cut-in, under the enclosing
    /// Canvas in dungeons and otherwise under the object named CanvasBR, waits for its Init to
    /// finish, then destroys it.
    /// </summary>
    public IEnumerator showSkillCutin(ConstSkillBaseData csbd, float delay, bool dungeon = false)
    {
        yield return new WaitForSeconds(delay);
        if (dungeon) {
            if (friendly){
                skillStill = Instantiate(masterSkillStill_M,GetComponentInParent<Canvas> ().transform);
            }else { 
                skillStill = Instantiate(masterSkillStill_E,GetComponentInParent<Canvas> ().transform);
            }
        }else
        if (friendly){
            skillStill = Instantiate(masterSkillStill_M,GameObject.Find("CanvasBR").transform);
        }else{ 
            skillStill = Instantiate(masterSkillStill_E,GameObject.Find("CanvasBR").transform);
        } 
        yield return StartCoroutine(skillStill.Init(cardFace.face.faceID,csbd));

        Destroy(skillStill.gameObject);
    }
    /// <summary>
    /// Does nothing unless the client setting for skill descriptions is on.
    /// </summary>
    public void showSkillDetail(ConstSkillBaseData csbd, float delay = 0f, bool dungeon = false)
    {
        if (ClientSettingData.Instance.isBattleSkillDescriptionShow)
        {
            StartCoroutine(showingSkillDetail(csbd, delay, dungeon));
        }
    }
    private IEnumerator showingSkillDetail(ConstSkillBaseData csbd, float delay, bool dungeon = false)
    {
        yield return new WaitForSeconds(delay);

        skillDescription = Instantiate(masterSkillDescription);
        if (friendly)
        {
            skillDescription.gameObject.FindFromNameInChild("base_m", int.MaxValue).SetActive(true);
        }
        else
        {
            skillDescription.gameObject.FindFromNameInChild("base_e", int.MaxValue).SetActive(true);
        }
        skillDescription.GetComponentInChildren<TMP_Text>().text = LocalizationManager.instance.GetLocalizedValue("MSG_SKILL_DESCRIPTION_" + csbd.id.ToString());

        // The description stays 3 seconds divided by replay speed, e.g. 1.5 s at speed 2.
        yield return new WaitForSeconds(3/ClientSettingData.Instance.battleReplaySpeed);

        Destroy(skillDescription);
    }
    /// <summary>
    /// Plays each set status i as animation i-1 for one second in turn; when index 0 is false or
    /// nothing is set it waits a frame and checks again.
    /// </summary>
    IEnumerator StatusAnimation () {
        while (true)
        {
            for (int i = 1; i < _statuses.Length; i++)
            {
                if (_statuses [0])
                {
                    if (_statuses [i]){
                        statusCon.PlayAnimation (i-1, false);
                        yield return new WaitForSeconds (1);
                    }
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Each second, shows and restarts each statsUpDown object whose flag is set while index 0 is
    /// true, and hides the rest; statsUpDown needs at least 11 entries, and its entry 0 is never
    /// touched.
    /// </summary>
    IEnumerator StatsUpDownAnimation () {
        while (true)
        {
            for (int i = 1; i < _statsUpDowns.Length; i++)
            {
                if (_statsUpDowns [0] && _statsUpDowns [i]){
                    statsUpDown [i].SetActive (true);
                    statsUpDown[i].SendMessage ("restartAnime",SendMessageOptions.DontRequireReceiver);
                }else{
                    statsUpDown [i].SetActive (false);
                }
            }
            yield return new WaitForSeconds (1);
        }
    }

    public void setSelectedUnit(bool selected)
    {
        this.selected = selected;
    }
    /// <summary>
    /// Clearing both master flags makes the status loops stop showing anything, and the looping
    /// over-time effects are stopped; passing false does not turn the flags back on.
    /// </summary>
    public void setDeadFace(bool dead){
        cardFace.DeadFace (dead);
        if (_statuses != null) {
            if (_statuses.Length > 0) {
                _statuses [0] = false;
            }
        }
        if (_statsUpDowns != null) {
            if (_statsUpDowns.Length > 0) {
				_statsUpDowns [0] = false;
			}
		}
		dotAnime.stopLoop ();
        hotAnime.stopLoop();
    }
    public void setBlackFace(bool black){
        cardFace.DisableFace (black);
    }
    public void setLeader(){
        cardFace.SetLeader(true);
    }
}
