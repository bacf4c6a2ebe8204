/*
 * Builds and runs a scrollable grid of card cells, made from the player's owned cards or, in
 * ShrineBattle mode, from battle player units, and handles selecting, sorting, filtering, locking
 * and display toggling for whichever screen sets Mode. Start creates the cells, loads the saved
 * settings for the mode, sorts, filters, lays out and culls them, then fills in cell contents over
 * several frames through InitCardStill. Button presses arrive as element names in OnPushButton and
 * are split into a key and an index. Cells that fail a filter are parked under the pool object,
 * and RecalculateGrid sizes the content by hand because the grid layout component is kept disabled
 * between rebuilds. The chosen cells live in selectedCardStillList, which UpdateStatus turns into
 * status text and clickability and the public count helpers report.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardList : MonoBehaviour
{

		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so it points at the most recently awakened list
		/// and is null once that list is destroyed.
		/// </summary>
		public static CardList Instance;

		/// <summary>
		/// Mode decides the selection limit set in Start and SelectCard, the blocking rules in
		/// UpdateStatus, the skill filters in FilterCards, the grid page size in RecalculateGrid,
		/// and the key under which sort, filter and display settings are saved.
		/// </summary>
		public enum Mode {
				ManageCard,
				ManageDeck,
				DeleteCard,
				TrainingTarget,
				TrainingMaterial,
				SkillUpTarget,
				SkillUpTrainer,
				SkillUpMaterial,
				SkillTransferTarget,
				SkillTransferTrainer,
				SkillTransferMaterial,
				ShrineBattle,
				Count
		}


		/// <summary>
		/// Values are saved as ints in the sort setting and matched to sort window toggles named
		/// "Sort_&lt;int&gt;", so reordering the members changes what a saved value or toggle
		/// means. Count sorts by how many owned cards share the same card id.
		/// </summary>
		public enum SortType
		{
				Level,
				Property,
				Military,
				Cost,
				Rank,
				Job,
				Id,
				Count,
				Received,
				InDeck,
		}

		/// <summary>
		/// Start branches on this value, so it must be set before Start runs.
		/// </summary>
		public Mode mode;
		[HideInInspector]
		public List<CardStill> cardStillList = new List<CardStill>();
		[HideInInspector]
		public List<CardStill> selectedCardStillList = new List<CardStill>();

		public ScrollRect scrollRect;
		public RectTransform viewport;
		public KTUIGridLayoutGroup content;
		public CardStill cardStillPrefab;
		/// <summary>
		/// Created only in ManageDeck mode. It is a child of content but is not in cardStillList,
		/// so the sort, filter and status loops never touch it, while CullCards and the row count
		/// in RecalculateGrid do include it.
		/// </summary>
		public CardStill removeCard;

		public GameObject cardSortWindowPrefab;
		/// <summary>
		/// Created each time the sort button is pressed; the Direction, CardSortNo and CardSortYes
		/// keys act on it.
		/// </summary>
		private GameObject cardSortWindow;
		public GameObject cardFilterWindowPrefab;
		private GameObject cardFilterWindow;

		public GameObject PrefabShopItemDialog;

		public GameObject selectedObject;
		public GameObject possessionObject;
		public TextMeshProUGUI selectedParam;
		public TextMeshProUGUI possessionParam;

		/// <summary>
		/// Parent for cells removed by filtering. ToggleDisplay activates it only long enough to
		/// update pooled cells and then leaves it inactive, so parked cells stay hidden without
		/// being destroyed.
		/// </summary>
		public GameObject pool;
		public GameObject lockButtonSelected;

		private bool showCost = false;
		private Text sortOrderText;
		/// <summary>
		/// Rank with isSortAscending false is the starting order, and SetSettings replaces it with
		/// the saved sort type.
		/// </summary>
		private SortType sortType = SortType.Rank;
		private bool isSortAscending = false;
		/// <summary>
		/// Each filter is a bit mask over the category indexes, and a set bit means cards in that
		/// category are kept. A value of 0 turns that filter off, so nothing is pooled by it.
		/// Example: propertyFilter 0b00101 keeps properties 0 and 2 and pools cards with property
		/// 1, 3 or 4.
		/// </summary>
		private uint propertyFilter = 0;
		private uint militaryFilter = 0;
		private uint costFilter = 0;
		private uint rankFilter = 0;
		private uint jobFilter = 0;
		private uint miscFilter = 0;

		/// <summary>
		/// Passed to each cell's Init; Start turns it off in ManageDeck mode.
		/// </summary>
		private bool showLock = true;
		/// <summary>
		/// While on, tapping a card in SelectCard toggles its protection on the server instead of
		/// selecting it, and UpdateStatus leaves every cell clickable.
		/// </summary>
		private bool isLock = false;

		private bool showSkill = false;

		private bool showKouken = false;
		[HideInInspector]
		public int mikoSelectedCount = 0; //ミコの数

		/// <summary>
		/// 1 means single choice: SelectCard then swaps the selection instead of refusing a new
		/// pick. Start and SelectCard raise it to 20 or 10 in the material and delete modes.
		/// </summary>
		public int maxCount = 1;

		/// <summary>
		/// Unity calls OnEnable before Start on first activation, and this flag stops OnEnable from
		/// starting InitCardStill before Start has built the cells.
		/// </summary>
		private bool startDone = false;

		public CanvasGroup canvasGroup;
		/// <summary>
		/// Shows or hides the list through the CanvasGroup alone, so the GameObject stays active,
		/// OnEnable does not run again and running coroutines keep going.
		/// </summary>
		public void Turn(bool On)
		{
				canvasGroup.alpha = On ? 1.0f : 0.0f;
				canvasGroup.interactable = On;
				canvasGroup.blocksRaycasts = On;
		}

		void Awake()
		{
				Instance = this;
		}

		void OnDestroy()
		{
				Instance = null;
		}

		// Use this for initialization
		void Start()
		{
				// The Remove cell is created first, so it is the first child of content. SortCards
				// and FilterCards only move the card cells to the end, which keeps Remove in
				// front.
				if(mode == Mode.ManageDeck) {
						removeCard = GameObject.Instantiate(cardStillPrefab, content.transform);
						removeCard.name = "Remove";
						removeCard.SetText(LocalizationManager.GetValue("MSG_GENERAL_REMOVE"));
						removeCard.GetComponent<KTUIButton>().messageReciever = gameObject;
				}
				
				int count = 0;
				// Shrine battle cells are set up from unit data and show the unit's current
				// health; cardData is not assigned to them here, which is why the sort comparator
				// and FilterCards handle cells without cardData.
				if(mode == Mode.ShrineBattle) {
						foreach(var unit in BattleSetup.Instance.battle.listPlayerUnits) {
								CardStill card = GameObject.Instantiate(cardStillPrefab, content.transform);
								card.Init(unit.shrineUnitData, gameObject);
								card.cardFace.UpdateHealth(unit.shrineUnitData.nHp, unit.shrineUnitData.nMaxHp);
								card.name = "Card_" + count;
								count++;
								card.gameObject.AddComponent<CardDrag>().dragParent = GameObject.Find("CenterAlignDetail").transform;
								cardStillList.Add(card);
						}
				}
				else {
						// Stops at the first null entry, so any entries after a gap in the card
						// array are never shown.
						for(int i = 0; i < GameData.Instance.cardData.Length; i++) {
								var cd = GameData.Instance.cardData[i];
								if(cd == null) {
										break;
								}
								CardStill card = GameObject.Instantiate(cardStillPrefab, content.transform);
								card.cardData = cd;
								card.name = "Card_" + count;
								count++;
								if(mode == Mode.ManageDeck) {
										card.gameObject.AddComponent<CardDrag>();
								}
								cardStillList.Add(card);
						}
				}
				// Selection limits for each mode: 20 for training material and deletion, 10 for
				// skill material; every other mode keeps maxCount at 1. The counter and possession
				// labels are also moved into place for each layout.
				if(mode == Mode.TrainingMaterial) {
						maxCount = 20;
						selectedObject.SetActive(true);
				}
				else if(mode == Mode.SkillUpMaterial || mode == Mode.SkillTransferMaterial) {
						maxCount = 10;
						selectedObject.SetActive(true);
				}
				else if(mode == Mode.DeleteCard) {
						maxCount = 20;
						selectedObject.SetActive(true);
						selectedObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(286, -581);
						possessionObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(855, -581);
				}
				else if(mode == Mode.ManageCard) {
						possessionObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(855, -697);
						scrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(1216, 564);
				}
				else if(mode == Mode.ManageDeck) {
						showLock = false;
				}
				// mikoSelectedCount is filled before the label is drawn. Example: 3 trainer ids
				// and no selected cells in TrainingMaterial shows "3/20".
				if(selectedParam != null) {
						if(mode == Mode.SkillTransferMaterial || mode == Mode.SkillUpMaterial || mode == Mode.TrainingMaterial) {
								mikoSelectedCount = GameWorkData.Instance.listTrainingMaterialTrainerId.Count;
						}
						UpdateSelectedParam();
				}
				if(possessionParam != null) {
						possessionParam.text = cardStillList.Count.ToString() + "/" + GameData.Instance.playerData.nCardLimit.ToString();
				}

				// The order matters: sort type, filters and display flags come from the saved
				// settings, ToggleDisplay(true) applies the cell size for the loaded showSkill and
				// calls RecalculateGrid, and culling needs the final cell positions.
				SetSettings();             //Mode毎の設定を反映
				SortCards();               //カードをソート
				FilterCards();             //カードをフィルタ
				ToggleDisplay(true);       //セルの表示を調整
				CullCards();               //ビューポート外のカードを無効化
				// Marks the units already placed in the battle's party.
				if(mode == Mode.ShrineBattle) {
						OnChangeDeck(0);
				}
				// PlayerPrefs.GetInt returns 0 when the key is missing.
				var pref = PlayerPrefs.GetInt("ps");
				// Chain of lookups: chosen request detail id, then its request_id, then the
				// request itself.
				var request = ConstData.Instance.requestData[ConstData.Instance.requestDetailData[GameWorkData.Instance.chosenRequestDetailId].request_id];
				if(request.hasKillerSkill()) {
						// Only ManageDeck shows this marker, and only when the request has a
						// killer skill and the stored value matches one of the two named
						// platforms.
						showKouken = mode == Mode.ManageDeck && (pref == ((int)CationPlayServer.EmPF.MYPLAY3_PS3) || pref == ((int)CationPlayServer.EmPF.MYPLAY3_VITA));
				}
				//各カードの初期化をセル等の表示が確定した後に遅延実行
				if(mode != Mode.ShrineBattle)
				{
						// PopulateSelected runs for every cell, including pooled ones, so saved
						// choices come back even for hidden cards. Only cells that are still under
						// content and active after culling, which are the visible ones, are
						// initialized right away; InitCardStill later handles the cells that still
						// have no cardFace.
						for(int i = 0; i < cardStillList.Count; i++)
						{
								CardStill card = cardStillList[i];
								PopulateSelected(card);
								if(card.transform.parent == content.transform && card.gameObject.activeSelf)
								{
										card.Init(card.cardData, gameObject, showLock, showCost, showKouken);
										UpdateStatus(card, true);
										card.skill.SetActive(showSkill);
								}
						}
						StartCoroutine(InitCardStill());
				}
				startDone = true;
		}

		/// <summary>
		/// Unity stops a component's coroutines when its GameObject is deactivated, so enabling the
		/// list again restarts InitCardStill to finish any cells left uninitialized.
		/// </summary>
		private void OnEnable()
		{
				if(mode != Mode.ShrineBattle && startDone) {
						StartCoroutine(InitCardStill());
				}
		}

		/// <summary>
		/// Works on a copy of the list, so sorting or deleting during its yields does not shift the
		/// loop. The first pass takes cells under content and the second takes everything left,
		/// skipping cells that already have a cardFace. count is shared by both passes and the
		/// coroutine yields a frame after every fourth init. Example: 10 visible cells yield after
		/// the 4th and 8th, and the second pass yields first at its 2nd init, overall count 12.
		/// </summary>
		private IEnumerator InitCardStill()
		{
				int count = 0;
				List<CardStill> initCardStillList = new List<CardStill>(cardStillList);

				//画面内のカードに限定した初期化を優先して行う
				yield return null;
				for(int i = 0; i < initCardStillList.Count; i++)
				{
						CardStill card = initCardStillList[i];
						if(card.cardFace == null && card.transform.parent == content.transform)
						{
								card.Init(card.cardData, gameObject, showLock, showCost, showKouken);
								UpdateStatus(card, true);
								card.skill.SetActive(showSkill);
								count++;
								if(count % 4 == 0)
								{
										yield return null;
								}
						}
				}

				for(int i = 0; i < initCardStillList.Count; i++)
				{
						CardStill card = initCardStillList[i];
						if(card.cardFace == null)
						{
								card.Init(card.cardData, gameObject, showLock, showCost, showKouken);
								UpdateStatus(card, true);
								card.skill.SetActive(showSkill);
								count++;
								if(count % 4 == 0)
								{
										yield return null;
								}
						}
				}
		}

		public void UpdateSelectedParam()
		{
				// Example: 2 selected cells, 3 trainers and maxCount 20 give "5/20".
				selectedParam.text = (selectedCardStillList.Count + mikoSelectedCount).ToString() + "/" + maxCount;
		}

		public bool CheckAtMaxCount()
		{
				// Uses >=, so reaching exactly maxCount already counts as full.
				return (selectedCardStillList.Count + mikoSelectedCount) >= maxCount;
		}

		public int GetCurrentSelectedCount()
		{
				return (selectedCardStillList.Count + mikoSelectedCount);
		}

		public void OnPushButton(string name)
		{
				// Element names have the form "<key>_<index>", e.g. "Card_12" gives key "Card" and
				// index 12. Every branch below is a separate if, so each key is compared in turn
				// even after one matches.
				string key = StringExtension.SplitName(name, 0, '_');
				int index = StringExtension.SplitNameInt(name, 1, '_');
				//エレメント名によって挙動分岐
				if(key == "SortButton")
				{
						CreateSortWindow();
				}
				if(key == "FilterButton")
				{
						CreateFilterWindow();
				}
				if(key == "DisplayButton")
				{
						ToggleDisplay();
				}
				if(key == "LockButton")
				{
						ToggleLock();
				}
				if(key == "Sort")
				{
						// Only records the choice; the cards are sorted when CardSortYes is
						// pressed.
						sortType = (SortType)index;
				}
				if(key == "Direction")
				{
						ChangeSortOrder();
				}
				if(key == "CardSortNo")
				{
						cardSortWindow.Close();
				}
				// Saves the setting before sorting, then resizes the grid to the new child order.
				if(key == "CardSortYes")
				{
						SaveSortSetting();
						SortCards();
						RecalculateGrid();
						cardSortWindow.Close();
				}
				if(key == "Property")
				{
						// XOR flips one category bit. Example: propertyFilter 0b00101 with
						// "Property_1" becomes 0b00111. The masks are applied to the cards only on
						// CardFilterYes.
						propertyFilter ^= (uint)1 << index;
				}
				if(key == "Military")
				{
						militaryFilter ^= (uint)1 << index;
				}
				if(key == "Cost")
				{
						costFilter ^= (uint)1 << index;
				}
				if(key == "Rank")
				{
						rankFilter ^= (uint)1 << index;
				}
				if(key == "Job")
				{
						jobFilter ^= (uint)1 << index;
				}
				if(key == "Misc")
				{
						miscFilter ^= (uint)1 << index;
				}
				if(key == "SelectAll")
				{
						SetAllFilterOn();
				}
				if(key == "ClearAll")
				{
						SetAllFilterOff();
				}
				if(key == "CardFilterNo")
				{
						cardFilterWindow.Close();
				}
				if(key == "CardFilterYes")
				{
						SaveFilterSetting();
						FilterCards();
						RecalculateGrid();
						cardFilterWindow.Close();
				}
				if(key == "Card")
				{
						// The same card tap goes to the deck screen, the shrine battle setup or
						// this list's own selection logic, depending on mode.
						if(mode == Mode.ManageDeck)
						{
								//編成画面時に呼ばれているハンドラ
								ManageDeck.Instance().OnSelectCard(cardStillList[index]);
						}
						else if(mode == Mode.ShrineBattle)
						{
								BattleSetup.Instance.OnSelectCard(cardStillList[index]);
						}
						else
						{
								//カード管理→一覧画面にて呼ばれているハンドラ
								SelectCard(cardStillList[index]);
						}
				}
				if(key == "Remove")
				{
						ManageDeck.Instance().RemoveSelected();
				}
				if(key == "PossessionBilling")
				{
						StartCoroutine(openShopExpansion());
				}
		}
		
		//所持限界にて拡張選択時に使用
		private IEnumerator openShopExpansion()
		{
				// Waits until the dialog object is destroyed, which Unity's null comparison
				// reports, then refreshes the card limit shown in the possession label.
				GameObject shopItemDialog = Instantiate(PrefabShopItemDialog);
				shopItemDialog.GetComponent<ShopItemDialogController>().init(KobanCategoryType.SHOP_EXPANSION);

				yield return new WaitUntil(() => { return shopItemDialog == null; });

				updatePossessionParamLimit();
		}

		/// <summary>
		/// Long press opens card detail. Shrine battle cells pass unit data from their cardFace,
		/// and other modes pass cardData with this list as the receiver.
		/// </summary>
		public void OnPushButtonLong(string name)
		{
				string key = StringExtension.SplitName(name, 0, '_');
				int index = StringExtension.SplitNameInt(name, 1, '_');
				if(key == "Card")
				{
						if(mode == Mode.ShrineBattle) {
								KTUIRoot.CardDetail(cardStillList[index].cardFace.unitData);
						}
						else {
								KTUIRoot.CardDetail(cardStillList[index].cardData, gameObject, this);
						}
				}
		}

		//カードリストの生成時にカードの選択状態を反映
		private void PopulateSelected(CardStill cardStill)
		{
				// Restores selections kept in GameWorkData so a returning screen shows its earlier
				// picks. Target modes match the single target id, material modes the material id
				// list, and trainer modes the single trainer id; each match in the material and
				// trainer modes also refreshes the material screen's bar and count.
				CardData cardData = cardStill.cardData;
				if(mode == Mode.TrainingTarget)
				{
						if(cardData.uniqueID == GameWorkData.Instance.targetCardUniqueId)
						{
								selectedCardStillList.Add(cardStill);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
						}
				}
				else if(mode == Mode.TrainingMaterial || mode == Mode.SkillUpMaterial || mode == Mode.SkillTransferMaterial)
				{
						if(GameWorkData.Instance.listTrainingMaterialCardUniqueId.Contains(cardData.uniqueID))
						{
								selectedCardStillList.Add(cardStill);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
								TrainingSelectMaterialCard.Instance().UpdateExpBar();
								TrainingSelectMaterialCard.Instance().UpdateSelectedCount();
						}
				}
				else if(mode == Mode.SkillUpTrainer || mode == Mode.SkillTransferTrainer)
				{
						if(cardData.uniqueID == GameWorkData.Instance.skillUpTrainerCardUniqueId)
						{
								selectedCardStillList.Add(cardStill);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
								TrainingSelectMaterialCard.Instance().UpdateExpBar();
								TrainingSelectMaterialCard.Instance().UpdateSelectedCount();
						}
				}
				else if(mode == Mode.SkillUpTarget || mode == Mode.SkillTransferTarget)
				{
						if(cardData.uniqueID == GameWorkData.Instance.targetCardUniqueId)
						{
								selectedCardStillList.Add(cardStill);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
						}
				}
		}

		//全カードの状態表示を更新
		public void UpdateAllStatus()
		{
				// Passes isInit false for every cell.
				foreach(CardStill card in cardStillList)
				{
						UpdateStatus(card, false);
				}
		}
				
		/// <summary>
		/// Starts by making the cell clickable and hiding its status, then sets the "selected"
		/// text, then applies the mode's blocking rules. Within a mode the first matching else-if
		/// wins, and its text replaces the selected text. Example: in DeleteCard a selected
		/// protected card ends up unclickable with the protected text.
		/// </summary>
		public void UpdateStatus(CardStill cardStill, bool isInit)
		{
				CardData cardData = cardStill.cardData;

				cardStill.SetClickable(true);
				cardStill.status.SetActive(false);

				if(selectedCardStillList.Contains(cardStill))
				{
						cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
				}
				if(mode == Mode.DeleteCard)
				{
						if(cardData.isProtect)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_PROTECTED"), 3);
						}
						else if(cardData.nStatus == 1)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
						}
						else if(cardData.uniqueID == GameData.Instance.playerData.uHelperId)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SUPPORTER_1"), 3);
						}
				}
				else if(mode == Mode.TrainingTarget)
				{
						// A training level limit of 100 or more counts as maxed.
						if(cardData.nTrainLevelLimit >= 100)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_LEVEL_MAX"), 3);
						}
						else if(cardData.isActionFlag)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_DEPARTED"), 3);
						}
						else if(GameWorkData.Instance.listTrainingMaterialCardUniqueId.Contains(cardData.uniqueID))
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_TRAINER"), 4);
						}
						else if(cardData.nStatus == 1)
						{
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
						}
				}
				else if(mode == Mode.TrainingMaterial || mode == Mode.SkillUpMaterial || mode == Mode.SkillTransferMaterial)
				{
						if(cardData.uniqueID == GameWorkData.Instance.targetCardUniqueId)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_TRAINING_TARGET"), 4);
						}
						else if(cardData.isProtect)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_PROTECTED"), 3);
						}
						else if(cardData.isActionFlag)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_DEPARTED"), 3);
						}
						else if(cardData.nStatus == 1)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
						}
						else if(cardData.uniqueID == GameData.Instance.playerData.uHelperId)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SUPPORTER_1"), 3);
						}
						else if(cardData.uniqueID == GameWorkData.Instance.skillUpTrainerCardUniqueId)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_TRAINER"), 4);
						}
				}
				else if(mode == Mode.SkillUpTrainer || mode == Mode.SkillTransferTrainer)
				{
						if(cardData.uniqueID == GameWorkData.Instance.targetCardUniqueId)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_TRAINING_TARGET"), 4);
						}
						else if(cardData.isProtect)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_PROTECTED"), 3);
						}
						else if(cardData.isActionFlag)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_DEPARTED"), 3);
						}
						else if(cardData.nStatus == 1)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
						}
						else if(cardData.uniqueID == GameData.Instance.playerData.uHelperId)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SUPPORTER_1"), 3);
						}
						else if(GameWorkData.Instance.listTrainingMaterialCardUniqueId.Contains(cardData.uniqueID))
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_TRAINER"), 4);
								TrainingSelectMaterialCard.Instance().UpdateExpBar();
								TrainingSelectMaterialCard.Instance().UpdateSelectedCount();
						}
				}
				else if(mode == Mode.SkillUpTarget || mode == Mode.SkillTransferTarget)
				{
						if(cardData.isActionFlag)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_DEPARTED"), 3);
						}
						else if(cardData.uniqueID == GameWorkData.Instance.skillUpTrainerCardUniqueId)
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_TRAINER"), 4);
						}
						else if(GameWorkData.Instance.listTrainingMaterialCardUniqueId.Contains(cardData.uniqueID))
						{
								cardStill.SetClickable(false);
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_TRAINER"), 4);
						}
						else if(cardData.nStatus == 1)
						{
								cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
						}
				}
				else if(mode == Mode.ManageDeck)
				{
						// Checks the five slots of the deck currently shown. The exact card in a
						// slot becomes unclickable, and another card with the same base id only
						// gets a notice and stays clickable.
						for(int i = 0; i < 5; i++)
						{
								DeckData deckData = ManageDeck.Instance().deckList.deckList[ManageDeck.CURRENT_DECK].deckData;
								CardData cardInDeck = GameData.Instance.cardData.GetCardFromUniqueID(deckData.GetCardUniqueID(i));
								if(cardInDeck != null)
								{
										//編成されているカードだった場合
										if(cardData.uniqueID == cardInDeck.uniqueID)
										{
												cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
												cardStill.SetClickable(false);
										}
										//編成している武将と同じIDの場合
										else if(cardData.nCardBaseId == cardInDeck.nCardBaseId)
										{
												cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_BUSHO_SAME"));
												cardStill.SetClickable(true);
										}
								}
						}
				}
				// Lock mode overrides every block above, so protected or busy cards can still be
				// tapped to lock or unlock them.
				if(isLock)
				{
						cardStill.SetClickable(true);
				}
		}

		//ビューポート外のカードを無効化
		public void CullCards()
		{
				// GetWorldCorners fills corners in the order bottom-left, top-left, top-right,
				// bottom-right, so index 0 is a cell's bottom and index 1 its top. A cell is
				// deactivated only when it lies entirely above or entirely below the viewport;
				// partly visible cells stay active. Only the vertical extent is checked, and every
				// child of content is visited, including the Remove cell.
				Vector3[] vps = new Vector3[4];
				Vector3[] cps = new Vector3[4];
				viewport.GetWorldCorners(vps);

				for(int i = 0; i < content.transform.childCount; i++)
				{
						RectTransform card = content.transform.GetChild(i).GetComponent<RectTransform>();
						card.GetWorldCorners(cps);
						if(cps[0].y > vps[1].y || cps[1].y < vps[0].y)
						{
								card.gameObject.SetActive(false);
						}
						else
						{
								card.gameObject.SetActive(true);
						}
				}
		}

		/// <summary>
		/// Sends every button in the new window to this object and pre-checks the toggle named
		/// "Sort_&lt;n&gt;" for the current sort. sortOrderText is captured here for
		/// ChangeSortOrder.
		/// </summary>
		private void CreateSortWindow()
		{
				cardSortWindow = Instantiate(cardSortWindowPrefab);
				KTUIButton[] buttons = cardSortWindow.GetComponentsInChildren<KTUIButton>();
				foreach(KTUIButton button in buttons)
				{
						button.messageReciever = gameObject;
				}
				GameObject cardSortToggle = cardSortWindow.FindFromNameInChild("Sort_" + (int)sortType);
				if(cardSortToggle != null)
				{
						cardSortToggle.GetComponent<KTUIToggle>().isOn = true;
				}
				GameObject directionText = cardSortWindow.FindFromNameInChild("DirectionText");
				if(directionText != null)
				{
						sortOrderText = directionText.GetComponent<Text>();
				}
		}

		/// <summary>
		/// For each set bit it checks the toggle named "&lt;Category&gt;_&lt;bit&gt;", so the
		/// window opens showing the current masks. Toggles whose name is not found are skipped.
		/// </summary>
		private void CreateFilterWindow()
		{
				cardFilterWindow = Instantiate(cardFilterWindowPrefab);
				KTUIButton[] buttons = cardFilterWindow.GetComponentsInChildren<KTUIButton>();
				foreach(KTUIButton button in buttons)
				{
						button.messageReciever = gameObject;
				}
				if(propertyFilter != 0)
				{
						for(int i = 0; i < 5; i++)
						{
								if((propertyFilter & ((uint)1 << i)) != 0)
								{
										GameObject cardFilterToggle = cardFilterWindow.FindFromNameInChild("Property_" + i);
										if(cardFilterToggle != null)
										{
												cardFilterToggle.GetComponent<KTUIToggle>().isOn = true;
										}
								}
						}
				}
				if(militaryFilter != 0)
				{
						for(int i = 0; i < 3; i++)
						{
								if((militaryFilter & ((uint)1 << i)) != 0)
								{
										GameObject cardFilterToggle = cardFilterWindow.FindFromNameInChild("Military_" + i);
										if(cardFilterToggle != null)
										{
												cardFilterToggle.GetComponent<KTUIToggle>().isOn = true;
										}
								}
						}
				}
				if(costFilter != 0)
				{
						for(int i = 0; i < 6; i++)
						{
								if((costFilter & ((uint)1 << i)) != 0)
								{
										GameObject cardFilterToggle = cardFilterWindow.FindFromNameInChild("Cost_" + i);
										if(cardFilterToggle != null)
										{
												cardFilterToggle.GetComponent<KTUIToggle>().isOn = true;
										}
								}
						}
				}
				if(rankFilter != 0)
				{
						for(int i = 0; i < 7; i++)
						{
								if((rankFilter & ((uint)1 << i)) != 0)
								{
										GameObject cardFilterToggle = cardFilterWindow.FindFromNameInChild("Rank_" + i);
										if(cardFilterToggle != null)
										{
												cardFilterToggle.GetComponent<KTUIToggle>().isOn = true;
										}
								}
						}
				}
				if(jobFilter != 0)
				{
						for(int i = 0; i < 10; i++)
						{
								if((jobFilter & ((uint)1 << i)) != 0)
								{
										GameObject cardFilterToggle = cardFilterWindow.FindFromNameInChild("Job_" + i);
										if(cardFilterToggle != null)
										{
												cardFilterToggle.GetComponent<KTUIToggle>().isOn = true;
										}
								}
						}
				}
				if(miscFilter != 0)
				{
						for(int i = 0; i < 3; i++)
						{
								if((miscFilter & ((uint)1 << i)) != 0)
								{
										GameObject cardFilterToggle = cardFilterWindow.FindFromNameInChild("Misc_" + i);
										if(cardFilterToggle != null)
										{
												cardFilterToggle.GetComponent<KTUIToggle>().isOn = true;
										}
								}
						}
				}
		}

		//セルの表示の切り替え
		private void ToggleDisplay(bool isInit = false)
		{
				// A user press steps through four states of (showSkill, showCost): (off,off) to
				// (on,off) to (off,on) to (on,on) and back to (off,off), because cost flips only
				// when leaving skill view. With isInit true the saved flags are applied unchanged.
				if(!isInit)
				{
						if(showSkill)
						{
								showCost = !showCost;
						}
						showSkill = !showSkill;
				}
				if(showSkill)
				{
						// Skill view uses wide 287 by 126 cells; the deck and shrine layouts use
						// tighter spacing and padding than the full-width lists.
						content.cellSize = new Vector2(287, 126);
						Vector2 spacing = content.spacing;
						spacing.x = (mode == Mode.ManageDeck || mode == Mode.ShrineBattle) ? -1 : 5;
						content.spacing = spacing;
						content.padding.left = (mode == Mode.ManageDeck || mode == Mode.ShrineBattle) ? -2 : 24;
				}
				else
				{
						content.cellSize = new Vector2(126, 126);
						Vector2 spacing = content.spacing;
						spacing.x = (mode == Mode.ManageDeck || mode == Mode.ShrineBattle) ? 10 : 20;
						content.spacing = spacing;
						content.padding.left = (mode == Mode.ManageDeck || mode == Mode.ShrineBattle) ? 26 : 34;
				}
				// Layout groups skip inactive children, so every cell is made active first so that
				// the rebuild gives each one a slot.
				for(int i = 0; i < cardStillList.Count; i++)
				{
						cardStillList[i].gameObject.SetActive(true);
				}
				RecalculateGrid();
				//RecalculateGridではScrollRectのSizeは調整できないのでTransformから直接普遍座標操作
				RectTransform rt = content.transform as RectTransform;
				if(showSkill)
				{
						// Skill view has half as many columns, so twice as many rows. Scaling the
						// scroll offset keeps roughly the same cards in view; e.g. an offset of
						// 300 in compact view becomes 600.
						rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y * 2);
				}
				else
				{
						rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y / 2);
				}
				//プール内のカードも更新しておく
				pool.SetActive(true);
				// Pooled cells are updated too, while the pool is briefly active. Cells without a
				// cardFace are skipped, and InitCardStill applies showSkill to them later. Level
				// or cost labels are only redrawn on a user toggle.
				for(int i = 0; i < cardStillList.Count; i++)
				{
						if(cardStillList[i].cardFace != null)
						{
								cardStillList[i].skill.SetActive(showSkill);
								if(!isInit)
								{
										if(showCost)
										{
												cardStillList[i].cardFace.UpdateCost();
										}
										else
										{
												cardStillList[i].cardFace.UpdateLevel();
										}
								}
						}
				}
				pool.SetActive(false);
				if(mode == Mode.ManageDeck)
				{
						ManageDeck.Instance().OnToggleDisplay(showCost);
				}
				SaveDisplaySetting();
		}

		/// <summary>
		/// Only cells that show a status overlay are refreshed; running UpdateStatus again
		/// reapplies the mode's rules and, with lock mode on, leaves them clickable.
		/// </summary>
		private void ToggleLock()
		{
				isLock = !isLock;
				lockButtonSelected.SetActive(isLock);

				foreach(CardStill card in cardStillList)
				{
						//ティント対応済のカードの選択状態を反映
						if(card.status.activeSelf)
						{
								UpdateStatus(card, false);
						}
				}
		}

		//Mode毎の設定を反映
		private void SetSettings()
		{
				// A stored value of -1 means the setting was never chosen: sort falls back to
				// Rank, skill view turns on for the skill up and transfer modes, and cost display
				// turns on in ManageDeck. The resolved value is written back onto the returned
				// setting object. When a setting is null the field defaults stay.
				ClientSettingData.SortSetting sortSetting = ClientSettingData.Instance.GetCardSortSetting(mode);
				if(sortSetting != null)
				{
						//未設定時はレア順
						if(sortSetting.nSortType == -1)
						{
								sortSetting.nSortType = (int)SortType.Rank;
						}
						sortType = (SortType)sortSetting.nSortType;
				}
				ClientSettingData.FilterSetting filterSetting = ClientSettingData.Instance.GetCardFilterSetting(mode);
				if(filterSetting != null)
				{
						propertyFilter = filterSetting.property;
						militaryFilter = filterSetting.military;
						costFilter = filterSetting.cost;
						rankFilter = filterSetting.rank;
						jobFilter = filterSetting.job;
						miscFilter = filterSetting.misc;
				}
				ClientSettingData.DisplaySetting displaySetting = ClientSettingData.Instance.GetCardDisplaySetting(mode);
				if(displaySetting != null)
				{
						//スキル強化・付け替え時はスキル表示を開く
						if(displaySetting.showSkill == -1)
						{
								if(mode == Mode.SkillUpTarget || mode == Mode.SkillUpTrainer || mode == Mode.SkillUpMaterial ||
									mode == Mode.SkillTransferTarget || mode == Mode.SkillTransferTrainer || mode == Mode.SkillTransferMaterial)
								{
										displaySetting.showSkill = 1;
								}
								else
								{
										displaySetting.showSkill = 0;
								}
						}
						//編成時はコストを表示
						if(displaySetting.showCost == -1)
						{
								if(mode == Mode.ManageDeck)
								{
										displaySetting.showCost = 1;
								}
								else
								{
										displaySetting.showCost = 0;
								}
						}
						// Any non-zero stored value counts as on.
						showSkill = displaySetting.showSkill == 0 ? false : true;
						showCost = displaySetting.showCost == 0 ? false : true;
				}
		}

		/// <summary>
		/// Each save replaces the setting for the current mode only and writes the settings out at
		/// once.
		/// </summary>
		private void SaveSortSetting()
		{
				ClientSettingData.SortSetting sortSetting = new ClientSettingData.SortSetting();
				sortSetting.nSortType = (int)sortType;
				ClientSettingData.Instance.SetCardSortSetting(mode, sortSetting);
				ClientSettingData.Instance.Save();
		}

		private void SaveFilterSetting()
		{
				ClientSettingData.FilterSetting filterSetting = new ClientSettingData.FilterSetting();
				filterSetting.property = propertyFilter;
				filterSetting.military = militaryFilter;
				filterSetting.cost = costFilter;
				filterSetting.rank = rankFilter;
				filterSetting.job = jobFilter;
				filterSetting.misc = miscFilter;
				ClientSettingData.Instance.SetCardFilterSetting(mode, filterSetting);
				ClientSettingData.Instance.Save();
		}

		private void SaveDisplaySetting()
		{
				ClientSettingData.DisplaySetting displaySetting = new ClientSettingData.DisplaySetting();
				displaySetting.showSkill = showSkill ? 1 : 0;
				displaySetting.showCost = showCost ? 1 : 0;
				ClientSettingData.Instance.SetCardDisplaySetting(mode, displaySetting);
				ClientSettingData.Instance.Save();
		}
			
		/// <summary>
		/// Flips the direction right away and relabels the sort window's button; sortOrderText
		/// comes from CreateSortWindow.
		/// </summary>
		private void ChangeSortOrder()
		{
				isSortAscending = !isSortAscending;
				if(isSortAscending)
				{
						sortOrderText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_SORT_ASCENDING");
				}
				else
				{
						sortOrderText.text = LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_SORT_DESCENDING");
				}
		}

		//カードのソート
		private void SortCards()
		{
				// The per-id tally is built only for Count sorting and only from cells with
				// cardData.
				Dictionary<int, int> cardCount = new Dictionary<int, int>();
				//カード枚数でのソートの場合
				//ソート前にIDによって枚数を計算
				if(sortType == SortType.Count)
				{
						foreach(CardStill card in cardStillList)
						{
								CardData cardData = card.cardData;
								if(cardData == null) continue;
								if(cardCount.ContainsKey(cardData.id))
								{
										cardCount[cardData.id]++;
								}
								else
								{
										cardCount.Add(cardData.id, 1);
								}
						}
				}
				// Cells without cardData always come first; two such cells are ordered by trainer
				// id or trainer data before the direction flip, so their order never reverses.
				// Most card keys are negated, so by default the higher level, cost, rank, id and
				// newest uniqueID come first, while Property, Military, Job and Count start from
				// the lowest value. Ties fall back to id and then uniqueID, both descending.
				cardStillList.Sort((a, b) =>
				{
						int comp = 0;
						CardData cardA = a.cardData;
						CardData cardB = b.cardData;
						//cardDataを持たないカードを先頭に
						if(cardA != null && cardB == null) return 1;
						if(cardA == null && cardB != null) return -1;
						switch(sortType)
						{
								//レベル
								case SortType.Level:
										if(cardA == null) return -a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										comp = -cardA.nTotalTrainLevel.CompareTo(cardB.nTotalTrainLevel);
										if(comp == 0) comp = -cardA.nTrainLevelLimit.CompareTo(cardB.nTrainLevelLimit);
										break;
								//属性
								case SortType.Property:
										if(cardA == null) return ConstData.Instance.trainerData[a.cardFace.trainerId].prop.CompareTo(ConstData.Instance.trainerData[b.cardFace.trainerId].prop);
										comp = cardA.nProperty.CompareTo(cardB.nProperty);
										break;
								//兵科
								case SortType.Military:
										if(cardA == null) return a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										comp = cardA.nMilType.CompareTo(cardB.nMilType);
										break;
								//コスト
								case SortType.Cost:
										if(cardA == null) return -a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										comp = -cardA.nCost.CompareTo(cardB.nCost);
										break;
								//レア
								case SortType.Rank:
										if(cardA == null) return -ConstData.Instance.trainerData[a.cardFace.trainerId].rank.SortableRank().CompareTo(ConstData.Instance.trainerData[b.cardFace.trainerId].rank.SortableRank());
										comp = -cardA.nRank.SortableRank().CompareTo(cardB.nRank.SortableRank());
										break;
								//戦術
								case SortType.Job:
										if (cardA == null) return a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										comp = cardA.nJob.CompareTo(cardB.nJob);
										break;
								//ID
								case SortType.Id:
										if(cardA == null) return -a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										comp = -cardA.id.CompareTo(cardB.id);
										break;
								//枚数
								case SortType.Count:
										if(cardA == null) return a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										// Example: three cells with id 40 and one with id 12 give
										// counts 3 and 1, so id 12 sorts before id 40 unless
										// isSortAscending is on.
										comp = cardCount[cardA.id].CompareTo(cardCount[cardB.id]);
										break;
								//入手日時
								case SortType.Received:
										if(cardA == null) return a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										comp = -cardA.uniqueID.CompareTo(cardB.uniqueID);
										break;
								//編成状態
								case SortType.InDeck:
										if(cardA == null) return a.cardFace.trainerId.CompareTo(b.cardFace.trainerId);
										// In ManageDeck a card gets 1 point if its uniqueID is in
										// one of the current deck's five slots, and the negation
										// puts deck members first. Elsewhere the higher nStatus
										// comes first. Ties go to level, then level limit, then
										// newest uniqueID.
										if(mode == Mode.ManageDeck )
										{
												int pointA = 0;
												int pointB = 0;
												for(int i = 0; i < 5; i++)
												{
														if(cardA.uniqueID == GameData.Instance.deckData[ManageDeck.CURRENT_DECK].GetCardUniqueID(i))
														{
																pointA = 1;
														}
														if(cardB.uniqueID == GameData.Instance.deckData[ManageDeck.CURRENT_DECK].GetCardUniqueID(i))
														{
																pointB = 1;
														}
												}
												comp = -pointA.CompareTo(pointB);
										}
										else
										{
												comp = -cardA.nStatus.CompareTo(cardB.nStatus);
										}
										if(comp == 0)
										{
												comp = -cardA.nTotalTrainLevel.CompareTo(cardB.nTotalTrainLevel);
										}
										if(comp == 0)
										{
												comp = -cardA.nTrainLevelLimit.CompareTo(cardB.nTrainLevelLimit);
										}
										if(comp == 0)
										{
												comp = -cardA.uniqueID.CompareTo(cardB.uniqueID);
										}
										break;
						}
						if(comp == 0)
						{
								comp = -cardA.id.CompareTo(cardB.id);
						}
						if(comp == 0)
						{
								comp = -cardA.uniqueID.CompareTo(cardB.uniqueID);
						}
						// Applied after all tie-breakers, so the whole card order is mirrored, not
						// just the main key.
						if(isSortAscending) comp = -comp;
						//選択状態のカードを優先する
						if(mode == Mode.TrainingMaterial || mode == Mode.SkillUpMaterial || mode == Mode.SkillTransferMaterial)
						{
								// Selected material cells are pulled to the front after the flip,
								// so they lead in either direction.
								if(selectedCardStillList.Contains(a) && !selectedCardStillList.Contains(b))
								{
										comp = -1;
								}
								else if(!selectedCardStillList.Contains(a) && selectedCardStillList.Contains(b))
								{
										comp = 1;
								}
						}
						return comp;
				});
				// List.Sort does not move the GameObjects, so sibling order is rebuilt from the
				// list and names are renumbered to keep "Card_<i>" equal to the list index. Cells
				// inside the pool are only reordered within the pool and stay hidden.
				for(int i = 0; i < cardStillList.Count; i++)
				{
						cardStillList[i].transform.SetAsLastSibling();
						cardStillList[i].name = "Card_" + i;
						cardStillList[i].gameObject.SetActive(true);
				}
		}

		private void SetAllFilterOn()
		{
				KTUIToggle[] toggles = cardFilterWindow.GetComponentsInChildren<KTUIToggle>();
				foreach(KTUIToggle toggle in toggles)
				{
						toggle.isOn = true;
				}
				// With every bit set, the category filters in FilterCards no longer pool any card.
				propertyFilter = 0b11111;  //0~4
				militaryFilter = 0b111;    //0~2
				costFilter = 0b1111111;    //0~6
				rankFilter = 0b1111111;    //0~6
				jobFilter = 0b1111111111;  //0~9
				miscFilter = 0b11;         //0~1
		}

		private void SetAllFilterOff()
		{
				KTUIToggle[] toggles = cardFilterWindow.GetComponentsInChildren<KTUIToggle>();
				foreach(KTUIToggle toggle in toggles)
				{
						toggle.isOn = false;
				}
				// A zero mask disables each filter, so clearing all also shows every card; only
				// the toggle states differ from selecting all.
				propertyFilter = 0;
				militaryFilter = 0;
				costFilter = 0;
				rankFilter = 0;
				jobFilter = 0;
				miscFilter = 0;
		}

		//フィルタ条件に沿ってセルを出し入れ
		private void FilterCards()
		{
				//プール内のカードを戻す
				for(int i = pool.transform.childCount - 1; i >= 0; i--)
				{
						// Walks backwards because reparenting removes the child from the pool,
						// which would shift the later indexes.
						Transform pooledChild = pool.transform.GetChild(i);
						pooledChild.SetParent(content.transform, false);
				}
				// Each card is checked against the mode's skill rules and then every active
				// category filter; any failed check moves it into the pool, and a card may be
				// moved there more than once. Cells without cardData are never filtered.
				foreach(CardStill card in cardStillList)
				{
						CardData cardData = card.cardData;
						if(cardData == null) continue;
						//スキル強化リストの場合／ターゲット
						if(mode == Mode.SkillUpTarget)
						{
								// Keeps the card if any of its three skills has an index above 0,
								// bit 0 of its base flag clear and a level below 5. When a trainer
								// is chosen, the trainer must also have a skill with the same base
								// id; with no trainer chosen, the first such skill is enough.
								bool isEnableReinforce = false;
								for(int i = 0; i < 3; i++)
								{
										if(cardData.nSkillIndex[i] > 0)
										{
												ConstSkillData cardSkillData = ConstData.Instance.skillData[cardData.nSkillIndex[i]];
												ConstSkillBaseData cardSkillBaseData = ConstData.Instance.skillBaseData[cardSkillData.nSkillBaseId];
												if((cardSkillBaseData.nSkillFlag & 1) == 0)
												{
														if(cardSkillData.nLevel < 5)
														{
																//ミコが選択されている場合、リストの対象としてチェック
																if(GameWorkData.Instance.skillUpTrainerCardUniqueId > 0)
																{
																		CardData trainerCard = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.skillUpTrainerCardUniqueId);
																		//ミコのスキル毎に素材にできるスキルかどうか
																		for(int j = 0; j < 3; j++)
																		{
																				if(cardSkillBaseData.id == ConstData.Instance.skillData[trainerCard.nSkillIndex[j]].nSkillBaseId)
																				{
																						isEnableReinforce = true;
																						break;
																				}
																		}
																		if(isEnableReinforce) break;
																}
																else
																{
																		//ミコ未選択時は強化できるスキル持ち以外がフィルタされる
																		isEnableReinforce = true;
																		break;
																}
														}
												}
										}
								}
								//強化できるスキルを持たないのでフィルタアウト
								if(!isEnableReinforce)
								{
										card.transform.SetParent(pool.transform, false);
								}
						}

						//スキル強化リストの場合／ミコ・材料
						if(mode == Mode.SkillUpTrainer || mode == Mode.SkillUpMaterial)
						{
								// With a target chosen, keeps the card only if one of its skills
								// with bit 0 of the base flag clear has the same base id as one of
								// the target's skills. With no target, any skill with that bit
								// clear keeps it.
								bool isEnableReinforce = false;
								if(GameWorkData.Instance.targetCardUniqueId > 0)
								{
										CardData targetCard = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId);
										for(int i = 0; i < 3; i++)
										{
												if(cardData.nSkillIndex[i] > 0)
												{
														ConstSkillData cardSkillData = ConstData.Instance.skillData[cardData.nSkillIndex[i]];
														ConstSkillBaseData cardSkillBaseData = ConstData.Instance.skillBaseData[cardSkillData.nSkillBaseId];
														if((cardSkillBaseData.nSkillFlag & 1) == 0)
														{
																for(int j = 0; j < 3; j++)
																{
																		if(cardSkillBaseData.id == ConstData.Instance.skillData[targetCard.nSkillIndex[j]].nSkillBaseId)
																		{
																				isEnableReinforce = true;
																				break;
																		}
																}
														}
												}
												if(isEnableReinforce) break;
										}
								}
								else
								{
										for(int i = 0; i < 3; i++)
										{
												if(cardData.nSkillIndex[i] > 0)
												{
														ConstSkillData cardSkillData = ConstData.Instance.skillData[cardData.nSkillIndex[i]];
														ConstSkillBaseData cardSkillBaseData = ConstData.Instance.skillBaseData[cardSkillData.nSkillBaseId];
														if((cardSkillBaseData.nSkillFlag & 1) == 0)
														{
																isEnableReinforce = true;
																break;
														}
												}
										}
								}
								if(!isEnableReinforce)
								{
										card.transform.SetParent(pool.transform, false);
								}
						}

						//スキル付け替えリストの場合／ミコ
						if(mode == Mode.SkillTransferTrainer)
						{
								// A skill qualifies only if it restricts job, military type or
								// property. With a target chosen it must also match: nReinforceJob
								// stores the job plus 1, and military and property are bit masks
								// where 7 and 31 accept every value. Example: nReinforceMilitary
								// 0b010 accepts a target with nMilType 1 and rejects nMilType 0. A
								// skill whose base the target already has does not qualify.
								bool isEnableReinforce = false;
								for(int i = 0; i < 3; i++)
								{
										if(cardData.nSkillIndex[i] > 0)
										{
												ConstSkillData cardSkillData = ConstData.Instance.skillData[cardData.nSkillIndex[i]];
												ConstSkillBaseData cardSkillBaseData = ConstData.Instance.skillBaseData[cardSkillData.nSkillBaseId];
												//武将・兵科・属性すべて「指定なし」のスキルはフィルタ対象外にする
												if(cardSkillBaseData.nReinforceMilitary == 0 && cardSkillBaseData.nReinforceProperty == 0 && cardSkillBaseData.nReinforceJob == 0)
												{
														continue;
												}
												if(GameWorkData.Instance.targetCardUniqueId > 0)
												{
														CardData targetCard = GameData.Instance.cardData.GetCardFromUniqueID(GameWorkData.Instance.targetCardUniqueId);
														if(cardSkillBaseData.nReinforceJob > 0 && cardSkillBaseData.nReinforceJob - 1 != targetCard.nJob)
														{
																continue;
														}
														//全指定はすべて通過するので条件に合致しない場合はフィルタ
														if(cardSkillBaseData.nReinforceMilitary < 7 &&
																(cardSkillBaseData.nReinforceMilitary & (1 << targetCard.nMilType)) == 0)
														{
																continue;
														}
														//同様
														if(cardSkillBaseData.nReinforceProperty < 31 &&
																(cardSkillBaseData.nReinforceProperty & (1 << targetCard.nProperty)) == 0)
														{
																continue;
														}
														bool has = false;
														for(int j = 0; j < 3; j++)
														{
																if(ConstData.Instance.skillData[targetCard.nSkillIndex[j]].nSkillBaseId == cardSkillBaseData.id)
																{
																		has = true;
																		break;
																}
														}
														if(has) continue; //発見したのでフィルター
												}
												isEnableReinforce = true;
										}
								}
								if(!isEnableReinforce)
								{
										card.transform.SetParent(pool.transform, false);
								}
						}
						//属性
						if(propertyFilter > 0)
						{
								// Property, military and job compare a card's value straight with
								// the bit index; a card is pooled when its own bit is clear.
								for(int i = 0; i < 5; i++)
								{
										if((propertyFilter & ((uint)1 << i)) == 0)
										{
												if(cardData.nProperty == i)
												{
														card.transform.SetParent(pool.transform, false);
														break;
												}
										}
								}
						}
						//兵科
						if(militaryFilter > 0)
						{
								for(int i = 0; i < 3; i++)
								{
										if((militaryFilter & ((uint)1 << i)) == 0)
										{
												if(cardData.nMilType == i)
												{
														card.transform.SetParent(pool.transform, false);
														break;
												}
										}
								}
						}
						//コスト
						if(costFilter > 0)
						{
								for(int i = 0; i < 6; i++)
								{
										// Cost bits map to card costs 2, 3, 4, 5, 6 and 8.
										// Example: costFilter 0b000011 keeps costs 2 and 3 and
										// pools cost 8; a cost missing from this map is never
										// pooled by this filter.
										int cost = 0;
										switch(i)
										{
												case 0:
														cost = 2;
														break;
												case 1:
														cost = 3;
														break;
												case 2:
														cost = 4;
														break;
												case 3:
														cost = 5;
														break;
												case 4:
														cost = 6;
														break;
												case 5:
														cost = 8;
														break;
										}
										if((costFilter & ((uint)1 << i)) == 0)
										{
												if(cardData.nCost == cost)
												{
														card.transform.SetParent(pool.transform, false);
														break;
												}
										}
								}
						}
						//レア
						if(rankFilter > 0)
						{
								for(int i = 0; i < 7; i++)
								{
										if((rankFilter & ((uint)1 << i)) == 0)
										{
												// Rank bits are offset by one, so bit 0 stands for
												// nRank 1.
												if(cardData.nRank == i + 1)
												{
														card.transform.SetParent(pool.transform, false);
														break;
												}
										}
								}
						}
						//戦術
						if(jobFilter > 0)
						{
								for(int i = 0; i < 10; i++)
								{
										if((jobFilter & ((uint)1 << i)) == 0)
										{
												if(cardData.nJob == i)
												{
														card.transform.SetParent(pool.transform, false);
														break;
												}
										}
								}
						}
						//その他
						if(miscFilter > 0)
						{
								//ロック
								if((miscFilter & ((uint)1 << 0)) == 0 && cardData.isProtect)
								{
										// Bit 0 keeps protected cards and bit 1 keeps unprotected
										// ones. Example: miscFilter 0b01 pools every unprotected
										// card.
										card.transform.SetParent(pool.transform, false);
								}
								//アンロック
								else if((miscFilter & ((uint)1 << 1)) == 0 && !cardData.isProtect)
								{
										card.transform.SetParent(pool.transform, false);
								}
						}
				}
				//内容を並び替え
				for(int i = 0; i < cardStillList.Count; i++)
				{
						// Same reordering and renaming as at the end of SortCards, so filtering
						// keeps the sort order and the name-to-index link.
						cardStillList[i].transform.SetAsLastSibling();
						cardStillList[i].name = "Card_" + i;
						cardStillList[i].gameObject.SetActive(true);
				}
		}
			
		/// <summary>
		/// With a cell that has a cardFace, every cell shows its card's relation value to that
		/// cell's card; with null or an uninitialized cell, every relation display is reset to 0.
		/// </summary>
		public void ShowRelation(CardStill cardStill)
		{
				if(cardStill != null && cardStill.cardFace != null)
				{
						for(int i = 0; i < cardStillList.Count; i++)
						{
								cardStillList[i].ShowRelation(cardStillList[i].cardData.getRelation(cardStill.cardData));
						}
				}
				else
				{
						for(int i = 0; i < cardStillList.Count; i++)
						{
								cardStillList[i].ShowRelation(0);
						}
				}
		}

		//フィルタやソートではLayoutGroupやLayoutElementを無効&アンカー移動では切り替わらないので直接制御
		private void RecalculateGrid()
		{
				//Removeカードを表示
				if(removeCard != null)
				{
						// The Remove cell is reactivated because CullCards may have hidden it.
						removeCard.gameObject.SetActive(true);
				}
				int rowPerPage = 0;
				int columnPerPage = 0;
				if(mode == Mode.ManageDeck || mode == Mode.ShrineBattle)
				{
						rowPerPage = 3;
						columnPerPage = !showSkill ? 4 : 2;
				}
				else if(mode == Mode.ManageCard)
				{
						rowPerPage = 4;
						columnPerPage = !showSkill ? 8 : 4;
				}
				else
				{
						rowPerPage = 3;
						columnPerPage = !showSkill ? 8 : 4;
				}
				//ページに収まらない行数
				int invisibleRow = content.transform.childCount > rowPerPage * columnPerPage ?
								Mathf.CeilToInt((float)content.transform.childCount / columnPerPage) - rowPerPage : 0;
				float height = scrollRect.GetComponent<RectTransform>().rect.height + (content.spacing.y + content.cellSize.y) * invisibleRow;
				RectTransform rt = content.GetComponent<RectTransform>();
				rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);

				//一回だけサイズを更新させたいのでEnable→Disable
				content.enabled = true;
				LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
				content.enabled = false;
		}

		/// <summary>
		/// Lock mode takes priority over everything else. In the selection modes, tapping a
		/// selected card removes it only when maxCount is above 1, so a single choice cannot be
		/// cleared by tapping. A full multi-choice list ignores new taps, and a single choice
		/// replaces the old pick. Other modes open card detail.
		/// </summary>
		private void SelectCard(CardStill cardStill)
		{
				if(isLock)
				{
						StartCoroutine(SetCardProtect(cardStill));
				}
				else if(mode == Mode.DeleteCard 
						|| mode == Mode.TrainingTarget || mode == Mode.TrainingMaterial 
						|| mode == Mode.SkillUpTarget || mode == Mode.SkillUpMaterial || mode == Mode.SkillUpTrainer
						|| mode == Mode.SkillTransferTarget || mode == Mode.SkillTransferMaterial || mode == Mode.SkillTransferTrainer)
				{
						if(mode == Mode.TrainingMaterial)
						{
								maxCount = 20;
						}
						else if(mode == Mode.SkillUpMaterial || mode == Mode.SkillTransferMaterial)
						{
								maxCount = 10;
						}
						if(selectedCardStillList.Contains(cardStill))
						{
								if(maxCount > 1)
								{
										selectedCardStillList.Remove(cardStill);
										// A deselected card that sits in a deck gets its editing
										// text back instead of a hidden status.
										if(cardStill.cardData.nStatus == 1)
										{
												cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
										}
										else
										{
												cardStill.status.SetActive(false);
										}
								}
						}
						else
						{
								if(!CheckAtMaxCount())
								{
										selectedCardStillList.Add(cardStill);
										cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
								}
								//素材・対象の単一選択 
								else if(maxCount == 1)
								{
										if(selectedCardStillList[0].cardData.nStatus == 1)
										{
												selectedCardStillList[0].SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
										}
										else
										{
												selectedCardStillList[0].status.SetActive(false);
										}
										selectedCardStillList.Clear();
										selectedCardStillList.Add(cardStill);
										cardStill.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
								}
						}
						UpdateSelected();
				}
				else
				{
						//通常のカード管理の挙動
						KTUIRoot.CardDetail(cardStill.cardData, gameObject, this);
				}
		}
			
		public void OnDetailClose()
		{
				RefreshList();
		}

		/// <summary>
		/// Re-initializes every cell from its current cardData, drops selected cards that have
		/// become protected in the modes that refuse protected cards, then reapplies status and the
		/// level or cost label. In ManageDeck it also re-marks the deck and restores the selected
		/// card's text and relations.
		/// </summary>
		public void RefreshList()
		{
				foreach(CardStill card in cardStillList)
				{
						card.Init(card.cardData, null, showLock, showCost, showKouken, false);
						if(mode == Mode.DeleteCard
								|| mode == Mode.TrainingMaterial || mode == Mode.SkillUpMaterial || mode == Mode.SkillTransferMaterial
								|| mode == Mode.SkillUpTrainer || mode == Mode.SkillTransferTrainer)
						{
								//レベルアップ等でプロテクトが掛かっていた場合
								if(selectedCardStillList.Contains(card) && card.cardData.isProtect)
								{
										selectedCardStillList.Remove(card);
										UpdateSelected();
								}
						}
						UpdateStatus(card, false);
						if(mode != Mode.ShrineBattle)
						{
								if(showCost)
								{
										card.cardFace.UpdateCost();
								}
								else
								{
										card.cardFace.UpdateLevel();
								}
						}
				}
				if(mode == Mode.ManageDeck)
				{
						OnChangeDeck(ManageDeck.CURRENT_DECK);
						if(ManageDeck.Instance().selectedCard != null)
						{
								ManageDeck.Instance().selectedCard.SetText(LocalizationManager.GetValue("MSG_GENERAL_SELECTED"), 2);
								ShowRelation(ManageDeck.Instance().selectedCard);
						}
						else if(ManageDeck.Instance().selectedDeckCard != null)
						{
								ShowRelation(ManageDeck.Instance().selectedDeckCard);
						}
				}
		}

		//デッキに入れたカードは更新＋選択不可
		public void AddCardToDeck(ShrineUnitData selectedUnit)
		{
				// Matches shrine units by id and marks them as placed and unclickable.
				foreach(CardStill card in cardStillList)
				{
						var unitData = card.unitData;
						if(unitData.id == selectedUnit.id)
						{
								card.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
								card.SetClickable(false);
						}
				}
		}

		/// <summary>
		/// Mirrors the ManageDeck rule in UpdateStatus: the exact card becomes unclickable, and
		/// other cards with the same base id get a notice but stay clickable.
		/// </summary>
		public void AddCardToDeck(CardData selectedCard)
		{
				foreach(CardStill card in cardStillList)
				{
						var cardData = card.cardData;
						if(cardData.uniqueID == selectedCard.uniqueID)
						{
								card.SetText(LocalizationManager.GetValue("MSG_GENERAL_EDITING"));
								card.SetClickable(false);
						}
						else if(cardData.nCardBaseId == selectedCard.nCardBaseId)
						{
								card.SetText(LocalizationManager.GetValue("MSG_GENERAL_BUSHO_SAME"));
								card.SetClickable(true);
						}
				}
		}

		public void RemoveCardFromDeck(ShrineUnitData selectedUnit)
		{
				foreach(CardStill card in cardStillList)
				{
						var unitData = card.unitData;
						if(unitData.id == selectedUnit.id)
						{
								card.status.SetActive(false);
								card.SetClickable(true);
						}
				}
		}

		/// <summary>
		/// Clears every card that shares the base id, which includes the removed card itself and
		/// the notices set by AddCardToDeck.
		/// </summary>
		public void RemoveCardFromDeck(CardData selectedCard)
		{
				foreach(CardStill card in cardStillList)
				{
						var cardData = card.cardData;
						if(cardData.nCardBaseId == selectedCard.nCardBaseId)
						{
								card.status.SetActive(false);
								card.SetClickable(true);
						}
				}
		}

		/// <summary>
		/// Outside shrine battle, relations are cleared and statuses re-evaluated against the
		/// current deck; the list is re-sorted only for InDeck, because only that order depends on
		/// the deck. The rebuild here keeps the existing content height. In shrine battle, all
		/// tints are cleared and then each unit whose id appears in the first five pu_id entries is
		/// marked as placed.
		/// </summary>
		public void OnChangeDeck(int deckID)
		{
				if(mode != Mode.ShrineBattle)
				{
						ShowRelation(null);
						UpdateAllStatus();
						if(sortType == SortType.InDeck)
						{
								SortCards();
								content.enabled = true;
								LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
								content.enabled = false;
						}
				}
				else
				{
						//ティント解除
						foreach(CardStill card in cardStillList)
						{
								card.status.SetActive(false);
								card.SetClickable(true);
						}
						foreach(CardStill card in cardStillList)
						{
								var unitData = card.unitData;
								for(int i = 0; i < 5; i++)
								{
										if(unitData.id == BattleSetup.Instance.battle.pu_id[i])
										{
												AddCardToDeck(unitData);
										}
								}
						}
				}
		}

		/// <summary>
		/// Hides the overlays and empties the list without updating the counters or the owning
		/// screen's buttons.
		/// </summary>
		public void ClearSelectedCardList()
		{
				foreach(CardStill card in selectedCardStillList)
				{
						card.status.SetActive(false);
				}
				selectedCardStillList.Clear();
		}

		/// <summary>
		/// DestroyImmediate removes the objects at once, so the childCount used by RecalculateGrid
		/// and CullCards later in this call no longer includes them; Destroy would only take effect
		/// at the end of the frame. The remaining cells are renumbered so their names still match
		/// their list positions.
		/// </summary>
		public void DeleteSelectedCards()
		{
				for(int i = 0; i < selectedCardStillList.Count; i++)
				{
						cardStillList.Remove(selectedCardStillList[i]);
						DestroyImmediate(selectedCardStillList[i].gameObject);
				}
				selectedCardStillList.Clear();
				UpdateSelected();
				for(int i = 0; i < cardStillList.Count; i++)
				{
						cardStillList[i].name = "Card_" + i;
						cardStillList[i].gameObject.SetActive(true);
				}
				possessionParam.text = cardStillList.Count.ToString() + "/" + GameData.Instance.playerData.nCardLimit.ToString();

				RecalculateGrid();
				CullCards();
		}

		/// <summary>
		/// Tells the owning screen for the mode to refresh its buttons or text, then redraws the
		/// counter when there is one.
		/// </summary>
		private void UpdateSelected()
		{
				if(mode == Mode.SkillUpTarget || mode == Mode.TrainingTarget || mode == Mode.SkillTransferTarget)
				{
						TrainingSelectTargetCard.Instance().UpdateButton();
				}
				else if(mode == Mode.TrainingMaterial || mode == Mode.SkillUpMaterial || mode == Mode.SkillUpTrainer || mode == Mode.SkillTransferMaterial || mode == Mode.SkillTransferTrainer)
				{
						TrainingSelectMaterialCard.Instance().UpdateButton();
				}
				else if(mode == Mode.DeleteCard)
				{
						DeleteCard.Instance().UpdateText();
				}
				if(selectedParam != null)
				{
						UpdateSelectedParam();
				}
		}

		//カード最大所持数の表示を更新する。
		private void updatePossessionParamLimit()
		{
				// Keeps the owned count left of the slash and replaces only the limit. Example:
				// "45/100" becomes "45/150" after the limit rises to 150. Text without exactly one
				// slash is left unchanged.
				string[] strCount = possessionParam.text.Split('/');
				if(strCount != null && strCount.Length == 2)
				{
						possessionParam.text = strCount[0] + "/" + GameData.Instance.playerData.nCardLimit.ToString();
				}
		}

		//武将をロックorアンロックする通信を行う
		private IEnumerator SetCardProtect(CardStill cardStill)
		{
				CardData cardData = cardStill.cardData;
				// Requests the opposite of the card's current protect flag.
				AsyncProcess asyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetCardProtect, NetworkReceiveData_SetCardProtect>(
						new NetworkSendData_SetCardProtect(cardData.uniqueID, !cardData.isProtect)));
				asyncProcess.m_isFade = false;
				yield return asyncProcess.WaitEnd();
				if(asyncProcess.isSuccess)
				{
						AsyncProcess_ResultData_Network<NetworkReceiveData_SetCardProtect> resultData =
								asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_SetCardProtect>;

						// The card data is updated from the server reply before the lock icon and
						// status are redrawn. In modes that refuse protected cards, a card that
						// was just locked is also removed from the selection.
						cardData.RecieveData(resultData.recieveData.cd);
						cardStill.cardFace.lockIcon.SetActive(cardData.isProtect);
						if(mode == Mode.DeleteCard 
								|| mode == Mode.TrainingMaterial || mode == Mode.SkillUpMaterial || mode == Mode.SkillTransferMaterial
								|| mode == Mode.SkillUpTrainer || mode == Mode.SkillTransferTrainer)
						{
								//レベルアップ等でプロテクトが掛かっていた場合
								if(selectedCardStillList.Contains(cardStill) && cardData.isProtect)
								{
										selectedCardStillList.Remove(cardStill);
										UpdateSelected();
								}
						}
						UpdateStatus(cardStill, false);
				}
				else
				{
						// A failed request hands its error code to the controller's go-to-title
						// error handler instead of retrying.
						CationGameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode);
				}
		}
}
