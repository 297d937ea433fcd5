/*
 * Plays the game scene after first launch and tutorial and checks combat, animal behaviour,
 * spawning, pickups, scores, the timer, popups, destructibles, sound and input by acting on the
 * world directly. Most tests call Quiet, which stops the spawner coroutines so only objects the
 * test takes from the pool are present; Take does what a spawner does, and Follow keeps the fox
 * beside a moving animal frame by frame. Results are read from HUD labels, GameState, GameData and
 * Play.Log, where sounds appear as lines starting with Sound. Each test replaces the static host
 * before use, relying on xUnit running one class's tests one after another.
 */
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

namespace Tests;

public class PlayTests
{
    /// <summary>
    /// The player of whichever GameState is current, so after a restart it is the new scene's fox.
    /// </summary>
    static Player Fox => GameState.instance.player;
    static int Logged(string start) => Play.Log.Count(l => l.StartsWith(start));
    const string PickUp = "Canvas/HUD/PickUpFoodButton", Eat = "Canvas/HUD/EatFoodButton";

    // The game with its spawners stopped: the animals and items come only from the test.
    static Host host;
    static void Quiet()
    {
        host = Play.Game();
        // GetComponent<MonoBehaviour> takes the first script on each spawner object; only its
        // coroutines are stopped, the component stays enabled.
        foreach (string s in new[] { "Bots", "Items", "ConsortSpawner" }) Host.Find("World/" + s).GetComponent<MonoBehaviour>().StopAllCoroutines();
    }

    // From the pool as the spawners take it, one frame on (started).
    static T Take<T>(string name, float x, float z) where T : Component
    {
        T c = ObjectPoolManager.Instance.Acquire(name, new Vector3(x, 0, z), Quaternion.identity).GetComponent<T>();
        // A pooled object gets the controller reference a spawner would give it: bots the
        // BotController, items the ItemController.
        if (c.GetComponent<Bot>() is Bot bot) bot.spawner = Host.Find("World/Bots").GetComponent<BotController>();
        if (c.GetComponent<InterractibleItem>() is InterractibleItem item) item.itemController = Host.Find("World/Items").GetComponent<ItemController>();
        // The one-frame wait lets the object start, and is also the first chance for a nearby
        // animal to act, as the bite tests rely on.
        host.Wait(Host.Frame);
        return c;
    }

    // Keeps the fox beside an animal for a while, whatever way it goes.
    static void Follow(Component bot, float seconds, System.Action each = null)
    {
        // each runs after every frame's wait, so a check passed in runs about seconds / Host.Frame
        // times; the fox is put back 1.5 units to the animal's right before each wait.
        for (float t = 0; t < seconds; t += Host.Frame, each?.Invoke())
        {
            Fox.transform.position = bot.transform.position + Vector3.right * 1.5f;
            host.Wait(Host.Frame);
        }
    }

    [Fact]
    public void AKilledWolfGivesXpScoresAKillAndFoodThenGoesBackToThePool()
    {
        Quiet();
        string killed = null;
        GameState.instance.BotKill += n => killed = n;
        AnimalBot wolf = Take<AnimalBot>("Wolf", 0, 1.8f);
        host.Press("Fire1");
        // The presses are 0.6 s apart, beyond the 0.5 s attack cooldown, so both land and kill the
        // wolf.
        host.Wait(0.6f);
        host.Press("Fire1");
        host.Wait(0.1f);
        Assert.Equal((true, "Wolf(Clone)", 20), (wolf.IsDead, killed, GameData.Instance.skillData.GetPlayerStats().CurrentXp));
        Assert.Contains(Object.FindObjectsOfType<PopupXp>(), p => p.textMesh.text == "20");
        // The kill adds 15 to the combo total and plays the wolf death sound once.
        Assert.Equal(("15", 1), (Play.Text("Canvas/Combo/Total"), Logged("Sound: wolfDie")));
        Assert.True(Play.Shown(PickUp) && Play.Shown(Eat));
        host.Wait(20);
        Assert.False(wolf.gameObject.activeSelf || Play.Shown(PickUp) || Play.Shown(Eat));
        float health = Fox.Health;
        // Taking a wolf again gives the same instance back at 3 health, and in its first frame it
        // bites the still-adjacent fox for 2.
        Assert.Same(wolf, Take<AnimalBot>("Wolf", 0, 1.8f));   // reused, healed, and as fierce
        Assert.Equal((3f, health - 2), (wolf.CurrHealth, Fox.Health));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WolvesPursueAndBiteOnCooldownDeerOnlyOnceHitRabbitsFlee5s()
    {
        Quiet();
        NavMeshAgent far = Take<NavMeshAgent>("Wolf", 0, 15), near = Take<NavMeshAgent>("Wolf", 0, 8);
        // The near wolf, 8 away, heads for the origin at speed 6; the far one at 15 does not.
        Assert.Equal((Vector3.zero, 6f), (near.destination, near.speed));   // pursues at twice its speed
        Assert.NotEqual(Vector3.zero, far.destination);   // out of its pursue range
        host.Wait(2);
        Assert.Equal(18, Fox.Health);      // bitten once in range (2), then not before 2 s
        host.Wait(1.5f);
        // A second bite comes only after the cooldown: 18 - 2 = 16 by 3.5 s.
        Assert.Equal(16, Fox.Health);
        near.gameObject.SetActive(false);

        AnimalBotPeasful deer = Take<AnimalBotPeasful>("Deer", 0, 1.8f);
        Follow(deer, 3);
        // A deer left alone does no harm; once hit, it strikes back once, for 1.
        Assert.Equal(16, Fox.Health);
        deer.GetHit(Fox, 1);
        Follow(deer, 0.2f);
        Assert.Equal(15, Fox.Health);
        deer.gameObject.SetActive(false);

        NavMeshAgent agent = Take<NavMeshAgent>("Rabbit", 3, 0);
        var rabbit = agent.GetComponent<AnimalBotCoward>();
        host.Wait(1);
        Assert.Equal(3, agent.speed);   // not fleeing before it is hit
        rabbit.GetHit(Fox, 1);
        Follow(rabbit, Host.Frame);
        Vector3 away = agent.destination;
        // While fleeing the rabbit keeps one destination for the whole 4.8 s and runs at 9, three
        // times its usual 3.
        Follow(rabbit, 4.8f, () => Assert.Equal(away, agent.destination));
        Assert.Equal(9, agent.speed);
        Follow(rabbit, 0.4f);
        Assert.NotEqual(away, agent.destination); // runs again once the 5 s are over
        ObjectPoolManager.Instance.Release(rabbit.gameObject);   // taken back while it flees, then reused
        // Released mid-flight and taken again, the rabbit is the same object but calm, back at
        // speed 3.
        Assert.Same(rabbit, Take<AnimalBotCoward>("Rabbit", 3, 0));
        Assert.Equal(3, agent.speed);
        rabbit.GetHit(Fox, 1);
        Follow(rabbit, Host.Frame);
        host.Wait(2);   // out of the fox's reach, still fleeing
        Assert.Equal(9, agent.speed);
        // The rabbit did no damage: health is still the 15 left by the deer.
        Assert.Equal(15, Fox.Health);
    }

    [Fact]
    public void HealthAtZeroShowsGameOverOnceRestartAndMenuLoadTheirScenes()
    {
        Quiet();
        int lost = 0;
        GameState.instance.Lose += () => lost++;
        // With 2 health, the bite in the wolf's first frame brings it to 0, pauses the game and
        // fires Lose exactly once.
        Fox.Health = 2;   // one bite left
        Take<AnimalBot>("Wolf", 0, 1.8f);
        Assert.Equal((0f, 0f, 1), (Fox.Health, Time.timeScale, lost));
        Assert.True(Play.Shown("Canvas/GameOver/Window"));

        GameState before = GameState.instance;
        host.Tap("Canvas/GameOver/Window/RestartButton");
        host.Wait(0.2f);
        // Restart loads a fresh game scene with a new GameState and time running.
        Assert.NotSame(before, GameState.instance);
        Assert.Equal(("game", 1f), (Engine.ActiveScene, Time.timeScale));
        Assert.False(Play.Shown("Canvas/GameOver/Window"));
        // The new fox is killed directly to bring the game-over window back for the menu button.
        Fox.GetHit(Fox, 100);
        host.Tap("Canvas/GameOver/Window/MenuButton");
        host.Wait(0.2f);
        Assert.Equal(("menu", 1f), (Engine.ActiveScene, Time.timeScale));
    }

    [Fact]
    public void SpawnsOnAllowedGroundWithinRadiiUpToCountAndLeaveFarAway()
    {
        // Spawners keep running here; the huge MaxHealth keeps the spawned animals from ending the
        // game.
        host = Play.Game();
        Fox.MaxHealth = 100000;
        var spawned = new List<GameObject>();
        Host.Find("World/Bots").GetComponent<BotController>().Spawned += b => spawned.Add(b.gameObject);
        Host.Find("World/Items").GetComponent<ItemController>().ObjectSpawned += spawned.Add;
        Vector3 lake = new Vector3(-150, 0, -150);   // a 60 x 60 lake
        Fox.transform.position = lake;
        var where = new List<Vector3>();
        // Each step ends with a one-second wait, so 40 steps cover 40 seconds; new spawns are
        // recorded in order, keeping where aligned with spawned by index.
        for (int i = 0; i < 40; i++, host.Wait(1))
        {
            where.AddRange(spawned.Skip(where.Count).Select(g => g.transform.position));
            Assert.True(Object.FindObjectsOfType<AnimalBotBase>().Length <= 6 && Object.FindObjectsOfType<InterractibleItem>().Length <= 6);
        }
        Assert.True(where.Count >= 12);
        // Each recorded spawn lies 10 to 40 units from the fox, and animals only where they are
        // more than 30 from the lake centre along x or z, outside the 60 x 60 water.
        Assert.All(where, p => Assert.InRange(Vector3.Distance(p, lake), 10, 40));
        Assert.All(where.Where((p, i) => spawned[i].GetComponent<Bot>() != null), p => Assert.True(Mathf.Abs(p.x - lake.x) > 30 || Mathf.Abs(p.z - lake.z) > 30));

        Fox.transform.position = new Vector3(400, 0, 400);
        // After 16 s with the fox far off, every spawned object still active is within 80 of it,
        // so the ones left behind have gone.
        host.Wait(16);
        Assert.All(spawned.Where(g => g.activeSelf), g => Assert.InRange(Vector3.Distance(g.transform.position, Fox.transform.position), 0, 80));
    }

    [Fact]
    public void NearADeadAnimalPickUpAddsFoodByTheHunterChanceEatHeals()
    {
        Quiet();
        Take<AnimalBot>("Wolf", 10, 0).GetHit(Fox, 10);
        host.Wait(0.1f);
        // A dead wolf 10 units away is out of reach, so no pick-up button appears.
        Assert.False(Play.Shown(PickUp));

        foreach (float chance in new[] { 0f, 2f })
        {
            int food = GameData.Instance.moneyData.Food;
            Fox.GetComponent<PlayerUpgrades>().currentHunterChanceToGetMoreFood = chance;
            AnimalBot wolf = Take<AnimalBot>("Wolf", 0, 1.8f);
            wolf.GetHit(Fox, 10);
            host.Wait(0.1f);
            host.Tap(PickUp);
            // A hunter chance of 0 yields 1 food and a chance of 2 yields 3.
            Assert.Equal((food + (chance > 1 ? 3 : 1)).ToString(), Play.Text("Canvas/HUD/Food"));
            Assert.False(wolf.gameObject.activeSelf || Play.Shown(PickUp) || Play.Shown(Eat));
        }

        Fox.Health = 5;
        Take<AnimalBot>("Wolf", 0, 1.8f).GetHit(Fox, 10);
        host.Wait(0.1f);
        host.Tap(Eat);
        // Eating heals 10: 5 + 10 = 15, and the eat button then hides.
        Assert.Equal(15, Fox.Health);
        Assert.False(Play.Shown(Eat));
    }

    [Fact]
    public void CoinsAndHealthPacksAreTakenOnceUntilReused()
    {
        Quiet();
        int coins = 0;
        GameState.instance.CoinPicked += () => coins++;
        GameObject coin = Take<Transform>("Coin", 0, 2).gameObject;
        // Walking 1 unit takes the coin at 2: the label reads 1, the level scores 5 and CoinPicked
        // fires once.
        host.Walk(0, 1);
        Assert.False(coin.activeSelf);
        Assert.Equal(("1", 5, 1), (Play.Text("Canvas/HUD/Coins"), GameState.instance.Scores, coins));
        Assert.Contains(Object.FindObjectsOfType<Popup>(), p => p.textMesh.text == "+1");
        Assert.Same(coin, Take<Transform>("Coin", 0, 4).gameObject);
        host.Walk(0, 2);
        Assert.Equal("2", Play.Text("Canvas/HUD/Coins"));

        Fox.Health = 5;
        // The pack is placed in the fox's path, close enough to be taken within Take's one-frame
        // wait: 5 + 10 = 15.
        Assert.False(Take<Transform>("HealthPack", 0, 3).gameObject.activeSelf);
        Assert.Equal(15, Fox.Health);
        Assert.Contains(Object.FindObjectsOfType<Popup>(), p => p.textMesh.text == "+10");
    }

    [Fact]
    public void ScoresWithinTheComboCooldownCountTwiceThenOnceAgain()
    {
        Quiet();
        var level = new List<int>();
        GameState.instance.LevelScoresChanged += level.Add;
        GameState.instance.AddScores(15);
        host.Wait(1);
        GameState.instance.AddScores(15);
        // The second 15 comes within the combo cooldown and counts twice: 15 + 2 × 15 = 45, combo
        // count 2.
        Assert.Equal(("45", "2"), (Play.Text("Canvas/Combo/Total"), Play.Text("Canvas/Combo/Hit/Count")));
        host.Wait(2.1f);
        GameState.instance.scoresMultilplier = 2;
        GameState.instance.AddScores(5);
        host.Wait(0.1f);
        // After the cooldown the combo restarts at 1, and the multiplier of 2 doubles the 5: 45 +
        // 10 = 55.
        Assert.Equal(("55", "1"), (Play.Text("Canvas/Combo/Total"), Play.Text("Canvas/Combo/Hit/Count")));
        Assert.Equal(new[] { 15, 45, 55 }, level);
        Assert.Equal(55, Object.FindObjectOfType<ScoreCounter>().GetCurrentScores());
    }

    [Fact]
    public void TheTimerCountsDownInMSsAndItsEndCallsTimeIsUp()
    {
        Quiet();
        GameState.instance.StartTimer(65);
        // The waits add up: 0.1 s shows 1:05, 1.1 s shows 1:04, and 67.1 s is past the end, shown
        // as 0:00.
        foreach (var (wait, shown) in new[] { (0.1f, "1:05"), (1f, "1:04"), (66f, "0:00") })
        {
            host.Wait(wait);
            Assert.Equal(shown, Play.Text("Canvas/HUD/Timer"));
        }
        Assert.True(Play.Shown("Canvas/GameOver/Window"));   // lost, as this level asked
        // 125 s prints as 2:05, and 0 minutes with 69 seconds carries over to 1:09.
        Assert.Equal("2:05 1:09", new GameTime(125f) + " " + new GameTime(0, 69));
    }

    [Fact]
    public void APopupRisesFadesAndGoesBackToThePool()
    {
        Quiet();
        PopupController popups = Object.FindObjectOfType<PopupController>();
        popups.Show(new Vector3(1, 1, 1), "7", Color.red, 1f);
        Popup popup = Object.FindObjectOfType<Popup>();
        host.Wait(0.5f);
        // Halfway through its one second, the popup has risen from y 1 to between 1.2 and 1.6 and
        // its alpha is between 0.3 and 0.7.
        Assert.InRange(popup.transform.position.y, 1.2f, 1.6f);
        Assert.InRange(popup.textMesh.color.a, 0.3f, 0.7f);
        host.Wait(0.6f);
        Assert.False(popup.gameObject.activeSelf);
        popups.Show(Vector3.zero, "8", Color.red);
        // A Show without a duration reuses the pooled popup.
        Assert.True(popup.gameObject.activeSelf);   // the same one, reused
    }

    [Fact]
    public void DestructiblesScore5OnceWithFxAndResetPlainOnesScore3()
    {
        Quiet();
        GameObject barrel = Host.Find("World/Barrel1");
        host.Walk(0, 5);
        GameObject fx = Engine.AllGameObjects.Single(g => g.name == "DestroyFx(Clone)");
        // Walking into Barrel1 starts its effect and pushes it forward along z.
        Assert.True(fx.activeSelf && barrel.GetComponent<Rigidbody>().velocity.z > 0);
        host.Walk(0, -5);
        host.Walk(0, 5);
        // Hitting it again after walking back scores nothing more: still 5.
        Assert.Equal(5, GameState.instance.Scores);
        host.Wait(5);
        Assert.False(fx.activeSelf || barrel.GetComponent<Rigidbody>() != null);

        host.Walk(2.5f, 0);
        // The plain stone adds 3, 5 + 3 = 8, and its mass is 50.
        Assert.Equal((8, 50f), (GameState.instance.Scores, Host.Find("World/Stone").GetComponent<Rigidbody>().mass));
        Assert.Equal(3, Logged("Sound: hit"));
    }

    [Fact]
    public void ANamedClipPlaysOnAFreeSourceAnUnknownOneNot()
    {
        Quiet();
        // Five plays of one clip on four sources: the fifth finds none free.
        for (int i = 0; i < 5; i++) SoundController.Instance.Play("coin", 0.5f, 1.25f);
        SoundController.Instance.Play("nothing");
        Assert.Equal(new[] { "Sound: coin (volume 0.50, pitch 1.25)" }, Play.Log.Where(l => l.StartsWith("Sound")).Distinct());
        Assert.Equal(4, Logged("Sound"));   // four sources
    }

    [Fact]
    public void AxesMoveAndTurnJumpAndFire1HaveCooldownsAndHitTheFirstLiving()
    {
        Quiet();
        Rigidbody body = Fox.GetComponent<Rigidbody>();
        Fox.GetComponent<Animal>().attackInput = null;   // only the Character attacks here
        host.Axis("Vertical", 1);
        host.Wait(0.1f);
        // Full forward input gives a speed of 5 along z.
        Assert.Equal(5, body.velocity.z, 3);
        host.Axis("Horizontal", 1);
        host.Wait(1);
        // One second of full turn input rotates the fox by about 90 degrees.
        Assert.InRange(Fox.transform.eulerAngles.y, 80, 100);
        host.Axis("Vertical", 0.1f);
        host.Axis("Horizontal", 0);
        host.Wait(0.1f);
        Assert.Equal(0, Fox.GetComponent<Animator>().GetFloat("Speed"));

        foreach (float wait in new[] { 0.1f, 0.8f, 0.1f }) // the second press is within the jump's 0.8 s
        {
            host.Press("Jump");
            host.Wait(wait);
        }
        // Presses at 0, 0.1 and 0.9 s: the second falls within the first jump's cooldown, so two
        // jump sounds are logged and the fox is rising.
        Assert.True(Logged("Sound: jump ") == 2 && body.velocity.y > 0);

        Fox.transform.rotation = Quaternion.identity;
        Kit.Set(Object.FindObjectOfType<CharacterDamager>(), "weaponMultiplierDamage", 1.5f);
        AnimalBot alive = Take<AnimalBot>("Wolf", 0.5f, 2f);
        // This dead wolf is nearer the fox than the living one and is skipped by the hit.
        Take<AnimalBot>("Wolf", 0, 1.5f).GetHit(Fox, 10);
        host.Wait(0.1f);
        host.Press("Fire1");
        host.Press("Fire1");   // within the attack's 0.5 s
        host.Wait(0.1f);
        // With weaponMultiplierDamage 1.5 one hit takes the living wolf from 3 to 1.5; the second
        // press was ignored.
        Assert.Equal(1.5f, alive.CurrHealth);
        host.Wait(0.5f);
        host.Press("Fire1");
        host.Wait(0.1f);
        // After the cooldown a third press deals 1.5 more and kills it.
        Assert.True(alive.IsDead);
    }

    [Fact]
    public void HealthBarCullDistancesSkillsAndEnumGenerator()
    {
        Quiet();
        Assert.Equal(300, Camera.main.layerCullDistances[5]);
        AnimalBot wolf = Take<AnimalBot>("Wolf", 5, 5);
        wolf.GetHit(Fox, 1);
        host.Wait(0.1f);
        Transform bar = wolf.GetComponentInChildren<HealthBar>().transform;
        // One damage out of 3 health leaves 2 / 3, the x scale of the bar's Pivot.
        Assert.Equal(2f / 3, bar.Find("Pivot").localScale.x, 3);
        Assert.Equal(1, Vector3.Dot(bar.forward, (Camera.main.transform.position - bar.position).normalized), 3); // seen: faces the camera

        Object.FindObjectOfType<SkillController>().AddXpToPlayer(30);
        Assert.Equal(30, GameData.Instance.skillData.GetPlayerStats().CurrentXp);

        var states = new EnumGenerator<VallaTra.Menu.Settings.SoundState>();
        // The generator walks the enum's values and starts over after the last one.
        Assert.Equal("On Off On", string.Join(" ", states.GetNext(), states.GetNext(), states.GetNext()));
    }
}
