/*
 * Runs the menu scene on a fresh data folder per test and taps through its screens: navigation
 * between main, prizes and an extra screen built at run time, the quality and sound selectors, the
 * hourly free prize, the promo button, the money label and the video reward. Persistence is
 * checked by quitting and starting again on the same folder, or by starting again without
 * quitting, which shows a value was saved at once. Prize timing is set by writing the freePrize
 * key in PlayerPrefs to a time relative to now.
 */
using System;
using Example;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Menu;
using VallaTra.Menu.FreePrize;
using Xunit;

namespace Tests
{
    /// <summary>The menu screens as a player uses them in the example's menu scene.</summary>
    public class MenuScreensTests
    {
        const string Quality = "Canvas/Settings/Quality/", Sound = "Canvas/Settings/Sound/";
        const string Get = "Canvas/Prizes/GetButton";

        static int Money => GameData.Instance.moneyData.Money;

        [Fact]
        public void NavigationOpensTheMainScreenAndBackReturnsToIt()
        {
            var host = Play.Menu();
            Assert.True(Play.Shown("Canvas/Main") && Play.Shown("Canvas/TopBar"));
            Assert.False(Play.Shown("Canvas/Prizes"));
            // Done twice so that coming back to the main screen is shown to leave the prizes
            // openable again.
            for (int i = 0; i < 2; i++)
            {
                host.Tap("Canvas/Main/PrizesButton");
                Assert.True(Play.Shown("Canvas/Prizes") && Play.Shown("Canvas/TopBar"));
                Assert.False(Play.Shown("Canvas/Main"));
                host.Tap("Canvas/Prizes/BackButton");
                Assert.True(Play.Shown("Canvas/Main") && Play.Shown("Canvas/TopBar"));
                Assert.False(Play.Shown("Canvas/Prizes"));
            }

            // a third screen opened from the prizes: back goes to the prizes, back again to the main screen
            GameObject shopRoot = Kit.Root("Shop");
            // Builds a navigation element for a screen not in the scene: its panel, an open button
            // placed under the prizes screen and its own back button, with closeAllOtherWindows
            // set so opening it hides the prizes.
            var shop = Kit.Obj<BackButtonNavigationElement>("ShopElement", shopRoot.transform);
            Kit.Set(shop, "element", Kit.Obj("Panel", shopRoot.transform));
            Kit.Set(shop, "closeAllOtherWindows", true);
            Kit.Set(shop, "openButtons", new[] { Kit.Obj<Button>("ShopButton", Host.Find("Canvas/Prizes").transform) });
            Kit.Set(shop, "backButton", Kit.Obj<Button>("BackButton", shopRoot.transform));
            Kit.Fill(null, shopRoot);
            shopRoot.SetActive(true);
            host.Tap("Canvas/Main/PrizesButton");
            host.Tap("Canvas/Prizes/ShopButton");
            // Opening the shop hides the prizes, yet its back button returns there and not to
            // main, so back follows the order in which screens were opened.
            Assert.False(Play.Shown("Canvas/Prizes"));
            host.Tap("Shop/BackButton");
            Assert.True(Play.Shown("Canvas/Prizes"));
            host.Tap("Canvas/Prizes/BackButton");
            Assert.True(Play.Shown("Canvas/Main") && !Play.Shown("Canvas/Prizes"));
        }

        [Fact]
        public void QualityCyclesBothWaysWithWrapAroundAndIsKeptAcrossRuns()
        {
            string dir = Play.NewDir();
            var host = Play.Menu(dir);
            host.Tap("Canvas/Main/SettingsButton");
            Assert.Equal("Ultra", Play.Text(Quality + "Label"));
            // Right from Ultra, the last level, wraps to Very Low, level 0; left from Very Low
            // wraps back to Ultra.
            host.Tap(Quality + "RightButton");
            Assert.Equal("Very Low", Play.Text(Quality + "Label"));
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            host.Tap(Quality + "LeftButton");
            Assert.Equal("Ultra", Play.Text(Quality + "Label"));
            host.Tap(Quality + "LeftButton");
            Assert.Equal("Very High", Play.Text(Quality + "Label"));
            host.Quit();

            host = Play.Menu(dir);
            // Very High, one left of Ultra, is level 4, restored on the next run after the quit.
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            host.Tap("Canvas/Main/SettingsButton");
            Assert.Equal("Very High", Play.Text(Quality + "Label"));
        }

        [Fact]
        public void SoundTogglesOnAndOffFromEitherStateAndIsKeptAcrossRuns()
        {
            string dir = Play.NewDir();
            var host = Play.Menu(dir);
            host.Tap("Canvas/Main/SettingsButton");
            Assert.Equal("On", Play.Text(Sound + "Label"));
            Assert.Equal(1f, AudioListener.volume);
            foreach (string state in new[] { "Off", "On", "Off" })
            {
                // The loop goes from On to Off with RightButton, back with LeftButton and off
                // again, checking label and volume each time.
                host.Tap(Sound + (state == "On" ? "LeftButton" : "RightButton"));
                Assert.Equal(state, Play.Text(Sound + "Label"));
                Assert.Equal(state == "On" ? 1f : 0f, AudioListener.volume);
            }
            host.Quit();

            // Volume is set back to 1 so that the 0 after the next start can only come from the
            // saved Off state.
            AudioListener.volume = 1;
            host = Play.Menu(dir);
            Assert.Equal(0f, AudioListener.volume);
            host.Tap("Canvas/Main/SettingsButton");
            Assert.Equal("Off", Play.Text(Sound + "Label"));
            host.Tap(Sound + "LeftButton");
            Assert.Equal("On", Play.Text(Sound + "Label"));
            Assert.Equal("On", PlayerPrefs.GetString("sndState"));
        }

        [Fact]
        public void TheFirstPrizeIsThereAtOnceAndTheCountdownStartsAgainAfterIt()
        {
            var host = Play.Menu();   // no prize taken yet: as if the last one were an hour ago, whatever the time of day
            GameData.Instance.moneyData.Money = 10;
            host.Tap("Canvas/Main/PrizesButton");
            host.Wait(1.1f);
            host.Tap(Get);

            Assert.True(Play.Shown("Canvas/Prizes/Reward"));
            // The prize label holds a whole number from 20 to 59, added to the 10 already there.
            int prize = int.Parse(Play.Text("Canvas/Prizes/Reward/Prize"));
            Assert.InRange(prize, 20, 59);
            Assert.Equal(10 + prize, Money);
            host.Tap("Canvas/Prizes/Reward/CloseButton");
            Assert.False(Play.Shown("Canvas/Prizes/Reward"));
            host.Wait(1.1f);
            // Taking the prize starts a new hour, counting down from 59 minutes.
            Assert.StartsWith("59:", Play.Text("Canvas/Prizes/TimeLeft"));
            // While the countdown runs a tap on Get is expected to throw and must not pay out.
            Assert.Throws<InvalidOperationException>(() => host.Tap(Get));
            Assert.Equal(10 + prize, Money);
        }

        [Fact]
        public void BeforeTheHourTheCountdownShowsTheRestAndALastPrizeInTheFutureRestartsIt()
        {
            var host = Play.Menu();
            // A prize taken 15 minutes ago leaves about 45 minutes, so after the 1.1 s wait the
            // label shows 44 and some seconds, and both images are filled by the elapsed part of
            // the hour, 15 / 60 = 0.25 plus a little.
            PlayerPrefs.SetString("freePrize", DateTime.Now.AddMinutes(-15).ToString());
            host.Tap("Canvas/Main/PrizesButton");
            host.Wait(1.1f);
            var manager = UnityEngine.Object.FindObjectOfType<FreePrizeManager>();
            Assert.StartsWith("44:", Play.Text("Canvas/Prizes/TimeLeft"));
            Assert.InRange(manager.imageBackground.fillAmount, 0.25f, 0.26f);
            Assert.Equal(manager.imageBackground.fillAmount, manager.freePrizeIcon.fillAmount);
            Assert.Throws<InvalidOperationException>(() => host.Tap(Get));
            // A fresh folder starts with no money.
            Assert.Equal(0, Money);

            // Left and reopened: the countdown goes on (an hour now passed) and the prize can be taken.
            host.Tap("Canvas/Prizes/BackButton");
            // With the last prize 61 minutes back the hour has passed: on reopening, Get is
            // enabled and the countdown label is empty.
            PlayerPrefs.SetString("freePrize", DateTime.Now.AddMinutes(-61).ToString());
            host.Wait(1.1f);
            host.Tap("Canvas/Main/PrizesButton");
            Assert.True(Play.Find<Button>(Get).interactable);
            Assert.Equal("", Play.Text("Canvas/Prizes/TimeLeft"));

            // A last prize five hours in the future is reset to a time not after now within about
            // two seconds, and the countdown starts again from 59 minutes with Get disabled.
            PlayerPrefs.SetString("freePrize", DateTime.Now.AddHours(5).ToString());
            host.Wait(2.1f);
            Assert.True(DateTime.Parse(PlayerPrefs.GetString("freePrize")) <= DateTime.Now);
            Assert.StartsWith("59:", Play.Text("Canvas/Prizes/TimeLeft"));
            Assert.False(Play.Find<Button>(Get).interactable);
        }

        [Fact]
        public void CrossPromoOpensTheStorePageOfItsBundle()
        {
            var host = Play.Menu();
            host.Tap("Canvas/Main/PromoButton");
            // The promo button is checked only through the line it leaves in the collected log.
            Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.vallatra.wolf", Play.Log);
        }

        [Fact]
        public void MoneyLabelShowsTheSavedMoneyAndFollowsEveryChange()
        {
            string dir = Play.NewDir();
            Play.Menu(dir);
            GameData.Instance.moneyData.Money = 77;
            // Engine.Quit ends the first run so the next one loads the 77 saved in the folder.
            Engine.Quit();

            Play.Menu(dir);
            Assert.Equal("77", Play.Text("Canvas/TopBar/Money"));
            // The label follows each change: 77 + 5 = 82, then 82 - 80 = 2.
            GameData.Instance.moneyData.Money += 5;
            Assert.Equal("82", Play.Text("Canvas/TopBar/Money"));
            GameData.Instance.moneyData.Money -= 80;
            Assert.Equal("2", Play.Text("Canvas/TopBar/Money"));
        }

        [Fact]
        public void AWatchedVideoAdds40TimesTheEconomyLevelAndSaves()
        {
            string dir = Play.NewDir();
            var host = Play.Menu(dir);
            host.Tap("Canvas/Main/VideoButton");
            // At the starting economy level of 1 the reward is 40 × 1 = 40.
            Assert.Equal(40, Money);
            Assert.Equal("40", Play.Text("Canvas/TopBar/Money"));
            GameData.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel = 2;
            host.Tap("Canvas/Main/VideoButton");
            // At economy level 2 the reward is 40 × 2 = 80, giving 40 + 80 = 120.
            Assert.Equal(120, Money);

            Play.Menu(dir); // no quit: what the reward saved
            Assert.Equal(120, Money);
        }
    }
}
