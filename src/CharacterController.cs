/// <summary>
/// Runs a 2D ragdoll character through a repeating cycle: standing, launch, air, landing or roll,
/// then standing again. It drives an Animator and reacts to the animation events that Animator
/// sends back. Update reads the controls each frame, turns presses and releases into animator
/// triggers and a tap count, and copies velocity, up direction and height into animator parameters.
/// FixedUpdate measures height, applies swipe nudges, rotation correction, fall-speed tiers,
/// downward force and the spin offset. While detached, checkForReattach lands the character if its
/// posture and the checkpoint allow it, and otherwise calls setAsHit. The flags attached,
/// launching, hit, tripped, rolling and jumpTapAmount gate most branches, and weaken and
/// releaseWeaken, often timed through Invoke, soften and restore the ragdoll between phases.
/// </summary>
public class CharacterController : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Built in Start with a reference to this controller and polled at the top of every Update.
    /// All press, release and swipe values read elsewhere in this class come from it.
    /// </summary>
    [UnityEngine.HideInInspector]
    public CharacterControls controls;

    /// <summary>
    /// Central ragdoll object used everywhere here: its animator receives every trigger and
    /// parameter, and its rigidbody, pins, muscles and ground layers back the physics checks.
    /// </summary>
    public MuscleRoot2D muscleRoot;
    public MuscleRootFlip2D muscleRootFlip;
    /// <summary>
    /// Tuned in adjustVariablesFromItem and applied in FixedUpdate only while falling after a
    /// second tap. Its return value becomes the RotationCorrectionDir animator parameter.
    /// </summary>
    public DirectionCorrector directionCorrector;
    /// <summary>
    /// Disabled on in-air presses and releases, on rolling and on hits, so that the player's input
    /// stops any extra flip rotation.
    /// </summary>
    public AngularVelocityBooster2D flipVelocityBooster;
    public AngularVelocityBooster2D rollVelocityBooster;
    /// <summary>
    /// handleSpinning writes its rotationOffset to play the Spin trick, and resets it to identity
    /// when the spin ends.
    /// </summary>
    public CopyTransform spinRoot;
    /// <summary>
    /// Applies the launch velocity for Standing and Running takeoffs. jumpVelocitySyncBackflip
    /// takes over for StandingBackflip takeoffs.
    /// </summary>
    public VelocitySync2D jumpVelocitySync;
    public VelocitySync2D jumpVelocitySyncBackflip;
    public VelocitySync2D rollVelocitySync;

    /// <summary>
    /// Shown during the prepare_* animation events. Its transform.up at the jump_record_direction_*
    /// event becomes jumpDirection, which shapes the launch force.
    /// </summary>
    public UnityEngine.GameObject arrowObjectFrontflip;
    public UnityEngine.GameObject arrowObjectBackflip;

    /////// CHARACTER PERKS
    private TakeoffType takeoffType;
    /// <summary>
    /// Trick perks. prepareTrick fills these from the current trick's data, falling back to
    /// defaults when a value is missing or unparsable.
    /// </summary>
    private FlipDirection flipDirection;
    private Tuck tuck;
    private Item trick;
    private bool inverseRotation;

    /// <summary>
    /// Transforms of named muscles, fetched in Start. torsoUpperPoint gives the body's up direction
    /// for landing and rotation checks.
    /// </summary>
    private UnityEngine.Transform torsoUpperPoint;
    private UnityEngine.Transform kneePoint;
    private UnityEngine.Transform elbowPoint;
    private UnityEngine.Transform headPoint;

    /// <summary>
    /// Found among child objects when not assigned. It is reset at the jump_deattach event so that
    /// flips count from takeoff.
    /// </summary>
    public FlipCounter2D flipCounter;
    /// <summary>
    /// Snapshot of the flip count at the last release while airborne. launch resets it to 0.
    /// </summary>
    protected float flipCountAtLastRelease;
    /// <summary>
    /// Found among child objects when unassigned, then given fixed limits in Start.
    /// </summary>
    public StationaryMeter stationaryMeter;

    public UnityEngine.TrailRenderer directionTrail;
    /// <summary>
    /// Two points whose offset is projected onto the sideways direction of travel to size the trail
    /// in updateTrail.
    /// </summary>
    public UnityEngine.Transform[] directionTrailWidthObjects = new UnityEngine.Transform[2];

    /// <summary>
    /// Appended to the groan and win clip names, so each character can have its own voice set.
    /// </summary>
    public string soundFXSuffix = string.Empty;

    /// <summary>
    /// Fall tiers in ascending severity. The integer value indexes fallSpeedLimits, and Amount only
    /// marks the count.
    /// </summary>
    public enum FallSpeed
    {
        Ok,
        RollNeeded,
        Fatal,
        Amount
    }

    /// <summary>
    /// Downward-speed thresholds between adjacent tiers: entry i separates tier i from tier i+1. At
    /// 10 units/s down the tier goes Ok to RollNeeded because 10 &gt; 8. Above 16 it steps on to
    /// Fatal. Falling back under 8 returns RollNeeded to Ok. The tier moves at most one step per
    /// physics step.
    /// </summary>
    public static float[] fallSpeedLimits = new float[] { 8.0f, 16.0f };

    /// <summary>
    /// Starts true, so the attach call at the end of Start returns immediately unless something
    /// detached the character first.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool attached = true;

    //Joints that are attached to index-0 physics body that are responsible for holding the ragdoll on
    //these should be destroyed at the time of energy hit or hit instead of jointbrakes
    public UnityEngine.Joint2D[] breakOnHitJoints;

    /// <summary>
    /// Set in prepareLaunch and cleared by launch, hits, trips and out-of-bounds. While set, the
    /// root is held to the ground and jump_deattach is accepted.
    /// </summary>
    private bool launching;
    /// <summary>
    /// Set by the jump_launch_complete event, cleared at launch and on a hit.
    /// </summary>
    private bool launchComplete;

    /// <summary>
    /// Once set, press handling, reattaching and spinning stop. attach is the only place that
    /// clears it.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool hit;
    [UnityEngine.HideInInspector]
    public bool outOfBounds;
    [UnityEngine.HideInInspector]
    public bool rolling;
    [UnityEngine.HideInInspector]
    public bool walking;
    [UnityEngine.HideInInspector]
    public bool landing;
    /// <summary>
    /// Cleared only by the tripped_complete animation event, which also restarts reattaching.
    /// </summary>
    private bool tripped;

    public bool debug;
    /// <summary>
    /// Only stored and returned through setCurrentProto and getCurrentProto.
    /// </summary>
    private UnityEngine.GameObject currentProto;
    private UnityEngine.ParticleSystem hitEmitter;
    private UnityEngine.ParticleSystem deathEmitter;
    private UnityEngine.ParticleSystem landingEmitter;

    //////////////////// Runtime variables
    private float walkStartTime;
    /// <summary>
    /// Reset to 0 by attach. gotHardCollision treats a walker above 0.75 as fast enough for a hit.
    /// </summary>
    private float walkSpeed;
    private const float maxWalkSpeed = 1.0f;

    /// <summary>
    /// The posture score from getLandingPerfection at touchdown. It is reported to the mode manager
    /// when the landing or roll finishes.
    /// </summary>
    private float landingPerfection = 1.0f;
    private bool perfectLanding;
    private float rollStartTime;
    /// <summary>
    /// Set by reJump so that the next standing launch gets an extra 0.5 horizontal push; launch
    /// clears it.
    /// </summary>
    private bool reJumped;
    [UnityEngine.HideInInspector]
    public FallSpeed fallSpeed;
    [UnityEngine.HideInInspector]
    public bool reattaching;

    private bool spinning;
    /// <summary>
    /// Spin progress from 0 to 1, advanced in handleSpinning.
    /// </summary>
    private float spinState;
    /// <summary>
    /// Counts spins that reached the end of their cycle without a hit or out-of-bounds.
    /// </summary>
    private int succesfullSpinAmount;

    [UnityEngine.HideInInspector]
    public bool primary;
    [UnityEngine.HideInInspector]
    public bool multiplayer;
    [UnityEngine.HideInInspector]
    public bool noSway;

    ///////////// Last jump variables
    [UnityEngine.HideInInspector]
    public float lastJumpHeight;
    [UnityEngine.HideInInspector]
    public float lastJumpFlips;
    [UnityEngine.HideInInspector]
    public int lastJumpPickedUpCoinAmount;
    [UnityEngine.HideInInspector]
    public float lastJumpXPosition;

    /// <summary>
    /// Counts presses since the last startStandingJump. The first press takes off. A count of 2 or
    /// more means the player pressed again in the air, which enables rotation correction, downward
    /// force and weakening.
    /// </summary>
    private int jumpTapAmount;
    /// <summary>
    /// Incremented once per launch. It raises standing backflip power and decides which tutorial
    /// pages appear.
    /// </summary>
    private int jumps;
    private bool usedTrickInThisJump;
    private bool nudgedWhileJump;
    /// <summary>
    /// Set at jump_deattach. For 1 second after it, gotHardCollision ignores all collisions so that
    /// takeoff contacts do not count as hits.
    /// </summary>
    private float lastLaunchTime;
    /// <summary>
    /// Launch position, used later to measure how far the landing point lies below it.
    /// </summary>
    private UnityEngine.Vector2 lastLaunchPosition;
    private float lastLandingTime;
    private float lastLandingSpeed;
    private float lastLandingSpeedX;

    public bool _nudgedWhileJump
    {
        get { return nudgedWhileJump; }
    }

    public int _jumpTapAmount
    {
        get { return jumpTapAmount; }
    }

    private float currentHeight;
    private UnityEngine.Vector2 currentFloorPoint;

    public bool _hit
    {
        get { return hit; }
    }

    /// <summary>
    /// Holds -1 whenever rotation correction is not active.
    /// </summary>
    private float currentRotationCorrectDir;

    /// <summary>
    /// Set when the key is still held at launch completion. Update then replays it as a fresh press
    /// once launching is false.
    /// </summary>
    private bool buttonDownOnLaunch;
    /// <summary>
    /// True from startStandingJump until prepareLaunch. While set, the first press starts the
    /// launch instead of counting as a held press.
    /// </summary>
    private bool standingJumpStarted;

    public bool _usedTrickInThisJump
    {
        get { return usedTrickInThisJump; }
    }

    public float _currentHeight
    {
        get { return currentHeight; }
    }

    //Calculated run-time variables
    protected UnityEngine.Vector3 currentBalanceCenter;
    private UnityEngine.AnimationState swayAnimationState;
    /// <summary>
    /// Smoothed trail width, kept between frames for the Lerp in updateTrail.
    /// </summary>
    private float trailWidth;
    /// <summary>
    /// Time of the latest slide contact, used to space out slide reactions.
    /// </summary>
    protected float lastSlideTime;
    /// <summary>
    /// Arguments kept for the delayed weakenDelayed call scheduled by weakenAfter.
    /// </summary>
    private float weakenAfterMuscles;
    private float weakenAfterPins;
    private float weakenAfterDamp;

    public void setCurrentProto(UnityEngine.GameObject to)
    {
        currentProto = to;
    }

    public UnityEngine.GameObject getCurrentProto()
    {
        return currentProto;
    }

    /// <summary>
    /// Computes a balance center before the first physics step so that checks made before
    /// FixedUpdate have a valid point.
    /// </summary>
    private void Awake()
    {
        recalculateFloorpoint();
    }

    /// <summary>
    /// Order matters: prepareTrick must set takeoffType before startStandingJump picks its animator
    /// trigger, and the muscle transforms must exist before the first FixedUpdate uses
    /// torsoUpperPoint.
    /// </summary>
    private void Start()
    {
        controls = new CharacterControls(this);
        // A broken ragdoll spring joint detaches the character through jointBrakes.
        muscleRoot.jointBrakes.AddListener(jointBrakes);

        if (flipCounter == null)
            flipCounter = GetComponentInChildren<FlipCounter2D>();

        if (stationaryMeter == null)
            stationaryMeter = GetComponentInChildren<StationaryMeter>();

        if (stationaryMeter != null)
        {
            // Stationary limits: 0.3 s, 1 unit/s of movement and 180 degrees/s of rotation.
            stationaryMeter.rbMaxTimeStationary = 0.3f;
            stationaryMeter.rbMovementLimitPerSecond = 1.0f;
            stationaryMeter.rbRotationLimitPerSecond = 180.0f;
        }

        // Emitters are fetched by name from a shared particle registry and moved to the contact or
        // landing point before each play.
        hitEmitter = ParticleEffects.i.get("Hit");
        deathEmitter = ParticleEffects.i.get("Death");
        landingEmitter = ParticleEffects.i.get("Landing");

        torsoUpperPoint = muscleRoot.getMuscle("Arm").transform;
        elbowPoint = muscleRoot.getMuscle("Wrist").transform;
        kneePoint = muscleRoot.getMuscle("Calf").transform;
        headPoint = muscleRoot.getMuscle("Head").transform;

        // Starts the animator grounded and not in an entry pose, with the sway setting taken from
        // noSway.
        muscleRoot.animator.SetBool("bool_onair", false);
        muscleRoot.animator.SetBool("bool_entry", false);
        muscleRoot.animator.SetBool("noSway", noSway);
        deactivateArrow();
        prepareTrick();

        GameManager.i.modeManager.onCharacterStanding(this);
        startStandingJump();
        attach();
    }

    #region Trick Editor adjusted variables per character start

    /// <summary>
    /// Turns leveled item values into tuning. Jump and tuck power each become the value minus an
    /// offset: jump_power 1.25 gives 1.0 and 1.5 gives 1.25, while tuck_power 1.35 gives 1.0. The
    /// muscle multipliers and jitter use *= and multiply, so calling this twice compounds them.
    /// </summary>
    public void adjustVariablesFromItem(LeveledValueItem leveledItem)
    {
        leveledValueJumpPower = (leveledItem.getLeveledValue("jump_power")._value - 1 - 0.25f) * 1 + 1;
        leveledValueTuckPower = (leveledItem.getLeveledValue("tuck_power")._value - 1 - 0.35f) * 1 + 1;
        directionCorrector.correctionArea = 2;
        directionCorrector.correctionHeightGradient = -1;
        // Correction strength and damping scale with tuck power. Both are then scaled again by the
        // balance factor below.
        directionCorrector.dirCorrectionMultiply = 5.5f * leveledValueTuckPower;
        directionCorrector.dirCorrectionDamp = 1f * leveledValueTuckPower;
        directionCorrector.dirCorrectionDampAll = 0.3f;
        directionCorrector.dirCorrectionCenterSmooth = 0.05f;
        directionCorrector.logarithmicForce = true;
        directionCorrector.dirCorrectionMultiply *= leveledValueBalance; //Balance
        directionCorrector.dirCorrectionDamp *= leveledValueBalance; //Balance

        // Per-character multipliers with a default of 1, so a character without these keys keeps
        // the muscle root's settings.
        muscleRoot.muscleDampingMultiplier *= GameManager.i._currentCharacter._data.getFloat("muscleDampingMultiplier", 1f);
        muscleRoot.muscleFrequencyMultiplier *= GameManager.i._currentCharacter._data.getFloat("muscleFrequencyMultiplier", 1f) * leveledValueTuckPower;
        muscleRoot.jitterOverride.multiply(GameManager.i._currentCharacter._data.getFloat("muscleJitterMultiplier", 1f) * leveledValueConfidence); //Confidence
        muscleRoot.jitterFrequencyOverride.multiply(GameManager.i._currentCharacter._data.getFloat("muscleJitterFrequencyMultiplier", 1f));

        soundFXSuffix = GameManager.i._currentCharacter._data.getString("SoundFXSuffix");

        // Both velocity syncs get the same smoothing and apply time, so front and back takeoffs
        // blend in alike.
        jumpVelocitySyncBackflip.angularSmooth = 0.3f;
        jumpVelocitySyncBackflip.applyTime = 0.15f;
        jumpVelocitySync.angularSmooth = 0.3f;
        jumpVelocitySync.applyTime = 0.15f;

        if(debug)
        {
            UnityEngine.Debug.Log("LeveledValues:\n" +
            "JumpPower: " + leveledValueJumpPower + "\n" +
            "TuckPower: " + leveledValueTuckPower + "\n" +
            "Confidence: " + leveledValueConfidence + "\n" +
            "Balance: " + leveledValueBalance);
        }

    }

    /// <summary>
    /// Every factor starts at 1, so the multiplications in adjustVariablesFromItem are neutral
    /// until values are assigned.
    /// </summary>
    private float leveledValueConfidence = 1;
    private float leveledValueBalance = 1;
    private float leveledValueJumpPower = 1;
    private float leveledValueTuckPower = 1;
    #endregion

    /// <summary>
    /// Resets per-jump input state and arms the standing takeoff animation. It runs from Start and
    /// from the landing_complete event, so every landing returns the character to a ready pose with
    /// zero taps.
    /// </summary>
    public void startStandingJump()
    {
        if(takeoffType == TakeoffType.StandingBackflip)
        {
            muscleRoot.animator.SetTrigger("StartedStandingBackflip");
        }
        else
        {
            muscleRoot.animator.SetTrigger("StartedStandingFrontflip");
        }
        muscleRoot.animator.SetBool("standingJump", true);
        standingJumpStarted = true;
        buttonDownOnLaunch = false;
        jumpTapAmount = 0;
        muscleRoot.animator.SetInteger("JumpTapAmount", 0);
        nudgedWhileJump = false;
        muscleRoot.animator.SetTrigger("AutoTuck");

        // Shows the base tutorial pages. The DoubleFlip page waits for the third jump and only
        // appears when no other page is active and it has not been completed.
        SingletonMonoBehaviour<Tutorials>.i.showPage("ClickToJump");
        SingletonMonoBehaviour<Tutorials>.i.showPage("LandingFail");
        SingletonMonoBehaviour<Tutorials>.i.showPage("LandingSuccess");
        SingletonMonoBehaviour<Tutorials>.i.showPage("NudgeInfo");
        SingletonMonoBehaviour<Tutorials>.i.showPage("ShowAgain");

        if (jumps >= 3 && !SingletonMonoBehaviour<Tutorials>.i.isAnyPagesActive() && !SingletonMonoBehaviour<Tutorials>.i.isPageComplete("DoubleFlip"))
        {
            SingletonMonoBehaviour<Tutorials>.i.showPage("DoubleFlip");
        }

        GameManager.i.modeManager.userActivated(this);

        // Button hints stay up for the first three jumps, and while any tutorial page is active.
        // launch hides them again.
        if (jumps < 3 || SingletonMonoBehaviour<Tutorials>.i.isAnyPagesActive())
        {
            SingletonMonoBehaviour<GameHud>.i.showDisplay("ButtonTutorials");
        }
    }

    /// <summary>
    /// Shows only the arrow matching the current takeoff. Called by the prepare_backflip and
    /// prepare_frontflip events.
    /// </summary>
    private void activateArrow()
    {
        if(takeoffType == TakeoffType.StandingBackflip)
        {
            arrowObjectBackflip.SetActive(true);
        }
        else
        {
            arrowObjectFrontflip.SetActive(true);
        }
    }

    private void deactivateArrow()
    {
        arrowObjectBackflip.SetActive(false);
        arrowObjectFrontflip.SetActive(false);
    }

    /// <summary>
    /// Per-frame input handling and animator feed. Physics responses to the same input happen in
    /// FixedUpdate.
    /// </summary>
    private void Update()
    {
        controls.update();

        // Replays a press held through launch completion as a new press on the first frame that
        // launching is false. This makes it count as the in-air second tap.
        if(buttonDownOnLaunch && !launching)
        {
            controls.actionKeyPressedNow = true;
            buttonDownOnLaunch = false;
            if(debug)
            {
                UnityEngine.Debug.Log("Delayed launch press activated " + UnityEngine.Time.frameCount);
            }
        }
        

        if (!hit && !tripped)
        {
            // A fresh press always counts. A held key counts only while standing idle (attached,
            // not launching or landing, no standing jump armed), and then it is counted on every
            // frame it stays held.
            if (controls.actionKeyPressedNow || (attached && controls.actionKeyPressed && !launching && !landing && !standingJumpStarted))
            {
                muscleRoot.animator.SetTrigger("ActionDown");
                muscleRoot.animator.ResetTrigger("ActionUp");
                jumpTapAmount++;
                muscleRoot.animator.SetInteger("JumpTapAmount", jumpTapAmount);
                // A second or later press in the air stops the flip boost, loosens the muscles to
                // 0.25 and hides the landing hint pages.
                if (jumpTapAmount >= 2 && !attached && !rolling && !walking)
                {
                    flipVelocityBooster.disable();
                    if (!hit && !attached && !launching)
                        weaken(0.25f);

                    SingletonMonoBehaviour<Tutorials>.i.hidePage("StartLanding");
                    SingletonMonoBehaviour<Tutorials>.i.hidePage("DoubleFlipPress");
                }

                // The first press after startStandingJump begins the launch sequence. The
                // animation then raises the deattach and launch events.
                if (attached && standingJumpStarted)
                {
                    prepareLaunch();
                }

                // The Spin tuck starts a spin on any airborne press that is not already spinning.
                if (!attached && !launching && tuck == Tuck.Spin && !spinning)
                {
                    startSpin();
                }
            }
        }

        
        // A release in the air mirrors the second-press handling. It also snapshots the flip
        // count, unless the character is rolling or walking.
        if (controls.actionKeyReleasedNow && !hit && !tripped)
        {       
            muscleRoot.animator.SetTrigger("ActionUp");
            muscleRoot.animator.ResetTrigger("ActionDown");
            if (!rolling && !walking)
            {
                flipVelocityBooster.disable();
                if (!hit && !attached && !launching)
                    weaken(0.25f);

                flipCountAtLastRelease = flipCounter._flips;
            }
        }

        // The tuck pose bools are refreshed only on press and release edges. Spin, Airwalk,
        // Superhero, Relax and None set none of them.
        if (controls.actionKeyPressedNow || controls.actionKeyReleasedNow)
        {
            muscleRoot.animator.SetBool("bool_tuck", tuck == Tuck.Tight);
            muscleRoot.animator.SetBool("bool_pike", tuck == Tuck.Pike);
            muscleRoot.animator.SetBool("bool_layout", tuck == Tuck.Layout);
            muscleRoot.animator.SetBool("bool_grab", tuck == Tuck.Grab);
            muscleRoot.animator.SetBool("bool_grab_one_leg", tuck == Tuck.GrabOneLeg);
            muscleRoot.animator.SetBool("bool_xout", tuck == Tuck.XOut);
        }

        muscleRoot.animator.SetBool("hit", hit);
        muscleRoot.animator.SetFloat("RotationCorrectionDir", currentRotationCorrectDir);

        // Speeds are only written while detached, so the animator keeps the last airborne values
        // while attached.
        if (!attached)
        {
            muscleRoot.animator.SetFloat("YSpeed", muscleRoot.rigidbody2D.velocity.y);
            muscleRoot.animator.SetFloat("XSpeed", muscleRoot.rigidbody2D.velocity.x);
        }

        UnityEngine.Vector2 up = muscleRoot.getUpDirection();
        muscleRoot.animator.SetFloat("UpX", up.x);
        muscleRoot.animator.SetFloat("UpY", up.y);
        muscleRoot.animator.SetFloat("currentHeight", currentHeight);

        muscleRoot.animator.SetFloat("float_speedy", muscleRoot.rigidbody2D.velocity.y);
        muscleRoot.animator.SetFloat("float_height", currentHeight);
        muscleRoot.animator.SetFloat("float_angularvelocity", muscleRoot.rigidbody2D.angularVelocity);

        updateTrail();
    }

    public void startFlipRotationBoost()
    {
    }

    /// <summary>
    /// Trail width is the trail-width line projected onto the direction 90 degrees counterclockwise
    /// from velocity, Cross(forward, v). Below speed 6 it is scaled down linearly, so speed 3
    /// halves it. The result is eased 30% toward the new value each frame. At zero velocity the
    /// previous width stays.
    /// </summary>
    public void updateTrail()
    {
        if (directionTrail == null)
            return;

        UnityEngine.Vector3 trailWidthLine = directionTrailWidthObjects[0].position - directionTrailWidthObjects[1].position;

        float vel = muscleRoot.rigidbody2D.velocity.magnitude;
        if (vel > 0f)
        {
            UnityEngine.Vector3 velDir = muscleRoot.rigidbody2D.velocity / vel;
            float sideWidthDot = UnityEngine.Vector3.Dot(UnityEngine.Vector3.Cross(UnityEngine.Vector3.forward, velDir), trailWidthLine);
            if (vel < 6)
            {
                sideWidthDot *= vel / 6;
            }
            trailWidth = UnityEngine.Mathf.Lerp(trailWidth, sideWidthDot, 0.3f);
        }
         
        directionTrail.startWidth = trailWidth;
    }

    /// <summary>
    /// The floor point starts at the balance center. FixedUpdate then replaces its y with the
    /// ground hit below.
    /// </summary>
    private void recalculateFloorpoint()
    {
        currentBalanceCenter = muscleRoot.calculateBalanceSupportCenter();
        currentFloorPoint = currentBalanceCenter;
    }

    /// <summary>
    /// The local RaycastHit2D named hit hides the field of the same name, which is why the field is
    /// read as this.hit in this method.
    /// </summary>
    private void FixedUpdate()
    {
        recalculateFloorpoint();

        //Measuring height of character on air (used to scale tricks)
        UnityEngine.RaycastHit2D hit = UnityEngine.Physics2D.CircleCast(muscleRoot.transform.position, 0.4f, UnityEngine.Vector3.down, UnityEngine.Mathf.Infinity, muscleRoot.groundLayers);
        if (hit.collider != null)
        {
            currentHeight = UnityEngine.Vector2.Distance(muscleRoot.transform.position, hit.point);
            currentFloorPoint.y = hit.point.y;
        }

        if (!this.hit && !attached)
        {
            // The horizontal swipe pushes 1:1. The vertical part is -0.5 times the swipe clamped
            // to at most 0, so nudges can push down but never up. Only pushes with squared size
            // above 30 apply: a swipe of (6,0) gives 36 and applies, while (5,0) gives 25 and does
            // not.
            if (controls.actionKeyPressed || controls.actionKeyReleasedNow)
            {
                UnityEngine.Vector3 force = new UnityEngine.Vector3();
                force.x = controls.actionSwipeAmountPerFrame.x * 1f;
                force.y = UnityEngine.Mathf.Min(0, -controls.actionSwipeAmountPerFrame.y * 0.5f);

                if(force.sqrMagnitude > 30.0f)
                {
                    muscleRoot.applyCombinedForce(force);

                    // Marks the jump as nudged only when the accumulated horizontal swipe exceeds
                    // 1, which later completes the NudgeInfo tutorial.
                    if (UnityEngine.Mathf.Abs(controls.actionSwipeAmount.x) > 1)
                        nudgedWhileJump = true;
                }

            }
        }

         //Compansate angular velocity to direction player has swiped
        if (!this.hit && jumpTapAmount >= 2 && !attached && !rolling && !launching)
        {
            UnityEngine.Vector2 vel = muscleRoot.rigidbody2D.velocity;
            if (vel.y < 0)
            {
                UnityEngine.Vector2 dir = getOptimalDir();

                // The body's up direction is taken from the balance center to the upper torso, so
                // it follows the torso rather than the root transform.
                UnityEngine.Vector2 up = (torsoUpperPoint.position - currentBalanceCenter).normalized;
                currentRotationCorrectDir = directionCorrector.applyCorrection(up, dir, currentHeight, 1, 1);
            }
            else
                currentRotationCorrectDir = -1;
        }
        else
            currentRotationCorrectDir = -1;

        if (!attached)
        {
            if(reattaching)
                checkForReattach();

            if (!rolling)
            {
                // speedy is positive when falling. The tier is read once before both checks, so
                // the thresholds rise strictly and at most one change happens per step. The
                // highest tier is 2, which is not below the two-entry table length, so there is no
                // further rise.
                float speedy = -muscleRoot.rigidbody2D.velocity.y;
                int currentFallSpeed = (int)fallSpeed;
                if (currentFallSpeed < fallSpeedLimits.Length)
                {
                    if (speedy > fallSpeedLimits[currentFallSpeed])
                    {
                        setFallSpeed((FallSpeed)(currentFallSpeed + 1));
                    }
                }

                if (currentFallSpeed > 0)
                {
                    if (speedy < fallSpeedLimits[currentFallSpeed - 1])
                    {
                        setFallSpeed((FallSpeed)(currentFallSpeed - 1));
                    }
                }
            }
        }

        //Downward force
        if(!attached && !launching && jumpTapAmount >= 2 && controls.actionKeyPressed)
        {
            if (LevelDetails.i.levelGenerator._currentCheckPoint.isPointOver(muscleRoot.rigidbody2D.position))
            {
                muscleRoot.applyCombinedForce(new UnityEngine.Vector2(0, -10));
            }
        }

        // While standing or winding up, the root is pulled back over its grounded center each
        // physics step so that the ragdoll stays planted.
        if (attached || launching)
        {
            muscleRoot.returnRootPositionToGroundedCenterpoint(true, false, -1, 0.25f, true, false);
        }

        handleSpinning();
    }

    /// <summary>
    /// The animator gets one bool per non-Ok tier. Ok is expressed by both being false.
    /// </summary>
    protected void setFallSpeed(FallSpeed to)
    {
        fallSpeed = to;
        muscleRoot.animator.SetBool("FallSpeed.RollNeeded", to == FallSpeed.RollNeeded);
        muscleRoot.animator.SetBool("FallSpeed.Fatal", to == FallSpeed.Fatal);

        if (debug)
        {
            UnityEngine.Debug.Log("FallSpeed: " + to + " " + muscleRoot.rigidbody2D.velocity.y);
        }
    }

    /// <summary>
    /// Ignored after a hit, trip or out-of-bounds, or while already spinning. It restarts progress
    /// at 0.
    /// </summary>
    public void startSpin()
    {
        if (hit || outOfBounds || tripped)
            return;

        if (spinning)
            return;

        spinState = 0;
        spinning = true;
        muscleRoot.animator.SetBool("bool_spinning", true);
        if (debug)
        {
            UnityEngine.Debug.Log("Start Spin");
        }
    }

    /// <summary>
    /// Reports a spin only for its first 70% of progress, which is about 39 physics steps of the
    /// roughly 56 per cycle.
    /// </summary>
    public bool isSpinning()
    {
        return spinning && spinState < 0.7f;
    }

    /// <summary>
    /// Progress advances 0.018 per physics step, so a cycle reaches 1 on step 56. The offset eases
    /// out as (1-(1-s)^1.5)*360 around Y: at s=0.5 it is (1-0.354)*360 ≈ 233 degrees.
    /// </summary>
    private void handleSpinning()
    {
        if (spinning)
        {
            spinState += 0.018f;

            if (debug)
            {
                UnityEngine.Debug.Log("Spinning " + spinState);
            }

            if (spinState >= 1.0f)
            {
                if (!hit && !outOfBounds)
                    succesfullSpinAmount++;

                // Holding the key with the Spin tuck loops another cycle. Otherwise the spin ends
                // and the visual offset clears.
                if (controls.actionKeyPressed && tuck == Tuck.Spin)
                {
                    spinState = 0;
                }
                else
                {
                    spinning = false;
                    spinState = 0;
                    spinRoot.rotationOffset = UnityEngine.Quaternion.identity;
                    muscleRoot.animator.SetBool("bool_spinning", false);
                }
            }
            else
            {
                float offset = (1.0f - spinState);
                offset = UnityEngine.Mathf.Pow(offset, 1.5f);

                offset = (1.0f - offset) * 360.0f;
                spinRoot.rotationOffset = UnityEngine.Quaternion.Euler(0, offset, 0);
            }
        }
    }

    /// <summary>
    /// Drops the pins that hold the ragdoll to the ground and schedules reattach checks 0.5 s
    /// later. The fall tier starts fresh at Ok.
    /// </summary>
    protected void deattach()
    {
        if (!attached)
            return;

        if (debug)
        {
            UnityEngine.Debug.Log("Deattaching");
        }

        muscleRoot.dropAllPins();
        attached = false;
        muscleRoot.animator.SetBool("Attached", attached);

        startReattachingAfter(0.5f);
        deactivateArrow();
        setFallSpeed(FallSpeed.Ok);
    }

    /// <summary>
    /// Weakens muscles to 0.35 and pins to 1 for the landing animation. The weakening is released
    /// at landing_complete.
    /// </summary>
    public void setLanded()
    {
        muscleRoot.animator.SetTrigger("Landed");
        weaken(0.35f, 1f);
        landing = true;
    }

    /// <summary>
    /// Re-pins the ragdoll and clears hit, the only place hit resets. Stale Sliding, Launch and
    /// Action triggers are reset so they cannot fire in the grounded state.
    /// </summary>
    protected void attach()
    {
        if (attached)
            return;

        stopReattaching();

        muscleRoot.attachAllPins();
        attached = true;
        muscleRoot.animator.SetBool("Attached", attached);

        muscleRoot.animator.ResetTrigger("Sliding");
        muscleRoot.animator.ResetTrigger("Launch");
        muscleRoot.animator.ResetTrigger("ActionUp");
        muscleRoot.animator.ResetTrigger("ActionDown");
        LevelDetails.i.cameraManager.resetLookAtObjects(true);
        setFallSpeed(FallSpeed.Ok);
        hit = false;
        walkSpeed = 0;
    }

    /// <summary>
    /// Scheduled by method name through Invoke, so renaming startReattaching breaks this silently.
    /// </summary>
    public void startReattachingAfter(float time)
    {
        Invoke("startReattaching", time);
    }

    /// <summary>
    /// Does nothing after a hit. Otherwise it cancels any pending scheduled call and turns on
    /// per-step reattach checks.
    /// </summary>
    public void startReattaching()
    {
        if (hit)
            return;

        CancelInvoke("startReattaching");
        reattaching = true;
    }

    public void stopReattaching()
    {
        CancelInvoke("startReattaching");
        reattaching = false;
    }

    /// <summary>
    /// Casts from the balance center raised by height along dir for distance units against the
    /// ground layers. It returns false when anything is hit.
    /// </summary>
    public bool isSpaceAtSide(UnityEngine.Vector2 dir, float height = 0.3f, float distance = 2.5f)
    {
        UnityEngine.Vector2 pos = currentBalanceCenter;
        pos.y += height;

        UnityEngine.RaycastHit2D ray = UnityEngine.Physics2D.Raycast(pos, dir, distance, muscleRoot.groundLayers);
        if (ray.collider != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Casts down from a point xDistance to the side and floorTop above the balance center, over
    /// floorTop+floorBottom. With the defaults it looks for ground from 0.3 above to 1.2 below the
    /// center.
    /// </summary>
    public bool isFloorAtSide(float xDistance, float floorTop = 0.3f, float floorBottom = 1.2f)
    {
        UnityEngine.Vector2 pos = currentBalanceCenter;
        pos.y += floorTop;
        pos.x += xDistance;

        UnityEngine.RaycastHit2D ray = UnityEngine.Physics2D.Raycast(pos, UnityEngine.Vector2.down, floorTop + floorBottom, muscleRoot.groundLayers);
        if (ray.collider == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks ahead in the direction of travel: left for backflips, right otherwise.
    /// </summary>
    public bool isSpaceForRoll()
    {
        bool backflip = flipDirection == FlipDirection.Back;
        if (!isSpaceAtSide(backflip ? UnityEngine.Vector2.left : UnityEngine.Vector2.right))
            return false;

        return true;
    }

    /// <summary>
    /// Called each physics step while detached and reattaching. Posture must pass isOkToLand first,
    /// then the root must reach the ground. Only after both does the landing count and get judged.
    /// </summary>
    public void checkForReattach()
    {
        if (hit)
            return;

        if (isOkToLand())
        {
            // Rolling uses a deeper offset, -0.5 against -0.2, and passes rolling into the
            // grounding call.
            if(muscleRoot.returnRootPositionToGroundedCenterpoint(false, true, rolling ? -0.5f : -0.2f, 0.15f, false, rolling, null))
            {
                lastLandingTime = UnityEngine.Time.time;
                lastLandingSpeed = muscleRoot.rigidbody2D.velocity.magnitude;
                lastLandingSpeedX = muscleRoot.rigidbody2D.velocity.x;
                landingPerfection = getLandingPerfection();
                perfectLanding = false;
                CheckPoint cp = LevelDetails.i.levelGenerator._currentCheckPoint;
                UnityEngine.Vector3 landingPoint = muscleRoot._latestGroundReturnHit;
                bool cpLandingsuccess = cp.isPointInside(landingPoint);

                if (!cpLandingsuccess)
                {
                    GameManager.i.modeManager.onCharacterFailedToHitTarget(this);
                }

                landingEmitter.transform.position = landingPoint;
                landingEmitter.Play();

                // A landing fails on a poor posture, a point outside the checkpoint or when not in
                // game. isOkToLand already needed above 0.6 when not rolling, so the 0.5 limit can
                // only trigger while rolling, which needs just 0.35.
                if (landingPerfection < 0.5f || !cpLandingsuccess || !GameManager.i.isInGame)
                {
                    setAsHit(currentBalanceCenter, muscleRoot.rigidbody2D.velocity.magnitude);
                }
                else
                {
                    float dist = LevelDetails.i.levelGenerator._currentCheckPoint.getPointDistanceFromCenter(landingPoint);
                    // Perfect needs both a landing within 0.3 of the checkpoint center and a
                    // posture score above 0.8.
                    perfectLanding = UnityEngine.Mathf.Abs(dist) < 0.3f && landingPerfection > 0.8f;
                    cp.setComplete(perfectLanding);

                    // Records stats before attaching, so flip and position values are still those
                    // of the flight. setLanded's weakening then applies to the reattached body.
                    recordSuccesfullLanding();
                    recalculateFloorpoint();
                    setLanded();
                    attach();
                    SingletonMonoBehaviour<SoundFXManager>.i.play("CorrectLanding");
                }
            }
        }
    }

    /// <summary>
    /// Jump height is how far the landing point lies below the launch point, clamped at 0. Landing
    /// higher than takeoff records 0.
    /// </summary>
    private void recordSuccesfullLanding()
    {
        lastJumpHeight = UnityEngine.Mathf.Max(0, lastLaunchPosition.y - muscleRoot.rigidbody2D.position.y);
        lastJumpFlips = UnityEngine.Mathf.CeilToInt(flipCounter._ceiledFlips);
        if(perfectLanding)
        {
            SingletonMonoBehaviour<GameHud>.i.showDisplay("PerfectInfo");
        }

        // Flips are ceiled first, so 1.2 flips records 2 and counts as a double flip here.
        if(lastJumpFlips > 1.5f)
        {
            SingletonMonoBehaviour<Tutorials>.i.markPageShown("DoubleFlip");
        }
        else
        {
            SingletonMonoBehaviour<Tutorials>.i.hidePage("DoubleFlip");
            SingletonMonoBehaviour<Tutorials>.i.hidePage("DoubleFlipWait");
            SingletonMonoBehaviour<Tutorials>.i.hidePage("DoubleFlipPress");
        }

        SingletonMonoBehaviour<Tutorials>.i.markPageShown("ClickToJump");
        SingletonMonoBehaviour<Tutorials>.i.markPageShown("RotateInAir");
        SingletonMonoBehaviour<Tutorials>.i.markPageShown("StartLanding");
        SingletonMonoBehaviour<Tutorials>.i.markPageShown("LandingSuccess");
        SingletonMonoBehaviour<Tutorials>.i.markPageShown("LandingFail");

        if (nudgedWhileJump)
        {
            SingletonMonoBehaviour<Tutorials>.i.markPageShown("NudgeInfo");
        }
    }

    /// <summary>
    /// attach clears hit and re-pins, so rolling always starts from a grounded state.
    /// </summary>
    public void startRolling()
    {
        rolling = true;
        rollStartTime = UnityEngine.Time.time;
        attach();

        muscleRoot.animator.SetBool("Rolling", rolling);
        muscleRoot.animator.SetTrigger("StartedRolling");
        muscleRoot.animator.ResetTrigger("Sliding");

        flipVelocityBooster.disable();

        if (debug)
        {
            UnityEngine.Debug.Log("Roll Started " + UnityEngine.Time.time);
        }
    }

    /// <summary>
    /// Returns early when not rolling, so a second call does nothing. A successful roll reports the
    /// landing and standing state just as landing_complete does.
    /// </summary>
    public void stopRolling(bool success)
    {
        if (!rolling)
            return;

        rolling = false;
        muscleRoot.animator.SetBool("Rolling", rolling);
        releaseWeaken();

        if (success)
        {
            GameManager.i.modeManager.onCharacterLanded(this, landingPerfection, perfectLanding, lastLandingSpeed);
            GameManager.i.modeManager.onCharacterStanding(this);

            if (debug)
            {
                UnityEngine.Debug.Log("Roll ended succesfully");
            }
        }
        else
        {
            if (debug)
            {
                UnityEngine.Debug.Log("Roll ended not succesfully");
            }
        }
    }

    /// <summary>
    /// Any broken ragdoll joint detaches the character, whatever its distance.
    /// </summary>
    public void jointBrakes(UnityEngine.SpringJoint2D joint, float distance)
    {
        if(debug)
            UnityEngine.Debug.Log("Joint " + joint.name + " dist " + distance);
        deattach();
    }

    public void balanceLost(float amount)
    {
        if (debug)
            UnityEngine.Debug.Log("Balance Lost by " + amount);
        deattach();
    }

    /// <summary>
    /// Shared buffer of 20 contacts for the collision checks. GetContacts fills at most this many.
    /// </summary>
    private UnityEngine.ContactPoint2D[] contacts = new UnityEngine.ContactPoint2D[20];

    /// <summary>
    /// Judges only the first contact. A normal with |x| above 0.6 is more than about 37 degrees
    /// from vertical.
    /// </summary>
    private bool isSideContact(UnityEngine.Collision2D col)
    {
        int contactAmount = col.GetContacts(contacts);
        if (contactAmount == 0)
            return false;
        if (UnityEngine.Mathf.Abs(contacts[0].normal.x) > 0.6f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Judges only the first contact, counting it when it is more than 0.75 above or below the
    /// balance center.
    /// </summary>
    private bool isHitAboweKnees(UnityEngine.Collision2D col)
    {
        int contactAmount = col.GetContacts(contacts);
        if (contactAmount == 0)
            return false;

        if (UnityEngine.Mathf.Abs(contacts[0].point.y - currentBalanceCenter.y) > 0.75)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The direction the torso should point against: 60% travel direction plus 40% straight down,
    /// then rotated by 10 for front flips and -20 for back flips. It is not normalized. Falling
    /// straight down gives (0,-1), and moving right gives (0.6,-0.4), length about 0.72.
    /// </summary>
    public UnityEngine.Vector2 getOptimalDir()
    {
        UnityEngine.Vector2 wantedDir = muscleRoot.rigidbody2D.velocity.normalized;
        wantedDir = wantedDir * 0.6f + UnityEngine.Vector2.down * 0.4f;

        wantedDir = wantedDir.Rotate(flipDirection == FlipDirection.Front ? 10 : -20);

        return wantedDir;
    }

    /// <summary>
    /// The negative dot of the torso-up vector, taken from the root transform, with the optimal
    /// direction. An upright body falling straight down scores close to 1 before the flip-direction
    /// rotation, and an inverted one close to -1.
    /// </summary>
    public float getLandingPerfection()
    {
        UnityEngine.Vector3 wantedDir = getOptimalDir();

        UnityEngine.Vector3 currentPos = muscleRoot.transform.position;
        UnityEngine.Vector3 up = (torsoUpperPoint.position - currentPos).normalized;

        float upperDirDot = -UnityEngine.Vector3.Dot(up, wantedDir); //Upper body is straight

        return upperDirDot;
    }

    /// <summary>
    /// True when the root's up axis points below horizontal.
    /// </summary>
    public bool isLandingOnHead()
    {
        return muscleRoot.rigidbody2D.transform.up.y < 0;
    }

    /// <summary>
    /// Rolling accepts much worse posture, 0.35, than a standing landing, 0.6.
    /// </summary>
    public bool isOkToLand()
    {
        float dot = getLandingPerfection();
        float needed = rolling ? 0.35f : 0.6f;

        return dot > needed;
    }

    /// <summary>
    /// Uses the magnitude of the relative velocity as the impact power.
    /// </summary>
    private void OnCollisionEnter2D(UnityEngine.Collision2D col)
    {
        gotHardCollision(col, col.relativeVelocity.magnitude);
    }

    /// <summary>
    /// The exit checks run in order. Slide handling comes before the returnZone exit so that any
    /// part can slide. Only collisions where the character's own collider is tagged FatalCollider,
    /// and the other collider is neither Slide nor SafeToHitObstacle, can go on to cause a hit.
    /// </summary>
    public void gotHardCollision(UnityEngine.Collision2D col, float power)
    {
        if (UnityEngine.Time.time < lastLaunchTime + 1.0f)
            return;

        bool isFatal = col.collider.CompareTag("FatalCollider");

        if (attached && !walking && !isFatal)
            return;

        bool hitAboveKnees = isHitAboweKnees(col);
        bool walkingOk = walkSpeed > 0.75f;
        bool fatalOwnCollider = col.otherCollider.CompareTag("FatalCollider");
        bool slidingCollider = col.collider.CompareTag("Slide");
        bool safeToHitObstacle = col.collider.CompareTag("SafeToHitObstacle");
        bool returnZone = slidingCollider || safeToHitObstacle || !fatalOwnCollider;


        if (slidingCollider && !walking && !rolling && !attached && !hit)
        {
            // Slide reactions are spaced at least 0.75 s apart. lastSlideTime updates on every
            // slide contact, so continuous sliding keeps suppressing new reactions.
            if (UnityEngine.Time.time - lastSlideTime > 0.75f)
            {
                bool upwardsFlip = muscleRoot.rigidbody2D.transform.up.y < 0;
                GameManager.i.modeManager.onCharacterSlided(this, upwardsFlip);
                muscleRoot.animator.SetTrigger("Sliding");
                SingletonMonoBehaviour<SoundFXManager>.i.play("Sliding");
                weaken(0.4f);
            }

            lastSlideTime = UnityEngine.Time.time;
        }

        if (returnZone)
            return;
        if (rolling)
            return;
        // A walker is only hit when both walking fast enough and struck above knee height.
        if (walking && (!walkingOk || !hitAboveKnees))
            return;
        if (!isFatal && attached)
            return;

        if (debug)
        {
            UnityEngine.Debug.Log("Got hard collision " + power);
        }

        setAsHit(col.contacts[0].point, power);
    }

    /// <summary>
    /// Impact effects play on the first hit, and again on later hits faster than 3 while in game.
    /// The clip index is 0.25 + speed/15, so speed 7.5 gives 0.75. Particles are max(1,
    /// (int)((2+speed)*0.1)): speed 8 gives 1 and speed 18 gives 2.
    /// </summary>
    public void setAsHit(UnityEngine.Vector3 contactPoint, float speed)
    {
        if (rolling)
        {
            stopRolling(false);
        }

        stopReattaching();

        if (!hit || (speed > 3 && GameManager.i.isInGame))
        {
            float mult = speed / 15;

            SingletonMonoBehaviour<SoundFXManager>.i.getSoundFXMulti("Hit").setClipNormalizedIndex(0.25f + mult).play();
            SingletonMonoBehaviour<SoundFXManager>.i.play("HitGroan_" + soundFXSuffix);

            int amount = UnityEngine.Mathf.Max(1, (int)((2f + speed) * 0.1f));
            hitEmitter.EmitFrom(contactPoint, amount);
        }

        // The state change runs once per hit. Later calls only replay effects.
        if (hit)
            return;

        hit = true;
        // deattach schedules a reattach, but startReattaching returns while hit is true, so the
        // character stays down until attach runs.
        deattach();
        launching = false;
        launchComplete = false;
        flipVelocityBooster.disable();
        rollVelocityBooster.disable();

        // Destroys the joints that hold the ragdoll to the root body so the body falls apart on a
        // hit.
        if (breakOnHitJoints != null)
        {
            for (int i = 0; i < breakOnHitJoints.Length; i++)
            {
                UnityEngine.Object.Destroy(breakOnHitJoints[i]);
            }
        }

        weaken(0.2f);
        deactivateArrow();
        deathEmitter.transform.position = contactPoint;
        deathEmitter.Play();
        GameManager.i.modeManager.onCharacterGotFatalHit(this);
        SingletonMonoBehaviour<ArcadeScore>.i.streakEnded();

        if (nudgedWhileJump)
        {
            SingletonMonoBehaviour<Tutorials>.i.markPageShown("NudgeInfo");
        }

        muscleRoot.animator.ResetTrigger("Sliding");
    }

    /// <summary>
    /// stopReattaching runs after deattach to cancel the reattach that deattach scheduled.
    /// Reattaching resumes at the tripped_complete event.
    /// </summary>
    public void setAsTripped()
    {
        if (hit || outOfBounds || tripped)
            return;

        deattach();
        stopReattaching();
        muscleRoot.animator.SetTrigger("Tripped");
        weaken(0.25f);
        tripped = true;
        launching = false;
        GameManager.i.modeManager.onCharacterTripped(this);

        if (debug)
        {
            UnityEngine.Debug.Log("Tripped");
        }
    }

    /// <summary>
    /// The flag is set even after a hit, but the physical reaction only runs when not already hit.
    /// </summary>
    public void setFailedToOutOfBounds()
    {
        outOfBounds = true;

        if (hit)
            return;

        deattach();
        weaken(0.25f);
        launching = false;
        flipVelocityBooster.disable();
        rollVelocityBooster.disable();
        muscleRoot.animator.SetTrigger("trigger_outofbounds");
    }

    /// <summary>
    /// Only plays the win animation while the key is not held.
    /// </summary>
    public void runWinAnimation()
    {
        if (!controls.actionKeyPressed)
        {
            muscleRoot.animator.SetTrigger("Won");
        }
    }

    /// <summary>
    /// Replaces any pending delayed weaken. Unlike weaken, damp defaults to 0 here, so the delayed
    /// call sets damping to 0 unless told otherwise. A pins value of -1 leaves pins untouched.
    /// </summary>
    public void weakenAfter(float time, float muscles, float pins = -1, float damp = 0)
    {
        CancelInvoke("weakenDelayed");
        weakenAfterMuscles = muscles;
        weakenAfterPins = pins;
        weakenAfterDamp = damp;
        Invoke("weakenDelayed", time);
    }

    private void weakenDelayed()
    {
        weaken(weakenAfterMuscles, weakenAfterPins, weakenAfterDamp);
    }

    /// <summary>
    /// A negative argument skips that part. Any pending release is cancelled first so that a
    /// scheduled releaseWeaken cannot undo this weakening.
    /// </summary>
    public void weaken(float muscles, float pins = -1, float damp = -1)
    {
        CancelInvoke("releaseWeaken");

        if (muscles >= 0)
            muscleRoot.weakenAllMuscles(muscles);
        if (pins >= 0)
            muscleRoot.weakenAllPins(pins);
        if (damp >= 0)
            muscleRoot.setDamping(damp);

        if(debug)
            UnityEngine.Debug.Log("Weaken " + muscles + " " + pins);
    }

    /// <summary>
    /// Any later weaken call cancels this scheduled release.
    /// </summary>
    public void releaseWeakenAfter(float time)
    {
        Invoke("releaseWeaken", time);
    }

    /// <summary>
    /// Cancels both pending delayed weaken and release, then restores muscles, pins and zero
    /// damping.
    /// </summary>
    public void releaseWeaken()
    {
        CancelInvoke("weakenDelayed");
        CancelInvoke("releaseWeaken");
        muscleRoot.releaseWeakenForAllMuscles();
        muscleRoot.releaseWeakenForAllPins();
        muscleRoot.setDamping(0);
        if (debug)
            UnityEngine.Debug.Log("Weaken released");
    }

    /// <summary>
    /// Picks the given item or the current trick. When neither exists it returns and keeps the
    /// previous perks. Each enum is reset to its default and then parsed by exact name. A missing,
    /// empty or unknown string throws, and the catch keeps the default.
    /// </summary>
    public void prepareTrick(Item item = null)
    {
        if (item == null)
        {
            trick = GameManager.i._currentTrick;
        }
        else
        {
            trick = item;
        }

        if (trick == null)
            return;

        takeoffType = TakeoffType.Standing;
        try
        {
            takeoffType = (TakeoffType)System.Enum.Parse(typeof(TakeoffType), trick._data.getString("takeOfType"));
        }
        catch (System.Exception e)
        {
        }

        tuck = Tuck.Tight;
        try
        {
            tuck = (Tuck)System.Enum.Parse(typeof(Tuck), trick._data.getString("tuck"));
        }
        catch (System.Exception e)
        {
        }

        flipDirection = FlipDirection.Front;
        try
        {
            flipDirection = (FlipDirection)System.Enum.Parse(typeof(FlipDirection), trick._data.getString("flipDirection"));
        }
        catch (System.Exception e)
        {
        }

        trickFlipSpeedMultiply = trick._data.getFloat("flipSpeedMultiply", 1);
        // Back flips set the animator's Backflip bool, which selects the back-flip animation
        // branch.
        muscleRoot.animator.SetBool("Backflip", flipDirection == FlipDirection.Back);

        if (debug)
        {
            UnityEngine.Debug.Log("Preparing Trick: Takeoff= " + takeoffType + " FlipDirection= " + flipDirection);
        }
    }

    /// <summary>
    /// Stops ragdoll breaking and balancing during the wind-up. It also clears scheduledJump and
    /// the armed standing jump, so later presses count as taps instead of new launches.
    /// </summary>
    public void prepareLaunch()
    {
        muscleRoot.disableBreakingAndBalancing();
        muscleRoot.returnRootYSmoothing = false;


        muscleRoot.animator.SetBool("Launching", true);

        launching = true;
        launchComplete = false;
        scheduledJump = false;
        standingJumpStarted = false;

        if (debug)
        {
            UnityEngine.Debug.Log("Prepare Launch");
        }

    }

    private UnityEngine.Vector3 fixedJumpDirection = new UnityEngine.Vector3(0, 1.0f, 0);
    private UnityEngine.Vector2 fixedJumpVelocity = new UnityEngine.Vector2(0, 2.0f);

    /// <summary>
    /// Used as the condition for the delayed DoubleFlipPress page. If the player already tapped
    /// twice, it shows the pressed-early page and declines.
    /// </summary>
    public bool shouldShowFlipPress()
    {
        if(jumpTapAmount >= 2)
        {
            SingletonMonoBehaviour<Tutorials>.i.showPage("DoubleFlipPressedEarly");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Resets the target rotation and starts a new launch right away. reJumped adds horizontal push
    /// at the next launch.
    /// </summary>
    public void reJump()
    {
        muscleRoot.resetTargetTreeRotationTo(UnityEngine.Quaternion.Euler(0, 0, -20));
        prepareLaunch();
        muscleRoot.animator.SetTrigger("ReJump");
        reJumped = true;
    }

    public bool isJumpScheduled()
    {
        return scheduledJump;
    }

    private float trickFlipSpeedMultiply = 1.0f;
    /// <summary>
    /// Starts true, so a landing or roll completing before any prepareLaunch chains straight into
    /// reJump.
    /// </summary>
    private bool scheduledJump = true;

    private UnityEngine.Vector2 jumpDirection;
    
    /// <summary>
    /// Called from the jump_launch event. It ignores calls outside a launch, then sets the takeoff
    /// velocity by takeoff type and resets the per-jump records.
    /// </summary>
    public void launch()
    {
        if (!launching)
            return;

        if (debug)
        {
            UnityEngine.Debug.Log("Launch " + UnityEngine.Time.time + " jumpLevel: " + leveledValueJumpPower);
        }

        UnityEngine.Vector2 force = UnityEngine.Vector2.zero;
        if (takeoffType == TakeoffType.StandingBackflip)
        {
            // Backflip power grows 0.1 per jump from 0.7, capped at 1: jump 0 gives 0.7, jump 2
            // gives 0.9, and jump 3 or later gives 1.0.
            float standfingFlipPower = UnityEngine.Mathf.Min(1.0f, 0.7f + jumps * 0.1f);
            force.x = jumpDirection.x * 4.25f * standfingFlipPower;

            if (noSway)
                force.x += 0.8f;

            force.y = 6.65f * leveledValueJumpPower;
            // Front flips spin at -1500 and back flips at 500, with the sign giving the rotation
            // direction.
            jumpVelocitySyncBackflip.targetAngularVelocity = flipDirection == FlipDirection.Front ? -1500 : 500;
            jumpVelocitySyncBackflip.targetVelocity = force;
            jumpVelocitySyncBackflip.apply();
        }
        else
        {
            force.y = 6.65f * leveledValueJumpPower;
            if (takeoffType == TakeoffType.Running)
            {
                // The run-up time is clamped to 1 s: x = (0.25+0.75t)*5, so an instant takeoff
                // gives 1.25 and a full second gives 5. Height drops to 85%.
                float timeFromTap = UnityEngine.Time.time - walkStartTime;
                force.x = (0.25f + UnityEngine.Mathf.Min(1.0f, timeFromTap) * 0.75f) * 5.0f;
                force.y *= 0.85f;
            }
            else
            {
                // Horizontal push follows the recorded arrow plus a 0.15 bias, and height scales
                // with the arrow's y. A straight-up arrow (0,1) gives x=0.6 at full height. An
                // arrow of (0.5,0.866) gives x=2.6 at 86.6% height.
                force.x = (0.15f + jumpDirection.x * 1.0f) * 4.0f;
                force.y *= jumpDirection.y;

                if (reJumped)
                {
                    force.x += 0.5f;
                }
            }
            jumpVelocitySync.targetAngularVelocity = flipDirection == FlipDirection.Front ? -1500 : 500;
            jumpVelocitySync.targetVelocity = force;
            jumpVelocitySync.apply();
        }

        // Clears the launch state and records the start of the new jump. The jumps count used
        // above only rises after the force is computed.
        launching = false;
        launchComplete = false;
        lastJumpHeight = 0;
        flipCountAtLastRelease = 0;
        lastLaunchPosition = muscleRoot.rigidbody2D.position;
        reJumped = false;
        jumps++;
        lastJumpPickedUpCoinAmount = 0;
        setFallSpeed(FallSpeed.Ok);

        muscleRoot.animator.SetBool("Launching", false);
        muscleRoot.animator.SetTrigger("Launch");
        muscleRoot.animator.ResetTrigger("ActionDown");
        muscleRoot.animator.ResetTrigger("ActionUp");

        GameManager.i.modeManager.onTimeForLaunch(this);
        if (!SingletonMonoBehaviour<Tutorials>.i.isPageComplete("RotateInAir"))
        {
            SingletonMonoBehaviour<Tutorials>.i.showPageDelayed("RotateInAir", 0.05f);
            SingletonMonoBehaviour<Tutorials>.i.showPageDelayed("StartLanding", 0.65f);
        }

        if (SingletonMonoBehaviour<Tutorials>.i.isPageActive("DoubleFlip"))
        {
            SingletonMonoBehaviour<Tutorials>.i.showPageDelayed("DoubleFlipWait", 0.05f);
            SingletonMonoBehaviour<Tutorials>.i.showPageDelayed("DoubleFlipPress", 1.4f, shouldShowFlipPress);
        }

        SingletonMonoBehaviour<GameHud>.i.hideDisplay("ButtonTutorials");
    }

    /// <summary>
    /// Dispatches animation events by their string parameter, so the names must match the events in
    /// the animation clips. Two separate if-chains are checked, and each name appears in only one
    /// of them.
    /// </summary>
    public void animationEvent(UnityEngine.AnimationEvent e)
    {
        if(debug)
        {
            UnityEngine.Debug.Log("Animation Event: "+e);
        }

        if (e.stringParameter == "jump_record_direction_front")
        {
            // The arrow's up vector at this moment becomes the takeoff direction used by launch.
            jumpDirection = arrowObjectFrontflip.transform.up;
        }
        else if (e.stringParameter == "jump_record_direction_back")
        {
            jumpDirection = arrowObjectBackflip.transform.up;
        }
        else if (e.stringParameter == "jump_deattach")
        {
            // Ignored unless a launch is under way. It starts the 1 s collision grace period and
            // resets the flip count.
            if (!launching)
                return;
            deattach();
            deactivateArrow();
            flipCounter.reset();
            lastLaunchTime = UnityEngine.Time.time;
        }
        else if (e.stringParameter == "jump_launch") /////////////////////////////////////////LAUNCH
        {
            launch();
        }
        else if (e.stringParameter == "jump_soundfx")
        {
            SingletonMonoBehaviour<SoundFXManager>.i.play("Launch");
            SingletonMonoBehaviour<SoundFXManager>.i.play("LaunchGroan_" + soundFXSuffix);
        }
        else if (e.stringParameter == "jump_launch_complete") /////////////////////////////// JUMP LAUNCH COMPLETE
        {
            // If the key is released by now, the body loosens to 0.3. If it is still held, the
            // press is carried into the air as the second tap through buttonDownOnLaunch.
            if (!controls.actionKeyPressed && !hit && !outOfBounds)
                weaken(0.3f);
            if (controls.actionKeyPressed)
                buttonDownOnLaunch = true;
            launchComplete = true;
        }

        if (e.stringParameter == "reset_root_rotation") ///// RESET
        {
            // Snaps the target tree root to the event's float value as the rotation.
            muscleRoot._targetTreeRootRigidbody.MoveRotation(e.floatParameter);
            if (debug)
            {
                UnityEngine.Debug.Log("Reseted root rotation to: " + e.floatParameter);
            }
        }
        else if (e.stringParameter == "landing_start")
        {
            landing = true;
        }
        else if (e.stringParameter == "prepare_backflip" || e.stringParameter == "prepare_frontflip")
        {
            activateArrow();
        }
        else if (e.stringParameter == "landing_complete") ////////// LANDING COMPLETE
        {
            // Ends the landing, restores full strength, reports the landing and rearms a standing
            // jump. A scheduled jump launches again at once.
            landing = false;
            releaseWeaken();

            GameManager.i.modeManager.onCharacterLanded(this, landingPerfection, perfectLanding, lastLandingSpeed);
            GameManager.i.modeManager.onCharacterStanding(this);
            startStandingJump();

            if (scheduledJump)
            {
                reJump();
            }
        }
        else if (e.stringParameter == "roll_entered") ///////////////// ROLL ENTERED
        {
        }
        else if (e.stringParameter == "win_soundfx")
        {
            SingletonMonoBehaviour<SoundFXManager>.i.play("VocalWin_" + soundFXSuffix);
        }
        else if (e.stringParameter == "roll_weaken")
        {
            // The float parameter blends the weakening: 0 gives muscles 0.5 and pins 0.4, 1 gives
            // 1.0 and 1.0. Damping is left as is.
            float mult = e.floatParameter;
            weaken(0.5f + mult * 0.5f, 0.4f + mult * 0.6f, -1);
        }
        else if (e.stringParameter == "roll_complete") ////////// ROLL COMPLETE
        {
            // The roll counts as successful here. Landings that end in a roll report through
            // stopRolling instead of landing_complete.
            stopRolling(true);

            if(debug)
            {
                UnityEngine.Debug.Log("Roll complete. jump:"+scheduledJump);
            }
            if (scheduledJump)
            {
                reJump();
            }
        }
        else if (e.stringParameter == "tripped_complete") ////////// TRIPPED COMPLETE
        {
            // Starts reattach checks at once. startReattaching still refuses if a hit happened
            // during the trip.
            tripped = false;
            startReattaching();
        }
        else if (e.stringParameter == "step")
        {
            SingletonMonoBehaviour<SoundFXManager>.i.play("StepConcrete");
        }
        else if (e.stringParameter == "ukemi_hit")
        {
            SingletonMonoBehaviour<SoundFXManager>.i.play("UkemiHit");
        }
    }

    /// <summary>
    /// Parsed by name from the trick's takeOfType string, so renaming a member breaks existing
    /// trick data.
    /// </summary>
    public enum TakeoffType
    {
        Standing, Running, StandingBackflip,
    }

    public enum FlipDirection
    {
        Front, Back
    }

    /// <summary>
    /// Parsed by name from trick data. Six members set animator pose bools in Update, and Spin
    /// drives startSpin and handleSpinning.
    /// </summary>
    public enum Tuck
    {
        Tight, Pike, Layout, Grab,GrabOneLeg, Airwalk, XOut, Spin, Superhero, Relax, None
    }
}
