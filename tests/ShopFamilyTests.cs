/*
 * Plays the shop, family, consort and customization windows through taps, typed text, slider moves
 * and pointer holds. It checks the saved data, the player's stats and the scene objects they
 * change. Rows of same-named clones are picked with a #n suffix counted from 1: in the family list
 * #1 is character 0, the player, and #2 the consort that GameWithConsortAndFamilyMenu adds.
 * Several tests quit and boot again on the same folder to check that results persist.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Family;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Skills;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Upgrades, the family menu, the consort and babies, customization.</summary>
    public class ShopFamilyTests : IDisposable
    {
        /// <summary>
        /// Runs after every test, so any engine exception logged during a test fails it. The
        /// strings put the exceptions into the failure message.
        /// </summary>
        public void Dispose() => Assert.Empty(Engine.Exceptions.Select(e => e.ToString()));

        const string Shop = "Canvas/Upgrades/Window/Container/UpgradeElement(Clone)";
        const string Family = "Canvas/Family/Window/Container/FamilyElement(Clone)";
        const string Custom = "Canvas/Customization/Window/";
        const string Notice = "Canvas/Notice/Window/Text";

        static GameData Data => GameData.Instance;
        static Transform PlayerT => GameObject.FindGameObjectWithTag("Player").transform;
        static SkillData.CharacterSkills Char(int i) => Data.skillData.characters[i];

        /// <summary>
        /// Adds a female consort straight to the data before opening the menu, so the family list
        /// shows two rows.
        /// </summary>
        static Host GameWithConsortAndFamilyMenu(string dir = null)
        {
            Host host = Play.Game(dir);
            Data.skillData.characters.Add(new SkillData.CharacterSkills("Vixy", SkillData.CharType.Consort, SkillData.Gender.Female));
            host.Tap("Canvas/HUD/FamilyButton");
            Assert.Equal(0f, Time.timeScale);
            return host;
        }

        [Fact]
        public void ShopListsEveryUpgradeAndABoughtLifeUpgradeReachesThePlayer()
        {
            Host host = Play.Game();
            Data.moneyData.Money = 100;
            host.Tap("Canvas/HUD/UpgradeButton");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(5, Host.Find("Canvas/Upgrades/Window/Container").transform.childCount);
            Assert.Equal("Life", Play.Text(Shop + "#2/Name"));
            Assert.Equal("40", Play.Text(Shop + "#2/Price"));

            // Buying Life takes 40 and raises max health to 22 at once. It lights the first of
            // five indicators, reprices the next level at 104 and saves.
            host.Tap(Shop + "#2/BuyButton");
            Assert.Equal(60, Data.moneyData.Money);
            Assert.Equal(22f, GameState.instance.player.MaxHealth);
            Assert.Equal("104", Play.Text(Shop + "#2/Price"));
            Transform indicators = Host.Find(Shop + "#2/Indicators").transform;
            Assert.Equal(new[] { true, false, false, false, false },
                indicators.Cast<Transform>().Select(i => i.Find("Enabled").gameObject.activeSelf));
            Assert.Contains(Play.Log, l => l.Contains("File saved"));

            host.Tap("Canvas/Upgrades/Window/CloseButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Play.Shown("Canvas/Upgrades/Window"));
        }

        [Fact]
        public void UpgradePricesGrowWithTheLevelAndBuyingNeedsMoneyAndStopsAtTheMaximum()
        {
            Host host = Play.Game();
            host.Tap("Canvas/HUD/UpgradeButton");
            string runner = Shop + "#4/";
            Data.moneyData.Money = 29;
            // Wait(0) lets a frame pass so the buttons see the new money. At 29 the runner
            // upgrade, costing 30, is disabled, and tapping it throws.
            host.Wait(0);
            Assert.False(Play.Find<Button>(runner + "BuyButton").interactable);
            Assert.Throws<InvalidOperationException>(() => host.Tap(runner + "BuyButton"));

            Data.moneyData.Money = 10000;
            host.Wait(0);
            var prices = new int[6];
            for (int level = 0; level < 5; level++)
            {
                prices[level] = int.Parse(Play.Text(runner + "Price"));
                int before = Data.moneyData.Money;
                host.Tap(runner + "BuyButton");
                Assert.Equal(prices[level], before - Data.moneyData.Money);
            }
            // Each step costs 36 more than the one before: the increments are 48, 84, 120 and 156.
            Assert.Equal(new[] { 30, 78, 162, 282, 438 }, prices.Take(5));

            int money = Data.moneyData.Money;
            // At the maximum level 5, a further tap takes no money and leaves the level at 5.
            host.Tap(runner + "BuyButton");
            Assert.Equal(money, Data.moneyData.Money);
            Assert.Equal(5, Data.upgradeData.GetUpgradeByName("runnerUpgrName").CurrentUpgradeLevel);
        }

        [Fact]
        public void FamilyButtonsActOncePerTapAndRenamingIsChecked()
        {
            Host host = GameWithConsortAndFamilyMenu();
            Data.moneyData.Food = 2;
            Char(0).AddXp(100); // the level-up refreshes the list
            host.Wait(0);
            Assert.Equal("2", Play.Text(Family + "#1/Level"));

            float maxHealth = GameState.instance.player.MaxHealth;
            // Level 2 brings one skill point. Spending it on life adds 5 to the player's max
            // health, shows 1 and disables the button again.
            host.Tap(Family + "#1/AddLifeButton");
            Assert.Equal(1, Char(0).LifeSkillPoints);
            Assert.Equal(maxHealth + 5, GameState.instance.player.MaxHealth);
            Assert.Equal("1", Play.Text(Family + "#1/Life"));
            Assert.False(Play.Find<Button>(Family + "#1/AddLifeButton").interactable);

            // Two taps with 2 food use all of it and give the consort 20/100 xp, so each tap costs
            // one food and gives 10 xp.
            host.Tap(Family + "#2/FeedButton");
            host.Tap(Family + "#2/FeedButton");
            Assert.Equal(0, Data.moneyData.Food);
            Assert.Equal("20/100", Play.Text(Family + "#2/Xp"));

            // Rejected names raise a notice and leave both the stored name and the field at Vixy.
            // One letter is too short, and the player's name is already taken. Roxy is accepted.
            host.Type(Family + "#2/NameInput", "V");
            Assert.Equal("The name must have at least 2 letters.", Play.Text(Notice));
            Assert.Equal("Vixy", Play.Find<InputField>(Family + "#2/NameInput").text);
            host.Type(Family + "#2/NameInput", Char(0).Name);
            Assert.Equal("This name is already taken in your family.", Play.Text(Notice));
            Assert.Equal("Vixy", Char(1).Name);
            host.Type(Family + "#2/NameInput", "Roxy");
            Assert.Equal("Roxy", Char(1).Name);
        }

        [Fact]
        public void ABabyNeedsLevel3ThenLevel6AndNeverAThird()
        {
            string dir = Play.NewDir();
            Host host = GameWithConsortAndFamilyMenu(dir);
            string makeBaby = Family + "#2/MakeBabyButton";
            host.Tap(makeBaby);
            Assert.Equal("Player must be at level 3 to have a baby.", Play.Text(Notice));
            Assert.Empty(Data.skillData.GetCharsOfType(SkillData.CharType.Baby));

            // 100 then 150 xp take the player to level 3, enough for the first baby, which appears
            // 1 to 4 units from the player.
            Char(0).AddXp(100);
            Char(0).AddXp(150);
            host.Wait(0);
            host.Tap(makeBaby);
            Assert.Single(Data.skillData.GetCharsOfType(SkillData.CharType.Baby));
            GameObject baby = Object.FindObjectsOfType<ConsortFamily>().Single(c => c.name == "Baby(Clone)").gameObject;
            Assert.InRange(Vector3.Distance(baby.transform.position, PlayerT.position), 1f, 4f);

            host.Tap(makeBaby);
            Assert.Equal("Player must be at level 6 to have another baby.", Play.Text(Notice));
            // 225, 290 and 390 more xp reach level 6 for the second baby. The next tap is refused,
            // and both babies survive a quit and reload.
            foreach (int xp in new[] { 225, 290, 390 }) Char(0).AddXp(xp);
            host.Wait(0);
            host.Tap(makeBaby);
            host.Tap(makeBaby);
            Assert.Equal("Your family can't have children now.", Play.Text(Notice));
            Assert.Equal(2, Data.skillData.GetCharsOfType(SkillData.CharType.Baby).Count);

            Engine.Quit();
            Play.Menu(dir);
            Assert.Equal(2, Data.skillData.GetCharsOfType(SkillData.CharType.Baby).Count);
        }

        [Fact]
        public void ACandidateNearThePlayerBecomesTheConsortAndComesBackNextStart()
        {
            string dir = Play.NewDir();
            Host host = Play.Game(dir);
            Consort candidate = null;
            // Polls once a second for up to 10 seconds until a candidate spawns 10 to 15 units
            // away on the ground. No make-family button shows yet.
            for (int i = 0; i < 10 && candidate == null; i++)
            {
                host.Wait(1);
                candidate = Object.FindObjectOfType<Consort>();
            }
            Assert.Equal("Consort(Clone)", candidate.name);
            Vector3 offset = candidate.transform.position - PlayerT.position;
            Assert.InRange(offset.magnitude, 10f, 15f);
            Assert.Equal(0f, candidate.transform.position.y, 3);
            Assert.False(Play.Shown("Canvas/MakeFamilyButton"));

            GameObject go = candidate.gameObject;
            // Walking the recorded offset brings the player to the candidate, which shows the
            // button.
            host.Walk(offset.x, offset.z);
            host.Tap("Canvas/MakeFamilyButton");
            SkillData.CharacterSkills consort = Data.skillData.GetCharsOfType(SkillData.CharType.Consort).Single();
            Assert.Equal(SkillData.Gender.Female, consort.gender);
            // The name must be one of the localized female1 to female20 texts, never a raw key.
            Assert.Contains(consort.Name, Enumerable.Range(1, 20).Select(i => VallaTra.LocalizationService.Instance.GetTextByKey("female" + i)));
            Assert.DoesNotContain("female", consort.Name);
            Assert.Equal("You have a family now!", Play.Text(Notice));
            host.Wait(0.1f);
            // Within 0.1 s the Consort component is replaced by ConsortFamily on the same object.
            Assert.Null(go.GetComponent<Consort>());
            Assert.NotNull(go.GetComponent<ConsortFamily>());

            host.Walk(6, 0);
            // The family member follows the player. After being moved 10 behind and the player
            // attacking a wolf 1.5 ahead, it targets that wolf.
            Assert.Equal(PlayerT.position, go.GetComponent<NavMeshAgent>().destination);
            go.GetComponent<NavMeshAgent>().Warp(PlayerT.position + Vector3.back * 10);
            GameObject wolf = ObjectPoolManager.Instance.Acquire("Wolf", PlayerT.position + PlayerT.forward * 1.5f, Quaternion.identity);
            wolf.GetComponent<Bot>().spawner = Object.FindObjectOfType<BotController>();
            host.Wait(0.1f);
            host.Press("Fire1");
            host.Wait(0.5f);
            Assert.Equal(wolf.transform.position, go.GetComponent<NavMeshAgent>().destination);
            ConsortFamily family = go.GetComponent<ConsortFamily>();
            // Damage one short of its health leaves it alive, and the last point kills it and
            // stops its agent.
            family.GetHit(wolf.GetComponent<AnimalBot>(), family.health - 1);
            Assert.False(family.IsDead);
            family.GetHit(wolf.GetComponent<AnimalBot>(), 1);
            Assert.True(family.IsDead && go.GetComponent<NavMeshAgent>().isStopped);
            ObjectPoolManager.Instance.Acquire("Wolf", PlayerT.position + PlayerT.forward * 1.5f, Quaternion.identity).GetComponent<Bot>().spawner = Object.FindObjectOfType<BotController>();
            host.Wait(0.1f);
            host.Press("Fire1");
            host.Wait(0.5f);
            Assert.True(go.GetComponent<NavMeshAgent>().isStopped);   // a dead consort no longer fights

            // On the next game the added baby and the consort both return as ConsortFamily
            // objects, and no candidate is found after 5 s.
            Data.skillData.characters.Add(new SkillData.CharacterSkills("Kit", SkillData.CharType.Baby, SkillData.Gender.Male));
            Engine.Quit();
            Play.Game(dir).Wait(5);
            Assert.Equal(new[] { "Baby(Clone)", "Consort(Clone)" }, Object.FindObjectsOfType<ConsortFamily>().Select(c => c.name).OrderBy(n => n));
            Assert.Null(Object.FindObjectOfType<Consort>());
        }

        [Fact]
        public void CustomizationPausesAndOnCloseAppliesToThePlayerAndSaves()
        {
            string dir = Play.NewDir();
            Host host = Play.Game(dir);
            Data.moneyData.Money = 250;
            // Renames hat 1's material so the player's hat renderer can be recognised afterwards.
            Data.customiztionData.magic[1].material.name = "Crown";
            PlayerCustomization player = Object.FindObjectOfType<PlayerCustomization>();
            Camera avatarCamera = Host.Find("World/Player/AvatarCamera").GetComponent<Camera>();
            int renders = avatarCamera.renderCount;
            host.Tap("Canvas/HUD/CustomizationButton");
            Assert.Equal(0f, Time.timeScale);
            // Stepping right once from 0 selects skin 1 and hat 1, and buying both spends the
            // whole 250.
            host.Tap(Custom + "SkinRightButton");
            host.Tap(Custom + "BuySkinButton");
            host.Tap(Custom + "HatRightButton");
            host.Tap(Custom + "BuyHatButton");
            Assert.Equal(0, Data.moneyData.Money);
            string[] shapes = Enum.GetNames(typeof(CustomizationPhenotype.BlendShapes));
            // Slider i is set to i+1, so the sorted weights must be exactly 1 to n, one per shape.
            // Neck reading 11 ties its slider to the blend shape at its own enum index.
            for (int i = 0; i < shapes.Length; i++) host.Slide(Custom + "Sliders/" + shapes[i], i + 1);
            var preview = Host.Find("World/CustomizationStage/Model").GetComponent<SkinnedMeshRenderer>();
            float[] weights = Enumerable.Range(0, shapes.Length).Select(preview.GetBlendShapeWeight).ToArray();
            Assert.Equal(Enumerable.Range(1, shapes.Length).Select(i => (float)i), weights.OrderBy(w => w));
            Assert.Equal(11f, weights[(int)CustomizationPhenotype.BlendShapes.Neck]);

            // Done applies the skin texture, the weights and the hat to the player model, and
            // refreshes the HUD avatar with a new render. After a quit the indices and the neck
            // value are saved.
            host.Tap(Custom + "DoneButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Play.Shown(Custom));
            SkinnedMeshRenderer model = Host.Find("World/Player/Model").GetComponent<SkinnedMeshRenderer>();
            Assert.Same(Data.customiztionData.skins[1].playerSkin, model.material.GetTexture("_MainTex"));
            Assert.Equal(weights, Enumerable.Range(0, shapes.Length).Select(model.GetBlendShapeWeight));
            Assert.Equal("Crown", Host.Find("World/Player/Hat").GetComponent<SkinnedMeshRenderer>().material.name);
            Assert.Same(player.playerTexture, Play.Find<RawImage>("Canvas/HUD/Avatar").texture);
            Assert.True(avatarCamera.renderCount > renders);

            Engine.Quit();
            Play.Menu(dir);
            Assert.Equal(1, Data.customiztionData.skinCurrentIndex);
            Assert.Equal(1, Data.customiztionData.magicCurrentIndex);
            Assert.Equal(11, Data.customiztionData.phenotype.neck);
        }

        [Fact]
        public void SkinsAndHatsWrapAroundUnboughtOnesNeedMoneyAndTheModelTurnsWhileHeld()
        {
            Host host = Play.Game();
            Data.moneyData.Money = 199;
            host.Tap("Canvas/HUD/CustomizationButton");
            // Left from skin 0 wraps to the last skin, priced 200, which 199 can't buy. Right
            // wraps back to skin 0, which is bought and shows no buy button.
            host.Tap(Custom + "SkinLeftButton");
            Assert.Equal("200", Play.Text(Custom + "SkinPrice"));
            Assert.False(Play.Find<Button>(Custom + "BuySkinButton").interactable);
            host.Tap(Custom + "SkinRightButton");
            Assert.False(Play.Shown(Custom + "BuySkinButton"));
            Assert.Equal(0, Data.customiztionData.skinCurrentIndex);
            // Left from hat 0 wraps to hat 2, priced 250. Buying it equips index 2, and right
            // wraps to 0.
            host.Tap(Custom + "HatLeftButton");
            Assert.Equal("250", Play.Text(Custom + "HatPrice"));
            Assert.False(Play.Find<Button>(Custom + "BuyHatButton").interactable);
            Data.moneyData.Money = 250;
            host.Wait(0);
            host.Tap(Custom + "BuyHatButton");
            Assert.Equal(2, Data.customiztionData.magicCurrentIndex);
            host.Tap(Custom + "HatRightButton");
            Assert.Equal(0, Data.customiztionData.magicCurrentIndex);

            Transform model = Host.Find("World/CustomizationStage/Model").transform;
            foreach ((string button, int way) in new[] { ("RotateRightButton", 1), ("RotateLeftButton", -1) })
            {
                float start = model.eulerAngles.y;
                host.Pointer(Custom + button, true);
                host.Wait(0.5f);
                float held = model.eulerAngles.y;
                // Wraps the angle change into -180 to 180 before the sign check. For example,
                // start 350 and held 20 give (20-350+540)%360-180 = 30. Holding must turn more
                // than 10 degrees the button's way, and after release the angle must stay put to 3
                // decimals.
                Assert.True(((held - start + 540) % 360 - 180) * way > 10);
                host.Pointer(Custom + button, false);
                float released = model.eulerAngles.y;
                host.Wait(0.5f);
                Assert.Equal(released, model.eulerAngles.y, 3);
            }
        }
    }
}
