using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A racer as PlayerController drives one: BaseStart in Start, CalculateMovement each frame while
/// it has control, the death handler picking the respawn platform before the base respawns it.
/// </summary>
public class TestRacer : PlatformControllerBase
{
    public List<Transform> m_Platforms = new List<Transform>();

    void Start()
    {
        BaseStart();
        m_fRespawnTime = 0.5f;
        m_fDistanceOnPlatform = 40f;
    }

    void Update()
    {
        if (canControl)
            CalculateMovement();
    }

    public override void OnDeath()
    {
        m_vDeadPosition = transform.position;
        FindClosestPlatformToReSpawn(m_Platforms);
        base.OnDeath();
    }
}

/// <summary>
/// Rules of the racer base class and of the race ranking, on objects built in code.
/// </summary>
public class RacerTests
{
    private const float GRAVITY = 1000f;

    private static void FreshWorld()
    {
        InProcess.FreshData();
        // The human racer runs with the current character's attributes from the shipped data.
        PlayerProfile.CharactersOwnedTuple = new Tuple<string, int>[] { new Tuple<string, int>("Santa", 1) };
        PlayerProfile.CurrentCharacterName = "Santa";
        Physics.gravity = new Vector3(0, -GRAVITY, 0);
    }

    // A solid box whose top is at y = top.
    private static Transform Box(string name, float left, float right, float top)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3((left + right) * 0.5f, top - 10f, 0);
        go.AddComponent<BoxCollider>().size = new Vector3(right - left, 20f, 50f);
        return go.transform;
    }

    private static TestRacer Racer(float x, float y)
    {
        GameObject go = new GameObject("Racer");
        go.tag = "Player";
        go.transform.position = new Vector3(x, y, 0);
        CharacterController controller = go.AddComponent<CharacterController>();
        controller.radius = 10f;
        controller.height = 40f;
        TestRacer racer = go.AddComponent<TestRacer>();
        // Start runs before the first Update; control stays off until a test gives it.
        UnityEngine.Engine.Step();
        racer.AssignGameSpeed(0);
        racer.canControl = true;
        return racer;
    }

    private static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
            UnityEngine.Engine.Step();
    }

    [Fact]
    public void RacerFallsOntoABoxThenAStampedJumpLiftsItAndItLandsAgain()
    {
        FreshWorld();
        Box("Ground", 0, 1000, 0);
        TestRacer racer = Racer(100, 80);
        Assert.False(racer.controller.isGrounded);

        Steps(45);

        Assert.True(racer.controller.isGrounded);
        // Centre at half the height above the top of the box.
        Assert.InRange(racer.transform.position.y, 19f, 21.5f);
        Assert.InRange(racer.transform.position.x, 99.9f, 100.1f);
        float groundY = racer.transform.position.y;
        racer.jump.originalJumpHeight = 60f;

        racer.jump.lastButtonTime = Time.time;
        float highest = groundY;
        bool leftGround = false;
        for (int i = 0; i < 60; i++)
        {
            UnityEngine.Engine.Step();
            highest = Mathf.Max(highest, racer.transform.position.y);
            leftGround |= !racer.controller.isGrounded;
        }

        Assert.True(leftGround);
        Assert.InRange(highest - groundY, 50f, 70f);
        Assert.True(racer.controller.isGrounded);
        Assert.InRange(racer.transform.position.y, groundY - 0.5f, groundY + 0.5f);
        Assert.Equal(PlayerStates.Run, racer.mPlayerMotor.playerState);
    }

    [Fact]
    public void GetToGivenSpeedRampsToTheAskedFractionOfTheInitialSpeed()
    {
        FreshWorld();
        Box("Ground", 0, 100000, 0);
        TestRacer racer = Racer(100, 20);
        racer.mPlayerMotor.playerInitialSpeed = 200f;

        racer.GetToGivenSpeed(0.5f);
        Steps(3);
        // A ramp, not a jump to the new speed.
        Assert.InRange(racer.GetSpeed(), 1f, 99f);

        Steps(60);
        Assert.Equal(100f, racer.GetSpeed(), 3);
        Assert.InRange(racer.GetVelocity().x, 99f, 101f);

        racer.GetToGivenSpeed(1f);
        Steps(60);
        Assert.Equal(200f, racer.GetSpeed(), 3);
    }

    [Fact]
    public void DeathThenRespawnPutsTheRacerOnTheNearestPlatformBehind()
    {
        FreshWorld();
        TestRacer racer = Racer(1100, -100);
        racer.m_Platforms.Add(Box("A", 0, 400, 0));
        racer.m_Platforms.Add(Box("B", 600, 1000, 0));
        racer.m_Platforms.Add(Box("C", 1200, 1600, 0));

        // As the kill zone below the gap between B and C sends it.
        racer.SendMessage("OnDeath");
        Steps(5);
        // It waits where it died first, without control.
        Assert.InRange(racer.transform.position.x, 1099f, 1101f);
        Assert.InRange(racer.transform.position.y, -101f, -99f);
        Assert.False(racer.canControl);
        Assert.Equal(PlayerStates.Dead, racer.mPlayerMotor.playerState);

        Steps(15);

        // B starts at 600; the respawn point is 40 along it, above its top.
        Assert.True(racer.canControl);
        Assert.InRange(racer.transform.position.x, 639f, 641f);
        Steps(10);
        Assert.True(racer.controller.isGrounded);
        Assert.InRange(racer.transform.position.y, 19f, 21.5f);
        Assert.Equal(PlayerStates.Run, racer.mPlayerMotor.playerState);
    }

    // A computer racer from the race's prefab (level 1), running on a long box, engine started.
    private static TinyAI AiRacer()
    {
        InProcess.FreshGame().m_CurrentGamePlayLevelNumber = 1;
        Physics.gravity = new Vector3(0, -GRAVITY, 0);
        RaceScenes.Register();
        Box("Ground", 0, 100000, 0);
        GameObject go = (GameObject)Object.Instantiate(Resources.Load("Characters/GenericAIPlayer"), new Vector3(100, 41, 0), Quaternion.identity);
        TinyAI ai = go.GetComponent<TinyAI>();
        UnityEngine.Engine.Step();
        ai.canControl = true;
        ai.StartEngine(null);
        return ai;
    }

    [Fact]
    public void SortedDecisionListKeepsEveryDecisionInDecisionOrder()
    {
        List<DecisionStruct> decisions = new List<DecisionStruct>
        {
            new DecisionStruct(Decision.Missed, 10f, 0f),
            new DecisionStruct(Decision.Perfect, 60f, 80f),
        };
        List<DecisionStruct> sorted = GenericAiInterface.GetSortedDecisionList(decisions);
        Assert.Equal(2, sorted.Count);
        Assert.Equal(Decision.Perfect, sorted[0].decision);
        Assert.Equal(80f, sorted[0].distance);
        Assert.Equal(Decision.Missed, sorted[1].decision);
    }

    [Fact]
    public void FattifiedDuringASpeedBoostTheRacerStaysFatWhenTheBoostWouldHaveEnded()
    {
        TinyAI ai = AiRacer();
        Steps(30);
        ai.SuperRun(1f);
        Steps(5);
        ai.Fattify();
        // The boost's 1 s is over, the 3 s of fattify are not.
        Steps(45);
        Assert.Equal(PlayerStates.Freeze, ai.mPlayerMotor.playerState);
        Assert.Equal("Fatified", ai.m_sPlayerState);
        Assert.Equal(ai.mPlayerMotor.playerFreezeSpeed, ai.GetSpeed(), 3);
    }

    [Fact]
    public void AComputerRacerUsesAHeldPowerOnlyAsDecidedOnce()
    {
        TinyAI ai = AiRacer();
        Steps(30);
        // A boost is used at once on 5 rolls in 100, else after 5 s; a later roll does not cut the wait short.
        ai.aiVariables.m_fSuperRun_NonFatified = 5;
        ai.aiVariables.m_fWaitForShootTime = 5f;
        for (int i = 0; i < 4; i++)
        {
            ai.m_CurrentPower = new Power(PowerUpType.SuperRun);
            Steps(1);
            bool waiting = ai.m_CurrentPower.m_PowerType == PowerUpType.SuperRun;
            Steps(120);
            Assert.Equal(waiting ? PowerUpType.SuperRun : PowerUpType.None, ai.m_CurrentPower.m_PowerType);
            Steps(40);
            Assert.Equal(PowerUpType.None, ai.m_CurrentPower.m_PowerType);
            ai.DeactivateSuperRun();
        }

        // A trap kept for a racer behind: with none there it is dropped after 10 s, and the look behind ends.
        ai.aiVariables.m_fTrapJunctionUsePercentage = 0;
        ai.aiVariables.m_fTrapShootImmediatePercentage = 0;
        ai.m_CurrentPower = new Power(PowerUpType.Trap);
        Steps(1);
        Assert.True(ai.IsInvoking("DetectPlayerBehind"));
        Steps(305);
        Assert.Equal(PowerUpType.None, ai.m_CurrentPower.m_PowerType);
        Assert.False(ai.IsInvoking("DetectPlayerBehind"));
    }

    [Fact]
    public void AComputerRacerStuckOnTheGroundAgainstAWallSlowsToTheUnstuckSpeed()
    {
        TinyAI ai = AiRacer();
        // No jump over the wall during the test.
        ai.aiVariables.m_fJumpTimer = 100f;
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(320, 150, 0);
        wall.AddComponent<BoxCollider>().size = new Vector3(40, 300, 50);
        Steps(60);
        Assert.True(ai.controller.isGrounded);
        Assert.InRange(ai.transform.position.x, 270f, 280f);
        Assert.InRange(ai.GetSpeed(), 100f, 110f);
    }

    private static PlayerController RankedRacer(string name, float x)
    {
        // Built inactive, as a prefab is: only its place on the track matters here.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.tag = "AIPlayer";
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<CharacterController>();
        PlayerController racer = go.AddComponent<PlayerController>();
        racer.m_sPlayerName = name;
        return racer;
    }

    [Fact]
    public void RankingOrdersRacersByDistanceToTheFinish()
    {
        FreshWorld();
        GameObject finish = new GameObject("Finish");
        finish.transform.position = new Vector3(2000, 0, 0);
        WinningPoint winningPoint = finish.AddComponent<WinningPoint>();
        winningPoint.m_EffectsList = new List<GameObject>();
        winningPoint.m_PositionUpdateInterval = 0.1f;

        PlayerController back = RankedRacer("Back", 100);
        PlayerController middle = RankedRacer("Middle", 900);
        PlayerController front = RankedRacer("Front", 1500);
        winningPoint.m_PlayersList.Add(back);
        winningPoint.m_PlayersList.Add(middle);
        winningPoint.m_PlayersList.Add(front);

        Steps(2);
        Assert.Equal(1, front.m_iPlayerCurrentRank);
        Assert.Equal(2, middle.m_iPlayerCurrentRank);
        Assert.Equal(3, back.m_iPlayerCurrentRank);

        // The last racer overtakes both; a finished racer keeps first place.
        back.transform.position = new Vector3(1800, 0, 0);
        front.m_bFinishedRace = true;
        Steps(6);
        Assert.Equal(1, front.m_iPlayerCurrentRank);
        Assert.Equal(2, back.m_iPlayerCurrentRank);
        Assert.Equal(3, middle.m_iPlayerCurrentRank);
    }
}
