// The training scenes' contents, as their scene and prefab files hold them (those files do not exist): the card lists,
// trainer list, dialogs and buttons the scripts expect, named as the scripts route them.
using UnityEngine;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class TrainingScenes
    {
        // What each training scene holds besides its main script (called from Scenes.Build).
        public static void Build(GameScene s, Component main)
        {
            var go = main.gameObject;
            switch (main)
            {
                case TrainingSelectTargetCard m:
                    CardScenes.List(go, m.cardList, GameWorkData.Instance.cardSelectMode);
                    break;
                case TrainingSelectMaterialCard m:
                    PvpScenes.Named(m.confirmButton, "Confirm", go);
                    PvpScenes.Named(m.mikoButton, "ShowMiko", go);
                    PvpScenes.Named(m.bushouButton, "ShowCard", go);
                    CardScenes.List(go, m.cardList, GameWorkData.Instance.cardSelectMode);
                    Trainers(m);
                    break;
                case TrainingMain m:
                    foreach (var n in new[] { "CommonMenu_New", "RightDemat" }) GameObject.CreatePlaceholder(n).transform.SetParent(go.transform, false);     // backdrop menu, dissolve spot
                    CardScenes.Buttons(go, go, "SelectCardBase", "AllClear", "Reappearers", "SkillChart", "AutoDistribute");
                    PvpScenes.Named(m.proceedButton, "Proceed", go);
                    PvpScenes.Named(m.btnAutoSelectOption, "AutoSelectOption", go);
                    PvpScenes.Named(m.btnAutoSelectConfirm, "AutoSelectConfirm", go);
                    PvpScenes.Named(m.levelUpDecide, "LevelUpDecide", go).gameObject.SetActive(false);     // shown after a level gain
                    var mat = m.materialCardScript;
                    mat.TrainingMainScene = go;
                    foreach (var f in mat.listCardFace) Object.DestroyImmediate(f.gameObject);     // made by updateMaterialCardList
                    mat.listCardFace = null;
                    while (m.listReappearMat.Count < 20) m.listReappearMat.Add(Object.Instantiate(m.listReappearMat[0], m.reappearMat.transform));
                    m.reappearMat.SetActive(false);
                    m.PrefabConfirmYesNo = Window<TrainingConfirmYesNo>("TrainingConfirmYesNo", "Decide", "Cancel");
                    Stats(m.propLevelDetailPos, m.masterPropLevelDetail);
                    m.masterTrainingLevelUpYesNo = LevelUpYesNo();
                    break;
                case SkillUpMain m:
                    SkillScreen(go, m.proceedButtonZeni, m.proceedButtonKoban);
                    m.masterSkillUpConfirmYesNo = Window<SkillUpConfirmYesNo>("SkillUpConfirmYesNo", "Decide", "Cancel");
                    m.masterSkillUpKobanConfirmYesNo = Window<SkillUpConfirmYesNo>("SkillUpKobanConfirmYesNo", "Decide", "Cancel");
                    break;
                case SkillTransferMain m:
                    SkillScreen(go, m.proceedButtonZeni, m.proceedButtonKoban);
                    m.masterSkillTransferConfirmYesNo = Window<SkillTransferConfirmYesNo>("SkillTransferConfirmYesNo", "Decide", "Cancel");
                    m.masterSkillTransferKobanConfirmYesNo = Window<SkillTransferConfirmYesNo>("SkillTransferKobanConfirmYesNo", "Decide", "Cancel");
                    break;
                case Employment m:
                    CardScenes.Buttons(go, go, "SortButton", "FilterButton", "PossessionBilling");
                    Employ(m);
                    break;
                case TrainingResult m:
                    CardScenes.Buttons(go, go, "Back");
                    m.Next.AddComponent<KTUIButton>().messageReciever = go;
                    m.Next.name = "Next";
                    PvpScenes.Named(m.Decide, "Decide", go);
                    m.LevelUpWindowObject.SetActive(false);     // shown by Next
                    m.PrefabLevelUpParam = StatRow().gameObject;
                    m.PrefabTrainingLevelUpYesNo = LevelUpYesNo().gameObject;
                    m.PrefabTrainingLevelUpConfirm = LevelUpConfirm();
                    break;
                case LevelUp m:
                    CardScenes.Buttons(go, go, "Back", "SkillChart", "AutoDistribute");
                    PvpScenes.Named(m.decideBtn, "Decide", go);
                    Stats(m.propLevelDetailPos, m.masterPropLevelDetail);
                    m.PrefabTrainingLevelUpYesNo = LevelUpYesNo().gameObject;
                    break;
            }
        }

        // The trainer (miko) list: its item prefab holds the reward icon the filling leaves too deep to fill; the list fills
        // in the scene's Awake (before this), so it fills again with the whole prefab, and the rest of that Awake follows.
        static void Trainers(TrainingSelectMaterialCard m)
        {
            var list = m.mikoList;
            foreach (var i in list.content.GetComponentsInChildren<MikoListItem>(true)) Object.DestroyImmediate(i.gameObject);
            var mode = m.cardList.mode;
            list.Init(mode == CardList.Mode.TrainingMaterial ? RewardTypeEnum.TrainingMaterial : RewardTypeEnum.SkillUpTrainingMaterial);
            list.Turn(false);
            if (mode == CardList.Mode.SkillTransferTrainer || mode == CardList.Mode.SkillUpTrainer || mode == CardList.Mode.SkillUpMaterial || mode == CardList.Mode.SkillTransferMaterial)
            {
                m.mikoButton.gameObject.SetActive(false);
                m.bushouButton.gameObject.SetActive(false);
            }
            if (mode == CardList.Mode.SkillUpMaterial || mode == CardList.Mode.SkillTransferMaterial) m.OnPushButton("ShowMiko");
        }

        // Prefab contents beyond the scripts' fields (EngineHost.PlaceholderFilled): the trainer list's row prefab, the skill
        // order popup's three skill rows and its Close button.
        public static void Fill(Component c)
        {
            if (c is MikoList l) l.masterMikoListItem = (MikoListItem)EngineHost.CreateBlank(typeof(MikoListItem), "MikoListItem");     // the row prefab, filled whole before the list wakes
            if (!(c is SkillListPopup p)) return;
            var rows = Field<System.Collections.Generic.List<SkillDetail>>(p, "skillDetailList");
            for (int i = rows.Count; i < 3; i++) rows.Add(EngineHost.CreatePlaceholderChild(p.gameObject, "Skill_" + i).AddComponent<SkillDetail>());
            for (int i = 0; i < 3; i++) rows[i].transform.localPosition = new Vector3(0, -100 * i, 0);     // a list: each row a unit below the last
            EngineHost.CreatePlaceholderChild(p.gameObject, "Close").AddComponent<KTUIButton>().messageReciever = p.gameObject;
        }

        // Recruiting: the tabs sit in a bar of their own (the scene hides the bar when one tab is enough) and start hidden
        // (the scene shows those with offers), each list in its scroll view; the offer prefab, a project asset, holds its count,
        // employ and card face buttons; the employed card closes on a tap.
        static void Employ(Employment m)
        {
            var bar = GameObject.CreatePlaceholder("Tabs");
            bar.transform.SetParent(m.transform, false);
            var tabs = Field<KTUIToggle[]>(m, "toggle");
            var scrolls = Field<GameObject[]>(m, "scrollRect");
            var lists = Field<KTUIContentSizeFitter[]>(m, "content");
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].name = "Tab_" + i;
                tabs[i].transform.SetParent(bar.transform, false);
                tabs[i].gameObject.AddComponent<KTUIButton>().messageReciever = m.gameObject;
                tabs[i].gameObject.SetActive(false);
                lists[i].transform.SetParent(scrolls[i].transform, false);
            }
            var offer = (Employee)EngineHost.CreateBlank(typeof(Employee), "Employee");
            offer.gameObject.AddComponent<OfferName>();
            PvpScenes.Named(Field<ZENNEDEXButton>(offer, "employButton"), "Employ", offer.gameObject);
            CardScenes.Buttons(offer.gameObject, offer.gameObject, "Subtract", "Add", "CardFace");
            Field<GameObject>(offer, "caution").SetActive(false);
            Object.DestroyImmediate(Field<Employee>(m, "employeePrefab").gameObject);
            typeof(Employment).GetField("employeePrefab", Flags).SetValue(m, offer);
            var card = Field<EmployedCard>(m, "employedCard").gameObject;
            card.AddComponent<KTUIButton>().messageReciever = card;
            card.SetActive(false);
        }

        // An offer's copy is named by its offer id once Init has set it ("Offer_3"), so that a tap can name its row.
        class OfferName : MonoBehaviour
        {
            void Start() { name = "Offer_" + GetComponent<Employee>().employData.nID; }
        }

        const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        static T Field<T>(object o, string name) where T : class => (T)o.GetType().GetField(name, Flags).GetValue(o);

        // The five stat rows' places (Prop_0..4, CardParameter order) and the row prefab's up/down buttons.
        static void Stats(Transform[] places, PropLevelDetailController row)
        {
            for (int i = 0; i < places.Length; i++) places[i].name = "Prop_" + i;
            PvpScenes.Named(row.btnUp, "BtnUp", row.gameObject);
            PvpScenes.Named(row.btnDn, "BtnDn", row.gameObject);
        }

        // The stat confirm dialog: five old and five new rows.
        static TrainingLevelUpYesNo LevelUpYesNo()
        {
            var w = Window<TrainingLevelUpYesNo>("TrainingLevelUpYesNo", "Decide", "Cancel");
            while (w.listPropLevelDetailPos.Count < 10) w.listPropLevelDetailPos.Add(GameObject.CreatePlaceholder("Row_" + w.listPropLevelDetailPos.Count).transform);
            foreach (var t in w.listPropLevelDetailPos) t.SetParent(w.transform, false);
            return w;
        }

        // The training result's stat row (Up and Down) and the stat icon prefab it and the confirm hold.
        static TrainingLevelUpParamController StatRow()
        {
            var row = (TrainingLevelUpParamController)EngineHost.CreateBlank(typeof(TrainingLevelUpParamController), "LevelUpParam");
            PvpScenes.Named(row.upButton, "Up", row.gameObject);
            PvpScenes.Named(row.downButton, "Down", row.gameObject);
            row.PrefabParamDetail = ParamDetail();
            return row;
        }

        static GameObject ParamDetail()
        {
            var d = (GameObject)EngineHost.CreateBlank(typeof(GameObject), "ParamDetail");
            EngineHost.CreatePlaceholderChild(d, "icon").AddComponent<SpriteRenderer>();
            return d;
        }

        // The level-up result window: its stat icons go under WindowParent/WindowPars; Close; the new skills' window (Choose,
        // Cancel).
        static GameObject LevelUpConfirm()
        {
            var w = Window<TrainingLevelUpConfirmController>("TrainingLevelUpConfirm", "Close");
            w.PrefabParamDetail = ParamDetail();
            EngineHost.CreatePlaceholderChild(w.objWindowParent, "WindowPars");
            w.objWindowParent.name = "WindowParent";
            w.objWindowParent.transform.SetParent(w.transform, false);
            var learn = Window<LearnSkillConfirmController>("LearnSkillConfirm", "Choose");
            PvpScenes.Named(learn.CancelBtn, "Cancel", learn.gameObject);
            w.PrefabLearnSkillConfirm = learn.gameObject;
            return w.gameObject;
        }

        // The skill level-up and transfer screens (twins): the backdrop menu, their buttons, the zeni and koban proceed buttons.
        static void SkillScreen(GameObject go, KTUIButton zeni, KTUIButton koban)
        {
            GameObject.CreatePlaceholder("CommonMenu_New").transform.SetParent(go.transform, false);
            CardScenes.Buttons(go, go, "SelectCardBase", "SelectMiko", "Reappearers", "ToSkillUp");
            PvpScenes.Named(zeni, "ProceedZeni", go);
            PvpScenes.Named(koban, "ProceedKoban", go);
        }

        // A window prefab of type T holding the named buttons (its own receiver).
        static T Window<T>(string name, params string[] buttons) where T : Component
        {
            var w = (T)EngineHost.CreateBlank(typeof(T), name);
            foreach (var n in buttons)
            {
                var b = GameObject.CreatePlaceholder(n, true);
                b.transform.SetParent(w.transform, false);
                b.AddComponent<KTUIButton>().messageReciever = w.gameObject;
            }
            return w;
        }
    }
}
