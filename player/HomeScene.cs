// The start program's scene data for Home (CationHome) and the resident bars: the objects Unity's scene files hold besides
// what the scripts' fields point at (buttons by the names OnPushButton reads, badges around the counters, digit rows).
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static class HomeScene
    {
        public static void Build(CationHomeMain home)
        {
            var t = home.transform;
            Button(t, "ShopButton");
            Badged(Button(t, "Notice"), home.announceCount);
            Badged(Button(t, "Task"), home.missionCount);
            Badged(Button(t, "Present"), home.presentCount);
            AsButton(Field<GameObject>(home, "villageButton"), "Village");
            AsButton(home.btnLocationReward, "LocationReward").SetActive(false);
            AsButton(home.wrestleEventButton, "eventBannerCanvasBasho").SetActive(false);
            AsButton(home.warEventButton, "eventBannerCanvasKassen").SetActive(false);
            foreach (var g in new[] { home.wrestleReg, home.wrestleOpen, home.wrestleOpenTW }) g.transform.SetParent(home.wrestleEventButton.transform, false);
            foreach (var g in new[] { home.warOpen, home.warOpenTW }) g.transform.SetParent(home.warEventButton.transform, false);
            home.displaySpeechBalloon.gameObject.SetActive(false);
            home.displaySpeech.transform.SetParent(home.displaySpeechBalloon.transform, false);
            // one particle for each property (ConstCardData.nProperty: PropType + 1)
            home.swipeParticles = Row<ParticleAnime>(t, "swipeParticle", (int)PropType.END + 1);
            foreach (var p in home.swipeParticles) Row<ParticleSystem>(p.transform, "particle", 1);
            Bars(t);
            Button(home.masterLoginBonus.transform, "Click");
            var location = home.LocationRewardDialogPrefab;
            Button(location.transform, "Close");
            AsButton(location.goPresentBtn, "GoPresent").SetActive(false);
            location.rewardName.gameObject.SetActive(false);
            location.dropList.gameObject.SetActive(false);
            // the login bonus day prefab's reward icon, deeper than the placeholder filling goes
            var round = home.masterLoginBonus.masterLoginBonusDetail.rewardItemRound;
            round.cardFacePos = Child(round.transform, "cardFacePos").transform;
            round.rewardItemPos = Child(round.transform, "rewardItemPos").transform;
            round.item = Child(round.rewardItemPos, "item").AddComponent<UnityEngine.UI.Image>();
            round.masterCardFace = (CardFace)EngineHost.CreateBlank(typeof(CardFace), "masterCardFace");
        }

        // The Others menu: its link buttons and badges on its page (canvas, which the intro hides), and each counter on its badge.
        public static void BuildMenu(MainMenu menu)
        {
            var t = menu.transform;
            var page = Field<GameObject>(menu, "canvas").transform;
            foreach (var n in new[] { "BtnNotice", "BtnPresent", "BtnMission", "BtnProfile", "BtnFriend", "BtnRanking", "BtnItem", "BtnShop",
                "BtnCollection", "BtnOption", "BtnHelp", "BtnFAQ", "BtnEnquiry", "BtnHomePage", "BtnIntro", "BtnTitle" })
                Button(page, n);
            foreach (var b in new[] { menu.announceBadge, menu.presentBadge, menu.missionBadge, menu.followerBadge }) b.transform.SetParent(page, false);
            menu.announceCount.transform.SetParent(menu.announceBadge.transform, false);
            menu.presentCount.transform.SetParent(menu.presentBadge.transform, false);
            menu.missionCount.transform.SetParent(menu.missionBadge.transform, false);
            menu.followerCount.transform.SetParent(menu.followerBadge.transform, false);
            Bars(t);
        }

        // The present box's scene: the bars.
        public static void BuildPresent(Present present)
        {
            Bars(present.transform);
        }

        // What each scene file sets of SceneMainBase's header fields (sceneTitle, and bHaveHelp where its OnPushButton answers
        // Help; none is a parent scene): set before the scene wakes, when SceneMainBase.OnAwake makes the header from them.
        static readonly Dictionary<System.Type, (string title, bool help)> s_headers = new Dictionary<System.Type, (string, bool)>
        {
            [typeof(CardMenu)] = ("MSG_BUSHO_HEADER", false), [typeof(ManageCard)] = ("MSG_BUSHO_LIST_HEADER", false),
            [typeof(DeleteCard)] = ("MSG_BUSHO_DISMISS_HEADER", false), [typeof(Collection)] = ("MSG_COLLECTION_HEADER", false),
            [typeof(ManageDeck)] = ("MSG_TEAM_CONFIGURE_DECK", true), [typeof(MainMenu)] = ("MSG_MENU_HEADER", false),
            [typeof(Present)] = ("MSG_PRESENT_HEADER", false), [typeof(CationTask)] = ("MSG_MISSION_HEADER", false),
            [typeof(ItemMain)] = ("MSG_ITEM_HEADER", false), [typeof(CationRewardController)] = ("MSG_REWARD_HEADER", false),
            [typeof(CationRankingController)] = ("MSG_GENERAL_RANKING", false), [typeof(Friend)] = ("MSG_FRIEND_HEADER", false),
            [typeof(Profile)] = ("MSG_PROFILE_HEADER", false), [typeof(CationEventController)] = ("MSG_EVENT_HEADER", true),
            [typeof(CationDaimyoController)] = ("MSG_DAIMYO_HEADER", true), [typeof(CationEventDiffController)] = ("MSG_DAIMYO_HEADER", true),
            [typeof(CationFriendSelectController)] = ("MSG_SUPPORTER_HEADER", false), [typeof(CationEventPrepController)] = ("MSG_PREP_HEADER", true),
            [typeof(CationDaimyoPrepController)] = ("MSG_PREP_HEADER", true), [typeof(ShopMain)] = ("MSG_SHOP_HEADER", false),
            [typeof(TrainingSelectTargetCard)] = ("MSG_GENERAL_TRAINING_TARGET", false), [typeof(TrainingSelectMaterialCard)] = ("MSG_GENERAL_TRAINING_SUPPORTER", false),
            [typeof(TrainingMain)] = ("MSG_GENERAL_TRAIN", true), [typeof(SkillUpMain)] = ("MSG_SKILL_UP_HEADER", true),
            [typeof(SkillTransferMain)] = ("MSG_SKILL_TRANSFER_HEADER", true), [typeof(Employment)] = ("MSG_EMPLOYMENT_HEADER", true),
            [typeof(CationWrestleRegistController)] = ("MSG_WRESTLE_HEADER", true), [typeof(CationWrestleController)] = ("MSG_WRESTLE_HEADER", true),
            [typeof(WarMain)] = ("MSG_GENERAL_WAR", true), [typeof(CationWarPrepController)] = ("MSG_GENERAL_WAR", true),
        };

        // Runs when a script on a placeholder got its fields filled (as Prefabs.Fill).
        public static void Header(Component c)
        {
            if (!(c is SceneMainBase m) || !s_headers.TryGetValue(c.GetType(), out var h)) return;
            m.sceneTitle = h.title;
            m.bHaveHelp = h.help;
        }

        // SpriteCorrecter's SceneMenuRoot prefab (the scene header: title plate and text on its canvas, Back, Help), and the
        // resident UI camera that its Start looks up by the "GUICamera" tag (it shows the GUI layer only).
        public static void HeaderPrefab(SpriteCorrecter registry)
        {
            var header = (SceneMenuRoot)EngineHost.CreateBlank(typeof(SceneMenuRoot), "SceneMenuRoot");
            header.backButton.name = "Back";
            header.helpButton.name = "Help";
            var prefabs = Field<GameObject[]>(registry, "objectPrefab");
            Object.DestroyImmediate(prefabs[(int)SpriteCorrecter.Prefab.SceneMenuRoot]);
            prefabs[(int)SpriteCorrecter.Prefab.SceneMenuRoot] = header.gameObject;
            var camera = GameObject.CreatePlaceholder("GUICamera").AddComponent<Camera>();
            camera.gameObject.tag = "GUICamera";
            camera.cullingMask = 1 << (int)LayerID.GUI;
        }

        // Home's lottery banner carousel: five banners (Banner0-4, the centre one opens its lottery), the arrows, the page dots.
        public static void BuildLotteryCarousel(CationHomeMain home)
        {
            var go = Child(home.transform, "BannerRotate");
            var rotate = go.AddComponent<BannerRotateController>();
            // slot 2 is the centre, where the carousel's current item 0 starts: the slots hold Banner3, Banner4, Banner0, Banner1, Banner2
            for (int i = 0; i < rotate.bannerGameObjects.Length; i++) rotate.bannerGameObjects[i].name = "Banner" + (i + 3) % 5;
            Button(go.transform, "scrLft");
            Button(go.transform, "scrRgt");
            var blank = rotate.snapButtonListScript.bannerRotateControllerScript;
            rotate.snapButtonListScript.bannerRotateControllerScript = rotate;
            if (blank != null && blank.gameObject.isPlaceholder) Object.DestroyImmediate(blank.gameObject);
        }

        // The ring menu's buttons go by the names its OnPushButton reads.
        public static void BuildRing(CommonMenu ring)
        {
            ring.buttonOpen.name = "Base_Open";
            ring.buttonClose.name = "Base_Close";
            ring.buttonVillage.name = "Button_Village";
            ring.buttonHome.name = "Button_Home";
            ring.buttonSortie.name = "Button_Sortie";
            ring.buttonCard.name = "Button_Card";
            ring.buttonLottery.name = "Button_Lottery";
            ring.buttonShop.name = "Button_Shop";
            ring.buttonReport.name = "Button_Report";
            ring.buttonOthers.name = "Button_Others";
        }

        // A scene that shows the top bar and the ring menu holds their Disp objects (the defaults: zeni, nyapo, koban, food).
        public static void Bars(Transform scene)
        {
            foreach (var type in new[] { typeof(CommonTopBar_Disp), typeof(CommonMenu_Disp) })
            {
                var go = GameObject.CreatePlaceholder(type.Name);
                go.transform.SetParent(scene, false);
                go.AddComponent(type);
            }
        }

        // The top bar's number rows: sprite digits, right to left as CommonTopBar fills them.
        public static void BuildTopBar(CommonTopBar bar)
        {
            bar.nyapoNum = Row<SpriteRenderer>(bar.objNyapoParam.transform, "nyapoNum", 9);
            bar.kobanNum = Row<SpriteRenderer>(bar.objKobanParam.transform, "kobanNum", 9);
            bar.foodNum = Row<SpriteRenderer>(bar.objFoodParam.transform, "foodNum", 11);
            var digits = Object.FindObjectOfType<SpriteCorrecter>();
            if (digits != null)
            {
                digits.spriteDigits = Blanks<Sprite>("digit", 14);   // 0-9, then the signs (13: comma)
                digits.spriteReward = Blanks<Sprite>("reward", 50);  // the reward icons GetReward picks by type and id
                digits.spriteRewardTW = Blanks<Sprite>("rewardTW", 50);
            }
            Counters(bar.GetComponent<LeftBar>());
        }

        // A left bar's counters (the top bar's, the village's resource panel's).
        public static void Counters(LeftBar left)
        {
            Label<SyncFuku>(left.fukuContainer);
            Label<SyncKichi>(left.kichiContainer);
            Label<SyncFire>(left.fireContainer);
            Label<SyncEarth>(left.earthContainer);
            Label<SyncWind>(left.windContainer);
            Label<SyncWater>(left.waterContainer);
            Label<SyncSky>(left.skyContainer);
            Label<SyncNyapo>(left.nyapoContainer);
            Label<SyncZeni>(left.zeniContainer);
            Label<SyncKoban>(left.kobanContainer);
            Label<SyncKobanPaid>(left.kobanPaidContainer);
            Food(left.foodContainer, left.foodRecoverContainer, FoodType.FOOD);
            Food(left.stewContainer, left.stewRecoverContainer, FoodType.STEW);
            Food(left.riceballContainer, left.riceballRecoverContainer, FoodType.RICEBALL);
        }

        // A counter label of the left bar: the Sync script reads the number onto the label it sits on.
        static void Label<T>(GameObject container) where T : Component
        {
            var go = GameObject.CreatePlaceholder(typeof(T).Name);
            go.transform.SetParent(container.transform, false);
            go.AddComponent<TMPro.TextMeshProUGUI>();
            go.AddComponent<T>();
        }

        // A food row (n/max) and its recovery row (+n and the time to the next).
        static void Food(GameObject container, GameObject recover, FoodType type)
        {
            var sync = container.AddComponent<SyncFood>();
            sync.foodType = type;
            sync.foodText.transform.SetParent(container.transform, false);
            var rec = recover.AddComponent<SyncFoodRecover>();
            rec.foodType = type;
        }

        static T[] Blanks<T>(string name, int n) where T : Object
        {
            var a = new T[n];
            for (int i = 0; i < n; i++) a[i] = (T)EngineHost.CreateBlank(typeof(T), name + i);
            return a;
        }

        static T[] Row<T>(Transform parent, string name, int n) where T : Component
        {
            var row = new T[n];
            for (int i = 0; i < n; i++)
            {
                var go = GameObject.CreatePlaceholder(name + i);
                go.transform.SetParent(parent, false);
                row[i] = go.AddComponent<T>();
            }
            return row;
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = GameObject.CreatePlaceholder(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        static GameObject Button(Transform parent, string name)
        {
            var go = GameObject.CreatePlaceholder(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<KTUIButton>();
            return go;
        }

        static GameObject AsButton(GameObject go, string name)
        {
            go.name = name;
            go.AddComponent<KTUIButton>();
            return go;
        }

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(o);

        // A counter sits on its badge, and the badge on its button: the scripts show and hide the counter's parent.
        static void Badged(GameObject button, Component counter)
        {
            var badge = GameObject.CreatePlaceholder(button.name + "Badge");
            badge.transform.SetParent(button.transform, false);
            counter.transform.SetParent(badge.transform, false);
        }
    }
}
