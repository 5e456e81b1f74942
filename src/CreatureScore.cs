/*
 * Keeps a creature's score between zero and m_MaxScore. It changes the score when the sibling
 * CreatureTask reports an outcome, and adds a per-second rate while the sibling Creature is
 * arriving or leaving. OnEnable looks up both components and subscribes. Each handler, and each
 * step of Update, adds a signed amount and clamps at once.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[DisallowMultipleComponent]
public class CreatureScore : MonoBehaviour
{
    public float m_Score = 100;
    public float m_MaxScore = 100;

    [FoldoutGroup("Task Scoring")]
    public float m_TaskCompletedScore = 10;
    [FoldoutGroup("Task Scoring")]
    public float m_CategoryCompletedScore = 10;
    [FoldoutGroup("Task Scoring")]
    public float m_FailedScore = -10;
    
    [SuffixLabel("Per Second", true)]
    public float m_WaitingArriveScore = -2;
    [SuffixLabel("Per Second", true)]
    public float m_LeavingScore = -2;

    private CreatureTask _task;
    private Creature _creature;

    private void Awake()
    {
        
    }

    private void OnEnable()
    {
        _creature = GetComponent<Creature>();
        _creature.ArrivedEvent.AddListener(OnArrived);
        _creature.LeftEvent.AddListener (OnLeft);
        
        _task = GetComponent<CreatureTask>();
        _task.FailedEvent.AddListener(OnTaskFailed, false);
        _task.FullyCompletedEvent.AddListener(OnTaskCompleted, false);
        _task.CategoryCompletedEvent.AddListener(OnTaskCategoryCompleted, false);
    }

    private void OnDisable()
    {
        _task.FailedEvent.RemoveListener(OnTaskFailed);
        _task.FullyCompletedEvent.RemoveListener(OnTaskCompleted);
        _task.CategoryCompletedEvent.RemoveListener(OnTaskCategoryCompleted);
    }

    // Update is called once per frame
    void Update()
    {
        // Rates are per second, so they are scaled by the frame time: at -2 over a 0.5 s frame the
        // score drops by 1.
        if(_creature.isArriving())
            m_Score += m_WaitingArriveScore * Time.deltaTime;
        m_Score = Mathf.Clamp(m_Score, 0, m_MaxScore);

        if (_creature.isLeaving())
        {
            m_Score += m_LeavingScore * Time.deltaTime;
        }
        m_Score = Mathf.Clamp(m_Score, 0, m_MaxScore);
    }

    void OnLeft()
    {
    }

    void OnArrived()
    {
        
    }

    void OnTaskCategoryCompleted()
    {
        // The bonus is added before the clamp, so 95 plus 10 lands on 100, not 105.
        m_Score += m_CategoryCompletedScore;
        m_Score = Mathf.Clamp(m_Score, 0, m_MaxScore);
    }
    void OnTaskCompleted(ShopItem task)
    {
        m_Score += m_TaskCompletedScore;
        m_Score = Mathf.Clamp(m_Score, 0, m_MaxScore);
    }

    void OnTaskFailed()
    {
        // With the default -10 this subtracts, and the clamp keeps the score from going below
        // zero.
        m_Score += m_FailedScore;
        m_Score = Mathf.Clamp(m_Score, 0, m_MaxScore);
    }
}
