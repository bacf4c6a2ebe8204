using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using static Player.Program;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootsThroughTheSceneTableToTheTitle()
        {
            string screen = Game.Boot();
            Assert.StartsWith("== Title", screen);
            Assert.Contains("\"Ver.1.000.000\"", screen);
            Assert.Contains("\"画面をタップしてください\"", screen);
            Assert.Contains("[MenuButton]", screen);
            Assert.DoesNotContain("dialog", screen);
        }

        [Fact]
        public void EscapeOnTheTitleAsksToEndTheGameAndCancelCloses()
        {
            Game.Boot();
            Command("key Escape");
            string screen = HostScreen.Print();
            Assert.Contains("dialog YesNo", screen);
            Assert.Contains("\"ゲームを終了しますか？\"", screen);
            Command("tap Cancel");
            Assert.DoesNotContain("dialog", HostScreen.Print());
            Assert.False(Application.QuitRequested);
        }

        [Fact]
        public void TapOnTheTitleGoesOnToGameDataLoadWhichOffersARetryWithoutAServer()
        {
            Game.Boot();
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
            closed.Stop();
            NetConf.Instance.SetURL(url);
            Command("tap Tap");
            string screen = HostScreen.Print();
            Assert.StartsWith("== GameDataLoad", screen);
            Assert.Contains("\"通信に失敗しました。 / 再試行しますか？\"", screen);
        }
    }
}
