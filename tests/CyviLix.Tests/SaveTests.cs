/*
 * Checks that SaveManager writes its registered savables, reads them back, resets them to the
 * cleared state and skips entries it cannot match. Fresh builds a separate manager with level and
 * gold savables, so loads are checked apart from the booted game's objects.
 */
using System.IO;
using CyviLix.PSG.Runtime.Bootstrap;
using CyviLix.PSG.Runtime.Meta.PlayerProgress;
using CyviLix.PSG.Runtime.Meta.Systems.Gold;
using CyviLix.PSG.Runtime.Meta.Systems.LevelSystem;
using VContainer;
using Xunit;

namespace CyviLix.Tests
{
    public class SaveTests : World
    {
        // Registered in the order BootstrapFlow registers them.
        private static (SaveManager Save, PlayerLevelProgress Level, GoldStorage Gold) Fresh(string path = null)
        {
            var level = new PlayerLevelProgress();
            var gold = new GoldStorage();
            // With a null path, this manager reads the file the booted game saved, which the first
            // test relies on.
            var save = new SaveManager(path);
            save.RegisterSavable(new LevelSavable(level));
            save.RegisterSavable(new GoldSavable(gold));
            return (save, level, gold);
        }

        [Fact]
        public void SavedProgressLoadsBackAndResetWritesTheClearedState()
        {
            var container = GameWorld.Start().GetComponent<BootstrapScope>().Container;
            Run(0.1f);
            // 25 exp: 20 raise level 1 to 2 and 5 remain.
            container.Resolve<PlayerLevelProgress>().AddExp(25);
            container.Resolve<GoldStorage>().AddGold(120);
            container.Resolve<SaveManager>().SaveAll();

            var (save, level, gold) = Fresh();
            save.LoadAll();
            Assert.Equal((2, 5, 120), (level.CurrentLevel.Value, level.CurrentExp.Value, gold.Gold.Value));

            save.ResetAll();
            var (reloaded, clearedLevel, clearedGold) = Fresh();
            // The loaded 0 must replace this gold, which shows that ResetAll wrote the cleared
            // state.
            clearedGold.AddGold(7);
            reloaded.LoadAll();
            Assert.Equal((1, 0, 0), (clearedLevel.CurrentLevel.Value, clearedLevel.CurrentExp.Value, clearedGold.Gold.Value));
        }

        [Fact]
        public void MissingFileLoadsNothingAndUnknownNamesAreSkipped()
        {
            var path = Path.Combine(DataPath, "save.json");
            var (save, level, gold) = Fresh(path);
            gold.AddGold(5);
            // No file exists at the path yet, so LoadAll leaves the values in memory untouched.
            save.LoadAll();
            Assert.Equal(5, gold.Gold.Value);

            // Entries are matched by key, so Renamed is skipped even though it holds level and
            // gold, and only GoldSavable's gold is read.
            File.WriteAllText(path, "{\"Renamed\":{\"level\":9,\"gold\":1},\"GoldSavable\":{\"gold\":42}}");
            save.LoadAll();
            Assert.Equal((1, 42), (level.CurrentLevel.Value, gold.Gold.Value));
        }
    }
}
