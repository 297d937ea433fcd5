using System.Collections.Generic;
using System.Linq;
using Example;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using VallaTra.Sound;
using VallaTra.Utils;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        static bool On(string path) { GameObject g = Host.Find(path); return g != null && g.activeInHierarchy; }
        static string Text(string path) => Play.Find<Text>(path).text;
        static Player Fox => GameState.instance.player;
        static int Logged(string start) => Play.Log.Count(l => l.StartsWith(start));

        /// <summary>The game with its spawners stopped: the animals and items come only from the test.</summary>
        static Host Quiet()
        {
            Host host = Play.Game();
            foreach (string s in new[] { "World/Bots", "World/Items", "World/ConsortSpawner" }) Host.Find(s).GetComponent<MonoBehaviour>().StopAllCoroutines();
            return host;
        }

        static T Bot<T>(string name, float x, float z) where T : Bot
        {
            T bot = ObjectPoolManager.Instance.Acquire(name, new Vector3(x, 0, z), Quaternion.identity).GetComponent<T>();
            bot.spawner = Host.Find("World/Bots").GetComponent<BotController>();
            return bot;
        }

        static GameObject Item(string name, float x, float z)
        {
            GameObject go = ObjectPoolManager.Instance.Acquire(name, new Vector3(x, 0, z), Quaternion.identity);
            go.GetComponent<InterractibleItem>().itemController = Host.Find("World/Items").GetComponent<ItemController>();
            return go;
        }

        /// <summary>Keeps the fox beside an animal for a while, whatever way it goes.</summary>
        static void Follow(Host host, Component bot, float seconds, System.Action each = null)
        {
            for (float t = 0; t < seconds; t += Host.Frame)
            {
                Fox.transform.position = bot.transform.position + Vector3.right * 1.5f;
                host.Wait(Host.Frame);
                each?.Invoke();
            }
        }

        [Fact]
        public void KillingAWolfGivesXpScoresAKillAndFoodAndThePoolTakesItBackAfter20s()
        {
            Host host = Quiet();
            string killed = null;
            GameState.instance.BotKill += n => killed = n;
            AnimalBot wolf = Bot<AnimalBot>("Wolf", 0, 1.8f);

            host.Press("Fire1");
            host.Wait(0.6f);
            host.Press("Fire1");
            host.Wait(0.1f);

            Assert.True(wolf.IsDead);
            Assert.Equal("Wolf(Clone)", killed);
            Assert.Equal(20, GameData.Instance.skillData.GetPlayerStats().CurrentXp);
            Assert.Contains(Object.FindObjectsOfType<PopupXp>(), p => p.textMesh.text == "20");
            Assert.Equal("15", Text("Canvas/Combo/Total"));
            Assert.Equal(1, Logged("Sound: wolfDie"));
            Assert.True(On("Canvas/HUD/PickUpFoodButton") && On("Canvas/HUD/EatFoodButton"));
            host.Wait(20);
            Assert.False(wolf.gameObject.activeSelf);
            Assert.False(On("Canvas/HUD/PickUpFoodButton") || On("Canvas/HUD/EatFoodButton"));
            Assert.Same(wolf.gameObject, ObjectPoolManager.Instance.Acquire("Wolf"));
            Assert.Equal(3, wolf.CurrHealth);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AWolfPursuesAndBitesOnItsCooldownADeerOnlyOnceHitARabbitFleesFor5s()
        {
            Host host = Quiet();
            AnimalBot far = Bot<AnimalBot>("Wolf", 0, 15);
            AnimalBot near = Bot<AnimalBot>("Wolf", 0, 8);
            host.Wait(0.1f);
            Assert.Equal(Vector3.zero, near.GetComponent<NavMeshAgent>().destination);
            Assert.Equal(6, near.GetComponent<NavMeshAgent>().speed);
            Assert.NotEqual(Vector3.zero, far.GetComponent<NavMeshAgent>().destination);
            host.Wait(2);
            Assert.Equal(18, Fox.Health);      // bitten once in range (2), then not before 2 s
            host.Wait(1.5f);
            Assert.Equal(16, Fox.Health);
            near.gameObject.SetActive(false);
            far.gameObject.SetActive(false);

            AnimalBotPeasful deer = Bot<AnimalBotPeasful>("Deer", 0, 1.8f);
            Follow(host, deer, 3);
            Assert.Equal(16, Fox.Health);
            deer.GetHit(Fox, 1);
            Follow(host, deer, 0.2f);
            Assert.Equal(15, Fox.Health);
            deer.gameObject.SetActive(false);

            AnimalBotCoward rabbit = Bot<AnimalBotCoward>("Rabbit", 3, 0);
            NavMeshAgent agent = rabbit.GetComponent<NavMeshAgent>();
            host.Wait(1);
            Assert.Equal(3, agent.speed);
            rabbit.GetHit(Fox, 1);
            host.Wait(Host.Frame);
            Vector3 away = agent.destination;
            Follow(host, rabbit, 4.8f, () => Assert.Equal(away, agent.destination));
            Assert.Equal(9, agent.speed);
            Follow(host, rabbit, 0.4f);
            Assert.NotEqual(away, agent.destination); // runs again once the 5 s are over
            Assert.Equal(15, Fox.Health);
        }

        [Fact]
        public void HealthAtZeroPausesOnTheGameOverScreenOnceRestartReloadsTheGameAndMenuTheMenu()
        {
            Host host = Quiet();
            int lost = 0;
            GameState.instance.Lose += () => lost++;
            Fox.Health = 2;
            Bot<AnimalBot>("Wolf", 0, 1.8f);
            host.Wait(0.2f);
            Assert.Equal(0, Fox.Health);
            Assert.True(On("Canvas/GameOver/Window"));
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(1, lost);

            GameState before = GameState.instance;
            host.Tap("Canvas/GameOver/Window/RestartButton");
            host.Wait(0.2f);
            Assert.NotSame(before, GameState.instance);
            Assert.Equal("game", Engine.ActiveScene);
            Assert.Equal(1, Time.timeScale);
            Assert.False(On("Canvas/GameOver/Window"));
            Fox.GetHit(Fox, 100);
            host.Tap("Canvas/GameOver/Window/MenuButton");
            host.Wait(0.2f);
            Assert.Equal("menu", Engine.ActiveScene);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void AnimalsAndItemsSpawnOnAllowedGroundWithinTheRadiiUpToTheirCountAndLeaveBeyondTheDestroyRadius()
        {
            Host host = Play.Game();
            Fox.MaxHealth = 100000;
            var spawned = new List<GameObject>();
            BotController bots = Host.Find("World/Bots").GetComponent<BotController>();
            bots.Spawned += b => spawned.Add(b.gameObject);
            Host.Find("World/Items").GetComponent<ItemController>().ObjectSpawned += spawned.Add;
            Vector3 lake = new Vector3(-150, 0, -150);   // a 60 x 60 lake
            Fox.transform.position = lake;
            var where = new List<Vector3>();
            for (int i = 0; i < 40; i++)
            {
                host.Wait(1);
                where.AddRange(spawned.Skip(where.Count).Select(g => g.transform.position));
                Assert.True(Object.FindObjectsOfType<AnimalBotBase>().Length <= 6 && Object.FindObjectsOfType<InterractibleItem>().Length <= 6);
            }
            Assert.True(where.Count >= 12);
            foreach (Vector3 p in where)
                Assert.InRange(Vector3.Distance(p, lake), 10, 40);
            foreach (Vector3 p in where.Where((p, i) => spawned[i].GetComponent<Bot>() != null))
                Assert.True(Mathf.Abs(p.x - lake.x) > 30 || Mathf.Abs(p.z - lake.z) > 30);

            Fox.transform.position = new Vector3(400, 0, 400);
            host.Wait(16);
            Assert.All(spawned.Where(g => g.activeSelf), g => Assert.InRange(Vector3.Distance(g.transform.position, Fox.transform.position), 0, 80));
        }

        [Fact]
        public void NearADeadAnimalPickUpAddsFoodWithTheHunterChanceEatHealsAndTheButtonsHide()
        {
            Host host = Quiet();
            PlayerUpgrades upgrades = Fox.GetComponent<PlayerUpgrades>();
            AnimalBot farAway = Bot<AnimalBot>("Wolf", 10, 0);
            host.Wait(0.1f);
            farAway.GetHit(Fox, 10);
            host.Wait(0.1f);
            Assert.False(On("Canvas/HUD/PickUpFoodButton"));

            foreach (float chance in new[] { 0f, 2f })
            {
                int food = GameData.Instance.moneyData.Food;
                upgrades.currentHunterChanceToGetMoreFood = chance;
                AnimalBot wolf = Bot<AnimalBot>("Wolf", 0, 1.8f);
                host.Wait(0.1f);
                wolf.GetHit(Fox, 10);
                host.Wait(0.1f);
                host.Tap("Canvas/HUD/PickUpFoodButton");
                Assert.Equal(food + (chance > 1 ? 3 : 1), GameData.Instance.moneyData.Food);
                Assert.Equal(GameData.Instance.moneyData.Food.ToString(), Text("Canvas/HUD/Food"));
                Assert.False(wolf.gameObject.activeSelf);
                Assert.False(On("Canvas/HUD/PickUpFoodButton") || On("Canvas/HUD/EatFoodButton"));
            }

            Fox.Health = 5;
            AnimalBot last = Bot<AnimalBot>("Wolf", 0, 1.8f);
            host.Wait(0.1f);
            last.GetHit(Fox, 10);
            host.Wait(0.1f);
            host.Tap("Canvas/HUD/EatFoodButton");
            Assert.Equal(15, Fox.Health);
            Assert.False(On("Canvas/HUD/EatFoodButton"));
        }

        [Fact]
        public void ACoinAndAHealthPackAreTakenOnceAndAgainOnlyWhenReused()
        {
            Host host = Quiet();
            int coins = 0;
            GameState.instance.CoinPicked += () => coins++;
            GameObject coin = Item("Coin", 0, 2);
            host.Walk(0, 1);
            Assert.False(coin.activeSelf);
            Assert.Equal(1, GameData.Instance.moneyData.Money);
            Assert.Equal("1", Text("Canvas/HUD/Coins"));
            Assert.Equal(5, GameState.instance.Scores);
            Assert.Equal(1, coins);
            Assert.Contains(Object.FindObjectsOfType<Popup>(), p => p.textMesh.text == "+1" && p.textMesh.color.g > 0.9f);
            Assert.Same(coin, Item("Coin", 0, 4));
            host.Walk(0, 2);
            Assert.Equal(2, GameData.Instance.moneyData.Money);

            Fox.Health = 5;
            GameObject pack = Item("HealthPack", 0, 3);
            host.Wait(0.1f);
            Assert.Equal(15, Fox.Health);
            Assert.False(pack.activeSelf);
            Assert.Contains(Object.FindObjectsOfType<Popup>(), p => p.textMesh.text == "+10");
            Item("HealthPack", 0, 3);
            host.Wait(0.1f);
            Assert.Equal(20, Fox.Health);      // not past the maximum
        }

        [Fact]
        public void ScoresWithinTheComboCooldownCountOnceTwiceAndAfterItOnceAgain()
        {
            Host host = Quiet();
            var level = new List<int>();
            GameState.instance.LevelScoresChanged += level.Add;
            GameState.instance.AddScores(15);
            host.Wait(1);
            GameState.instance.AddScores(15);
            Assert.Equal(45, GameState.instance.Scores);
            Assert.Equal("2", Text("Canvas/Combo/Hit/Count"));
            host.Wait(2.1f);
            GameState.instance.scoresMultilplier = 2;
            GameState.instance.AddScores(5);
            host.Wait(0.1f);
            Assert.Equal("1", Text("Canvas/Combo/Hit/Count"));
            Assert.Equal("55", Text("Canvas/Combo/Total"));
            Assert.Equal(new[] { 15, 45, 55 }, level);
            Assert.Equal(55, Object.FindObjectOfType<ScoreCounter>().GetCurrentScores());
        }

        [Fact]
        public void TheTimerCountsDownInMinutesAndSecondsAndItsEndCallsTimeIsUp()
        {
            Host host = Quiet();
            int won = 0;
            GameState.instance.Win += () => won++;
            GameState.instance.StartTimer(65);
            host.Wait(0.1f);
            Assert.Equal("1:05", Text("Canvas/HUD/Timer"));
            host.Wait(1);
            Assert.Equal("1:04", Text("Canvas/HUD/Timer"));
            host.Wait(66);
            Assert.Equal("0:00", Text("Canvas/HUD/Timer"));
            Assert.True(On("Canvas/GameOver/Window"));
            Assert.Equal(0, won);
            Assert.Equal("2:05", new GameTime(125f).ToString());
            Assert.Equal("1:09", new GameTime(0, 69).ToString());
        }

        [Fact]
        public void APopupRisesFadesAndGoesBackToThePoolAfterItsTime()
        {
            Host host = Quiet();
            PopupController popups = Object.FindObjectOfType<PopupController>();
            popups.Show(new Vector3(1, 1, 1), "7", Color.red, 1f);
            Popup popup = Object.FindObjectOfType<Popup>();
            host.Wait(0.5f);
            Assert.InRange(popup.transform.position.y, 1.2f, 1.6f);
            Assert.InRange(popup.textMesh.color.a, 0.3f, 0.7f);
            Assert.Equal("7", popup.textMesh.text);
            host.Wait(0.6f);
            Assert.False(popup.gameObject.activeSelf);
            popups.ShowXp(Vector3.zero, "5", 1f, 1f);
            PopupXp xp = Object.FindObjectOfType<PopupXp>();
            host.Wait(0.9f);
            Assert.Equal(1, xp.spriteRenderer.color.a);   // frozen for its first second
            host.Wait(1.2f);
            Assert.False(xp.gameObject.activeSelf);
            popups.Show(Vector3.zero, "8", Color.red);
            Assert.True(popup.gameObject.activeSelf);
        }

        [Fact]
        public void ADestructibleGives5ScoresOnceWithItsFxAndResetsAPlainOneGives3AndABody()
        {
            Host host = Quiet();
            GameObject barrel = Host.Find("World/Barrel1");
            host.Walk(0, 5);
            Assert.Equal(5, GameState.instance.Scores);
            GameObject fx = Engine.AllGameObjects.Single(g => g.name == "DestroyFx(Clone)");
            Assert.True(fx.activeSelf);
            Assert.True(barrel.GetComponent<Rigidbody>().velocity.z > 0);
            host.Walk(0, -5);
            host.Walk(0, 5);
            Assert.Equal(5, GameState.instance.Scores);
            host.Wait(5);
            Assert.False(fx.activeSelf);
            Assert.Null(barrel.GetComponent<Rigidbody>());

            host.Walk(2.5f, 0);
            Assert.Equal(8, GameState.instance.Scores);
            Assert.Equal(50, Host.Find("World/Stone").GetComponent<Rigidbody>().mass);
            Assert.Equal(3, Logged("Sound: hit"));
        }

        [Fact]
        public void ANamedClipPlaysOnAFreeSourceWithItsVolumeAndPitchAnUnknownOneNot()
        {
            Quiet();
            for (int i = 0; i < 5; i++) SoundController.Instance.Play("coin", 0.5f, 1.25f);
            SoundController.Instance.Play("nothing");
            Assert.Equal(new[] { "Sound: coin (volume 0.50, pitch 1.25)" }, Play.Log.Where(l => l.StartsWith("Sound")).Distinct());
            Assert.Equal(4, Logged("Sound"));   // four sources
        }

        [Fact]
        public void AxesMoveAndTurnJumpAndFire1WorkOncePerPressWithTheirCooldownsAndHitTheFirstLivingTarget()
        {
            Host host = Quiet();
            Rigidbody body = Fox.GetComponent<Rigidbody>();
            Fox.GetComponent<Animal>().attackInput = null;   // only the Character attacks here
            host.Axis("Vertical", 1);
            host.Wait(0.1f);
            Assert.Equal(5, body.velocity.z, 3);
            host.Axis("Horizontal", 1);
            for (int i = 0; i < 10; i++) { host.Wait(Host.Frame); System.Console.WriteLine("DBG y " + Fox.transform.eulerAngles.y + " g " + Object.FindObjectOfType<Character>().grounded + " t " + Time.deltaTime + " v " + Object.FindObjectOfType<Character>().Vertical + " h " + Object.FindObjectOfType<Character>().Horizontal); }
            host.Wait(1);
            Assert.InRange(Fox.transform.eulerAngles.y, 80, 100);
            host.Axis("Vertical", 0.1f);
            host.Axis("Horizontal", 0.1f);
            Assert.Equal(0, Fox.GetComponent<Animator>().GetFloat("Speed"));
            host.Axis("Vertical", 0);
            host.Axis("Horizontal", 0);

            body.velocity = Vector3.zero;
            host.Press("Jump");
            host.Wait(0.1f);
            host.Press("Jump");
            host.Wait(0.1f);
            Assert.Equal(1, Logged("Sound: jump "));
            Assert.True(body.velocity.y > 0);
            host.Wait(0.8f);
            host.Press("Jump");
            host.Wait(0.1f);
            Assert.Equal(2, Logged("Sound: jump "));

            Fox.transform.rotation = Quaternion.identity;
            Kit.Set(Object.FindObjectOfType<CharacterDamager>(), "weaponMultiplierDamage", 1.5f);
            AnimalBot dead = Bot<AnimalBot>("Wolf", 0, 1.5f), alive = Bot<AnimalBot>("Wolf", 0.5f, 2f);
            dead.GetHit(Fox, 10);
            host.Wait(0.1f);
            host.Press("Fire1");
            host.Press("Fire1");
            host.Wait(0.1f);
            Assert.Equal(1.5f, alive.CurrHealth);
            host.Wait(0.5f);
            host.Press("Fire1");
            host.Wait(0.1f);
            Assert.True(alive.IsDead);
            Assert.Equal(2, Logged("Sound: robotAttack"));
        }

        [Fact]
        public void SmallParts()
        {
            Host host = Quiet();
            Assert.Equal(300, Camera.main.layerCullDistances[5]);
            AnimalBot wolf = Bot<AnimalBot>("Wolf", 5, 5);
            host.Wait(0.1f);
            wolf.GetHit(Fox, 1);
            Transform bar = wolf.GetComponentInChildren<HealthBar>().transform;
            Assert.Equal(2f / 3, bar.Find("Pivot").localScale.x, 3);
            Vector3 toCamera = (Camera.main.transform.position - bar.position).normalized;
            Assert.Equal(1, Vector3.Dot(bar.forward, toCamera), 3);   // visible: it faces the camera

            Object.FindObjectOfType<SkillController>().AddXpToPlayer(30);
            Assert.Equal(30, GameData.Instance.skillData.GetPlayerStats().CurrentXp);

            var states = new EnumGenerator<VallaTra.Menu.Settings.SoundState>();
            Assert.Equal("On Off On", string.Join(" ", states.GetNext(), states.GetNext(), states.GetNext()));
        }
    }
}
