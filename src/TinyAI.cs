/*
 * Drives a computer-controlled racer on top of PlayerController. Awake loads AiVariables from an
 * XML resource chosen by level, and ManagerInitialized builds one DecisionManager per object type
 * and gives every known decision point its own pre-drawn decision and target distance. On each
 * controllable frame, Update casts a forward ray to spot targets and decides whether to use the
 * held power now or after a delay. It then lets AiCalculate request jumps near decision points and
 * moves the racer. Each jump request in this class writes the current time to jump.lastButtonTime,
 * and aiVariables.m_bPowerUsed is the shared flag that keeps power decisions from repeating every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Debug = UnityEngine.Debug;

/// <summary>
/// --------------Class Info-------
/// AI Controller on top of PlayerController
/// </summary>
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("TinyRun/AIController")]
public class TinyAI : PlayerController
{
    #region AI Variables
    // Ai variables from which decisions about power and movement is taken

    /// Marker on top of AI to randomise its activation
    public Transform m_AiActivate;

    /// postion of next gap or trap 
    Vector3 m_vGapSetPoint;

    /// local position point from which ground points are considered
    Vector3 m_vGroundCheckLocalPosition;

    /// Flag used for taking jump descision only once
    public bool m_bJumpDecisionMade;

    /// AIVariables those are in xml files
    public AiVariables aiVariables;

    /// String for deciding which AI is loaded according to level it is fighting with
    public string m_sAILevel;

    /// flag the with is use to set position of AIActivate Transform , has one time use    
    protected bool m_bResetAiActivate;

    /// list of possible decisions of AI take in power phase
    public System.Collections.Generic.List<PowerDecisonProbability> m_PowerDecisionList;

    #endregion

    #region inspecter variables
    /// Flag for populaitng all trap Junctions
    public bool m_bpPopulate;

    /// List of all trap junction
    [SerializeField]
    protected List<Transform> m_TrapJunctionList;

    #endregion

    #region Local Variables

    /// saving world time for AI
    protected float m_fSaveTimePrivateAi;

    /// set true when player in AI range and AI is wielding odd shaped power or has trap power
    protected bool m_bPlayerSpotted;

    /// Transform local variable
    protected Transform m_ThisTransform;

    /// Trap Time saving variable
    protected float m_fSaveTrapTime;

    /// check if trap time is set
    protected bool m_bTrapTimeSet;

    /// set up forward bakward rays
    protected Collider m_RayForwardCollider;
    /// <summary>
    /// Set by DetectPlayerBehind from the backward raycast; null when that ray hits nothing.
    /// </summary>
    protected Collider m_RayBackwardCollider;

    /// System random for deciding AI activation randomised behaviour
    protected System.Random m_RandomObject;

    /// check trap use on Junction point, if used stop putting single trap
    protected bool m_bUsedTrapJunction;

    /// Ai Ignore layer
    protected int m_iIgnoreLayer;
    #endregion

    #region Local Objects

    /// <summary>
    /// Filled in ManagerInitialized with six keys; AddDecisionPoint needs it built and needs a key
    /// for the point's type.
    /// </summary>
    Dictionary<ObjectType, DecisionManager> decisionManagers;
    #endregion

    //===================================================================

    #region Public List Objects
    //list of decision maiking points those manage decision taking
    public List<DecisionMakingPoint> m_LevelDecisionsList = new List<DecisionMakingPoint>();

    //Platform list of ai
    [SerializeField]
    protected List<Transform> m_PlatformListAi = new List<Transform>();

    #endregion
    //===================================================================

    #region Ai initialization

    //Load Ai Level on awake
    protected void Awake()
    {
        base.Awake();
        // Points broadcast after this AI exists reach AddDecisionPoint through this listener;
        // points already known are added in PopulateDecisionList.
        Messenger.AddListener<DecisionMakingPoint>("AddDecisionPoint", AddDecisionPoint);

        m_PlayerAttributes.m_fSetTrapTime = 1f;
        m_fSaveTrapTime = Time.time;

        m_iIgnoreLayer = LayerMask.NameToLayer("Ground");

        // Modes other than single player always load the Level5 settings.
        string aiLevelForThisJourney = "Level5";
        if (GameManager.Instance.m_GameMode == GameMode.SinglePlayer)
        {
            aiLevelForThisJourney = AILevelManager.GetAILevelResourceNameFromLevel(ZoneManager.GetLevelInfoByLevelNumber(GameManager.Instance.m_CurrentGamePlayLevelNumber));
        }
        // Update, ManagerInitialized and DetectAndDestroy all read their probabilities, distances
        // and decision lists from this object.
        aiVariables = Util.DeSerializeFromResource<AiVariables>(aiLevelForThisJourney);

        GenericAiInterface.PowerDecisionList(aiVariables.m_PowerDecisionList);
        // Seeded with the current millisecond, 0 to 999; used for the trap timing draw in Update.
        m_RandomObject = new System.Random(System.DateTime.Now.Millisecond);
    }

    //Subscribed for adding closests platform to ai and menager initilaisation
    public override void Start()
    {
        BaseStart();
        
        //used for randomising ai on start of the game
        m_vGroundCheckLocalPosition = m_AiActivate.localPosition;

        m_fRespawnTime = GameManager.Instance.m_fRespawnTime;
        m_fDistanceOnPlatform = GameManager.Instance.m_fDistanceOnPlatform;
        // Announces this AI under the RegisterGhost message with its own gameObject.
        Messenger.Broadcast("RegisterGhost", base.gameObject);
        m_OriginalColor = GetComponent<tk2dSpriteAnimator>().Sprite.color;

        aiVariables.m_fStartJumpTime = Time.time;

        m_fSaveTimePrivateAi = Time.time;
        // Update and AiCalculate read this cached transform, and Unity runs Start before the first
        // Update.
        m_ThisTransform = transform;
    }

    #endregion ================================================

    #region Update

    //====================New AI=====================================
    //Called in update for ai
    void Update()
    {
        //only do this when can control
        if (canControl)
        {
            // m_RandomNo is 0 to 99, so a percentage field of 30 passes the tests below for values
            // 0 to 29, a 30 percent chance.
            var rand = new System.Random();
            m_RandomNo = rand.Next(0, 100);

            Ray playerRay = new Ray(m_ThisTransform.position, Vector3.right);

            // The ray points along +x with the configured forward length; when nothing is hit the
            // stored collider is null and the spotting block is skipped.
            Physics.Raycast(playerRay, out aiVariables.m_ForwardHit, aiVariables.m_fForwardRaycastDistance);
            m_RayForwardCollider = aiVariables.m_ForwardHit.collider;

            if (m_RayForwardCollider != null)
            {
                // AI CHECK FOR tag and change its power
                if (m_CurrentPower.m_PowerType == PowerUpType.Egg || m_CurrentPower.m_PowerType == PowerUpType.PortalGun || m_CurrentPower.m_PowerType == PowerUpType.TimeFreeze)
                {
                    if (m_RayForwardCollider.tag == "Player" || m_RayForwardCollider.tag == "Ghost")
                    {
                        // The flag keeps DetectAndDestroy from running every frame while a target
                        // stays in the ray; DetectAndDestroy clears it for shooting decisions but
                        // not for Retain.
                        if (!m_bPlayerSpotted)
                        {
                            m_bPlayerSpotted = true;
                            DetectAndDestroy();
                        }
                    }
                }

                // When the AI is nearly stopped with something less than 50 units ahead, a jump is
                // queued after m_fJumpTimer. Each such frame queues another, and ObstacleJump
                // cancels the rest when the first one fires.
                if (movement.velocity.magnitude < 0.1f && canControl && aiVariables.m_ForwardHit.distance < 50f)
                {
                    Invoke("ObstacleJump", aiVariables.m_fJumpTimer);
                }
                m_bResetAiActivate = true;
            }

            if (m_CurrentPower.m_PowerType != PowerUpType.None)
            {
                //set up each power behaviour
                if (m_CurrentPower.m_PowerType == PowerUpType.SuperRun)
                {
                    // m_bPowerUsed makes the SuperRun decision once instead of every frame.
                    if (!m_bSuperRun && !aiVariables.m_bPowerUsed)
                    {
                        // Uses the Fatified chance when m_bTimeFreezed or m_bFreeze is set, and
                        // the NonFatified chance otherwise.
                        if (!m_bTimeFreezed && !m_bFreeze)
                        {
                            // For example, a value of 40 fires SuperRun at once 40 percent of the
                            // time and otherwise after m_fWaitForShootTime seconds.
                            if (m_RandomNo < aiVariables.m_fSuperRun_NonFatified)
                            {
                                PowerUp();
                            }
                            else
                            {
                                Invoke("PowerUp", aiVariables.m_fWaitForShootTime);
                            }
                            aiVariables.m_bPowerUsed = true;
                        }
                        else
                        {
                            if (m_RandomNo < aiVariables.m_fSuperRun_Fatified) // ai_Difficulty_states_support_at_fatified situation
                            {
                                PowerUp();
                            }
                            else
                            {
                                Invoke("PowerUp", aiVariables.m_fWaitForShootTime);
                            }
                            aiVariables.m_bPowerUsed = true;
                        }
                    }
                }

                if (m_CurrentPower.m_PowerType == PowerUpType.Trap)
                {
                    // The Trap branch is gated by m_bUsedTrapJunction rather than m_bPowerUsed;
                    // DropTrap and UsedTrapJunction clear that flag again.
                    if (m_RandomNo < aiVariables.m_fTrapJunctionUsePercentage && !m_bUsedTrapJunction) // ai_Best_probable_power_percentage
                    {
                        print("Leave Trap on Junction " + m_sPlayerName);
                        // Polls every 0.01 s until DropTrap finds a junction in range.
                        InvokeRepeating("DropTrap", 0f, 0.01f);
                        m_bUsedTrapJunction = true;
                    }
                    else if (!m_bUsedTrapJunction)
                    {
                        // Next(1, 100) gives 1 to 99, so a value of 30 passes for 29 of the 99
                        // outcomes.
                        int randomJunction = m_RandomObject.Next(1, 100);
                        if (randomJunction < aiVariables.m_fTrapShootImmediatePercentage) // ai_Time_immidiate_shoot_percentage_used_in
                        {
                            Invoke("PowerUp", 1f);
                        }
                        else
                        {
                            Invoke("PowerUp", 10f);
                            print("Detect Player and leave Trap " + m_sPlayerName);
                            // Also polls backward for a target until the trap is used; the trap is
                            // fired anyway after 10 s if none shows up.
                            InvokeRepeating("DetectPlayerBehind", 0f, 0.01f);
                        }
                        m_bUsedTrapJunction = true;
                    }
                }

                // Shield follows the same now-or-later pattern, driven by m_fShieldUsePercentage.
                if (m_CurrentPower.m_PowerType == PowerUpType.Shield && !aiVariables.m_bPowerUsed)
                {
                    if (m_RandomNo < aiVariables.m_fShieldUsePercentage)
                    {
                        PowerUp();
                    }
                    else
                    {
                        Invoke("PowerUp", aiVariables.m_fWaitForShootTime);
                    }
                    aiVariables.m_bPowerUsed = true;
                }
            }
            else
            {
                // Cleared once the held power is gone, so the next power gets its own decision.
                aiVariables.m_bPowerUsed = false;
            }

            // Runs on every controllable frame, whatever the power logic decided.
            AiCalculate();

            // Movement is computed only once m_bStartEngine is set.
            if (m_bStartEngine)
            {
                CalculateMovement();
            }

            // The AI counts as stuck when its x speed is under 0.1 and the controller touched
            // something at its sides, except under SuperRun, freeze or time freeze. While stuck it
            // gets AssignGameSpeed(100); the first frame after that calls GetToGivenSpeed(1) and
            // clears m_PlayerStopped.
            if (movement.velocity.x < 0.1f && (controller.collisionFlags & CollisionFlags.Sides) != 0 && !m_bSuperRun && !m_bFreeze && !m_bTimeFreezed)
            {
                AssignGameSpeed(100);
                m_PlayerStopped = true;
            }
            else if (m_PlayerStopped)
            {
                GetToGivenSpeed(1f);
                m_PlayerStopped = false;
            }
        }
        
        // Moves toward the podium until x reaches m_vPosition.x. It then drops control, disables
        // this component's updates, snaps to the podium at z -0.5, and calls Win for ranks below 4
        // and Lose otherwise.
        if (m_bMoveToPodium && canControl)
        {
            CancelRetainSpeed();
            m_ShieldObject.SetActive(false);
            if (m_CachedTransform.position.x >= m_vPosition.x)
            {
                canControl = false;
                m_bMoveToPodium = false;
                enabled = false;
                m_PlayerTrailEffect.particleSystem.Stop();
                m_CachedTransform.position = new Vector3(m_vPosition.x, m_vPosition.y, -0.5f);

                if (m_iPlayerCurrentRank < 4)
                {
                    Win();
                }
                else
                {
                    Lose();
                }
            }
            else
            {
                CalculateMovement();
            }
        }
    }
    #endregion ======================================================

    #region Respawn

    //called when ai dies and respawns
    public override void OnDeath()
    {
        // Keeps where the AI died before the respawn coroutine starts.
        m_vDeadPosition = m_ThisTransform.position;
        StartCoroutine("Spawn");
        // SendMessage calls ResetPlayerState on every component of this object.
        gameObject.SendMessage("ResetPlayerState");
        // The respawn platform is searched in the list set by ManagerInitialized.
        FindClosestPlatformToReSpawn(m_PlatformListAi);

        // Speed is reassigned only when the AI is not time-frozen.
        if (!m_bTimeFreezed)
        {
            AssignGameSpeed(200.0f);
            GetToGivenSpeed(1);
        }
    }

    public virtual void ObstacleJump()
    {
        aiVariables.m_bStartJumpCounter = false;
        jump.lastButtonTime = Time.time;
        // Cancels any other ObstacleJump calls that Update queued while the AI stood still.
        CancelInvoke("ObstacleJump");
    }

    #region Decisions and Power Behaviour

    /// <summary>
    /// =========newImplementationForAi
    /// </summary>
    protected void AiCalculate()
    {
        Vector3 aiPosition = m_ThisTransform.position;

        // Points are never removed, so every point is checked each frame. Points whose transform
        // was destroyed are skipped, since Unity's null test is true for destroyed objects.
        for (int i = 0; i < m_LevelDecisionsList.Count; i++)
        {
            DecisionMakingPoint dmp = m_LevelDecisionsList[i];

            if (dmp.m_AssociatedTransform != null)
            {
                float dx = dmp.m_AssociatedTransform.position.x - aiPosition.x;
                float dy = dmp.m_AssociatedTransform.position.y - aiPosition.y;
                float jumpHeight = jump.originalJumpHeight + controller.height;
                // Mathf.Sign returns 1 for zero as well, so a point at the AI's own x counts as
                // ahead. Because dx is then at least 0, a target distance of 0 never triggers a
                // jump.
                float jumpDirection = Mathf.Sign(dx);

                switch (dmp.m_ObjectType)
                {
                    case ObjectType.PowerUp:
                        BoxCollider powerUp = dmp.m_AssociatedTransform.GetComponent<BoxCollider>();

                        // Example: with height 2 and AI y 0 the limit is 1. A power-up at y 3 with
                        // box height 2 has its bottom at 2, so it passes. It is jumped for once dx
                        // drops below its target distance, provided dy 3 is within jumpHeight.
                        if ((dmp.m_AssociatedTransform.position.y - powerUp.size.y * 0.5f >= aiPosition.y + controller.height * 0.5f) &&
                           (dx < dmp.m_TargetDistance) && (dy <= jumpHeight) && (jumpDirection == 1))
                        {
                            jump.lastButtonTime = Time.time;
                        }
                        break;

                    case ObjectType.JumpPoint:
                    case ObjectType.PlatformCheckPoint:
                        // The window runs from two heights below to half a height above the AI:
                        // height 2 at y 10 accepts points with 6 <= y < 11.
                        float minYForJump = aiPosition.y - controller.height * 2f;
                        float maxYForAIJump = aiPosition.y + controller.height * 0.5f;

                        if (dmp.m_AssociatedTransform.position.y >= minYForJump)
                        {
                            if (dmp.m_AssociatedTransform.position.y < maxYForAIJump)
                            {
                                if (dx < dmp.m_TargetDistance && jumpDirection == 1)
                                {
                                    jump.lastButtonTime = Time.time;
                                }
                            }
                        }
                        break;

                    case ObjectType.Obstacle:
                    case ObjectType.Jumper:
                    case ObjectType.Trap:
                        // A narrower window of half a height either side: height 2 at y 10 accepts
                        // 9 <= y < 11.
                        float minObstYForJump = aiPosition.y - controller.height * 0.5f;
                        float maxObstYForAIJump = aiPosition.y + controller.height * 0.5f;

                        if (dmp.m_AssociatedTransform.position.y >= minObstYForJump)
                        {
                            if (dmp.m_AssociatedTransform.position.y < maxObstYForAIJump)
                            {
                                if (dx < dmp.m_TargetDistance && jumpDirection == 1)
                                {
                                    jump.lastButtonTime = Time.time;
                                }
                            }
                        }
                        break;
                }
            }
        }
    }

    protected void DropTrap()
    {
        // Called every 0.01 s by InvokeRepeating; while no junction is within 100 units, the
        // repeat goes on.
        foreach (Transform junction in m_TrapJunctionList)
        {
            float distance = Vector3.Distance(m_ThisTransform.position, junction.position);

            if (distance < 100f)
            {
                PowerUp();
                // Clears both flags so the next trap power is decided afresh in Update.
                m_bUsedTrapJunction = false;
                aiVariables.m_bPowerUsed = false;
                CancelInvoke("DropTrap");
                break;
            }
        }
    }

    protected void DetectPlayerBehind()
    {
        // Works like the forward ray but along -x, and it also accepts AIPlayer targets.
        Ray playerRay = new Ray(m_ThisTransform.position, Vector3.left);

        Physics.Raycast(playerRay, out aiVariables.m_BackwardHit, aiVariables.m_fBackwardRaycastDistance);
        m_RayBackwardCollider = aiVariables.m_BackwardHit.collider;

        if (m_RayBackwardCollider != null)
        {
            if (m_RayBackwardCollider.tag == "Player" || m_RayBackwardCollider.tag == "Ghost" || m_RayBackwardCollider.tag == "AIPlayer")
            {
                // DetectAndDestroy looks up the held power in the power decision list.
                DetectAndDestroy();
                CancelInvoke("DetectPlayerBehind");
            }
        }
        // Cleared on every poll, whether or not a target was found.
        aiVariables.m_bPowerUsed = false;
    }


    private void PopulateDecisionList(GameObject go)
    {
        m_PlatformListAi = GameManager.Instance.m_CurrentLevelPlatformList;
        // Replays every point already known to AIManager through AddDecisionPoint, so this must
        // come after the dictionary setup in ManagerInitialized.
        AIManager.instance.m_ListofDecisionMakingPoints.ForEach(AddDecisionPoint);
    }

    //Uses mangers to make decision behaviour
    public override void ManagerInitialized(GameObject go)
    {
        m_PlatformListAi = GameManager.Instance.m_CurrentLevelPlatformList;
        // Obstacle, JumpPoint and PlatformCheckPoint all draw from the gap list, each through its
        // own DecisionManager; power-ups use AIManager's list instead of the XML.
        decisionManagers = new Dictionary<ObjectType, DecisionManager> { 
            {ObjectType.Obstacle, new DecisionManager(aiVariables.m_GapDecisionList)},
            {ObjectType.PowerUp, new DecisionManager(AIManager.instance.m_PowerUpsDecision)},
            {ObjectType.Jumper , new DecisionManager(aiVariables.m_JumperDecisionList)},
            {ObjectType.JumpPoint , new DecisionManager(aiVariables.m_GapDecisionList)},
            {ObjectType.PlatformCheckPoint , new DecisionManager(aiVariables.m_GapDecisionList)},
            {ObjectType.Trap , new DecisionManager(aiVariables.m_TrapDecisionList)}
        };

        PopulateDecisionList(this.gameObject);

        m_TrapJunctionList = AIManager.instance.m_TrapJunction;
    }

    //Adding new decision Points
    public void AddDecisionPoint(DecisionMakingPoint point)
    {
        // Copies the shared point so the decision and distance drawn belong to this AI only.
        DecisionMakingPoint tempDMP = new DecisionMakingPoint(point.m_GlobalPosition, point.m_AssociatedTransform, point.m_ObjectType);

        // TakeDecision draws below the summed weights and stores the chosen decision and that
        // decision's distance, which AiCalculate compares against dx.
        decisionManagers[tempDMP.m_ObjectType].TakeDecision(tempDMP);
        m_LevelDecisionsList.Add(tempDMP);
    }

    public virtual void Dodge()
    {
        jump.lastButtonTime = Time.time;
    }

    public void DetectAndDestroy()
    {
        System.Random rand = new System.Random(System.DateTime.Now.Millisecond);
        // Next(1, 10) gives 1 to 9. An entry with m_fMin 0 and m_fMax 3 matches 1, 2 and 3, since
        // the test excludes the minimum.
        int randPowerShootingProb = rand.Next(1, 10);

        foreach (PowerDecisonProbability PowerResult in aiVariables.m_PowerDecisionList)
        {
            if (PowerResult.m_PowerType == m_CurrentPower.m_PowerType)
            {
                foreach (Power PowerDec in PowerResult.m_PowerList)
                {
                    // Every matching entry acts, so overlapping ranges can run more than one
                    // action.
                    if (randPowerShootingProb > PowerDec.m_fMin && randPowerShootingProb <= PowerDec.m_fMax)
                    {
                        switch (PowerDec.m_PowerDec)
                        {
                            case PowerDecision.ShootInstant:
                                PowerUp();
                                m_bPlayerSpotted = false;
                                break;
                            case PowerDecision.WaitAndShoot:
                                m_bPlayerSpotted = false;
                                Invoke("PowerUp", aiVariables.m_fWaitForShootTime);
                                break;
                            case PowerDecision.Retain:
                                // Retain fires the power after 10 s and leaves m_bPlayerSpotted
                                // set, so the forward ray does not call this again in the
                                // meantime.
                                Invoke("PowerUp", 10f);
                                break;
                            case PowerDecision.JumpAndShoot:
                                jump.lastButtonTime = Time.time;
                                PowerUp();
                                m_bPlayerSpotted = false;
                                break;
                        }
                    }
                }
                // Reset whenever the held power has an entry in the list, whether or not any range
                // matched.
                aiVariables.m_bPowerUsed = false;
            }
        }
    }
    #endregion ======================================================

    public void UsedTrapJunction()
    {
        // Lets the next trap power be decided again and stops any backward polling.
        m_bUsedTrapJunction = false;
        CancelInvoke("DetectPlayerBehind");
    }
    #endregion
}
