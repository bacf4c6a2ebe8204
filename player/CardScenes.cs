// The card and team scenes' contents, as their scene and prefab files hold them (those files do not exist): the lists,
// windows and buttons the scripts expect, named as the scripts route them (OnPushButton names, FindFromNameInChild names).
using UnityEngine;
using UnityEngine.UI;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class CardScenes
    {
        // What each card scene holds besides its main script (called from Scenes.Build).
        public static void Build(GameScene s, Component main)
        {
            var go = main.gameObject;
            switch (main)
            {
                case CardMenu m:
                    Buttons(go, go, "Button_ManageDeck", "Button_ManageCard", "Button_DeleteCard", "Button_Training",
                        "Button_SkillUp", "Button_SkillTransfer");
                    break;
                case ManageCard m:
                    List(go, null, CardList.Mode.ManageCard);
                    break;
                case DeleteCard m:
                    m.confirmButton.name = "Confirm";
                    m.confirmButton.messageReciever = go;
                    m.cardSelectedPopupPrefab = Window<CardSelected>("CardSelected", "Yes", "No");
                    List(go, m.cardList, CardList.Mode.DeleteCard);
                    break;
                case Collection m:
                    Collection(go, m);
                    break;
                case ManageDeck m:
                    Object.DestroyImmediate(m.selectedDeckCard.gameObject);     // what the player picks: none yet
                    Object.DestroyImmediate(m.selectedCard.gameObject);
                    m.selectedDeckCard = m.selectedCard = null;
                    Named(m, "leaderButton", "Leader", go);
                    Named(m, "saveButton", "Save", go);
                    Named(m, "autoButton", "AutoDistribute", go);
                    Named(m, "registerWrestleDeckButton", "Regist", go).gameObject.SetActive(GameWorkData.Instance.isWrestle);
                    Named(m, "viewThemeButton", "ViewTheme", go).gameObject.SetActive(GameWorkData.Instance.isWrestle);
                    List(go, m.cardList, CardList.Mode.ManageDeck);
                    foreach (var t in m.formationList.formation) Object.DestroyImmediate(t.gameObject);
                    m.formationList.formation = new KTUIToggle[10];
                    var formations = GameObject.CreatePlaceholder("FormationGroup").AddComponent<KTUIToggleGroup>();
                    formations.transform.SetParent(m.formationList.transform, false);
                    for (int i = 0; i < 10; i++)
                    {
                        var f = GameObject.CreatePlaceholder("Formation_" + (i + 1));
                        f.transform.SetParent(m.formationList.transform, false);
                        f.AddComponent<KTUIButton>().messageReciever = go;
                        m.formationList.formation[i] = Grouped(f.AddComponent<KTUIToggle>(), formations);
                    }
                    JointSkills(m.jointSkillList);
                    m.deckList.horizontalScrollSnap.OnSelectionPageChangedEvent.AddListener(m.deckList.OnPageChange);     // the scene's page event
                    break;
                case CationEventPrepController m:
                    Prep(m.playerDeck, m.OnChangeDeck);
                    break;
                case CationDaimyoPrepController m:
                    Prep(Field<PrepDeckList>(m, "playerDeck"), m.OnChangeDeck);
                    Prep(Field<PrepDeckList>(m, "opponentDeck"), _ => { });
                    var snap = Field<PrepDeckList>(m, "playerDeck").horizontalScrollSnap;
                    snap.PrevButton = Arrow(m.prevDeck, go);
                    snap.NextButton = Arrow(m.nextDeck, go);
                    break;
            }
        }

        // The war opponent button prefab's Detail button, and the enemy team detail window it opens: its team page and Close.
        public static void Fill(Component c)
        {
            if (c is WarOpponentButtonController o) Child(o.gameObject, "Detail").AddComponent<KTUIButton>().messageReciever = o.gameObject;
            if (c is ManageSkillConfirmController m && m.chooseButton != null) LearnSkill(m);     // not the copies past the filling's depth
            if (c is NewSkillListController n)
            {
                n.masterSkillDetailMini = Prefab(n, n.masterSkillDetailMini, "SkillDetailMini");
                n.gameObject.AddComponent<ScrollRect>();     // the rows scroll
                foreach (var r in n.listSkillDetailMini) Object.DestroyImmediate(r.gameObject);     // made by Init
                n.listSkillDetailMini.Clear();
            }
            if (c is SkillDetailMiniController s) s.messageReciever = s.gameObject;     // its own OnPushButton tells its displayer
            if (c is DeckList e) Team(e);
            if (c is CardStill t && t.status == null) t.status = Child(t.gameObject, "status");     // below the filling's depth: the cell's status tint
            if (c is SkillListController k)
            {
                k.masterSkillDetailMini = Prefab(k, k.masterSkillDetailMini, "SkillDetailMini");     // a prefab of its own, filled whole
                foreach (var r in k.listSkillDetailMini) Object.DestroyImmediate(r.gameObject);     // made by Init
                k.listSkillDetailMini.Clear();
            }
            if (c is SkillChartItemController i) i.masterSkilLDetailMini = Prefab(i, i.masterSkilLDetailMini, "SkillDetailMini");
            if (c is ManageChangeSkillConfirmController y && y.transform.Find("Yes") is Transform yes)
            {
                yes.name = "Choose";
                y.transform.Find("No").name = "Cancel";
            }
            if (c is SkillDetailListController l) Child(l.gameObject, "Close").AddComponent<KTUIButton>().messageReciever = l.gameObject;
            if (!(c is DeckDetailController d)) return;
            Child(d.gameObject, "Close").AddComponent<KTUIButton>().messageReciever = d.gameObject;
            Prep(d.deck, _ => { });
        }

        // The learn-skill window: Decide and Close, the three slots (Slot_0..2, a unit apart) with their revert buttons, the
        // learnable list beside them, and its prefabs (the list, the change confirm and the learned popup) as assets.
        // (The learned popup's own learn window, for the level-up's list, stays as filled: prefabs point at each other.)
        static bool s_learnSkill;

        static void LearnSkill(ManageSkillConfirmController m)
        {
            if (s_learnSkill) return;
            s_learnSkill = true;
            Named(m, "chooseButton", "Decide", m.gameObject);
            Named(m, "cancelBtn", "Close", m.gameObject);
            m.gameObject.AddComponent<Canvas>();
            m.transform.localScale = Vector3.one * 0.01f;     // the canvas's scale: places below are in its units
            m.newSkillListPos.localPosition = new Vector3(500, 0, 0);
            m.skillNameMaster.gameObject.SetActive(false);     // the older list's row, unused
            Trim(m.skillDetailMiniPos, t => t.gameObject);
            Trim(m.revertSkill, b => b.gameObject);
            Trim(m.transferredSkill, g => g);
            for (int i = 0; i < 3; i++)
            {
                if (m.skillDetailMiniPos.Count <= i) m.skillDetailMiniPos.Add(Child(m.gameObject, "").transform);
                m.skillDetailMiniPos[i].name = "Slot_" + i;
                m.skillDetailMiniPos[i].SetParent(m.transform, false);
                m.skillDetailMiniPos[i].localPosition = new Vector3(0, -100 * i, 0);
                if (m.revertSkill.Count <= i) m.revertSkill.Add(Child(m.gameObject, "").AddComponent<KTUIButton>());
                m.revertSkill[i].name = "BtnReturnSkill_" + i;
                m.revertSkill[i].messageReciever = m.gameObject;
                if (m.transferredSkill.Count <= i) m.transferredSkill.Add(Child(m.gameObject, "Transferred_" + i));
                m.transferredSkill[i].SetActive(false);
            }
            m.masterNewSkillList = Prefab(m, m.masterNewSkillList, "NewSkillList");
            m.masterSkillDetailLearnedList = Prefab(m, m.masterSkillDetailLearnedList, "SkillDetailLearnedList");
            s_learnSkill = false;
            var yesNo = Prefab(m, (ManageChangeSkillConfirmController)null, "ManageChangeSkillConfirm");
            foreach (var a in new[] { yesNo.newSkillPos, yesNo.oldSkillPos }) foreach (var t in a) t.SetParent(yesNo.transform, false);
            yesNo.forgottenSkills.SetActive(false);
            yesNo.transferWarningText.SetActive(false);
            if (m.PrefabChangeSkillYesNo != null && m.PrefabChangeSkillYesNo.transform.parent == m.transform) Object.DestroyImmediate(m.PrefabChangeSkillYesNo);
            m.PrefabChangeSkillYesNo = yesNo.gameObject;
        }

        static void Trim<T>(System.Collections.Generic.List<T> list, System.Func<T, GameObject> go)
        {
            while (list.Count > 3)
            {
                Object.DestroyImmediate(go(list[3]));
                list.RemoveAt(3);
            }
        }

        // A prefab the field points at (an asset, not one of the window's own objects).
        static T Prefab<T>(Component owner, T old, string name) where T : Component
        {
            if (old != null && old.transform.parent == owner.transform) Object.DestroyImmediate(old.gameObject);
            return (T)EngineHost.CreateBlank(typeof(T), name);
        }

        // A prep screen's team pages: each team a page of the list's own snap (a swipe, or the screen's start page, calls
        // onPage as the scene's event does), its five faces with their health, as the card face prefab holds them.
        public static void Prep(PrepDeckList list, UnityEngine.Events.UnityAction<int> onPage)
        {
            var snap = list.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
            if (list.horizontalScrollSnap != null && list.horizontalScrollSnap != snap) Object.DestroyImmediate(list.horizontalScrollSnap.gameObject);
            list.horizontalScrollSnap = snap;
            var face = FacePrefab();
            Child(face.gameObject, "Health").AddComponent<CardFrameHealthController>();
            var faces = typeof(PrepDeck).GetField("cardFaces", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var decks = (PrepDeck[])typeof(PrepDeckList).GetField("deck", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(list);
            for (int d = 0; d < decks.Length; d++)
            {
                decks[d].name = "Team_" + (d + 1);
                decks[d].transform.SetParent(list.GetComponent<ScrollRect>().content, false);
                var a = (CardFace[])faces.GetValue(decks[d]);
                foreach (var old in a) if (old != null) Object.DestroyImmediate(old.gameObject);
                for (int i = 0; i < a.Length; i++)
                {
                    a[i] = Object.Instantiate(face, decks[d].transform);
                    a[i].name = "Card_" + i;
                }
            }
            snap.OnSelectionPageChangedEvent.AddListener(onPage);
        }

        // A team arrow: its uGUI button's click (the snap's NextButton/PrevButton) pages, which its ZENNEDEX button invokes
        // while the uGUI one is not interactable.
        static GameObject Arrow(KTUIButton b, GameObject receiver)
        {
            b.gameObject.AddComponent<Button>().interactable = false;
            b.messageReciever = receiver;
            return b.gameObject;
        }

        // The collection: the list of cats (IndividualList, with its sort and filter popups) and the detail's buttons.
        static void Collection(GameObject scene, Collection m)
        {
            var d = m.individualDetail;
            foreach (var (field, name) in new[] { ("infoButton", "Info"), ("familyButton", "Family"), ("likeButton", "Like"), ("dislikeButton", "Dislike") })
                Named(d, field, name, d.gameObject);
            Set(d, "cardFacePrefab", FacePrefab());
            var go = GameObject.CreatePlaceholder("IndividualList");
            go.transform.SetParent(scene.transform, false);
            var list = go.AddComponent<IndividualList>();
            Field<GameObject>(list, "pool").SetActive(false);     // the hidden holder of the cats the filter leaves out
            Buttons(go, go, "SortButton", "FilterButton");
            var item = (Individual)EngineHost.CreateBlank(typeof(Individual), "Individual");
            item.gameObject.AddComponent<KTUIButton>().messageReciever = item.gameObject;
            item.gameObject.AddComponent<KTUIToggle>();
            Set(list, "individualPrefab", item);
            Set(list, "sortPopupPrefab", Popup("CollectionSort", "Sort", 2));
            Set(list, "filterPopupPrefab", Popup("CollectionFilter", "Filter", 2));
        }

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(o);

        static void Set(Component c, string field, object value)
        {
            c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(c, value);
        }

        // A yes/no popup holding a group object of toggle buttons key_0..n-1.
        static KTUIYesNo Popup(string name, string key, int n)
        {
            var w = (KTUIYesNo)EngineHost.CreateBlank(typeof(KTUIYesNo), name);
            foreach (var b in new[] { "Yes", "No" }) Child(w.gameObject, b).AddComponent<KTUIButton>().messageReciever = w.gameObject;
            var group = Child(w.gameObject, key);
            var radio = key == "Sort" ? group.AddComponent<KTUIToggleGroup>() : null;
            for (int i = 0; i < n; i++) Toggle(group, key + "_" + i, radio);
            return w;
        }

        // A button of the scene's field, under the name the script routes.
        static KTUIButton Named(Component c, string field, string name, GameObject receiver)
        {
            var b = (KTUIButton)c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(c);
            b.name = name;
            b.messageReciever = receiver;
            return b;
        }

        // The team pages: a team prefab with five card cells (Deck.Init names them Card_0..4 under Deck_0..4), in place before
        // the list wakes.
        static void Team(DeckList list)
        {
            var deck = (Deck)EngineHost.CreateBlank(typeof(Deck), "Deck");
            deck.cardStillPrefab = CardStillPrefab();
            foreach (var c in deck.cardStillList) Object.DestroyImmediate(c.gameObject);     // made by Init, empty in the prefab
            foreach (var c in deck.deckDragList) Object.DestroyImmediate(c.gameObject);
            deck.cardStillList = null;
            deck.deckDragList = null;
            list.deckPrefab = deck;
            foreach (var d in list.deckList) if (d != null) Object.DestroyImmediate(d.gameObject);     // made by Awake, empty in the scene
        }

        // The joint skill list: an item prefab whose equip toggle is its Equip button and whose body is its detail button.
        static void JointSkills(JointSkillList list)
        {
            if (list.battleSetup != null) Object.DestroyImmediate(list.battleSetup.gameObject);     // only the shrine's list has one
            list.battleSetup = null;
            var item = (JointSkill)EngineHost.CreateBlank(typeof(JointSkill), "JointSkill");
            Object.DestroyImmediate(item.equipButton.gameObject);
            Object.DestroyImmediate(item.detailButton.gameObject);
            item.equipToggle.name = "Equip";
            Grouped(item.equipToggle, null);
            item.equipButton = item.equipToggle.gameObject.AddComponent<KTUIButton>();
            item.detailButton = item.gameObject.AddComponent<KTUIButton>();
            list.jointSkillPrefab = item;
            var sort = (GameObject)EngineHost.CreateBlank(typeof(GameObject), "JointSkillSortWindow");
            var sorts = Child(sort, "SortGroup").AddComponent<KTUIToggleGroup>();
            for (int i = 0; i < 6; i++) Toggle(sort, "Sort_" + i, sorts);
            foreach (var n in new[] { "JointSkillSortYes", "JointSkillSortNo" }) Child(sort, n).AddComponent<KTUIButton>();
            list.jointSkillSortWindowPrefab = sort;
        }

        // KTUIRoot's card detail window (KTUIRoot.CardDetail instantiates it) with the buttons CardDetail.OnPushButton answers.
        public static void CardDetailPrefab(KTUIRoot root)
        {
            var d = (CardDetail)EngineHost.CreateBlank(typeof(CardDetail), "CardDetail");
            foreach (var n in new[] { "Back", "Help", "Lock", "Helper", "TotalLevel", "LearnSkill", "SkillDetail", "SkillChart", "Zoom", "History" })
                Child(d.gameObject, n).AddComponent<KTUIButton>().messageReciever = d.gameObject;
            root.cardDetailObject = d.gameObject;
        }

        // The sprite registry prefab's lists hold as many entries as the indices the scripts ask of them (CardDetail asks
        // for unit animation 14, the battle replay for 18): the filling gives fewer.
        public static void Registry(SpriteCorrecter r)
        {
            foreach (var f in typeof(SpriteCorrecter).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (!(f.GetValue(r) is System.Array a) || a.Length >= 19 || a.Length == 0 || !typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) continue;
                var b = System.Array.CreateInstance(f.FieldType.GetElementType(), 19);
                a.CopyTo(b, 0);
                for (int i = a.Length; i < b.Length; i++) b.SetValue(EngineHost.CreateBlank(f.FieldType.GetElementType(), f.Name + "[" + i + "]"), i);
                f.SetValue(r, b);
            }
        }

        // Buttons named as the script routes them, sending to the receiver.
        public static void Buttons(GameObject parent, GameObject receiver, params string[] names)
        {
            foreach (var n in names)
            {
                var go = GameObject.CreatePlaceholder(n);
                go.transform.SetParent(parent.transform, false);
                go.AddComponent<KTUIButton>().messageReciever = receiver;
            }
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = GameObject.CreatePlaceholder(name, true);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A window prefab of type T holding the named buttons (its own receiver).
        static T Window<T>(string name, params string[] buttons) where T : Component
        {
            var w = (T)EngineHost.CreateBlank(typeof(T), name);
            w.gameObject.AddComponent<KTUIYesNo>();
            foreach (var n in buttons) Child(w.gameObject, n).AddComponent<KTUIButton>().messageReciever = w.gameObject;
            return w;
        }

        // A card face with its level/cost label.
        static CardFace FacePrefab()
        {
            var face = (CardFace)EngineHost.CreateBlank(typeof(CardFace), "CardFace");
            Child(face.gameObject, "LevelCost").AddComponent<CardFrameLevelCostController>();
            return face;
        }

        // The card cell prefab: a face with its level/cost label, the status tint and the three skill names.
        static CardStill CardStillPrefab()
        {
            var s = (CardStill)EngineHost.CreateBlank(typeof(CardStill), "CardStill");
            s.gameObject.AddComponent<KTUIButton>();
            s.cardFacePrefab = FacePrefab();
            s.statusBase.transform.SetParent(s.status.transform, false);     // the status tint holds its frame and text
            s.statusText.transform.SetParent(s.status.transform, false);
            Object.DestroyImmediate(s.cardFace.gameObject);     // set by Init, empty in the prefab
            s.cardFace = null;
            foreach (var t in s.skillName) Object.DestroyImmediate(t.gameObject);
            s.skillName = new TMPro.TextMeshProUGUI[3];
            for (int i = 0; i < 3; i++) s.skillName[i] = Child(s.skill, "SkillName_" + i).AddComponent<TMPro.TextMeshProUGUI>();
            return s;
        }

        // The card list with its buttons, cell prefab, and the sort and filter windows (CardList.CreateSortWindow/CreateFilterWindow).
        public static CardList List(GameObject scene, CardList list, CardList.Mode mode)
        {
            if (list == null)
            {
                list = GameObject.CreatePlaceholder("CardList").AddComponent<CardList>();
                list.transform.SetParent(scene.transform, false);
            }
            list.mode = mode;
            list.selectedObject.SetActive(false);     // shown by the modes that select
            list.selectedParam.transform.SetParent(list.selectedObject.transform, false);
            list.possessionParam.transform.SetParent(list.possessionObject.transform, false);
            if (list.removeCard != null)
            {
                Object.DestroyImmediate(list.removeCard.gameObject);    // made by Start in the team editor
                list.removeCard = null;
            }
            list.cardStillPrefab = CardStillPrefab();
            Buttons(list.gameObject, list.gameObject, "SortButton", "FilterButton", "DisplayButton", "LockButton", "PossessionBilling");
            var sort = (GameObject)EngineHost.CreateBlank(typeof(GameObject), "CardSortWindow");
            var sorts = Child(sort, "SortGroup").AddComponent<KTUIToggleGroup>();
            for (int i = 0; i < 10; i++) Toggle(sort, "Sort_" + i, sorts);
            foreach (var n in new[] { "Direction", "CardSortYes", "CardSortNo" }) Child(sort, n).AddComponent<KTUIButton>();
            Child(sort, "DirectionText").AddComponent<Text>();
            list.cardSortWindowPrefab = sort;
            var filter = (GameObject)EngineHost.CreateBlank(typeof(GameObject), "CardFilterWindow");
            foreach (var (key, n) in new[] { ("Property", 5), ("Military", 3), ("Cost", 6), ("Rank", 7), ("Job", 10), ("Misc", 2) })
                for (int i = 0; i < n; i++) Toggle(filter, key + "_" + i);
            foreach (var n in new[] { "SelectAll", "ClearAll", "CardFilterYes", "CardFilterNo" }) Child(filter, n).AddComponent<KTUIButton>();
            list.cardFilterWindowPrefab = filter;
            return list;
        }

        // A toggle button, alone or in the given group (the filling gave it a blank group of its own).
        static KTUIToggle Toggle(GameObject window, string name, KTUIToggleGroup group = null)
        {
            var go = Child(window, name);
            go.AddComponent<KTUIButton>();
            return Grouped(go.AddComponent<KTUIToggle>(), group);
        }

        static KTUIToggle Grouped(KTUIToggle t, KTUIToggleGroup group)
        {
            var blank = t.Group;
            t.Group = group;
            if (blank != null && blank != group) Object.DestroyImmediate(blank.gameObject);
            return t;
        }
    }
}
