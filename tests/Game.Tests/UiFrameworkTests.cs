/*
 * Boots the game afresh in each test, drives it through text commands (taps and keys) the way a
 * player would, and reads the printed screen to check yes/no answers, back-key closing and
 * disabled buttons; the tests expect Command to return null when it accepts a command.
 */
using UnityEngine;
using Xunit;
using static Player.Program;

namespace Game.Tests
{
    // The game's window, dialog and button rules, driven through the start program like a player.
    public class UiFrameworkTests
    {
        [Theory]
        [InlineData("Decide", true)]
        [InlineData("Cancel", false)]
        public void BlockedYesNoAnswersTheButtonTapped(string button, bool yes)
        {
            Game.Boot();
            var answer = new KTUIYesNo.Blocked();
            CationGameController.Instance.StartCoroutine(answer.YesNo("title", "question"));
            // Lets the coroutine open the dialog before it is tapped.
            HostScreen.RunUntilIdle();
            Assert.Null(Command("tap " + button));
            Assert.True(answer.isSelect);
            Assert.Equal(yes, answer.isYes);
            Assert.DoesNotContain("dialog", HostScreen.Print());
        }

        [Fact]
        public void BackKeyClosesTheTopWindowOnly()
        {
            Game.Boot();
            // Choosing a language other than the current one enables Confirm, which stacks a
            // yes/no dialog over the language popup.
            foreach (var c in new[] { "tap MenuButton", "tap LanguageButton", "tap TraditionalChinese", "tap Confirm" }) Assert.Null(Command(c));
            Assert.Contains("dialog YesNo", HostScreen.Print());
            // Escape must close only the yes/no dialog and leave the popup under it open.
            Command("key Escape");
            string screen = HostScreen.Print();
            Assert.DoesNotContain("dialog YesNo", screen);
            Assert.Contains("dialog languageSelectPopup", screen);
        }

        [Fact]
        public void DisabledButtonSendsNothing()
        {
            Game.Boot();
            Command("tap MenuButton");
            Command("tap LanguageButton");
            Assert.Null(Command("tap Confirm"));     // the language chosen is still the current one: Confirm is disabled
            Assert.DoesNotContain("dialog YesNo", HostScreen.Print());
        }
    }
}
