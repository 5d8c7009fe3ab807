/*
 * Each test starts from a fresh in-process game, builds one row per racer with the helpers, and
 * passes the rows to GameStats.HandleGameOver through Race. It then reads the refreshed profile
 * and level back. Expected coins, trophies and gems are recomputed from the level's own rates, its
 * trophy table and the completed challenges rather than written as fixed numbers, so the tests
 * follow whatever the shipped data holds. Trophies are looked up by finishing position: index 0
 * for first place and index 2 for third.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// Race results on the shipped data: rewards credited to the profile, best time and position
/// saved (and shown) in any culture, challenges credited once, multi-race challenges summed over
/// races and their progress message read from the saved totals.
/// </summary>
public class GameStatsTests
{
    /// <summary>
    /// A human racer's row with a new id for the given level, zone, position and time; callers set
    /// any counted columns afterwards.
    /// </summary>
    private static GameStats HumanRow(LevelInfo level, int position, float time)
    {
        return new GameStats(Guid.NewGuid())
        {
            level_number = level.LevelNumber,
            zone_name = level.Zone.Name,
            player_name = "Player1",
            is_ai = false,
            ending_pos = position,
            player_time = time
        };
    }

    /// <summary>
    /// An AI racer's row with a fixed time of 50 and no zone name; tests add it beside the human
    /// row.
    /// </summary>
    private static GameStats AiRow(LevelInfo level, int position)
    {
        return new GameStats(Guid.NewGuid())
        {
            level_number = level.LevelNumber,
            player_name = "Bruce",
            is_ai = true,
            ending_pos = position,
            player_time = 50f
        };
    }

    private static void Race(params GameStats[] rows)
    {
        GameStats.HandleGameOver(rows.ToList());
        // Refreshing after the game-over handling drops the profile's cached values, so the
        // assertions read what was saved rather than what was held in memory.
        PlayerProfile.Refresh();
    }

    private static int Awards(IEnumerable<ChallengeInfo> challenges, string awardType)
    {
        // Each challenge's award type is upper-cased before the comparison, so callers must pass
        // the type in upper case; with no matching challenge the sum is 0.
        return challenges.Where(c => c.AwardType.ToUpper() == awardType).Sum(c => c.AwardValue);
    }

    [Fact]
    public void FirstPlaceCreditsTrophiesAndCoinsAndSavesBestTimeAndPosition()
    {
        InProcess.FreshGame();
        LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(1);
        // Keeps the time under par positive: with a par of 10 or less, subtracting 5.5 could give
        // zero or less.
        Assert.True(level.ParRaceTime > 10f);
        float time = level.ParRaceTime - 5.5f;

        GameStats human = HumanRow(level, 1, time);
        human.total_powers_collected = 3;
        human.egg_collected = 3;
        human.egg_hit = 1;
        Race(human, AiRow(level, 2));

        List<ChallengeInfo> completed = level.Challenges.Where(c => c.IsCompleted).ToList();
        Assert.NotEmpty(completed);

        // With 3 powers collected, 1 power hit and a time 5.5 seconds under par, the test expects
        // 5 whole seconds below par to be paid, so coins are 3 × collected rate + 5 × seconds rate
        // + 1 × hit rate.
        int raceCoins = 3 * level.CoinsPerPowerCollected + 5 * level.CoinsPerSecondsBelowPar + 1 * level.CoinsPerPowerHit;
        int coins = raceCoins + Awards(completed, "COIN");
        Assert.Equal(coins, human.coins_earned_in_race);
        Assert.Equal(coins, PlayerProfile.Coins);
        // First place takes TrophiesAwarded[0], plus any trophy awards from the challenges
        // completed in this race.
        Assert.Equal(level.TrophiesAwarded[0] + Awards(completed, "TROPHY"), PlayerProfile.CurrentTrophies);
        Assert.Equal(Awards(completed, "GEM"), PlayerProfile.CurrentGems);

        Assert.Equal(time, level.BestTime, 3);
        Assert.Equal(1, level.BestPosition);
        Assert.Equal(1, level.PlayedCount);
        // The row ends up holding the level's own challenge list, not a copy.
        Assert.Same(level.Challenges, human.Challenges);
    }

    [Fact]
    public void CompletedChallengeIsCreditedOnceAndNotInTheNextRace()
    {
        InProcess.FreshGame();
        LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(1);
        float time = level.ParRaceTime + 10f;

        int broadcasts = 0;
        // FreshData has cleared earlier listeners, so this counter sees only this test's
        // completions.
        Messenger.AddListener<ChallengeInfo>("ChallengeCompleted", c => broadcasts++);

        GameStats first = HumanRow(level, 1, time);
        Race(first);
        Assert.NotEqual(string.Empty, first.challenges_completed);
        // One broadcast per completed challenge; the row lists the completed names separated by
        // commas.
        Assert.Equal(first.challenges_completed.Split(',').Length, broadcasts);
        int broadcastsAfterFirst = broadcasts;
        int coinsAfterFirst = PlayerProfile.Coins;
        int trophiesAfterFirst = PlayerProfile.CurrentTrophies;

        GameStats second = HumanRow(level, 1, time);
        Race(second);

        Assert.Equal(string.Empty, second.challenges_completed);
        Assert.Equal(broadcastsAfterFirst, broadcasts);
        // Slower than par and with nothing collected, the repeat race earns no race coins, and the
        // challenges already completed pay nothing again.
        Assert.Equal(0, second.coins_earned_in_race);
        Assert.Equal(coinsAfterFirst, PlayerProfile.Coins);
        // The first-place trophies are still credited on every race.
        Assert.Equal(trophiesAfterFirst + level.TrophiesAwarded[0], PlayerProfile.CurrentTrophies);
    }

    [Fact]
    public void MultiRaceChallengeSumsAcrossRaces()
    {
        InProcess.FreshGame();
        // A multi-race challenge of one "at least" condition over a counted column.
        ChallengeInfo challenge = ZoneManager.AllLevels.SelectMany(l => l.Challenges).First(c =>
            c.TypeOfChallenge == "MultiRace" && c.Conditions.Count == 1 &&
            c.Conditions[0].Operator.ToLower() == "gte" && c.Conditions[0].Value >= 2);
        LevelInfo level = challenge.Level;
        // The condition's first property names a public GameStats field, whose value the test sets
        // by reflection.
        string column = challenge.Conditions[0].Property[0].Trim();
        // For example, a value of 2.5 gives a target of 3: the first race supplies 2, which falls
        // short of 2.5, and the second adds 1 to reach 3. Because the value is at least 2, target
        // − 1 is at least 1, so the first race adds to the total without meeting the condition.
        int target = (int)Math.Ceiling(challenge.Conditions[0].Value);
        FieldInfo field = typeof(GameStats).GetField(column);

        // Third place, slower than par: no single-race challenge of the shipped data is met.
        GameStats first = HumanRow(level, 3, level.ParRaceTime + 20f);
        // Convert.ChangeType lets the same integer fill the column whether it is declared int or
        // float.
        field.SetValue(first, Convert.ChangeType(target - 1, field.FieldType));
        Race(first);

        Assert.False(challenge.IsCompleted);
        // The level's saved total for the column holds the first race's amount, compared to three
        // decimals.
        Assert.Equal(target - 1, GameStats.GetMultiRaceColumnFromProfile(level, column), 3);
        int gems = PlayerProfile.CurrentGems;
        int trophies = PlayerProfile.CurrentTrophies;
        int coins = PlayerProfile.Coins;

        GameStats second = HumanRow(level, 3, level.ParRaceTime + 20f);
        field.SetValue(second, Convert.ChangeType(1, field.FieldType));
        Race(second);

        Assert.True(challenge.IsCompleted);
        Assert.Contains(challenge.Name, second.challenges_completed);
        Assert.Equal(target, GameStats.GetMultiRaceColumnFromProfile(level, column), 3);
        // Only the challenges named in this race's completed list count towards the expected
        // awards.
        List<ChallengeInfo> completedNow = level.Challenges.Where(c => second.challenges_completed.Split(',').Contains(c.Name)).ToList();
        Assert.Equal(gems + Awards(completedNow, "GEM"), PlayerProfile.CurrentGems);
        // Third place takes TrophiesAwarded[2].
        Assert.Equal(trophies + level.TrophiesAwarded[2] + Awards(completedNow, "TROPHY"), PlayerProfile.CurrentTrophies);
        // Coins are checked against the row's own race earnings rather than recomputed.
        Assert.Equal(coins + second.coins_earned_in_race, PlayerProfile.Coins);
    }

    [Fact]
    public void RacerWithPositionZeroGetsNoTrophies()
    {
        InProcess.FreshGame();
        LevelInfo level = ZoneManager.GetLevelInfoByLevelNumber(1);

        GameStats human = HumanRow(level, 0, level.ParRaceTime - 10f);
        Race(human, AiRow(level, 1));

        Assert.Equal(0, PlayerProfile.CurrentTrophies);
        // Even ten seconds under par earns no early-completion coins at position 0.
        Assert.Equal(0, human.coins_earned_early_completion);
        // Position 0 is not saved as a best position, so the level keeps reading int.MaxValue.
        Assert.Equal(int.MaxValue, level.BestPosition);
    }

    [Fact]
    public void UnfinishedMultiRaceChallengeMetByTheSavedTotalsReadsItsMessage()
    {
        InProcess.FreshGame();
        ChallengeInfo challenge = ZoneManager.AllLevels.SelectMany(l => l.Challenges).First(c =>
            c.TypeOfChallenge == "MultiRace" && c.Conditions.Count == 1 && c.Conditions[0].Operator.ToLower() == "gte");
        string column = challenge.Conditions[0].Property[0].Trim();
        // Saves the column's total for the challenge's level exactly at the condition's value, so
        // the "gte" condition holds without any race being run.
        LocalStorage.Instance.SetFloat(challenge.Level.GetKey(LocalStorageKeys.LEVEL_FORMAT + column), challenge.Conditions[0].Value);

        // A challenge whose saved totals meet its condition returns its description as its
        // message.
        Assert.Equal(challenge.Description, challenge.Message);
    }

    [Fact]
    public void FractionalBestTimeSurvivesADecimalCommaAndShowsItsSecondsAndHundredths()
    {
        InProcess.FreshData();
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo decimalComma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // An invariant culture whose only change is a comma as the decimal separator.
        decimalComma.NumberFormat.NumberDecimalSeparator = ",";
        try
        {
            CultureInfo.CurrentCulture = decimalComma;
            PlayerProfile.Levels[2].IsLevelUnlocked = true;
            PlayerProfile.Levels[2].LevelRank = 2;
            // 65.3 seconds is one minute, five seconds and 30 hundredths, which the string is
            // expected to show as 01:05:30.
            PlayerProfile.Levels[2].BestTime = 65.3f;
            // Refreshing makes the next read come from the values saved under the comma culture.
            PlayerProfile.Refresh();
            PlayerLevelInfo saved = PlayerProfile.Levels[2];

            Assert.True(saved.IsLevelUnlocked);
            Assert.Equal(2, saved.LevelRank);
            Assert.Equal(65.3f, saved.BestTime);
            Assert.Equal("01:05:30", saved.BestTimeString);
        }
        finally
        {
            // Restores the culture so that later tests run under the one they started with.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
