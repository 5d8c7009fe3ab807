/*
 * Loads the shipped data through the game's managers on fresh data and checks its shape: the
 * character list, the power tables, each level's AI files and challenges, level and zone numbering
 * and unlocking, and gem prices against the exchange blocks. AssertPowerTable is shared by the two
 * global tables and each level's own table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// The shipped data files: every level loads with the resources it names, levels are numbered
/// without a gap, and prices follow the exchange blocks.
/// </summary>
public class DataTests
{
    /// <summary>
    /// Each rank's weights must sum to 100 and each be a positive multiple of 10, as in 40, 30, 20
    /// and 10.
    /// </summary>
    private static void AssertPowerTable(string resource)
    {
        List<PowerStruct> table = Util.DeSerializeFromResource<List<PowerStruct>>(resource);
        Assert.True(table != null, resource);
        // One table per rank, the last one for the last-placed racer.
        Assert.True(table.Count >= 4, resource);
        foreach (PowerStruct rank in table)
        {
            // An exact float comparison is sound here, since sums of whole multiples of 10 up to
            // 100 are exact in float.
            Assert.Equal(100f, rank.m_PowerList.Sum(p => p.m_fWaitage));
            Assert.All(rank.m_PowerList, p => Assert.True(p.m_fWaitage > 0 && p.m_fWaitage % 10 == 0, resource));
        }
    }

    [Fact]
    public void EveryLevelLoadsWithTheResourcesItNames()
    {
        InProcess.FreshData();
        // Reflection collects the string values of GameStats.COLUMNS's public static fields; these
        // are the stat names a challenge condition may name.
        string[] columns = typeof(GameStats.COLUMNS).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (string)f.GetValue(null)).ToArray();

        // Assert.Equal compares the arrays element by element, so the order of the characters is
        // checked too.
        Assert.Equal(new[] { "Santa", "Bruce", "Wonder Kona", "Tiny Jones", "Princess Sally", "Pirate Rex" },
            CharacterManager.AllCharacters.Select(c => c.Name).ToArray());
        // Each character's atlas is named after the character.
        Assert.All(CharacterManager.AllCharacters, c => Assert.Equal(c.Name, c.CharacterAtlas));
        // DefaultLevel runs 1 to 6 in the same order as the names above.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, CharacterManager.AllCharacters.Select(c => c.DefaultLevel).ToArray());
        // Each character's ProductId must name an item in the store.
        Assert.True(CharacterManager.AllCharacters.All(c => Store.GetStoreItemByIdentifier(c.ProductId) != null));
        Assert.True(CharacterAttributeManager.AllAttributes.Count >= 6);
        AssertPowerTable("PowerDistribution");
        AssertPowerTable("PowerDistributionAll");
        // TinyAI's AI level outside single-player races.
        Assert.NotNull(Util.DeSerializeFromResource<AiVariables>("Level5"));

        Assert.NotEmpty(ZoneManager.AllLevels);
        foreach (LevelInfo level in ZoneManager.AllLevels)
        {
            Assert.True(level.AIAttributes.RunSpeed > 0, level.Name);
            Assert.Equal(4, level.TrophiesAwarded.Length);
            Assert.False(string.IsNullOrEmpty(level.MapName));
            Assert.True(level.ParRaceTime > 0);
            // Three AI racers besides the player, all different even when the player runs one of them.
            Assert.True(level.AICharacters.Distinct().Count() >= 4, level.Name);
            // Every AI racer name must be a key of CharacterManager.Characters.
            Assert.All(level.AICharacters, name => Assert.True(CharacterManager.Characters.ContainsKey(name), name));
            AssertPowerTable(level.PowerDistributionResource);
            // Each AILevel entry names a resource that must load as AiVariables with all five
            // decision lists non-empty.
            foreach (string aiLevel in level.AILevel)
            {
                AiVariables ai = Util.DeSerializeFromResource<AiVariables>(aiLevel);
                Assert.True(ai != null, aiLevel);
                Assert.NotEmpty(ai.m_PowerDecisionList);
                Assert.NotEmpty(ai.m_GapDecisionList);
                Assert.NotEmpty(ai.m_JumperDecisionList);
                Assert.NotEmpty(ai.m_TrapDecisionList);
                Assert.NotEmpty(ai.m_DodgeDecisionList);
            }

            Assert.NotEmpty(level.Challenges);
            foreach (ChallengeInfo challenge in level.Challenges)
            {
                Assert.Contains(challenge.TypeOfChallenge, new[] { "SingleRace", "MultiRace" });
                Assert.Contains(challenge.AwardType, new[] { "COIN", "GEM", "TROPHY" });
                Assert.NotEmpty(challenge.Conditions);
                // Every property named in a condition must be one of the stat columns gathered
                // above.
                Assert.All(challenge.Conditions.SelectMany(c => c.Property), p => Assert.Contains(p, columns));
            }
        }
        // Across all levels, each of the three award types and both challenge types appear at
        // least once.
        Assert.Equal(3, ZoneManager.AllLevels.SelectMany(l => l.Challenges).Select(c => c.AwardType).Distinct().Count());
        Assert.Equal(2, ZoneManager.AllLevels.SelectMany(l => l.Challenges).Select(c => c.TypeOfChallenge).Distinct().Count());
    }

    [Fact]
    public void LevelsAreNumberedOneToNWithoutGap()
    {
        InProcess.FreshData();
        int[] numbers = ZoneManager.AllLevels.Select(l => l.LevelNumber).ToArray();

        // Numbers must be 1 to N in list order; a gap or a duplicate breaks the match, for example
        // 1, 2, 4 against 1, 2, 3.
        Assert.Equal(Enumerable.Range(1, numbers.Length).ToArray(), numbers);
        Assert.True(ZoneManager.GetLevelInfoByLevelNumber(1).IsInitiallyUnlocked);
        Assert.Equal(new[] { "Zone1", "Zone2", "Zone3", "Zone4" }, ZoneManager.AllZones.Select(z => z.Name).ToArray());
        Assert.True(ZoneManager.AllZones[0].IsInitiallyUnlocked);
        // Every zone after the first starts locked and needs trophies to open.
        Assert.All(ZoneManager.AllZones.Skip(1), z => Assert.True(!z.IsInitiallyUnlocked && z.TrophiesToUnlock > 0));
        // A fresh player can race level 1 and nothing past the first zone.
        Assert.True(ZoneManager.GetLevelInfoByLevelNumber(1).IsUnlocked);
        Assert.False(ZoneManager.AllZones[1].IsUnlocked);
    }

    [Fact]
    public void ConvertPricesFollowTheBlocks()
    {
        InProcess.FreshData();
        foreach (string currency in new[] { "Time", "Trophy", "Coin" })
        {
            // Only the blocks priced in Gems, sorted by primary amount, so blocks[0] is the
            // lowest.
            List<CurrencyBlock> blocks = MonetaryExchange.GetCurrencyByType(currency).Blocks
                .Where(b => b.SecondaryCurrencyType == "Gems").OrderBy(b => b.PrimaryValue).ToList();
            Assert.Equal(0, blocks[0].PrimaryValue);

            // Below the first block: the smallest price.
            Assert.Equal(blocks.Min(b => b.SecondaryValue), MonetaryExchange.Convert(currency, "Gems", blocks[0].PrimaryValue - 10));
            for (int i = 0; i < blocks.Count; i++)
            {
                Assert.Equal(blocks[i].SecondaryValue, MonetaryExchange.Convert(currency, "Gems", blocks[i].PrimaryValue));
                if (i + 1 < blocks.Count)
                {
                    // Between two blocks: on the line joining them.
                    CurrencyBlock lower = blocks[i], higher = blocks[i + 1];
                    // Integer midpoint: blocks at 0 and 100 give 50. The expected price lies on
                    // the straight line between the two blocks, and the half-unit tolerance allows
                    // for a rounded result.
                    int middle = (lower.PrimaryValue + higher.PrimaryValue) / 2;
                    double expected = lower.SecondaryValue + (middle - lower.PrimaryValue) * (double)(higher.SecondaryValue - lower.SecondaryValue) / (higher.PrimaryValue - lower.PrimaryValue);
                    Assert.True(Math.Abs(MonetaryExchange.Convert(currency, "Gems", middle) - expected) <= 0.5, currency + " " + middle);
                }
            }

            // Above the last block: the last block's rate carries on, so twice its amount costs twice its price.
            CurrencyBlock last = blocks[blocks.Count - 1];
            Assert.Equal(2 * last.SecondaryValue, MonetaryExchange.Convert(currency, "Gems", 2 * last.PrimaryValue));
        }
    }
}
