/*
 * Drives the first-launch panel, the tutorial message sequence and the level-up menu by taps,
 * typed text, axes and presses on a host over a fresh data folder, then reads back labels,
 * Time.timeScale and the GameData singleton. Several tests start a second run on the same folder
 * without quitting the first, so what they read there must already have been written when the step
 * happened. The last test uses a CharacterSkills object alone, with no scene, to pin down the
 * level arithmetic the level-up menu shows.
 */
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using Xunit;

namespace Tests
{
    /// <summary>First launch, tutorial and level up in the example's game scene.</summary>
    public class FirstLaunchTests
    {
        /// <summary>
        /// Panel is the first-launch window; Window prefixes its children and Message prefixes the
        /// children of the tutorial message window.
        /// </summary>
        const string Panel = "Canvas/FirstLaunch/Window", Window = Panel + "/", Message = "Canvas/Message/Window/";

        /// <summary>
        /// A property, not a field, so each use reads whatever player stats GameData.Instance holds
        /// at that moment, including after a new run has started.
        /// </summary>
        static SkillData.CharacterSkills Me => GameData.Instance.skillData.GetPlayerStats();

        /// <summary>
        /// Opens the menu on the given folder and taps play; the 0.2 s wait lets the game scene
        /// load before the caller looks at it.
        /// </summary>
        static Host PlayTapped(string dir)
        {
            Host host = Play.Menu(dir);
            host.Tap("Canvas/Main/PlayButton");
            host.Wait(0.2f);
            return host;
        }

        [Fact]
        public void FirstLaunchAsksNameAndSexThenStartsTheTutorialAndLaterLaunchesSkipIt()
        {
            string dir = Play.NewDir();
            var host = PlayTapped(dir);
            Assert.True(Play.Shown(Panel));
            // The first-launch panel keeps the game paused until a valid name and sex are given.
            Assert.Equal(0f, Time.timeScale);

            host.Type(Window + "NameInput", "Rusty");
            host.Tap(Window + "FemaleButton");
            host.Tap(Window + "StartButton");
            Assert.False(Play.Shown(Panel));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Rusty", Me.Name);
            Assert.Equal(SkillData.Gender.Female, Me.gender);
            // About a second after the start, the tutorial opens with its first message.
            host.Wait(1.1f);
            Assert.Equal("Move the joystick to walk around.", Play.Text(Message + "Text"));

            PlayTapped(dir); // no quit: what the start button saved
            Assert.False(GameData.Instance.customiztionData.firstLaunch);
            Assert.Equal("Rusty", Me.Name);
            Assert.False(Play.Shown(Panel));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AShortNameAndOrNoSexShowTheirMessagesAndKeepThePanel()
        {
            var host = PlayTapped(Play.NewDir());
            // The cases share one host, so a choice made in one carries into the next: the male
            // tap in the last case is what lets Vi pass after the loop.
            var cases = new[]
            {
                ("Rusty", "Choose male or female."),
                ("R", "The name must have at least 2 letters.Also choose male or female."),
                ("", "The name must have at least 2 letters."),
            };
            foreach (var (name, error) in cases)
            {
                // Only the empty-name case picks a sex first, so it shows the name message alone;
                // with no sex chosen, R gets both messages joined with no space between them.
                if (name == "") host.Tap(Window + "MaleButton");
                host.Type(Window + "NameInput", name);
                host.Tap(Window + "StartButton");
                Assert.Equal(error, Play.Text("Canvas/Notice/Window/Text"));
                Assert.True(Play.Shown(Panel));
                Assert.Equal(0f, Time.timeScale);
                Assert.True(GameData.Instance.customiztionData.firstLaunch);
            }
            // Two letters is the shortest name accepted, and the sex still selected from the loop
            // is male.
            host.Type(Window + "NameInput", "Vi");
            host.Tap(Window + "StartButton");
            Assert.False(Play.Shown(Panel));
            Assert.Equal(SkillData.Gender.Male, Me.gender);
        }

        [Fact]
        public void TheTutorialStepsThroughJoystickButtonsAndFamilyMenuAndIsNotShownAgain()
        {
            string dir = Play.NewDir();
            var host = Play.Menu(dir);
            // Clearing firstLaunch in memory before play skips the panel, so the tutorial starts
            // straight away.
            GameData.Instance.customiztionData.firstLaunch = false;
            host.Tap("Canvas/Main/PlayButton");
            host.Wait(1.3f);
            Assert.Equal("Move the joystick to walk around.", Play.Text(Message + "Text"));
            Assert.Equal(0f, Time.timeScale);

            host.Tap(Message + "CloseButton");
            host.Axis("Horizontal", 0.3f); // the handle travels 15 of the 25 units
            host.Wait(1.2f);
            // The 0.3 move does not complete the joystick step, so no new message has appeared;
            // the 0.6 move below does.
            Assert.False(Play.Shown("Canvas/Message/Window"));
            host.Axis("Horizontal", 0.6f); // 30
            host.Axis("Horizontal", 0);
            host.Wait(1.1f);
            Assert.Equal("Press the attack button to attack.", Play.Text(Message + "Text"));

            host.Tap(Message + "CloseButton");
            host.Press("Fire1");
            host.Wait(1.1f);
            Assert.Equal("Press the jump button to jump.", Play.Text(Message + "Text"));
            host.Tap(Message + "CloseButton");
            host.Press("Jump");
            host.Wait(1.1f);
            // Three closes, one of them on the second close button, page through the messages
            // after the jump step until the family one.
            foreach (string close in new[] { "CloseButton", "CloseButton2", "CloseButton" })
            {
                host.Tap(Message + close);
                host.Wait(0.4f);
            }
            Assert.Equal("Open the family menu.", Play.Text(Message + "Text"));
            host.Tap(Message + "CloseButton"); // waits for the family button, not a close
            host.Wait(0.4f);
            Assert.Equal("Open the family menu.", Play.Text(Message + "Text"));
            host.Tap("Canvas/HUD/FamilyButton");
            Assert.Equal("Here you can see your family and their skills. Close the menu.", Play.Text(Message + "Text"));
            host.Tap("Canvas/Family/Window/CloseButton");
            host.Wait(0.4f);
            // showTutorial is still true before each of the last four closes; the run after the
            // loop shows it was cleared and saved by then.
            for (int i = 0; i < 4; i++)
            {
                Assert.True(GameData.Instance.customiztionData.showTutorial);
                host.Tap(Message + "CloseButton");
                host.Wait(0.4f);
            }
            Assert.False(Play.Shown("Canvas/Message/Window"));
            Assert.Equal(1f, Time.timeScale);

            host = PlayTapped(dir);
            Assert.False(GameData.Instance.customiztionData.showTutorial);
            host.Wait(1.5f);
            Assert.False(Play.Shown("Canvas/Message/Window"));
        }

        [Fact]
        public void AMessageSequenceStepsOneCloseAtATime()
        {
            var host = Play.Game();
            GameMessage message = Object.FindObjectOfType<GameMessage>();
            // The private method is reached by reflection, so a change to its name makes GetMethod
            // return null and this line throw.
            typeof(GameMessage).GetMethod("ShowSequenceWithPause", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(message, new object[] { new[] { "tutorial1", "tutorial2", "tutorial3" }, "", 0 });
            Assert.Equal("Move the joystick to walk around.", Play.Text(Message + "Text"));
            // Either close button advances the sequence by exactly one message.
            host.Tap(Message + "CloseButton2");
            Assert.Equal("Press the attack button to attack.", Play.Text(Message + "Text"));
            host.Tap(Message + "CloseButton");
            Assert.Equal("Press the jump button to jump.", Play.Text(Message + "Text"));
            Assert.Equal(0f, Time.timeScale);
            host.Tap(Message + "CloseButton");
            host.Wait(0.1f);
            Assert.False(Play.Shown("Canvas/Message/Window"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void XpPastTheNeedOpensTheLevelUpMenuThatClosesAfterASecond()
        {
            string dir = Play.NewDir();
            var host = Play.Game(dir);
            Me.Name = "Rusty";
            // 130 XP at level 1, which needs 100, gives level 2 with 30 left; the next need is
            // 150, so the HUD bar's anchorMax.x is 30 / 150 = 0.2.
            Me.AddXp(130);
            Assert.True(Play.Shown("Canvas/LevelUp/Window"));
            Assert.Equal("Rusty reached level 2", Play.Text("Canvas/LevelUp/Window/Message"));
            Assert.Equal("150", Play.Text("Canvas/LevelUp/Window/NextLevelXp"));
            Assert.Equal(0.2f, ((RectTransform)Host.Find("Canvas/HUD/XpBar").transform).anchorMax.x, 3);
            Assert.Equal(0f, Time.timeScale);
            // A close at 0.8 s is ignored; the menu only closes once a second has passed, here at
            // 1.1 s.
            host.Wait(0.8f);
            host.Tap("Canvas/LevelUp/Window/CloseButton");
            Assert.True(Play.Shown("Canvas/LevelUp/Window"));
            host.Wait(0.3f);
            host.Tap("Canvas/LevelUp/Window/CloseButton");
            Assert.False(Play.Shown("Canvas/LevelUp/Window"));
            Assert.Equal(1f, Time.timeScale);

            host.Tap("Canvas/HUD/PauseButton"); // to the menu and back: the new game's menu opens, the one left is gone
            host.Tap("Canvas/Pause/Window/MenuButton");
            host.Wait(0.2f);
            host.Tap("Canvas/Main/PlayButton");
            host.Wait(0.2f);
            // Level 2 needs 150, so these 150 reach level 3 in the new game and the level-up menu
            // shows again.
            Me.AddXp(150);
            Assert.Equal("Rusty reached level 3", Play.Text("Canvas/LevelUp/Window/Message"));

            Play.Menu(dir); // no quit: what the level up saved
            // One skill point per level up: two level ups, two points.
            Assert.Equal(3, Me.Level);
            Assert.Equal(2, Me.SkillPointsAvailable);
        }

        [Fact]
        public void XpRaisesTheLevelOnceAtTheNeedAndKeepsTheRest()
        {
            var me = new SkillData.CharacterSkills("Fox", SkillData.CharType.Player, SkillData.Gender.Male);
            int levelUps = 0;
            me.LevelChanged += l => levelUps++;
            // Zero and negative amounts change nothing and raise no LevelChanged event.
            me.AddXp(99);
            me.AddXp(0);
            me.AddXp(-5);
            Assert.Equal((1, 99, 0), (me.Level, me.CurrentXp, levelUps));
            me.AddXp(1); // exactly the need (100)
            Assert.Equal((2, 0, 1), (me.Level, me.CurrentXp, levelUps));
            me.AddXp(400); // more than two levels' worth: one level, the rest kept
            // 400 at level 2, which needs 150, raises one level and keeps 400 - 150 = 250.
            Assert.Equal((3, 250, 2, 2), (me.Level, me.CurrentXp, levelUps, me.SkillPointsAvailable));
        }
    }
}
