using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using GameScene = CationGameController.GameScene;

namespace Game.Tests
{
    // The developer tools, started as the editor's __DebugSceneExecuter does.
    public class DebugTests : IDisposable
    {
        /// <summary>
        /// A separate save directory per test class instance, so debug settings from other runs are
        /// not read.
        /// </summary>
        readonly string Save = Path.Combine(Path.GetTempPath(), "cation-test-" + Guid.NewGuid().ToString("N"));

        GameServer.Server server;
        /// <summary>
        /// A test that never started a server leaves it null.
        /// </summary>
        public void Dispose() { server?.Stop(); }

        void Start(GameScene s) { Seeded.DebugStart(ref server, s, Save); }

        // The debug start goes into the named scene past the Title (logging in for the data); the sound test plays the BGM and the
        // SE chosen with its buttons.
        [Fact]
        public void TheDebugStartOpensTheSoundTestWhichPlaysAChosenBgmAndSe()
        {
            Start(GameScene.DebugSoundMain);
            Assert.Equal(GameScene.GameDataLoad, GameWorkData.Instance.prevScene);    // no Title on the way
            Seeded.Tap("BGM_Next");
            Seeded.Tap("BGM_Play");
            Seeded.RunUntil(() => SoundManager.Instance.BGM_SOURCES.isPlaying, 5);
            // One Next from the start lands on pack 2.
            Assert.Equal((BGM_PACK_ID)2, SoundManager.Instance.GetNowBGM());
            Assert.True(SoundManager.Instance.BGM_SOURCES.isPlaying);
            Seeded.Tap("SE_Next");
            Seeded.Tap("SE_Play");
            // One SE_Next selects SEData[1].
            var se = SoundManager.Instance.SEData[1];
            Assert.Contains(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), a => a.clip == se && a.isPlaying);
        }

        // The Spine viewer shows the card id typed; a text that is no number only logs its error, as Unity's event system does.
        [Fact]
        public void TheSpineViewerShowsATypedIdAndOutlivesOneThatIsNoNumber()
        {
            Start(GameScene.CardCharaSpineViewer);
            var v = UnityEngine.Object.FindObjectOfType<CardCharaSpineViewerController>();
            // "x" fails to parse and only logs. The viewer must still take "12" afterwards.
            Assert.True(HostInput.Type("inputField", "x"));
            Assert.True(HostInput.Type("inputField", "12"));
            HostScreen.RunUntilIdle();
            // The id is zero-padded to five digits.
            Assert.Equal("00012", v.cardIdText.text);
            Assert.All(v.cardCharas, c => Assert.Equal(12, c.faceID));
        }

        // A debug charge is refused: no koban without a paid purchase.
        [Fact]
        public void ADebugChargeIsRefusedAndCreditsNothing()
        {
            Seeded.Open(ref server, GameScene.CationHome);
            var p = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_DebugCharge, NetworkRecieveData_DebugCharge>(new NetworkSendData_DebugCharge(1)));
            // The first run stops at the refusal popup. Close dismisses it so the second run can
            // finish.
            Net.Run(p, () => HostScreen.Print().Contains("no debug charges"));
            Assert.True(HostInput.Tap("Close"));
            Net.Run(p);
            Assert.Equal((false, (int)E_ERROR.INVALID_DATA), (p.isSuccess, p.m_nErrorCode));
            // The koban stays at the seeded player's 1000.
            Assert.Equal(1000, server.FindPlayer(100001).gd.slf.kb);
        }

        static string Shown(Component c, string field) => c.transform.Find(field).GetComponent<TMPro.TextMeshProUGUI>().text;

        // The font viewer passes every text of the master data through NewRodin, and only the skill names through KsoFugen.
        [Fact]
        public void TheFontViewerPassesEveryTextThroughTheChosenFont()
        {
            Start(GameScene.FontViewer);
            var v = UnityEngine.Object.FindObjectOfType<FontViewer>();
            var mes = ConstData.Instance.sysMesData;
            // Index 0 is skipped, and the first null ends the table.
            var texts = Enumerable.Range(1, mes.Length - 1).Select(i => mes[i]).TakeWhile(m => m != null).ToList();
            Seeded.Tap("Run_NewRodinPro");
            // Each run ends on the last text it passed through, so the last one is checked.
            Assert.Equal(texts.Last().text_JP, Shown(v, "newRodinPro"));
            Seeded.Tap("Run_KsoFugen");
            Assert.Equal(texts.Last(m => m.label.Contains("MSG_SKILL_NAME_")).text_JP, Shown(v, "ksoFugen"));
        }

        // The debug settings are written as "DebugSetting" when the scene is left and read back by the next run.
        [Fact]
        public void TheDebugSettingsAreSavedAndReadBack()
        {
            Start(GameScene.DebugSoundMain);
            Assert.Contains("[DebugBattleMenu] on", Seeded.Tap("DebugBattleMenu"));
            Seeded.Tap("Back");
            // The settings are written on leaving the scene, so the next start waits for that.
            Seeded.RunUntil(() => !Seeded.SceneIs(GameScene.DebugSoundMain), 5);
            Start(GameScene.DebugSoundMain);
            Assert.True(DebugData.Instance.isDebugBattleMenu);
            // Only the toggled setting changes; the others keep their values.
            Assert.False(DebugData.Instance.isEffectDebug);
            Assert.True(UnityEngine.Object.FindObjectOfType<DebugSoundMain>().btnDebugBattleMenu.on);
        }

        // The asset preloader's Back goes Home.
        [Fact]
        public void TheAssetLoadersBackGoesHome()
        {
            Start(GameScene.AssetLoader);
            Seeded.Tap("Back", GameScene.CationHome);
        }
    }
}
