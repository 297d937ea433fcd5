/*
 * Drives whole games through quest givers. Propose seeds Unity's Random just before the player
 * steps into a giver, so the proposed level is fixed, and Accept then taps the accept button.
 * Propose without a host starts a fresh game, so each Accept(seed) begins with no money and no
 * completed levels, which is why later checks in a test can expect 0 money again. The tests cover
 * each level kind's mission text, the win and lose paths, the pay and video bonus, the quest
 * objects, and the pause and map windows that stop scaled time.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Game;
using Xunit;

namespace Tests
{
    public class QuestTests
    {
        // Seeds set just before stepping into QuestGiver1 that make QuestController's Random.Range pick each level.
        const int ReachPoint = 0, ScoresTime = 1, Tutorial = 2, Coins = 3, Items = 4, Scores = 5, Kill = 7;

        /// <summary>
        /// Walks are relative moves. A new game goes 16 then 2 forward, ending 18 ahead, where the
        /// cart test finds the cart at (0,0,18). An existing host steps back 2 and returns to the
        /// same spot. The seed must be set between the two walks, because the proposal is drawn
        /// when the player enters the giver.
        /// </summary>
        static Host Propose(int seed, Host host = null) // a new game, or steps out of the giver and back in
        {
            if (host == null) (host = Play.Game()).Walk(0, 16); else host.Walk(0, -2);
            Random.InitState(seed);
            host.Walk(0, 2);
            return host;
        }

        static Host Accept(int seed)
        {
            Host host = Propose(seed);
            host.Tap("Canvas/Quest/Window/AcceptButton");
            return host;
        }

        /// <summary>
        /// Null when the mission label is disabled, so Assert.Null means no quest is running. An
        /// enabled but blank label, as for the tutorial, gives the empty string instead.
        /// </summary>
        static string Mission => Play.Find<Text>("Canvas/Quest/Mission").enabled ? Play.Text("Canvas/Quest/Mission") : null;
        /// <summary>
        /// Single throws on zero or several levels of type T, so each lookup also checks that the
        /// level kind is unique.
        /// </summary>
        static Level Level<T>() => GameData.Instance.levelData.levels.OfType<T>().Cast<Level>().Single();

        [Fact]
        public void AQuestGiverProposesALevelAndTheWonQuestPaysAndEnds()
        {
            Host host = Propose(Kill);
            Assert.Equal("Wolves are troubling the forest. Hunt down 3 of them!", Play.Text("Canvas/Quest/Window/Text"));
            Assert.Equal(0f, Time.timeScale);
            // A proposal alone sets time scale to 0. Cancelling restores 1 and must spawn nothing,
            // not even the quest wolf.
            host.Tap("Canvas/Quest/Window/CancelButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Play.Shown("Canvas/Quest/Window"));
            Assert.Null(Mission);
            Assert.False(Play.Shown("QuestWolf(Clone)"));

            // Reuses the host, so this proposal comes from stepping out and back in after the
            // cancel.
            Propose(ReachPoint, host);
            Assert.Equal("Someone is waiting for you. Find the marked place!", Play.Text("Canvas/Quest/Window/Text"));
            host.Tap("Canvas/Quest/Window/AcceptButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Reach the marked place", Mission);
            // While a quest runs, the giver is hidden and the target point is spawned. Both revert
            // after the win.
            Assert.False(Play.Shown("World/QuestGiver2"));
            Assert.True(Play.Shown("Point(Clone)"));

            host.Walk(-20, 17);
            Assert.True(Play.Shown("Canvas/Win/Window"));
            Assert.Equal(0f, Time.timeScale);
            // This level pays 40 money and 30 xp, credited to the data while the win window is
            // still open.
            Assert.Equal("40", Play.Text("Canvas/Win/Window/Money"));
            Assert.Equal("30", Play.Text("Canvas/Win/Window/Xp"));
            Assert.Equal(40, GameData.Instance.moneyData.Money);
            Assert.Equal(1, Level<LevelReachPoint>().completed);
            Assert.Null(Mission);

            // Resume is tapped after the same 4-second wait after which the economy test sees the
            // stars fully shown.
            host.Wait(4);
            host.Tap("Canvas/Win/Window/ResumeButton");
            host.Wait(0.1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Play.Shown("Point(Clone)"));
            Assert.True(Play.Shown("World/QuestGiver2"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheMissionFollowsTheProgressOfEveryLevelKindAndCountsOnlyItsTargets()
        {
            // Of the three kills only the deer is ignored: Wolf and QuestWolf both count for 2/3,
            // and the next wolf wins.
            Accept(Kill);
            Assert.Equal("Hunt the wolves. Killed: 0/3", Mission);
            GameState.instance.AddBotKilled("Deer(Clone)");
            GameState.instance.AddBotKilled("Wolf(Clone)");
            GameState.instance.AddBotKilled("QuestWolf(Clone)");
            Assert.Equal("Hunt the wolves. Killed: 2/3", Mission);
            GameState.instance.AddBotKilled("Wolf(Clone)");
            Assert.True(Play.Shown("Canvas/Win/Window"));

            // A fresh game: the coin is ignored and only the mushroom counts.
            Accept(Items);
            GameState.instance.GotItem("coin");
            GameState.instance.GotItem("mushroom");
            Assert.Equal("Mushrooms: 1/3", Mission);

            Accept(Coins);
            GameState.instance.GotCoin();
            Assert.Equal("Coins: 1/5", Mission);

            Accept(Scores);
            GameState.instance.AddScores(15);
            // Compared with the current Scores rather than 15, so the check holds whatever score
            // the game began with.
            Assert.Equal("Scores: " + GameState.instance.Scores + "/100", Mission);
            GameState.instance.AddScores(100);
            Assert.True(Play.Shown("Canvas/Win/Window"));

            Accept(ScoresTime);
            Assert.Equal("1:00", Play.Text("Canvas/HUD/Timer"));
            GameState.instance.AddScores(15);
            Assert.Equal("Scores: " + GameState.instance.Scores + "/60", Mission);
            GameState.instance.AddScores(60);
            Assert.True(Play.Shown("Canvas/Win/Window"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheTimersEndAndDeathLoseTheQuestWithoutPay()
        {
            Host host = Accept(ScoresTime);
            for (int i = 0; i < 63; i++, host.Wait(1)) // kept alive: wolves roam
            {
                // For i up to 59 (at most 59 seconds waited) the mission must still show. From 60
                // on it may be gone, which tolerates the exact tick at which the 60-second
                // countdown ends.
                Assert.True(i > 59 || Mission != null);
                GameState.instance.player.Health = GameState.instance.player.MaxHealth;
            }
            // A lost timed quest pays nothing, leaves completed at 0 and brings the giver back
            // with no win window.
            Assert.Equal("0:00", Play.Text("Canvas/HUD/Timer"));
            Assert.Null(Mission);
            Assert.True(Play.Shown("World/QuestGiver2"));
            Assert.False(Play.Shown("Canvas/Win/Window"));
            Assert.Equal(0, GameData.Instance.moneyData.Money);
            Assert.Equal(0, Level<LevelScoresTime>().completed);

            host = Accept(ScoresTime); // won: its countdown stops and brings no later lose
            GameState.instance.AddScores(60);
            host.Wait(4);
            host.Tap("Canvas/Win/Window/ResumeButton");
            Assert.False(Play.Shown("Canvas/HUD/Timer"));
            // The 62 seconds below run past where the countdown would have ended, and neither the
            // timer nor game over may come back.
            host.Walk(0, -4);
            for (int i = 0; i < 62; i++, host.Wait(1)) GameState.instance.player.Health = GameState.instance.player.MaxHealth;
            Assert.False(Play.Shown("Canvas/HUD/Timer"));
            Assert.False(Play.Shown("Canvas/GameOver/Window"));

            host = Accept(ReachPoint);
            // Death ends the quest within 0.1 s: the mission and the point go, the giver returns,
            // and money stays 0.
            GameState.instance.player.Health = 0;
            host.Wait(0.1f);
            Assert.Null(Mission);
            Assert.False(Play.Shown("Point(Clone)"));
            Assert.True(Play.Shown("World/QuestGiver2"));
            Assert.Equal(0, GameData.Instance.moneyData.Money);
        }

        [Fact]
        public void AWinPaysTheEconomyBonusAndTheVideoPaysItOnceMore()
        {
            Host host = Accept(Coins);
            GameData.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel = 3;
            // Counting save lines before the coins proves that five coins and the win produce
            // exactly one save.
            int saves = Play.Log.Count(l => l.Contains("File saved"));
            for (int i = 0; i < 5; i++) GameState.instance.GotCoin();
            Assert.Equal(saves + 1, Play.Log.Count(l => l.Contains("File saved")));
            Assert.Equal(1, Level<LevelCollectCoins>().completed);
            Assert.Equal("34", Play.Text("Canvas/Win/Window/Money")); // 30 + floor(30 * 3 * 0.05)
            Assert.Equal(34, GameData.Instance.moneyData.Money);
            Assert.Equal(20, GameData.Instance.skillData.GetPlayerStats().CurrentXp);
            Image star3 = Play.Find<Image>("Canvas/Win/Window/Star3");
            // The third star starts transparent and, after 4 s, is fully opaque at normal scale.
            Assert.Equal(0f, star3.color.a);

            host.Wait(4);
            Assert.Equal(1f, star3.color.a);
            Assert.Equal(Vector3.one, star3.transform.localScale);
            // The video pays the whole reward once more: money 34 to 68 and xp 20 to 40. The
            // button then hides.
            host.Tap("Canvas/Win/Window/DoubleRewardButton");
            Assert.Equal("68", Play.Text("Canvas/Win/Window/Money"));
            Assert.Equal("40", Play.Text("Canvas/Win/Window/Xp"));
            Assert.Equal(68, GameData.Instance.moneyData.Money);
            Assert.Equal(40, GameData.Instance.skillData.GetPlayerStats().CurrentXp);
            Assert.False(Play.Shown("Canvas/Win/Window/DoubleRewardButton"));
        }

        /// <summary>
        /// Counts popups with the given text within 2 units of (x, z) on each horizontal axis;
        /// height is ignored.
        /// </summary>
        static int Popups(string text, float x, float z) => Object.FindObjectsOfType<Popup>()
            .Count(p => p.textMesh.text == text && Mathf.Abs(p.transform.position.x - x) < 2 && Mathf.Abs(p.transform.position.z - z) < 2);

        [Fact]
        public void TheCollectItemsQuestObjectsEachGiveTheirItem()
        {
            Host host = Accept(Items);
            host.Walk(12, 6); // into Mushroom1
            Assert.Equal("Mushrooms: 1/3", Mission);
            Assert.Equal(1, Popups("+1", 12, 24));
            Assert.False(Play.Shown("Mushroom1(Clone)"));
            // The walk above ends at (12,24), the popup spot. Stepping away and back shows the
            // taken mushroom doesn't count again.
            host.Walk(0, -3);
            host.Walk(0, 3);
            Assert.Equal("Mushrooms: 1/3", Mission);

            Assert.True(Play.Shown("World/Player/QuestDestroyer(Clone)"));
            host.Walk(-2, -12); // the destroyer the player carries breaks the crate at (10,0,10)
            Assert.Equal("Mushrooms: 2/3", Mission);
            Assert.Equal(1, Popups("+1", 10, 10));
            Assert.True(Play.Find<Rigidbody>("Crate(Clone)").velocity.sqrMagnitude > 0);
            host.Wait(3.5f);
            Assert.False(Play.Shown("Crate(Clone)"));

            // The player moves from the crate at (10,12) to (-10,12), outside the dig zone, then
            // to (-14,12) inside it. The walks out and back check that the dig canvas hides on
            // leaving.
            host.Walk(-20, 0);
            Assert.False(Play.Shown("DigZone(Clone)/DigCanvas"));
            host.Walk(-4, 0); // into the dig zone at (-15,0,10)
            Assert.Equal("Dig", Play.Text("DigZone(Clone)/DigCanvas/DigButton/Text"));
            host.Walk(8, 0);
            Assert.False(Play.Shown("DigZone(Clone)/DigCanvas"));
            host.Walk(-8, 0);
            QuestCanvasInstantiate dig = Play.Find<QuestCanvasInstantiate>("DigZone(Clone)/DigCanvas");
            LayerMask ground = dig.mask;
            dig.mask = 0; // no ground found: nothing dug
            host.Tap("DigZone(Clone)/DigCanvas/DigButton");
            Assert.Equal("Mushrooms: 2/3", Mission);
            Assert.False(Play.Shown("Hole(Clone)"));
            dig.mask = ground;
            // With the mask restored, the dig makes a hole, plays the dig sound and gives the
            // third mushroom, which wins.
            host.Tap("DigZone(Clone)/DigCanvas/DigButton");
            Assert.True(Play.Shown("Hole(Clone)"));
            Assert.True(Play.Shown("Canvas/Win/Window"));
            Assert.Contains(Play.Log, l => l.StartsWith("Sound: dig"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheCartTheSpawnerSearcherTheFinishAndTheArrowDoTheirPart()
        {
            Host host = Accept(ReachPoint);
            Joint joint = Play.Find<Joint>("Cart(Clone)");
            Rigidbody player = GameState.instance.player.GetComponent<Rigidbody>();
            Assert.Same(player, joint.connectedBody);
            Assert.Equal(new Vector3(0, 0.5f, -0.13f), joint.connectedAnchor);
            Assert.True(Vector3.Distance(new Vector3(0, 0, 18), joint.transform.position) < 0.01f);
            Assert.False(player.isKinematic);
            Assert.True(Play.Shown("World/Player/QuestArrow"));
            // The arrow's yaw must match the direction (-20,-2.5,17) toward the point, within one
            // degree.
            Assert.Equal(Quaternion.LookRotation(new Vector3(-20, -2.5f, 17)).eulerAngles.y,
                Host.Find("World/Player/QuestArrow").transform.eulerAngles.y, 1);
            host.Walk(-17, 15); // 4.4 from the point, not in it
            host.Wait(1.3f);
            Assert.False(Play.Shown("World/Player/QuestArrow"));

            Accept(Kill);
            Assert.Same(Object.FindObjectOfType<BotController>(), Play.Find<AnimalBot>("QuestWolf(Clone)").spawner);

            host = Accept(Tutorial);
            // The tutorial shows a blank mission rather than none; walking 21 further finishes it.
            Assert.Equal("", Mission);
            host.Walk(0, 21);
            Assert.True(Play.Shown("Canvas/Win/Window"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PauseStopsScaledTimeUntilEitherContinueAndMenuLoadsTheMenu()
        {
            // Each pass checks that a paused one-second wait leaves Time.time unchanged, and that
            // either continue button restarts it.
            Host host = Play.Game();
            foreach (string resume in new[] { "ContinueButton", "ContinueButton2" })
            {
                host.Tap("Canvas/HUD/PauseButton");
                float time = Time.time;
                host.Wait(1);
                Assert.True(Play.Shown("Canvas/Pause/Window"));
                Assert.Equal(time, Time.time);
                host.Tap("Canvas/Pause/Window/" + resume);
                Assert.False(Play.Shown("Canvas/Pause/Window"));
                Assert.True(Time.time > time);
            }
            host.Tap("Canvas/HUD/PauseButton");
            host.Tap("Canvas/Pause/Window/MenuButton");
            host.Wait(0.2f);
            Assert.Equal("menu", Engine.ActiveScene);
        }

        [Fact]
        public void TheMapOpensPausedOnThePlayerAndItsObjectsFollowTheirTargets()
        {
            Host host = Play.Game();
            // With no giver walk the player ends at (50,-20). The icon follows 55 above it and
            // turns to the heading (50,0,-20).
            host.Walk(50, -20);
            host.Wait(1.1f);
            Transform icon = Host.Find("World/MapIcons/Player").transform;
            Assert.True(Vector3.Distance(new Vector3(50, 55, -20), icon.position) < 0.01f);
            Assert.Equal(Quaternion.LookRotation(new Vector3(50, 0, -20)).eulerAngles.y, icon.eulerAngles.y, 1);

            host.Tap("Canvas/HUD/MapButton");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Play.Find<Camera>("World/MapCamera").enabled);
            // the map camera looks down from (0,200,0), 100 units half-height on 1920x1080; content 2000x2000, view 800x600
            Assert.True((new Vector2(-881.25f, 900f) - Play.Find<RectTransform>("Canvas/Map/Window/ScrollView/Content").anchoredPosition).magnitude < 0.1f);
            // The window grows to scale 1 within 0.6 s even though time scale is 0.
            Assert.True(Host.Find("Canvas/Map/Window").transform.localScale.x < 1);
            // Every map object faces Euler(-90,-180,0). The NotEmpty check keeps Assert.All from
            // passing on no objects.
            Assert.All(Object.FindObjectsOfType<MapObjectRotation>(), m => Assert.True(Quaternion.Angle(Quaternion.Euler(-90, -180, 0), m.transform.rotation) < 0.1f));
            Assert.NotEmpty(Object.FindObjectsOfType<MapObjectRotation>());
            host.Wait(0.6f);
            Assert.Equal(Vector3.one, Host.Find("Canvas/Map/Window").transform.localScale);

            host.Tap("Canvas/Map/Window/CloseButton");
            Assert.False(Play.Shown("Canvas/Map/Window"));
            Assert.False(Play.Find<Camera>("World/MapCamera").enabled);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
