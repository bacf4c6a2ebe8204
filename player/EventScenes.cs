// The event and request scenes' prefab parts that their scene and prefab files hold (those files do not exist): the hub's
// banners and buttons, the daimyo page's 16 nyamon buttons, the stage list's banner prefab, the helper list's item prefab,
// the prep screens' buttons, under the names their OnPushButton reads (Prefabs.s_windows rules).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using GameScene = CationGameController.GameScene;

namespace Player
{
    public static class EventScenes
    {
        static readonly Dictionary<Type, string[]> s_windows = new Dictionary<Type, string[]>
        {
            [typeof(CationEventController)] = new[] { "eventBannerCanvasDaimyo", "eventBannerCanvasShrine", "TaskList", "RewardList", "RankingList",
                "zenkokuEventButton=eventBannerCanvasZenkoku", "wrestleEventButton=eventBannerCanvasBasho", "warEventButton=eventBannerCanvasKassen",
                "*masterEventConCon", "*masterMockBattleYesNo", "*masterWrestlePhaseReward", "*masterWarReward", "*masterWarPhaseReward" },
            [typeof(EventList)] = new[] { "*masterBanner" },
            [typeof(EventBannerController)] = new[] { "details=Details", "*masterRequestInfo" },
            [typeof(RequestInfoController)] = new[] { "Close", "SkillDetails", "*masterRequestSkillListDetail" },
            [typeof(RequestSkillListDetailController)] = new[] { "Close", "*masterSkillDetail" },
            [typeof(CationDaimyoController)] = new[] { "TaskList", "Memory", "RewardList", "HighlightCard", "NextCard",
                "*masterMemoriesController", "*masterCardDetail", "*masterFirstClearReward" },
            [typeof(CationEventDiffController)] = new[] { "memoriesList=Memory", "rewardList=RewardList", "TaskList", "HighlightCard",
                "*masterFirstClearReward", "*masterMemories", "*masterCardDetail" },
            [typeof(DaimyoRequestList)] = new[] { "*daimyoBannerMaster", "*masterShopFoodRecoverDialog" },
            [typeof(DaimyoBannerController)] = new[] { "detail=Details" },
            [typeof(ShrineRequestDetailController)] = new[] { "Close", "RewardDetailsBtn", "EnemyDetailsBtn" },
            [typeof(EventFriendListPanelController)] = new[] { "*masterFriendItem" },
            [typeof(EventFriendItemController)] = new[] { "favBtn=OkiniOff" },
            [typeof(CationEventPrepController)] = new[] { "startButton=StartEventButton", "detail=Detail", "ToManageDeck", "FormationChange",
                "JointSkillChange", "*masterStartCon", "*masterShopFoodRecoverDialog", "*masterRequestDetail", "*masterTalk" },
            [typeof(MemoriesController)] = new[] { "Close", "*masterMemoriesItem" },
            [typeof(MemoriesItemController)] = new[] { "*masterTalk" },
            [typeof(TalkLogController)] = new[] { "Close" },
            [typeof(CationDaimyoResultController)] = new[] { "Back", "inviNextBtn=InviNext", "nextBtn=Next", "*masterFirstClearReward" },
            [typeof(PlayerLevelUpController)] = new[] { "Close" },
        };

        // Called from Scenes.Register: the windows' buttons join the prefab rules.
        public static void Register()
        {
            foreach (var w in s_windows) Prefabs.s_windows[w.Key] = w.Value;
        }

        // The memories window (a prefab): its 16 nyamon buttons N1..N16. The talk window: no log open.
        public static void Fill(Component c)
        {
            if (c is MemoriesController m) m.nyamons = Nyamons(m.gameObject, m.nyamons);
            // the talk's open log window: none until btnlog makes one
            if (c is TalkController t && t.log != null && t.log.isPlaceholder) { UnityEngine.Object.DestroyImmediate(t.log); t.log = null; }
            // the talk's auto button carries the toggle under the name its button looks up, so that a tap flips it
            if (c is TalkController a && a.autoBtn != null && !(a.autoBtn is ZENNEDEXToggle))
            {
                var go = a.autoBtn.gameObject;
                UnityEngine.Object.DestroyImmediate(a.autoBtn);
                a.autoBtn = go.AddComponent<ZENNEDEXToggle>();
            }
        }

        static Image[] Nyamons(GameObject parent, Image[] blanks)
        {
            foreach (var n in blanks ?? new Image[0]) if (n != null) UnityEngine.Object.DestroyImmediate(n.gameObject);
            var a = new Image[16];
            for (int i = 0; i < 16; i++)
            {
                var go = EngineHost.CreatePlaceholderChild(parent, "N" + (i + 1));
                a[i] = go.AddComponent<Image>();
                go.AddComponent<KTUIButton>().messageReciever = parent;
            }
            return a;
        }

        // A team preview's five card faces (below the filling's depth: the prefab's own faces).
        static void PrepDecks(PrepDeckList list)
        {
            var f = typeof(PrepDeckList).GetField("deck", BindingFlags.Instance | BindingFlags.NonPublic);
            var faces = typeof(PrepDeck).GetField("cardFaces", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var d in (PrepDeck[])f.GetValue(list) ?? new PrepDeck[0])
            {
                var a = (CardFace[])faces.GetValue(d);
                for (int i = 0; i < a.Length; i++)
                    if (a[i] == null || a[i].rank == null)
                    {
                        var go = GameObject.CreatePlaceholder("card" + (i + 1));
                        go.transform.SetParent(d.transform, false);
                        a[i] = go.AddComponent<CardFace>();
                    }
            }
        }

        // Called from Scenes.Build.
        public static void Build(GameScene s, Component main)
        {
            if (main is CationEventPrepController ep)
            {
                PrepDecks(ep.playerDeck);
                EngineHost.CreatePlaceholderChild(ep.gameObject, "KoukenTotalBonus").AddComponent<KoukenTotalBonusController>();   // the deck's contribution bonus
            }
            // the quest list's scene: its event list is the quests' (an event opened there goes back to it)
            if (s == GameScene.EventQuest) ((CationEventController)main).eventList.isQuest = true;
            // the event page's stage list (its header banner is the event's)
            if (main is CationEventDiffController) EngineHost.CreatePlaceholderChild(main.gameObject, "RequestList").AddComponent<DaimyoRequestList>();
            // the helper list panel of the scene
            if (main is CationFriendSelectController) EngineHost.CreatePlaceholderChild(main.gameObject, "FriendList").AddComponent<EventFriendListPanelController>();
            if (main is CationDaimyoResultController result)
            {
                result.nextBtn.SetActive(false);   // shown once the result is told
                // the first clear's popup: the stage's first clear reward, closed with Close
                result.masterFirstClearReward.rewardGrp = RewardGroups.DaimyoRequestFirstClearReward;
                CardScenes.Buttons(result.masterFirstClearReward.gameObject, result.masterFirstClearReward.gameObject, "Close");
            }
            if (main is CationDaimyoController daimyo)
            {
                // the next reward's item icon sits in its own frame inside the next reward box (the script hides the frame)
                var frame = EngineHost.CreatePlaceholderChild(daimyo.nextRewardBase, "NextRewardItemFrame");
                daimyo.nextRewardItem.transform.SetParent(frame.transform, false);
                daimyo.nextRewardFace.transform.SetParent(daimyo.nextRewardBase.transform, false);
                daimyo.nyamons = Nyamons(daimyo.gameObject, daimyo.nyamons);
                daimyo.daimyoRequestList.nonDaimyoBanner.gameObject.SetActive(false);   // the event header: event pages only
            }
        }
    }
}
