using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootsThroughTheSceneTableToTheTitle()
        {
            Game.Boot();
            Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(CationGameController.Instance);
        }
    }
}
