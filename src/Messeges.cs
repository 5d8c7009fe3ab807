/// <summary>
/// Collects string constants in one static class, so callers share a single spelling for each key
/// instead of repeating literals. Most values are short identifiers that follow the constant's
/// name, while DISCONECTEDFROMSERVER, EXITGAME, NOTCONNECTED and LOWENERGYMESSAGE hold full English
/// sentences. Names and values do not always spell the same way, for example UPDTAECONSOLEWINDOW
/// holds "UpdateConsoleWindow", so match on the value. Because these are const, the compiler copies
/// each value into every place that uses it, so any code that reads a changed value must be
/// rebuilt; renaming a constant leaves its string as it was.
/// </summary>
public static class Messeges
{
    public const string REDUCEPLAYERSPEED = "ReducePlayerSpeed";
    public const string INCREASEPLAYERSPEED = "IncreasePlayerSpeed";
    public const string PLAYERISDEAD = "PlayerIsDead";
    public const string ASSIGNGAMESPEED = "AssignGameSpeed";
    public const string LEVELCOMPLETE = "LevelComplete";
    public const string UPDATEPLAYERSTATS = "UpdatePlayerStats";
    public const string DESTROYTAPTOSTART = "DestroyTapToStart";
    public const string GAMESPEEDCHANGED = "GameSpeedChanged";
    public const string SPAWNNEXTPREFAB = "SpawnNextPrefab";
    public const string POPULATEPOOLOBJECT = "PopulatePoolObjects";
    public const string GETTOORIGINALSPEED = "GetToOriginalSpeed";
    public const string GETTOGIVENSPEED = "GetToGivenSpeed";
    public const string STOPCAMERA = "StopCamera";
    public const string ENABLECAMERA = "EnableCamera";
    public const string PLAYERSPAWNCOMPLETE = "PlayerSpawnComplete";
    public const string STOPPLAYER = "StopPlayer";
    public const string STARTRACE = "StartRace";
    public const string REGISTERGHOST = "RegisterGhost";
    public const string UPDATEMINIMAP = "UpdateMinimap";
    public const string STARTTIMER = "StartTimer";
    public const string POPULATEDECISIONLIST = "PopulateDecisionList";
    public const string MANAGERINITIATED = "ManagerInitiated";
    public const string GAMEMANAGERINITIALIZED = "GameManagerInitialized";
    public const string LOADING = "Loading";
    public const string STARTBGMUSIC = "StartBgMusic";
    public const string ADDPLAYERTOFINISHEDLIST = "AddPlayerToFinishedList";
    public const string ENERGYREFILLED = "EnergyRefilled";
    public const string REFRESH_HUD = "REFRESH_HUD";
    public const string APPLYJUMPERJUMP = "ApplyJumperJump";
    public const string APPLYENEMYREACTION = "ApplyEnemyReaction";
    public const string ASSIGNNEWPOWER = "AssignNewPower";
    public const string POWERUP = "PowerUp";
    public const string JUMP = "Jump";
    public const string POWERHIT = "PowerHit";
    public const string POWERCHANGED = "PowerChanged";
    public const string UPDATEPLATFORMLIST = "UpdatePlatformList";
    public const string UPDTAECONSOLEWINDOW = "UpdateConsoleWindow";
    public const string REGISTERWINNINGPOINT = "RegisterWinningPoint";
    public const string POINTSAWARDED = "PointsAwarded";
    public const string NEUTRALIZE = "Neutralize";
    public const string TIMESLOWEFFECT = "TimeSlowEffect";
    public const string CHALLENGE_COMPLETED = "ChallengeCompleted";
    public const string PURCHASESUCCESSFUL = "PurchaseSuccessful";
    public const string PURCHASEFAILED = "PurchaseFailed";
    public const string RECEIVEDLISTOFPRODUCTS = "ReceivedListOfProducts";
    public const string ADDDECISIONPOINT = "AddDecisionPoint";
    public const string DISCONECTEDFROMSERVER = "Disconnected from Server!";
    public const string EXITGAME = "Are you sure you want to exit the game?";
    public const string NOTCONNECTED = "Network not available";
    public const string LOWENERGYMESSAGE = "You ran out of energy. Refill to continue.";
    public const string CHANGE_GAME_SPEED = "CHANGE_GAME_SPEED";
    /// <summary>
    /// These four values equal the GAF constants in _TORLAVIK.Messeges, so either class yields the
    /// same string.
    /// </summary>
    public const string GAF_NEXT_BUTTON_TAPPED = "GAF_NEXT_BUTTON_TAPPED";
    public const string GAF_RETRY_BUTTON_TAPPED = "GAF_RETRY_BUTTON_TAPPED";
    public const string GAF_CLOSE_BUTTON_TAPPED = "GAF_CLOSE_BUTTON_TAPPED";
    public const string GAF_INSTALL_BUTTON_TAPPED = "GAF_INSTALL_BUTTON_TAPPED";
}
