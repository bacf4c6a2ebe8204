/*
 * One map cell. It holds the grid position, id, field data, occupying unit and map item, and reads
 * movement costs and job offsets from the field data. The movable and attackable highlights also
 * set z to -1.5; resetHighlights and hideMaskEffect set z back to 0. Taps and the "Out" button
 * both pass the tile to ShrineBattle.selectTile. The command methods switch between the plain and
 * "can" variants of the attack and purify markers.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;


public partial class ShrineMapTile : ExMonoBehaviour {

	public enum InteractEffect
	{
		PURIFY,
		ATTACK
	}

	public GameObject PrefabOnsen;
	
	public SpriteRenderer TileImage;
	public SpriteRenderer MovePossibleHighlight;
	public SpriteRenderer AttackPossibleHighlight;
	public SpriteRenderer MoveTempHighlight;
	public SpriteRenderer SelectedHighlight;
	public ColorAnime MoveToHighlight;
	public SpriteRenderer BattleZoneHighlight;
	public SpriteRenderer MapItem;

	public int mapItemId;
	public TMP_Text mapItemCount;

	//  mask effect (gray out)
	public GameObject maskScaler;

	//  command object for option menu selection
	public GameObject commandAtk;
	public GameObject commandCanAtk;
	public GameObject commandPur;
	public GameObject commandCanPur;

	public AnimeController itemInteractEff;

	
	private DG.Tweening.Tweener maskTweener;
	private DG.Tweening.Tweener moveTweener;
	private DG.Tweening.Tweener atkTweener;

	private GameObject onsen;
	private Vector3 m_localPosition;
	private int m_id;
	private ConstShrineFieldData m_fieldTypeData;
	public GameObject OutButton;

	protected override void OnStart()
	{
		base.OnStart ();
		// resetHighlights uses OutButton, so it depends on this lookup having run first.
		OutButton = transform.Find ("Out").gameObject;
		OutButton.SetActive (false);
	}

	//  Onsen functions
	public void initOnsen()
	{
		// The prefab's own local position becomes the offset under this tile, because SetParent
		// with false keeps local values.
		Vector3 pos = new Vector3(PrefabOnsen.transform.localPosition.x, PrefabOnsen.transform.localPosition.y, PrefabOnsen.transform.localPosition.z);
		onsen = (GameObject)Instantiate(PrefabOnsen, pos, Quaternion.identity); 
		onsen.transform.SetParent(transform, false);
		isOnsen = true;
	}
	
	public void destroyOnsen()
	{
		if(onsen != null)
			Destroy(onsen);
		// isOnsen is cleared even when no onsen object exists.
		isOnsen = false;
	}

	//  overrides
	protected override void OnUpdate(){
		base.OnUpdate ();
	}

	/// <summary>
	/// Ignored when no battle instance exists.
	/// </summary>
	private void OnTap(MouseManager_EventParam param){
		if (ShrineBattle.Instance != null) {
			ShrineBattle.Instance.selectTile (this);
		}
	}

	//  getters setters
	public Vector3 localPosition {
		get {
			return m_localPosition;
		}
		set {
			m_localPosition = value;
		}
	}

	public int id {
		get {
			return m_id;
		}
		set {
			m_id = value;
		}
	}

	public ConstShrineFieldData fieldTypeData {
		get {
			return m_fieldTypeData;
		}
		set {
			m_fieldTypeData = value;
		}
	}

	public ShrineUnitInterface unit{
		get;
		set;
	}

	/// <summary>
	/// These costs read fieldTypeData, so a field must be assigned before they are used.
	/// </summary>
	public int spearCost{
		get {
			return fieldTypeData.getSpearCost ();
		}
	}

	public int horseCost{
		get {
			return fieldTypeData.getHorseCost ();
		}
	}
	
	public int gunCost{
		get {
			return fieldTypeData.getGunCost ();
		}
	}

	public int gridX{
		get;
		set;
	}

	public int gridY{
		get;
		set;
	}


	public int nBattleFieldId { get; set; }

	public int getFieldType(){
		return (int)fieldTypeData.getFieldType ();
	}

	/// <summary>
	/// Reads the job stored in offset slot id; moveDiscount reads the same slot's value.
	/// </summary>
	public int discountJobType(int id){
		return fieldTypeData.getJobOffset (id);
	}

	public int moveDiscount(int id){
		return fieldTypeData.getJobOffsetValue (id);
	}

	public void highlightMovable(){
		MovePossibleHighlight.gameObject.SetActive (true);
		// Keeps x and y and sets z to -1.5, whatever z was before.
		gameObject.transform.localPosition = Vector3.Scale(gameObject.transform.localPosition, Vector3.right + Vector3.up) - Vector3.forward * 1.5f;
	}

	public void highlightAttackable(){
		AttackPossibleHighlight.gameObject.SetActive (true);
		gameObject.transform.localPosition = Vector3.Scale ( gameObject.transform.localPosition , Vector3.right + Vector3.up) - Vector3.forward * 1.5f;
	}

	public void highlightMoveTemp(){
		MoveTempHighlight.gameObject.SetActive (true);
	}

	public void resetMoveTempHighlight()
	{
		MoveTempHighlight.gameObject.SetActive (false);
	}

	public void highlightSelected(){
		//if unit exits in this tile
		if (unit != null) {
			SelectedHighlight.gameObject.SetActive(true);
		}
	}

	public void highlightMoveTo(){
		MoveToHighlight.gameObject.SetActive (true);
		MoveToHighlight.restartAnime ();
	}

	public bool isOnsen
	{
		get;
		set;
	}

	public void resetHighLightMoveTo(){
		MoveToHighlight.gameObject.SetActive (false);
	}

	public void resetHighLightSelected(){
		SelectedHighlight.gameObject.SetActive (false);
	}

	public void highlightBattleZone()
	{
		BattleZoneHighlight.gameObject.SetActive (true);
	}

	public void resetHighlightBattleZone()
	{
		BattleZoneHighlight.gameObject.SetActive (false);
	}

	public void resetHighlights()
	{
		MovePossibleHighlight.gameObject.SetActive (false);
		AttackPossibleHighlight.gameObject.SetActive (false);
		BattleZoneHighlight.gameObject.SetActive (false);
		// Sets z back to 0, undoing the shift from highlightMovable and highlightAttackable.
		gameObject.transform.localPosition = Vector3.Scale (gameObject.transform.localPosition, Vector3.right + Vector3.up);
		OutButton.SetActive (false);
		hideMaskEffect ();
	}

	public void showMaskEffect(){
		// An unfinished mask tween is killed in place without completing, so the new tween starts
		// from the current scale; show grows to 20 and hide shrinks to 0, each over 0.3s.
		if (maskTweener != null && !maskTweener.IsComplete ()) {
			maskTweener.Kill (false);
		}
		maskTweener = maskScaler.transform.DOScale(Vector3.one * 20.0f, 0.3f);
	}

	public void hideMaskEffect(){
		if (maskTweener != null && !maskTweener.IsComplete ()) {
			maskTweener.Kill (false);
		}
		gameObject.transform.localPosition = Vector3.Scale(gameObject.transform.localPosition, Vector3.right + Vector3.up);
		maskTweener = maskScaler.transform.DOScale(Vector3.zero, 0.3f);
	}

	public void OnPushButton(string name)
	{
		if (name == "Out") {
			ShrineBattle.Instance.selectTile(this);	
		}
	}

	/// <summary>
	/// Any other military type gets the spear cost.
	/// </summary>
	public int getCostByMilitary(MilitaryType milType){
		switch (milType) {
		case MilitaryType.SPEAR:
			return spearCost;
		case MilitaryType.HORSE:
			return horseCost;
		case MilitaryType.GUN:
			return gunCost;
		}

		return spearCost;
	}

	/// <summary>
	/// Checks offset slots 1 to 3 in order and returns the value of the first slot whose job
	/// matches; e.g. jobs (4,2,2) with jobId 2 give slot 2's value. No match gives 0.
	/// </summary>
	public int getOccupationOffsetValue(int jobId){
		for (int i = 1; i <= 3; i++) {
			if(fieldTypeData.getJobOffset(i) == jobId){
				return fieldTypeData.getJobOffsetValue(i);
			}
		}
		return 0;
	}


	public bool canInitOnsen(){
		if (unit == null) {
			// Only an empty tile of field type 1 or 2 can take an onsen.
			if (getFieldType () == 1 || getFieldType () == 2) {
				return true;
			}
		}
		return false;
	}

	public bool canActiveInteract(){
		// mapItemId is cast to the item enum. The three listed kinds allow active interaction and
		// the treasure box allows passive interaction; any other id allows neither.
		StageArrangementItemType item = (StageArrangementItemType)mapItemId;
		switch(item)
		{
		case StageArrangementItemType.NEKOGAMI: case StageArrangementItemType.NYANKOWARROCK: case StageArrangementItemType.ROCK:
			return true;
		}

		return false;
	}

	public bool canPassiveInteract(){
		StageArrangementItemType item = (StageArrangementItemType)mapItemId;
		switch(item)
		{
		case StageArrangementItemType.TREASUREBOX:
			return true;
		}

		return false;
	}

	public void changeInteractAnime(InteractEffect iEff){
		// The enum's position is the animation index: PURIFY 0, ATTACK 1.
		itemInteractEff.PlayAnimation ((int)iEff, true);

	}

	public void showCommandCanPurify(){
		commandPur.SetActive (false);
		commandCanPur.SetActive (true);
		// SendMessage restarts the marker animation if a component handles it; DontRequireReceiver
		// stops an error when none does.
		commandCanPur.SendMessage ("restartAnime", SendMessageOptions.DontRequireReceiver);
	}

	public void showCommandPurify(){
		commandCanPur.SetActive (false);
		commandPur.SetActive (true);
		commandPur.SendMessage ("restartAnime", SendMessageOptions.DontRequireReceiver);
	}

	public void showCommandCanAttack(){
		commandAtk.SetActive (false);
		commandCanAtk.SetActive (true);
		commandCanAtk.SendMessage ("restartAnime", SendMessageOptions.DontRequireReceiver);
	}

	public void showCommandAttack(){
		commandCanAtk.SetActive (false);
		commandAtk.SetActive (true);
		commandAtk.SendMessage ("restartAnime", SendMessageOptions.DontRequireReceiver);
	}

	public void hideCommands(){
		commandCanAtk.SetActive (false);
		commandAtk.SetActive (false);
		commandPur.SetActive (false);
		commandCanPur.SetActive (false);
	}
}
