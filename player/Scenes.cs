// The start program's scene table: what Unity's build settings and scene files hold (scene name -> the scripts it holds).
// Scene data and art do not exist, so each object is a placeholder (DESIGN.md, "The engine stand-in").
using System;
using System.Linq;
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
            EngineHost.RegisterScene("KTLogoScene", () => Add<KTLogoScene>("KTLogoScene"));
            EngineHost.RegisterScene("MainSceneResources", () =>
            {
                // The ResourceManager readers: every concrete ResourceManager<,> of the game.
                foreach (var t in typeof(KTLogoScene).Assembly.GetTypes().Where(IsReader).OrderBy(t => t.Name))
                    GameObject.CreatePlaceholder(t.Name).AddComponent(t);
            });
            EngineHost.RegisterScene("CationMainScene", () =>
            {
                Add<EventSystem>("EventSystem");
                Add<CameraMain>("CameraMain");
                Add<MouseManager>("MouseManager");
                Add<MouseManager_InputPlane>("MouseManager_InputPlane");
                Add<SoundManager>("SoundManager");
                Add<LocalizationManager>("LocalizationManager");
                Add<KTUIRoot>("KTUIRoot");
                Add<IAPManager>("IAPManager");
                Add<CationGameController>("CationGameController");
                var bar = Add<CommonTopBar>("CommonTopBar");
                bar.gameObject.AddComponent<LeftBar>();
                Add<CommonMenu>("CommonMenu");
            });
            foreach (GameScene s in Enum.GetValues(typeof(GameScene)))
            {
                var main = MainScript(s);
                if (main != null) EngineHost.RegisterScene(s.ToString(), () => GameObject.CreatePlaceholder(main.Name).AddComponent(main));
            }
        }

        // Each GameScene value's main script (notes/infra.md section 2).
        public static Type MainScript(GameScene s)
        {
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
            if (t.IsAbstract || t.IsGenericTypeDefinition) return false;
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(ResourceManager<,>)) return true;
            return false;
        }

        static T Add<T>(string name) where T : Component => GameObject.CreatePlaceholder(name).AddComponent<T>();
    }
}
