/*
 * Invoking the play button's onClick shows the loading panel at once, and 0.2 s later the game
 * scene is active with a Player-tagged object and a HUD coins label showing the 42 set beforehand.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Game;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void PlayShowsTheLoadingPanelAndLoadsTheGameScene()
        {
            var host = Play.Menu();
            VallaTra.Data.GameData.Instance.moneyData.Money = 42;
            Play.Find<Button>("Canvas/Main/PlayButton").onClick.Invoke();
            Assert.True(Play.Shown("Canvas/Loading"));

            host.Wait(0.2f);

            Assert.Equal("game", Engine.ActiveScene);
            Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
            Assert.Equal("42", Object.FindObjectOfType<HUDController>() != null ? Play.Find<Text>("Canvas/HUD/Coins").text : null);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
