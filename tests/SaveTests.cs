/*
 * Uses a fresh folder per test to check the save file fox.dat. Values changed in the menu are
 * written on quit and read back by the next run. A save holding fewer levels, upgrades, skins or
 * hats than the catalogue loads what it has and defaults the rest. A missing or garbled file gives
 * the defaults, and ClearData removes both the file and the prefs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using VallaTra.Data;
using VallaTra.Skills;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        [Fact]
        public void QuitWritesTheProgressAndTheNextRunReadsItBack()
        {
            string dir = Play.NewDir();
            Play.Menu(dir);
            GameData data = GameData.Instance;
            data.moneyData.Money = 123;
            data.moneyData.Food = 4;
            data.upgradeData.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel = 2;
            data.customiztionData.skins[1].bought = true;
            data.levelData.levels[0].completed = 3;
            data.skillData.GetPlayerStats().Name = "Rusty";
            // 120 xp from level 1 passes the 100 needed for level 2, so the reload shows level 2
            // with one unspent skill point.
            data.skillData.GetPlayerStats().AddXp(120);
            data.skillData.characters.Add(new SkillData.CharacterSkills("Vixen", SkillData.CharType.Consort, SkillData.Gender.Female));
            // Quit writes the save; the next Menu call is a new run that reads it from the same
            // folder.
            Engine.Quit();

            Play.Menu(dir);
            data = GameData.Instance;
            Assert.True(File.Exists(Path.Combine(dir, "fox.dat")));
            Assert.Equal(123, data.moneyData.Money);
            Assert.Equal(4, data.moneyData.Food);
            Assert.Equal(2, data.upgradeData.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel);
            Assert.True(data.customiztionData.skins[1].bought);
            Assert.Equal(3, data.levelData.levels[0].completed);
            Assert.Equal("Rusty", data.skillData.GetPlayerStats().Name);
            Assert.Equal(2, data.skillData.GetPlayerStats().Level);
            Assert.Equal(1, data.skillData.GetPlayerStats().SkillPointsAvailable);
            Assert.Equal("Vixen", data.skillData.GetCharsOfType(SkillData.CharType.Consort)[0].Name);
        }

        [Fact]
        public void ASaveFromASmallerCatalogueLoadsWhatItHoldsAndDefaultsTheRest()
        {
            string dir = Play.NewDir();
            Play.Menu(dir);
            GameData data = GameData.Instance;
            // The catalogues are cut before saving, so the file holds 2 levels, 1 upgrade, 2 skins
            // and 1 hat.
            data.levelData.levels = data.levelData.levels.Take(2).ToArray();
            Example.Kit.Set(data.upgradeData, "elements", data.upgradeData.Take(1).ToArray());
            data.customiztionData.skins = data.customiztionData.skins.Take(2).ToArray();
            data.customiztionData.magic = data.customiztionData.magic.Take(1).ToArray();
            data.customiztionData.skins[1].bought = true;
            data.levelData.levels[1].completed = 2;
            data.upgradeData[0].CurrentUpgradeLevel = 1;
            data.moneyData.Money = 7;
            Engine.Quit();

            Play.Menu(dir);
            data = GameData.Instance;
            Assert.Empty(Engine.Exceptions);
            Assert.Equal(7, data.moneyData.Money);
            // After reload the full catalogues return. Saved entries keep their values and the
            // rest default. For example, the skins read true (skin 0 is bought by default), true
            // (saved) and false.
            Assert.Equal(new[] { 0, 2, 0 }, data.levelData.levels.Take(3).Select(l => l.completed));
            Assert.Equal(new[] { 1, 0 }, data.upgradeData.Take(2).Select(u => u.CurrentUpgradeLevel));
            Assert.Equal(new[] { true, true, false }, data.customiztionData.skins.Select(s => s.bought));
            Assert.Equal(new[] { true, false, false }, data.customiztionData.magic.Select(m => m.bought));
        }

        [Fact]
        public void NoFileOrAFileThatIsNotASaveGivesTheDefaults()
        {
            string dir = Play.NewDir();
            File.WriteAllText(Path.Combine(dir, "fox.dat"), "this is not a save");
            // The first pass uses an empty folder and the second the folder with the text file.
            // Both must give first-launch defaults with one character, named Player.
            foreach (string folder in new[] { Play.NewDir(), dir })
            {
                Play.Menu(folder);
                GameData data = GameData.Instance;
                Assert.Equal(0, data.moneyData.Money);
                Assert.True(data.customiztionData.firstLaunch);
                Assert.True(data.customiztionData.skins[0].bought);
                Assert.False(data.customiztionData.skins[1].bought);
                Assert.Single(data.skillData.characters);
                Assert.Equal("Player", data.skillData.GetPlayerStats().Name);
            }
        }

        [Fact]
        public void ClearDataDeletesTheSaveAndThePrefsAndLoadsTheDefaults()
        {
            string dir = Play.NewDir();
            Play.Menu(dir);
            GameData.Instance.moneyData.Money = 50;
            // Saving first makes a file for ClearData to delete, and the prefs key proves the
            // prefs are cleared too.
            GameData.Instance.saveData.Save();
            PlayerPrefs.SetString("sndState", "Off");

            GameData.Instance.saveData.ClearData();

            Assert.False(File.Exists(Path.Combine(dir, "fox.dat")));
            Assert.False(PlayerPrefs.HasKey("sndState"));
            Assert.Equal(0, GameData.Instance.moneyData.Money);
        }
    }
}
