/*
 * Runs a creature's request cycle as a small state machine. Callers and handlers set NextState;
 * Update does the entry work on the frame the state changes, then runs the current state's
 * per-frame logic. A creature starts in Initial, waits until it is neither arriving nor leaving,
 * counts down a cooldown, then gets either a repeated ShopItem or one chosen by weight, along with
 * a time limit. While the task is processing, touching an Obj with the same item completes it and
 * one of the same category counts as a partial success; running out of time fails it. Completion,
 * category match and timeout all return to Cooldown, and each result is sent out through the
 * relays.
 */
using System;
using System.Linq;
using System.Text;
using Sigtrap.Relays;
using Sirenix.OdinInspector;
using SmartData.SmartCanvas;
using UnityEngine;
using UnityEngine.Serialization;

[DisallowMultipleComponent]
public class CreatureTask : MonoBehaviour
{
    /// <summary>
    /// AssignTask is only a transition request. Entering it calls AssignTask, which sets NextState
    /// to ProcessingTask before Update copies it, so the current state goes straight to
    /// ProcessingTask in the same frame.
    /// </summary>
    public enum CreatureTaskState { Initial, Paused, Cooldown, AssignTask, ProcessingTask }

    [SuffixLabel("seconds", true)]
    public float m_AvailibleDuration = 30; // How much time you have to complete the task
    public float m_TaskCooldown = 10f;
    /// <summary>
    /// Subtracted from the Moods entry for the tasked item's category when a task fails;
    /// m_CategoryCompletePunishment is subtracted instead on a same-category match.
    /// </summary>
    public float m_FailedPunishment = 25;
    public float m_CategoryCompletePunishment = 12;
    
    /// <summary>
    /// Set by AssignTask whenever the given time is negative, and the timeout check in Update is
    /// then skipped.
    /// </summary>
    public bool m_InfiniteTaskTime = false;
    
    /// <summary>
    /// Index i weights ShopItem.Category i. DecideCategory treats the array as relative weights,
    /// and an all-zero array means a uniform pick.
    /// </summary>
    [InfoBox("$__categoryWeightInfo", InfoMessageType.Info)] public float[] m_CategoryWeight = new float[3];

    public CanvasReader canvas;
    
    [ShowInInspector, ReadOnly]
    private CreatureTaskState _currentState;

    public CreatureTaskState CurrentState => _currentState;

    [NonSerialized, ReadOnly, HideInEditorMode, ShowInInspector]
    public float m_RepeatTaskTimer = 60;
    [NonSerialized, ReadOnly, HideInEditorMode, ShowInInspector] 
    public ShopItem m_RepeatTask = null;
    [NonSerialized, ReadOnly]
    public bool m_ManualMode = false;
    [NonSerialized, ReadOnly]
    public bool m_DisallowCategoryComplete = false;

    public string m_SuccessAudioName;
    public string m_FailedAudioName;
    public GameObject m_TaskUIPrefab;

    [ShowInInspector]
    [SerializeField]
    private bool _debug;
    [FormerlySerializedAs("AnyCompletedEvent")] [FoldoutGroup("Events")] 
    public Relay<bool> TaskUpdatedEvent = new Relay<bool> ();
    [FoldoutGroup("Events")] 
    public Relay<ShopItem> FullyCompletedEvent = new Relay<ShopItem>();
    [FoldoutGroup("Events")] 
    public Relay CategoryCompletedEvent = new Relay();
    [FoldoutGroup("Events")] 
    public Relay FailedEvent = new Relay();
    
    private Creature _creatureComp;
    private Moods _moodsComp;

    [NonSerialized, HeaderAttribute("Run-time Variables")]
    [ShowInInspector, DisableInEditorMode] 
    public float m_Timer;
    [NonSerialized]
    [ShowInInspector, ReadOnly] 
    public ShopItem m_TaskedItem;
    
    private GameObject _taskUI;
    private CreatureTaskState _nextState;
    /// <summary>
    /// The requested state; Update compares it with the current one and runs the entry work once
    /// per change.
    /// </summary>
    public CreatureTaskState NextState
    {
        get => _nextState;
        private set {
            if(_debug)
                Debug.Log(string.Format("<color=red>TASK</color>: Changing state to {0}", value), this);
            _nextState = value;
        }
    }

    // For inspector
    public string __categoryWeightInfo
    {
        get
        {
            StringBuilder str = new StringBuilder("In Order: \n");
            
            for (int i = 0; i < 3; i++)
            {
                str.Append($"{i} {((ShopItem.Category)i).ToString()}");
                if(i != 2)
                    str.Append("\n");
            }
            
            return str.ToString();
        }
    }
    
    #region Editor
    /// <summary>
    /// Remaining time as a percent of the full duration, so 15 s left out of 30 shows 50.
    /// </summary>
    [ShowInInspector, ProgressBar(0, 100, 0.15f, 0.47f, 0.74f)]
    float TimerPercentage => (m_Timer / m_AvailibleDuration) * 100.0f;
    #endregion
    
    private void OnEnable()
    {
        _creatureComp = GetComponent<Creature>();
        _moodsComp = GetComponent<Moods>();

        // The task UI is placed under the canvas and stays hidden until AssignTask shows it.
        _taskUI = Instantiate(m_TaskUIPrefab,
            canvas.value.transform);
        _taskUI.SetActive(false);
        
        _creatureComp.LeftEvent.AddListener(OnLeave);
    }

    private void OnDisable()
    {
        _creatureComp.LeftEvent.RemoveListener(OnLeave);
    }

    void OnLeave()
    {
        Stop();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void AssignTask (ShopItem task, float time) {
        _taskUI.SetActive(true);
        if (_debug)
            Debug.Log(string.Format("Assigned task {0}", task.name));
        // A negative time marks the task as unlimited; Update then clamps the timer to zero but
        // never fails the task.
        m_InfiniteTaskTime = time < 0;
        NextState = CreatureTaskState.ProcessingTask;
        m_TaskedItem = task;
        m_Timer = time;
        _taskUI.GetComponent<TaskUI>().creature = gameObject;
        _taskUI.GetComponent<TaskUI>().DisplayShopItem(m_TaskedItem, gameObject.transform, this);
        _taskUI.gameObject.SetActive(true);
    }

    public void Stop() {
        NextState = CreatureTaskState.Paused;
        // FailedTask runs before ResetTask because it reads m_TaskedItem to choose which mood to
        // lower.
        FailedTask ();
        ResetTask ();
    }
    
    private void ResetTask () {
        m_TaskedItem = null;
        m_Timer = 0;
    }

    private void Update()
    {
        if (_currentState != NextState) // First time switch and every new state behaviour
        {
            switch (NextState)
            {
                case CreatureTaskState.Initial:
                    break;
                case CreatureTaskState.Paused:
                    break;
                case CreatureTaskState.Cooldown:
                    // Entering Cooldown drops the old item and reuses m_Timer as the cooldown
                    // countdown.
                    ResetTask ();
                    m_Timer = m_TaskCooldown;
                    break;
                case CreatureTaskState.AssignTask:
                    
                    // A preset m_RepeatTask takes priority over a random pick and uses
                    // m_RepeatTaskTimer as its limit.
                    if (m_RepeatTask == null) // Not repeated
                    {
                        if (_debug)
                            Debug.Log ("Random Task", this);
                        AssignTask(DecideItem(), m_AvailibleDuration);
                    }
                    else
                    {
                        if (_debug)
                            Debug.Log(string.Format("Repeat Task {0}", m_RepeatTask.name), this);
                        AssignTask(m_RepeatTask, m_RepeatTaskTimer);
                    }
                    break;
                case CreatureTaskState.ProcessingTask:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _currentState = NextState;
        }

        switch (_currentState)
        {
            case CreatureTaskState.Paused:
                break;
            case CreatureTaskState.Initial:
            {
                // Waits for the creature to settle before any cooldown starts.
                if (!_creatureComp.isArriving() && !_creatureComp.isLeaving())
                {
                    NextState = CreatureTaskState.Cooldown;
                }
            }
                break;
            case CreatureTaskState.Cooldown:
            {
                if (m_ManualMode)
                {
                    break;
                }
                
                m_Timer -= Time.deltaTime;
                
                if (m_Timer <= 0.0f)
                {
                    NextState = CreatureTaskState.AssignTask;
                }
            }
                break;
            case CreatureTaskState.ProcessingTask:
            {
                // Arriving or leaving breaks off the task without failing it and restarts the
                // cycle from Initial.
                if (_creatureComp.isLeaving() || _creatureComp.isArriving())
                {
                    NextState = CreatureTaskState.Initial;
                    break;
                }
                
                m_Timer -= Time.deltaTime;
                m_Timer = Mathf.Max(0,m_Timer);
                if (!m_InfiniteTaskTime && m_Timer <= 0.0f)
                {
                    // Timeout fails the task, and the Cooldown entry clears the item on the next
                    // frame.
                    FailedTask();
                    NextState = CreatureTaskState.Cooldown;
                }
            }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    void FailedTask()
    {
        if (m_FailedAudioName.Length > 0)
        {
            Singleton<SoundManager>.Instance.PlayMainSFX(m_FailedAudioName);
        }
        
        // Uses Unity's object truth test, so no mood changes when there is no tasked item.
        if(m_TaskedItem)
            _moodsComp.moods[(int)m_TaskedItem.itemCategory] -= m_FailedPunishment;
        FailedEvent.Dispatch();
        TaskUpdatedEvent.Dispatch(false);
    }
    
    public void CompleteTask () {
        if (m_SuccessAudioName.Length > 0)
        {
            Singleton<SoundManager>.Instance.PlayMainSFX(m_SuccessAudioName);
        }
        
        Debug.Log("Task Fully Completed", this);

        // Passes the finished item so listeners know which request was met.
        FullyCompletedEvent.Dispatch(m_TaskedItem);
        TaskUpdatedEvent.Dispatch(true);
    }
    
    public void CompleteTaskCategory () {
        if (m_SuccessAudioName.Length > 0)
        {
            Singleton<SoundManager>.Instance.PlayMainSFX(m_SuccessAudioName);
        }
        
        Debug.Log("Task Category Completed", this);
        // Unlike CompleteTask, a category match still costs mood, by m_CategoryCompletePunishment
        // (12 by default, against 25 for a failure).
        _moodsComp.moods[(int)m_TaskedItem.itemCategory] -= m_CategoryCompletePunishment;
        
        CategoryCompletedEvent.Dispatch();
        TaskUpdatedEvent.Dispatch(true);
    }

    void Log (string msg) {
        if (_debug)
        {
            Debug.Log(msg, this);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        var obj = other.gameObject.gameObject.GetComponent<Obj>();
        
        // A second matching item in the same physics step must not meet the task again.
        if (m_TaskedItem == null || NextState == CreatureTaskState.Cooldown) return;
        if (obj == null) return;
        if (obj.item == null) return;

        // An exact item match is a full completion; otherwise only an item of the same category
        // counts, and only when category completion is allowed.
        if (obj.item == m_TaskedItem)
        {
            CompleteTask ();
            NextState = CreatureTaskState.Cooldown;
        }
        else // Different Item
        {
            if (obj.item.itemCategory == m_TaskedItem.itemCategory && !m_DisallowCategoryComplete)
            {
                CompleteTaskCategory();
                NextState = CreatureTaskState.Cooldown;
            }
        }
    }

    ShopItem DecideItem()
    {
        var category = DecideCategory();
        return RandomItemFromCategory(category);
    }

    public static ShopItem RandomItemFromCategory(ShopItem.Category category)
    {
        var list = ShopItemLibrary.m_Library[category];
        // The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
        // Count - 1.
        return ShopItemLibrary.m_Library[category][UnityEngine.Random.Range(0, list.Count)];
    }

    ShopItem.Category DecideCategory()
    {
        // Calculate Sum
        var totalWeight = m_CategoryWeight.Sum();

        // With no weight at all, every category index is equally likely.
        if (totalWeight == 0)
        {
            return (ShopItem.Category)UnityEngine.Random.Range(0, m_CategoryWeight.Length);
        }
        
        // 0 ~ Sum
        var random = UnityEngine.Random.Range(0, totalWeight);

        // Subtracts each weight in turn until the draw is used up. With weights 1, 2, 1 and a draw
        // of 2.5, it leaves 1.5 after index 0 and -0.5 after index 1, so category 1 is chosen.
        for (int i = 0; i < m_CategoryWeight.Length; i++)
        {
            random -= m_CategoryWeight[i];
            if (random <= 0)
            {
                return (ShopItem.Category)i;
            }
        }

        // Reached only if the loop ends without the draw dropping to zero.
        return ShopItem.Category.Hunger;
    }

    public bool HasActiveTask()
    {
        // Reports whether the task UI is showing, not which state the machine is in.
        return _taskUI.activeSelf;
    }

    public void DestroyTaskUI()
    {
        Destroy(_taskUI);
    }
}
