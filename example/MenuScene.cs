/*
 * Builds the "menu" scene in code under a Canvas root that stays inactive while its objects are
 * made. References are assigned either directly or by field name through Kit.Set, and Kit.Fill
 * then supplies whatever is still empty. The panels that start hidden are switched off before the
 * canvas is activated, so the menu's components wake with everything wired. Button paths follow
 * the object names given here.
 */
using UnityEngine;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Menu;
using VallaTra.Menu.FreePrize;
using VallaTra.Menu.Settings;
using VallaTra.Rewards;
using VallaTra.Utils;

namespace Example
{
    /// <summary>The "menu" scene. What a player taps:
    /// Canvas/Main/PlayButton, Canvas/Main/SettingsButton, Canvas/Main/PrizesButton, Canvas/Main/PromoButton,
    /// Canvas/Main/VideoButton, Canvas/Settings/CloseButton, Canvas/Settings/Quality/RightButton (LeftButton),
    /// Canvas/Settings/Sound/RightButton (LeftButton), Canvas/Prizes/GetButton, Canvas/Prizes/Reward/CloseButton,
    /// Canvas/Prizes/BackButton.</summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // Kit.Root leaves the canvas inactive, so nothing under it wakes until the last line
            // of Build.
            GameObject canvas = Kit.Root("Canvas");
            Transform c = canvas.transform;

            GameObject main = Kit.Obj("Main", c);
            Button play = Kit.Obj<Button>("PlayButton", main.transform);
            Button settings = Kit.Obj<Button>("SettingsButton", main.transform);
            Button prizesButton = Kit.Obj<Button>("PrizesButton", main.transform);

            GameObject topBar = Kit.Obj("TopBar", c);
            // The money label sits inside the top bar, so it shows and hides with that bar.
            Kit.Set(topBar.AddComponent<MoneyTextRefresh>(), "moneyText", Kit.Obj<Text>("Money", topBar.transform));

            GameObject settingsPanel = Kit.Obj("Settings", c);
            Button closeSettings = Kit.Obj<Button>("CloseButton", settingsPanel.transform);
            // The settings' controllers stay active, as the free prize's: they apply the kept choices at launch.
            SettingControls(Kit.Obj<GraphicSettingsController>("QualitySetting", c), settingsPanel.transform, "Quality", "textCurrentQuailty");
            // The two controllers use different field names for their label, so the name is passed
            // in.
            SettingControls(Kit.Obj<SoundSettings>("SoundSetting", c), settingsPanel.transform, "Sound", "textCurrentState");

            GameObject prizes = Kit.Obj("Prizes", c);
            FreePrizeManager prize = Kit.Obj<FreePrizeManager>("FreePrize", c); // stays active: its countdown coroutine would stop with the panel
            // The reward object holds the prize text and its own close button, so hiding it hides
            // both.
            prize.getRewardButton = Kit.Obj<Button>("GetButton", prizes.transform);
            prize.timeRewardText = Kit.Obj<Text>("TimeLeft", prizes.transform);
            prize.rewardObject = Kit.Obj("Reward", prizes.transform);
            prize.prizeText = Kit.Obj<Text>("Prize", prize.rewardObject.transform);
            prize.closePrizeMenuButton = Kit.Obj<Button>("CloseButton", prize.rewardObject.transform);
            Button back = Kit.Obj<Button>("BackButton", prizes.transform);

            GameObject loading = Kit.Obj("Loading", c);
            SceneLoader loader = Kit.Obj<SceneLoader>("SceneLoader", c);
            // The loader gets the loading panel and its progress image through private fields set
            // by name.
            Kit.Set(loader, "loading", loading);
            Kit.Set(loader, "loadingProgress", Kit.Obj<Image>("Progress", loading.transform));

            var menu = Kit.Obj<RennoNo.Menu.Menu>("Menu", c);
            menu.playButton = play;
            menu.settings = settings;
            menu.settingsObject = settingsPanel;
            menu.closeSettings = closeSettings;

            // The promo button's Button is added to its own object and then stored in its button
            // field.
            CrossPromoRef promo = Kit.Obj<CrossPromoRef>("PromoButton", main.transform);
            promo.button = promo.gameObject.AddComponent<Button>();
            promo.playMarketBundle = "com.vallatra.wolf";

            // Both components are added in one call, and RewardController's buttons array holds
            // this object's RewardVideoButton.
            GameObject video = Kit.Obj("VideoButton", main.transform, typeof(Button), typeof(RewardVideoButton));
            Kit.Set(Kit.Obj<RewardController>("Rewards", c), "buttons", new[] { video.GetComponent<RewardVideoButton>() });

            // Navigation: the main screen opens first with the top bar; the prizes screen opens from its button and goes back.
            GameObject navigation = Kit.Obj("Navigation", c);
            NavigationElement mainElement = Kit.Obj<NavigationElement>("MainElement", navigation.transform);
            NavigationElement topElement = Kit.Obj<NavigationElement>("TopBarElement", navigation.transform);
            BackButtonNavigationElement prizesElement = Kit.Obj<BackButtonNavigationElement>("PrizesElement", navigation.transform);
            Kit.Set(mainElement, "element", main);
            // Only the two screen elements close other windows; the top bar element just opens
            // alongside them.
            Kit.Set(mainElement, "closeAllOtherWindows", true);
            Kit.Set(mainElement, "otherNavigationElementsToOpen", new NavigationElement[] { topElement });
            Kit.Set(topElement, "element", topBar);
            Kit.Set(prizesElement, "element", prizes);
            Kit.Set(prizesElement, "closeAllOtherWindows", true);
            Kit.Set(prizesElement, "otherNavigationElementsToOpen", new NavigationElement[] { topElement });
            Kit.Set(prizesElement, "openButtons", new[] { prizesButton });
            Kit.Set(prizesElement, "backButton", back);
            Kit.Set(navigation.AddComponent<NavigationController>(), "startElement", mainElement);

            // A null prefab root makes the canvas the only scope. Each empty reference to a
            // project component gets the one matching component under the canvas, if there is
            // exactly one, and engine references get new child objects.
            Kit.Fill(null, canvas);
            // These are hidden after wiring and before activation, so their components do not wake
            // at launch. The settings controllers sit outside the settings panel and still wake.
            settingsPanel.SetActive(false);
            prize.rewardObject.SetActive(false);
            loading.SetActive(false);
            canvas.SetActive(true);
        }

        static void SettingControls(MonoBehaviour setting, Transform panel, string name, string labelField)
        {
            // Makes Canvas/Settings/<name>/RightButton, LeftButton and Label, and stores them in
            // the controller's moveRightButton, moveLeftButton and label fields.
            Transform controls = Kit.Obj(name, panel).transform;
            Kit.Set(setting, "moveRightButton", Kit.Obj<Button>("RightButton", controls));
            Kit.Set(setting, "moveLeftButton", Kit.Obj<Button>("LeftButton", controls));
            Kit.Set(setting, labelField, Kit.Obj<Text>("Label", controls));
        }
    }
}
