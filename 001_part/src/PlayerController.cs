/*
 * Runs one player through a cave. Button presses whose display name is a single character are
 * matched each frame to the current class's actions, and DoAction turns each one into a speed
 * change, a timed rope or eating effect, or the end of the game. While the speed is positive, a
 * coroutine spends stamina according to the slope, moves CaveController forward and converts its
 * traveled distance and height to meters. While the speed is zero, another coroutine restores
 * stamina. Stamina is stored as a count of full stages plus a 0–1 fill ratio for the current
 * stage, and the coroutines and EatingData all update it. CurrentClassData must be set before
 * InitializeTravel runs or the stamina members are read, and Awake then Start follow that order.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// traveledDistance and traveledHeight are in meters and include the start offsets. caveMotion
    /// is the frame's motion from CaveController, or zero when listeners are only being asked to
    /// refresh.
    /// </summary>
    public delegate void OnMoveMethod(float traveledDistance, float traveledHeight, Vector3 caveMotion);
    public delegate void OnDiscoveryMethod(int discoveryPoints);
    public delegate void OnGameOverMethod(GameOverUI.Reason reason);
    public delegate void OnStaminaChangedMethod();

    public delegate void OnClassDataChangedMethod(PlayerClassData classData);
    public delegate void OnActionStateChangedMethod(Action action, bool state);

    public event OnMoveMethod OnMove;
    public event OnGameOverMethod OnGameOver;
    public event OnStaminaChangedMethod OnStaminaChanged;

    public event OnClassDataChangedMethod OnClassDataChanged;
    public event OnActionStateChangedMethod OnActionStateChanged;

    [System.Serializable]
    public enum Action
    {
        Nothing,
        MoveForward,
        Stop,
        UseRope,
        Eat,
        Rest
    }
    
    /// <summary>
    /// Pairs action data with a stock. A stock of -1 means unlimited, 0 means exhausted, and a
    /// positive value counts the uses left.
    /// </summary>
    public class KnownAction
    {
        public KnownAction(PlayerActionData actionData)
        {
            this.Data = actionData;
            this.RemainingStock = -1;
        }
        public KnownAction(PlayerActionData actionData, int initialStock)
        {
            this.Data = actionData;
            this.RemainingStock = initialStock;
        }

        public PlayerActionData Data { get; }
        public int RemainingStock { get; private set; }
        public bool IsAvailable { get => this.RemainingStock != 0; }

        /// <summary>
        /// Unlimited stock is never decremented. For example, a stock of 2 goes to 1, then to 0,
        /// and after that Use returns false.
        /// </summary>
        public bool Use()
        {
            if (!this.IsAvailable) { return false; }

            if (this.RemainingStock > 0) { this.RemainingStock--; }
            return true;
        }
        /// <summary>
        /// Refused for unlimited actions and for non-positive quantities, so this can neither make
        /// an action unlimited nor exhaust it.
        /// </summary>
        public bool SetStock(int quantity)
        {
            if (this.RemainingStock < 0 || quantity <= 0) { return false; }

            this.RemainingStock = quantity;
            return true;
        }
    }

    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy. Any later instance deactivates itself.
    /// </summary>
    private static PlayerController s_Instance;

    /// <summary>
    /// Upper bound for CurrentSpeed and the speed MoveForward sets. It is multiplied by
    /// Time.deltaTime before being passed to CaveController.MoveForward, so it is per second in
    /// cave units.
    /// </summary>
    [SerializeField]
    [Range(0.0f, 20.0f)]
    private float m_MaximumSpeed;
    [SerializeField]
    private PlayerClassData m_DefaultClassData;
    /// <summary>
    /// Converts CaveController's traveled distance and height into the meter values of
    /// TraveledDistance and TraveledHeight.
    /// </summary>
    [SerializeField]
    [Range(0.001f, 1000.0f)]
    private float m_ScaleToMeter;

    private float m_CurrentSpeed;
    private Coroutine m_MotionCoroutine;
    private Coroutine m_IdleCoroutine;

    /// <summary>
    /// Set by InitializeTravel and added to the cave's scaled traveled values on every move.
    /// </summary>
    private float m_TraveledStartDistance;
    private float m_TraveledStartHeight;

    private PlayerClassData m_CurrentClassData;
    private KnownAction[] m_KnownActions;

    /// <summary>
    /// Holds the last frame on which each upper-cased key character was pressed. Update fires only
    /// the keys whose frame equals the current one.
    /// </summary>
    private SortedDictionary<char, int> m_KeyStates;
    private UsingRope m_UsingRopeData;
    private EatingData m_EatingData;
    private IDisposable m_AnyButtonPressSubscription;

    public static PlayerController Instance => s_Instance;

    /// <summary>
    /// Rebuilds the action list whenever a different class is assigned. Actions with a FloatValue
    /// of zero or less are unlimited. Rope and eat actions with a positive value are replaced by
    /// GameManager's entry for the current upgrade level and take the current stock. Any other
    /// action with a positive value starts with a stock of 0.
    /// </summary>
    public PlayerClassData CurrentClassData
    {
        get => m_CurrentClassData;
        set
        {
            // Reassigning the same class keeps the existing stocks.
            if (value == m_CurrentClassData) { return; }

            m_CurrentClassData = value;
            m_KnownActions = m_CurrentClassData.Actions.Select(
                a =>
                {
                    if (a.FloatValue <= 0.0f) { return new KnownAction(a); }

                    int count = 0;
                    switch (a.ActionToDo)
                    {
                        case Action.UseRope:
                            {
                                count = GameManager.Instance.CurrentRopeStock;
                                // Levels are 1-based, so level 1 reads the first entry.
                                a = GameManager.Instance.RopeActions.ElementAt(GameManager.Instance.CurrentRopeLevel - 1);
                                break;
                            }
                        case Action.Eat:
                            {
                                count = GameManager.Instance.CurrentFoodStock;
                                a = GameManager.Instance.EatActions.ElementAt(GameManager.Instance.CurrentFoodLevel - 1);
                                break;
                            }
                    }

                    return new KnownAction(a, count);
                }
            ).ToArray();
            
            if (OnClassDataChanged != null) { OnClassDataChanged(m_CurrentClassData); }
        }
    }
    public int ActionCount => m_KnownActions.Length;
    /// <summary>
    /// An out-of-range index returns null instead of throwing.
    /// </summary>
    public KnownAction GetAction(int index) => index < 0 || index >= m_KnownActions.Length ? null : m_KnownActions[index];
    public IEnumerable<KnownAction> Actions => m_KnownActions;

    /// <summary>
    /// Full stages left besides the current one. RemainingStageStaminaRatio is the current stage's
    /// fill, from 0 to 1.
    /// </summary>
    public int RemainingStaminaStages { get; private set; }
    public float RemainingStageStaminaRatio { get; private set; }
    /// <summary>
    /// With a ratio of 0.5 and 10 per stage this is 5, and with 2 remaining stages RemainingStamina
    /// is 2 * 10 + 5 = 25.
    /// </summary>
    public int RemainingStageStaminaValue => Mathf.FloorToInt(this.RemainingStageStaminaRatio * m_CurrentClassData.MaximumStaminaPerStage);
    public int RemainingStamina => this.RemainingStaminaStages * m_CurrentClassData.MaximumStaminaPerStage + this.RemainingStageStaminaValue;
    /// <summary>
    /// With 2 stages, a ratio of 0.5, 10 per stage and a MaximumStamina of 40, this gives (2.5 *
    /// 10) / 40 = 0.625.
    /// </summary>
    public float RemainingStaminaPercent => (this.RemainingStaminaStages + this.RemainingStageStaminaRatio) 
                                            * m_CurrentClassData.MaximumStaminaPerStage / m_CurrentClassData.MaximumStamina;
    /// <summary>
    /// Full means StaminaStageCount - 1 remaining stages, since the current stage is not counted
    /// among them, and a ratio of exactly 1.
    /// </summary>
    public bool IsStaminaFull => this.RemainingStaminaStages == this.CurrentClassData.StaminaStageCount - 1 
                                 && this.RemainingStageStaminaRatio == 1.0f;

    public bool IsGameOver { get; private set; }
    /// <summary>
    /// Reading this clears finished eating data as a side effect, so later checks find null.
    /// </summary>
    public bool IsEating
    {
        get
        {
            if (m_EatingData == null) { return false; }

            if (m_EatingData.IsDone) { m_EatingData = null; }
            return m_EatingData != null;
        }
    }
    public bool IsUsingRope
    {
        get
        {
            if (m_UsingRopeData == null) { return false; }

            if (m_UsingRopeData.IsDone) { m_UsingRopeData = null; }
            return m_UsingRopeData != null;
        }
    }
    public float RemainingRopeLength => m_UsingRopeData == null ? 0.0f : m_UsingRopeData.RemainingRopeLength;

    /// <summary>
    /// Resets the position offsets, fills stamina to full and clamps discovery points to zero or
    /// more. It then raises the matching events so listeners show the starting state.
    /// </summary>
    public void InitializeTravel(float initialTraveledDistance, float initialTraveledHeight, int initialDiscoveryPoints = 0)
    {
        m_TraveledStartDistance = initialTraveledDistance;
        m_TraveledStartHeight = initialTraveledHeight;

        this.TraveledDistance = m_TraveledStartDistance;
        this.TraveledHeight = m_TraveledStartHeight;

        if (OnMove != null) { OnMove(this.TraveledDistance, this.TraveledHeight, Vector3.zero); }

        this.RemainingStaminaStages = m_CurrentClassData.StaminaStageCount - 1;
        this.RemainingStageStaminaRatio = 1.0f;

        if (OnStaminaChanged != null) { OnStaminaChanged(); }

        this.DiscoveryPoints = Mathf.Max(0, initialDiscoveryPoints);

        if (OnDiscoveryPointsChanged != null) { OnDiscoveryPointsChanged(this.DiscoveryPoints); }
    }
    public float TraveledDistance { get; private set; }
    public float TraveledHeight { get; private set; }

    public event OnDiscoveryMethod OnDiscoveryPointsChanged;
    public int DiscoveryPoints { get; private set; }
    /// <summary>
    /// Adds BaseDiscoveryPoints times height^0.75, floored, so higher discoveries are worth more.
    /// For example, base 10 at height 16 adds 10 * 8 = 80. A null controller changes nothing and
    /// returns false.
    /// </summary>
    public bool Discover(DiscoveryController discoveryController)
    {
        if (discoveryController == null) { return false; }

        this.DiscoveryPoints += Mathf.FloorToInt(discoveryController.BaseDiscoveryPoints * Mathf.Pow(this.TraveledHeight, 0.75f));

        if (OnDiscoveryPointsChanged != null) { OnDiscoveryPointsChanged(this.DiscoveryPoints); }
        return true;
    }

    /// <summary>
    /// The value is clamped to 0..m_MaximumSpeed. A change to a positive speed starts the motion
    /// coroutine only if none is running. Any other change starts an idle coroutine, which loops
    /// only while the speed is zero.
    /// </summary>
    public float CurrentSpeed
    {
        get => m_CurrentSpeed;
        set
        {
            value = Mathf.Clamp(value, 0.0f, m_MaximumSpeed);

            if (value == m_CurrentSpeed) { return; }

            m_CurrentSpeed = value;

            if (value > 0.0f && m_MotionCoroutine == null) { m_MotionCoroutine = StartCoroutine(this.MotionCoroutine()); }
            else { m_IdleCoroutine = StartCoroutine(this.IdleCoroutine()); }
        }
    }
    /// <summary>
    /// Refused after game over, when the cave's current slope is outside the action's
    /// MinSlope..MaxSlope range, or while eating. Returns true when the action took effect.
    /// </summary>
    public bool DoAction(KnownAction action)
    {
        if (this.IsGameOver) { return false; }

        float slopeAngle = CaveController.Instance.CurrentSlopeAngle;
        if (slopeAngle < action.Data.MinSlope || slopeAngle > action.Data.MaxSlope) { return false; }

        if (this.IsEating) { return false; }

        switch (action.Data.ActionToDo)
        {
            case Action.MoveForward:
                {
                    this.CurrentSpeed = m_MaximumSpeed;

                    if (OnActionStateChanged != null) { OnActionStateChanged(Action.MoveForward, true); }
                    return true;
                }
            case Action.Stop:
                {
                    this.CurrentSpeed = 0.0f;

                    if (OnActionStateChanged != null) { OnActionStateChanged(Action.Stop, true); }
                    return true;
                }
            case Action.UseRope:
                {
                    // Only one rope at a time, and stock is spent only after that check passes.
                    if (this.IsUsingRope) { return false; }
                    if (!action.Use()) { return false; }

                    // FloatValue is the rope length, compared later against TraveledDistance in
                    // meters.
                    m_UsingRopeData = new UsingRope(this, action.Data.FloatValue);

                    // A zero-motion move event lets listeners refresh their rope display without
                    // actual movement.
                    if (OnMove != null) { OnMove(this.TraveledDistance, this.TraveledHeight, Vector3.zero); }

                    if (OnActionStateChanged != null) { OnActionStateChanged(Action.UseRope, true); }
                    return true;
                }
            case Action.Eat:
                {
                    // Eating at full stamina would restore nothing, so no food is spent.
                    if (this.IsStaminaFull || !action.Use()) { return false; }

                    // Writing the field rather than the property stops motion without starting the
                    // idle coroutine. The motion coroutine also exits while eating.
                    m_CurrentSpeed = 0.0f;
                    // The floored FloatValue is the number of stages to refill, spread over 3
                    // seconds.
                    m_EatingData = new EatingData(this, Mathf.FloorToInt(action.Data.FloatValue), 3.0f);

                    if (OnMove != null) { OnMove(this.TraveledDistance, this.TraveledHeight, Vector3.zero); }

                    if (OnActionStateChanged != null) { OnActionStateChanged(Action.Eat, true); }
                    return true; 
                }
            case Action.Rest:
                {
                    this.IsGameOver = true;

                    if (OnGameOver != null) { OnGameOver(GameOverUI.Reason.Rest); }
                    return true;
                }
            case Action.Nothing:
                {
                    Debug.Log("ACTION : do nothing");
                    return true;
                }
        }

        Debug.LogError($"Action not yet implemented : {action.Data.ActionToDo} !");
        return false;
    }

    /// <summary>
    /// Waits one frame, then runs once per frame while the game is on, no eating is in progress,
    /// the speed is positive and a cave exists. Clearing m_MotionCoroutine at the end lets
    /// CurrentSpeed start a new one.
    /// </summary>
    private IEnumerator MotionCoroutine()
    {
        yield return null;

        // While a rope is in use, stamina is charged as if on the rope action's minimum slope
        // instead of the real slope. The value is 0 if the class has no rope action.
        float minSlopeAngleWithRope = m_KnownActions.FirstOrDefault(a => a.Data.ActionToDo == Action.UseRope)?.Data.MinSlope ?? 0.0f;

        while (!this.IsGameOver && !this.IsEating && m_CurrentSpeed > 0.0f && CaveController.Instance != null)
        {
            float slopeAngle = CaveController.Instance.CurrentSlopeAngle;
            float slopeAngleForStamina = this.IsUsingRope ? minSlopeAngleWithRope : slopeAngle;

            // The cost grows with slope: ((1 + 9 sin θ) / 10)² times StaminaDecrementOnMove per
            // second. At 0° that factor is 0.01, at 30° it is 0.55² = 0.3025, and at 90° it is 1.
            float distanceCoefficient = (1.0f + 9.0f * Mathf.Sin(slopeAngleForStamina * Mathf.Deg2Rad)) * 0.1f;
            float staminaBalance = -(distanceCoefficient * distanceCoefficient) * this.m_CurrentClassData.StaminaDecrementOnMove;

            // The clamp keeps one frame from draining more than the current stage.
            this.RemainingStageStaminaRatio = Mathf.Clamp01(this.RemainingStageStaminaRatio + staminaBalance * Time.deltaTime);

            if (this.RemainingStageStaminaRatio == 0.0f)
            {
                // An empty stage with no stages left ends the game. Otherwise one stage is used up
                // and the ratio refills to 1.
                if (this.RemainingStaminaStages == 0)
                {
                    this.IsGameOver = true;

                    if (OnStaminaChanged != null) { OnStaminaChanged(); }
                    if (OnGameOver != null) { OnGameOver(GameOverUI.Reason.OutOfStamina); }
                    break;
                }
                else
                {
                    this.RemainingStaminaStages = Mathf.Max(0, this.RemainingStaminaStages - 1);
                    this.RemainingStageStaminaRatio = 1.0f;
                }
            }

            if (OnStaminaChanged != null) { OnStaminaChanged(); }

            // Position and move events are updated only when CaveController reports that it moved.
            if (CaveController.Instance.MoveForward(m_CurrentSpeed * Time.deltaTime, out Vector3 motion))
            {
                this.TraveledDistance = m_TraveledStartDistance + CaveController.Instance.TraveledDistance * m_ScaleToMeter;
                this.TraveledHeight = m_TraveledStartHeight + CaveController.Instance.TraveledHeight * m_ScaleToMeter;

                if (OnMove != null) { OnMove(this.TraveledDistance, this.TraveledHeight, motion); }
            }

            yield return null;
        }

        m_MotionCoroutine = null;
    }

    /// <summary>
    /// Recovery is faster on flat ground: ((1 + 9 cos θ) / 10)² times StaminaIncrementOnIdle per
    /// second, which is 1 at 0° and 0.01 at 90°. Only the current stage's ratio refills; stages are
    /// never added here.
    /// </summary>
    private IEnumerator IdleCoroutine()
    {
        yield return null;

        while (!this.IsGameOver && !this.IsEating && m_CurrentSpeed == 0.0f && CaveController.Instance != null)
        {
            float slopeAngle = CaveController.Instance.CurrentSlopeAngle;
            float distanceCoefficient = (1.0f + 9.0f * Mathf.Cos(slopeAngle * Mathf.Deg2Rad)) * 0.1f;
            float staminaBalance = distanceCoefficient * distanceCoefficient * this.m_CurrentClassData.StaminaIncrementOnIdle;

            this.RemainingStageStaminaRatio = Mathf.Clamp01(this.RemainingStageStaminaRatio + staminaBalance * Time.deltaTime);

            if (OnStaminaChanged != null) { OnStaminaChanged(); }

            if (this.RemainingStageStaminaRatio == 1.0f) { break; }

            yield return null;
        }

        m_IdleCoroutine = null;
    }

    private void Awake()
    {
        if (s_Instance != null)
        {
            this.gameObject.SetActive(false);
            Debug.LogError("More than one instance of PlayerController in the scene : " + s_Instance.name + " & " + this.name);
            return;
        }

        s_Instance = this;

    #region Initialize

        this.IsGameOver = false;
        // Both are reset first so the CurrentClassData setter below sees a different value and
        // builds the actions.
        m_KnownActions = new KnownAction[0];
        m_CurrentClassData = null;
        // GameManager's selected class takes precedence, and the serialized default is used only
        // when none is selected.
        this.CurrentClassData = GameManager.Instance.CurrentPlayerClassData != null ? GameManager.Instance.CurrentPlayerClassData : m_DefaultClassData;

        m_CurrentSpeed = 0.0f;
        m_MotionCoroutine = null;
        m_IdleCoroutine = null;

        m_KeyStates = new SortedDictionary<char, int>();
        // Keys are upper-cased so shortcuts match regardless of case. The subscription is disposed
        // in OnDestroy.
        m_AnyButtonPressSubscription = InputSystem.onAnyButtonPress.Call(buttonPress =>
        {
            if (buttonPress != null)
            {
                string key = buttonPress.displayName;
                if (key.Length == 1)
                {
                    char keyChar = Char.ToUpper(key[0]);
                    m_KeyStates[keyChar] = Time.frameCount;
                }
            }
        });

    #endregion
    }
    private void OnDestroy()
    {
        // The singleton is cleared only by the instance that holds it.
        if (this == s_Instance) { s_Instance = null; }
        if (m_AnyButtonPressSubscription != null) { m_AnyButtonPressSubscription.Dispose(); }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Runs after Awake has set the class data, which InitializeTravel reads for stamina.
        this.InitializeTravel(123.0f, 45.0f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Key inputs
        int currentFrame = Time.frameCount;

        // Each key pressed on this frame triggers the first action whose Shortcut equals it.
        foreach (char keyChar in m_KeyStates.Where(kv => kv.Value == currentFrame).Select(kv => kv.Key))
        {
            KnownAction action = m_KnownActions.FirstOrDefault(a => a.Data.Shortcut.Equals(keyChar));
            if (action != null)
            {
                this.DoAction(action);
            }
        }

        // Eating
        if (m_EatingData != null)
        {
            // Apply advances stamina. The IsEating read right after clears finished data, and the
            // end-of-eating event then fires.
            m_EatingData.Apply(this);
            if (!this.IsEating && OnActionStateChanged != null) { OnActionStateChanged(Action.Eat, false); }
        }

        // Using rope
        if (m_UsingRopeData != null)
        {
            // The rope ends once TraveledDistance reaches the rope's end distance, and the same
            // read clears it and fires the end event.
            m_UsingRopeData.Apply(this);
            if (!this.IsUsingRope && OnActionStateChanged != null) { OnActionStateChanged(Action.UseRope, false); }
        }
    }

    /// <summary>
    /// Precomputes a timeline of segments. Segment 0 fills the current stage from its ratio to 1,
    /// and each later segment fills one more stage from 0 to 1. Durations are proportional to the
    /// amount filled, so they add up to totalDuration.
    /// </summary>
    private class EatingData
    {
        private int m_Index;

        private float[] m_StartTimes;
        private float[] m_EndTimes;
        private float[] m_StartRatio;
        private float[] m_EndRatio;
        private int[] m_StageValues;

        public bool IsDone { get; private set; }

        public EatingData(PlayerController playerController, int count, float totalDuration)
        {
            // Nothing to do, or no way to do it, so the data is done at once and Apply returns
            // false.
            if (playerController == null || count <= 0 || playerController.IsStaminaFull || totalDuration <= 0.0f)
            {
                this.IsDone = true;
                return;
            }

            // Trims count so stages never exceed StaminaStageCount - 1. With 4 stages, 2 remaining
            // and a count of 3, this reduces it to 1.
            while (playerController.RemainingStaminaStages + count > playerController.CurrentClassData.StaminaStageCount - 1) { count--; }

            m_Index = 0;

            m_StartTimes = new float[count + 1];
            m_EndTimes = new float[m_StartTimes.Length];
            m_StartRatio = new float[m_StartTimes.Length];
            m_EndRatio = new float[m_StartTimes.Length];
            m_StageValues = new int[m_StartTimes.Length];

            // With a ratio of 0.5, a count of 1 and a total of 3 s, a full stage takes 3 / 1.5 = 2
            // s, and segment 0 lasts 3 - 2 = 1 s.
            float partDuration = totalDuration / (count + (1.0f - playerController.RemainingStageStaminaRatio));

            float time = Time.time;

            m_StartTimes[0] = time;
            m_EndTimes[0] = (time + totalDuration - count * partDuration);
            m_StartRatio[0] = playerController.RemainingStageStaminaRatio;
            m_EndRatio[0] = 1.0f;
            m_StageValues[0] = playerController.RemainingStaminaStages;

            time = m_EndTimes[0];

            for (int index = 1; index < m_StartTimes.Length; index++)
            {
                m_StartTimes[index] = time;
                m_EndTimes[index] = (time + partDuration);
                m_StartRatio[index] = 0.0f;
                m_EndRatio[index] = 1.0f;
                // Each later segment is one stage higher, capped at the maximum.
                m_StageValues[index] = Mathf.Min(m_StageValues[index - 1] + 1, playerController.CurrentClassData.StaminaStageCount - 1);

                time = m_EndTimes[index];
            }

            this.IsDone = false;
        }
        /// <summary>
        /// Interpolates the current segment by time and writes the ratio and stage count to the
        /// player, then raises OnStaminaChanged. Each call advances at most one segment.
        /// </summary>
        public bool Apply(PlayerController playerController)
        {
            if (playerController == null || this.IsDone) { return false; }

            float time = Time.time;
            float t = time > m_EndTimes[m_Index] ? 1.0f : Mathf.InverseLerp(m_StartTimes[m_Index], m_EndTimes[m_Index], time);

            // A finished segment moves to the next one, which starts at t = 0 on that frame. After
            // the last segment, IsDone is set and the ratio is forced to 1.
            if (t == 1.0f) 
            {
                m_Index++;
                this.IsDone = m_Index == m_StartTimes.Length;

                if (!this.IsDone) { t = 0.0f; }
            }

            if (m_Index < m_StartTimes.Length)
            {
                playerController.RemainingStageStaminaRatio = Mathf.Lerp(m_StartRatio[m_Index], m_EndRatio[m_Index], t);
                playerController.RemainingStaminaStages = m_StageValues[m_Index];
            }
            else
            {
                playerController.RemainingStageStaminaRatio = 1.0f;
            }

            if (playerController.OnStaminaChanged != null) { playerController.OnStaminaChanged(); }
            return true;
        }
    }
    /// <summary>
    /// Follows the rope from the TraveledDistance at start to start + ropeLength.
    /// </summary>
    private class UsingRope
    {
        private float m_StartTraveledDistance;
        private float m_EndTraveledDistance;
        private float m_CurrentTraveledDistance;

        public float RemainingRopeLength => this.IsDone ? 0.0f : m_EndTraveledDistance - m_CurrentTraveledDistance;
        public bool IsDone { get; private set; }

        public UsingRope(PlayerController playerController, float ropeLength)
        {
            if (playerController == null || ropeLength <= 0.0f)
            {
                this.IsDone = true;
                return;
            }

            m_StartTraveledDistance = playerController.TraveledDistance;
            m_EndTraveledDistance = m_StartTraveledDistance + ropeLength;
            m_CurrentTraveledDistance = m_StartTraveledDistance;
            this.IsDone = false;
        }
        public bool Apply(PlayerController playerController)
        {
            if (playerController == null || this.IsDone) { return false; }

            // Min caps the value at the end, so RemainingRopeLength stays non-negative and the
            // equality check can become true.
            m_CurrentTraveledDistance = Mathf.Min(playerController.TraveledDistance, m_EndTraveledDistance);
            this.IsDone = (m_CurrentTraveledDistance == m_EndTraveledDistance);
            return true;
        }
    }
}
