// The start program's scene table: what Unity's build settings and scene files hold (scene name -> the scripts it holds).
// Scene data and art do not exist, so each object is a placeholder.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class Scenes
    {
        // The scenes of a build, first to last (KTLogoScene is build scene 0).
        public static void Register()
        {
            EventScenes.Register();
            DebugScenes.Register();
            ShopScenes.Register();
            EngineHost.RegisterScene("KTLogoScene", () => Add<KTLogoScene>("KTLogoScene"));
            SocialScenes.Register();
            EngineHost.RegisterScene("MainSceneResources", () =>
            {
                // The ResourceManager readers: every concrete ResourceManager<,> of the game, under the root whose
                // ResourceManager script keeps them across scenes (DontDestroyOnLoad).
                var root = Add<ResourceManager>("ResourceManager").transform;
                // Sorted by name so the readers' child order does not depend on GetTypes, whose
                // order is not fixed.
                foreach (var t in typeof(KTLogoScene).Assembly.GetTypes().Where(IsReader).OrderBy(t => t.Name))
                {
                    var go = GameObject.CreatePlaceholder(t.Name);
                    go.transform.SetParent(root, false);
                    go.AddComponent(t);
                }
            });
            EngineHost.RegisterScene("CationMainScene", () =>
            {
                // Runs before any object of this scene is added.
                BootScenes.MainScene();
                // CationGameController wakes first: ClientSettingData (read by LocalizationManager.Awake) needs it.
                var cgc = Add<CationGameController>("CationGameController");
                // The registry's fields are prefabs in the project, not objects of the scene: its filled children stay hidden.
                var registry = Add<SpriteCorrecter>("SpriteCorrecter");
                StoryLotteryScenes.Registry(registry);
                // Hides only the children present after StoryLotteryScenes.Registry. What the next
                // two calls add is not touched by this loop.
                foreach (Transform c in registry.transform) c.gameObject.SetActive(false);
                CardScenes.Registry(registry);
                HomeScene.HeaderPrefab(registry);
                Add<EventSystem>("EventSystem");
                Add<CameraMain>("CameraMain");
                // one input plane: the MouseManager prefab's inputPlane is it (a second plane would read each touch again)
                var mouse = Add<MouseManager>("MouseManager");
                // The prefab's own plane is destroyed before its replacement is assigned.
                UnityEngine.Object.DestroyImmediate(mouse.inputPlane.gameObject);
                mouse.inputPlane = Add<MouseManager_InputPlane>("MouseManager_InputPlane");
                // the prefab's SE list: one clip for each SE_ID
                Add<SoundManager>("SoundManager").SE = Enumerable.Range(0, (int)SE_ID.SE_MAX)
                    .Select(i => (AudioClip)EngineHost.CreateBlank(typeof(AudioClip), ((SE_ID)i).ToString())).ToArray();
                Add<LocalizationManager>("LocalizationManager");
                var ui = Add<KTUIRoot>("KTUIRoot");
                // The three message dialogs are built the same way and differ only in name.
                ui.yesNoObject = Template<KTUIYesNo>("YesNo", YesNoPrefab);
                ui.msgPopupObject = Template<KTUIYesNo>("Message", YesNoPrefab);
                ui.msgPopupLObject = Template<KTUIYesNo>("MessageL", YesNoPrefab);
                ui.confirmObject = Template<KTUIConfirm>("Confirm", ConfirmPrefab);
                CardScenes.CardDetailPrefab(ui);
                ui.processingFade.SetActive(false);                 // shown by ShowProcessing
                ui.processingText.gameObject.SetActive(false);
                var bar = Add<CommonTopBar>("CommonTopBar");
                bar.gameObject.AddComponent<LeftBar>();
                HomeScene.BuildTopBar(bar);
                ShopScenes.BuildTopBar(bar);
                var menu = Add<CommonMenu>("CommonMenu");
                HomeScene.BuildRing(menu);
                // Point destroys the old value only when it is a placeholder.
                Point(ref cgc.commonMenu, menu.gameObject);
                Point(ref cgc.commonMenu_TopBar, bar.gameObject);
            });
            // A GameScene with no main script registers no scene. EventMain and EventQuest both
            // build CationEventController.
            foreach (GameScene s in Enum.GetValues(typeof(GameScene)))
            {
                var main = MainScript(s);
                // The foreach variable is new on each pass, so each lambda builds its own scene.
                if (main != null) EngineHost.RegisterScene(s.ToString(), () => Build(s, GameObject.CreatePlaceholder(main.Name).AddComponent(main)));
            }
        }

        // What a scene holds besides its main script and the objects its fields point at.
        static void Build(GameScene s, Component main)
        {
            CardScenes.Build(s, main);
            TrainingScenes.Build(s, main);
            StoryLotteryScenes.Build(s, main);
            TutorialScenes.Build(s, main);
            ShrineScene.Build(s, main);
            InboxScenes.Build(s, main);
            EventScenes.Build(s, main);
            ShopScenes.Build(s, main);
            PvpScenes.Build(s, main);
            BattleScenes.Build(s, main);
            BootScenes.Build(s, main);
            SocialScenes.Build(main);
            if (main is CationHomeMain home) HomeScene.Build(home);
            // Runs on the same main script, after HomeScene.Build.
            if (main is CationHomeMain lotteryHome) HomeScene.BuildLotteryCarousel(lotteryHome);
            if (main is Village village) VillageScene.Build(village);
            if (main is MainMenu menu) HomeScene.BuildMenu(menu);
            if (main is Present present) HomeScene.BuildPresent(present);
            // The rest is for the title scene only.
            if (s != GameScene.Title) return;
            var t = main.transform;
            // Find returns null for a missing child, and the call on it then throws.
            // flashingTapText and titleMenu must already be there.
            t.Find("flashingTapText").gameObject.AddComponent<LocalizationResponder>().key = "MSG_GENERAL_TAP_TO_START";
            Button(t, "Tap");
            Button(t, "MenuButton");
            foreach (var n in new[] { "InfoButton", "TOCButton", "EnquiryButton", "DataButton", "CacheClearButton", "LanguageButton", "EndButton" })
                Button(t.Find("titleMenu"), n);
        }

        // Scene wiring Unity's scene data holds: a button's messageReciever is the nearest script above it that takes
        // OnPushButton (the scene's main script, or the window the button sits in).
        public static void Wire(Component c)
        {
            // A touch collider hands its touches on only where the data says so (no script sets objTransfer): unset.
            if (c is MouseCollider mc && mc.objTransfer != null && mc.objTransfer.isPlaceholder) { UnityEngine.Object.DestroyImmediate(mc.objTransfer); mc.objTransfer = null; }
            var f = c.GetType().GetField("messageReciever");
            // Only a blank the filling made is replaced: a placeholder directly under c holding
            // nothing but its Transform. Any other receiver stays as the data had it.
            if (f == null || f.FieldType != typeof(GameObject) || f.GetValue(c) is not GameObject blank || !blank.isPlaceholder
                || blank.transform.parent != c.transform || blank.GetComponents<Component>().Length > 1) return;
            // The search starts above c and also finds non-public OnPushButton methods. If nothing
            // matches, the blank stays.
            for (var t = c.transform.parent; t != null; t = t.parent)
                if (t.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("OnPushButton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
                {
                    f.SetValue(c, t.gameObject);
                    UnityEngine.Object.DestroyImmediate(blank);
                    return;
                }
        }

        // A window prefab (an asset: it wakes in its copies); build arranges what the placeholder filling cannot know.
        static GameObject Template<T>(string name, Action<T> build) where T : Component
        {
            var go = GameObject.CreatePlaceholder(name, true);
            build(go.AddComponent<T>());
            return go;
        }

        // The dialog prefab's buttons are Decide and Cancel (LanguageSelectPopup looks them up by these names).
        static void YesNoPrefab(KTUIYesNo w)
        {
            Framed(w.titleTMPText);
            // Both children must exist; Find returns null and the rename would throw.
            w.transform.Find("Yes").name = "Decide";
            w.transform.Find("No").name = "Cancel";
        }

        // The confirm prefab's one button is Close (what OnPushButton reads), holding its label; it is the dialog's only button.
        static void ConfirmPrefab(KTUIConfirm w)
        {
            Framed(w.titleTMPText);
            w.buttonConfirm.name = "Close";
            w.buttonTMPText.transform.SetParent(w.buttonConfirm.transform, false);
            var f = typeof(KTUIConfirm).GetField("buttons", BindingFlags.Instance | BindingFlags.NonPublic);
            // The filled buttons are destroyed and the array keeps buttonConfirm alone.
            foreach (var b in (KTUIButton[])f.GetValue(w)) UnityEngine.Object.DestroyImmediate(b.gameObject);
            f.SetValue(w, new[] { w.buttonConfirm });
            var text = typeof(KTUIConfirm).GetField("textObject", BindingFlags.Instance | BindingFlags.NonPublic);
            // The content text object is destroyed and its field cleared.
            UnityEngine.Object.DestroyImmediate(((Component)text.GetValue(w)).gameObject);
            text.SetValue(w, null);     // the content text is the one text
        }

        // A dialog title sits in its own frame (KTUIRoot hides the title's parent when the title is empty).
        static void Framed(Component text)
        {
            // The frame takes the title's sibling index, so the order on screen is kept. A text
            // named Title gets TitleFrame.
            var frame = EngineHost.CreatePlaceholderChild(text.transform.parent.gameObject, text.name + "Frame").transform;
            frame.SetSiblingIndex(text.transform.GetSiblingIndex());
            text.transform.SetParent(frame, false);
        }

        static void Button(Transform parent, string name) => EngineHost.CreatePlaceholderChild(parent.gameObject, name).AddComponent<KTUIButton>();

        // Points a field at a scene object instead of the blank the filling gave it.
        static void Point(ref GameObject field, GameObject target)
        {
            // An object that is not a placeholder is only overwritten, never destroyed.
            if (field != null && field.isPlaceholder) UnityEngine.Object.DestroyImmediate(field);
            field = target;
        }

        // Each GameScene value's main script.
        public static Type MainScript(GameScene s)
        {
            // Null means the value gets no scene.
            switch (s)
            {
                case GameScene.Title: return typeof(TitleMain);
                case GameScene.GameDataLoad: return typeof(GameDataLoadMain);
                case GameScene.Story: return typeof(StoryMain);
                case GameScene.CationHome: return typeof(CationHomeMain);
                case GameScene.Village: return typeof(Village);
                case GameScene.Menu: return typeof(MainMenu);
                case GameScene.CardMenu: return typeof(CardMenu);
                case GameScene.ManageDeck: return typeof(ManageDeck);
                case GameScene.ManageCard: return typeof(ManageCard);
                case GameScene.DeleteCard: return typeof(DeleteCard);
                case GameScene.TrainingMain: return typeof(TrainingMain);
                case GameScene.TrainingSelectTargetCard: return typeof(TrainingSelectTargetCard);
                case GameScene.TrainingSelectMaterialCard: return typeof(TrainingSelectMaterialCard);
                case GameScene.TrainingResult: return typeof(TrainingResult);
                case GameScene.LevelUp: return typeof(LevelUp);
                case GameScene.SkillUpMain: return typeof(SkillUpMain);
                case GameScene.SkillTransferMain: return typeof(SkillTransferMain);
                case GameScene.Lottery: return typeof(Lottery);
                case GameScene.LotteryResult: return typeof(LotteryResult);
                case GameScene.Employment: return typeof(Employment);
                case GameScene.ShopMain: return typeof(ShopMain);
                case GameScene.ItemMain: return typeof(ItemMain);
                case GameScene.Present: return typeof(Present);
                case GameScene.Profile: return typeof(Profile);
                case GameScene.Friend: return typeof(Friend);
                case GameScene.CationRanking: return typeof(CationRankingController);
                case GameScene.CationTask: return typeof(CationTask);
                case GameScene.CationReward: return typeof(CationRewardController);
                case GameScene.Collection: return typeof(Collection);
                case GameScene.CationBattleResult: return typeof(CationBattleResultController);
                case GameScene.EventMain:
                case GameScene.EventQuest: return typeof(CationEventController);
                case GameScene.EventDiff: return typeof(CationEventDiffController);
                case GameScene.EventPrep: return typeof(CationEventPrepController);
                case GameScene.ShrineFriendSelect: return typeof(CationFriendSelectController);
                case GameScene.ShrineBattle: return typeof(ShrineBattle);
                case GameScene.BattleReplay: return typeof(CationBattleReplayController);
                case GameScene.DaimyoMain: return typeof(CationDaimyoController);
                case GameScene.DaimyoPrep: return typeof(CationDaimyoPrepController);
                case GameScene.DaimyoResult: return typeof(CationDaimyoResultController);
                case GameScene.WarMain: return typeof(WarMain);
                case GameScene.WarPrep: return typeof(CationWarPrepController);
                case GameScene.WarResult: return typeof(CationWarResultController);
                case GameScene.WrestleMain: return typeof(CationWrestleController);
                case GameScene.WrestleRegist: return typeof(CationWrestleRegistController);
                default: return null;
            }
        }

        static bool IsReader(Type t)
        {
            // Abstract types and open generics cannot be added as components.
            if (t.IsAbstract || t.IsGenericTypeDefinition) return false;
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(ResourceManager<,>)) return true;
            return false;
        }

        static T Add<T>(string name) where T : Component => GameObject.CreatePlaceholder(name).AddComponent<T>();
    }
}
