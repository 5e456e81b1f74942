/*
 * Turns a creature into a demanding boss and back. In the Start mood its boredom drains at a
 * growing rate, and at zero BossTransform switches it to Active, zeroes the first three moods and
 * makes it larger and red. While Active, Update gives the CreatureTask a new demand from the next
 * m_TaskOrder category whenever the task is in Cooldown, and OnFullyCompletedTask refills the
 * matching mood, drops that category and pays the next m_ScoreOrder points. When the first three
 * moods all reach 90 it moves to Done.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartData.SmartEvent;
using Sigtrap.Relays;

public class Boss : MonoBehaviour
{
    [SerializeField]
    float alpha = 0.1f;
    [SerializeField]
    float moodDecrement = 5;
    [SerializeField]
    float timePassed;
    public BossMood mood = BossMood.Start;

    [Sirenix.OdinInspector.Required]
    public List<ShopItem.Category> m_TaskOrder = new List<ShopItem.Category>();
    public List<int> m_ScoreOrder = new List<int>();
    [System.NonSerialized, Sirenix.OdinInspector.ShowInInspector, Sirenix.OdinInspector.HideInEditorMode]
    public int m_CurrentTaskIndex = 0;
    [Sirenix.OdinInspector.SuffixLabel("Seconds", true)]
    public int m_TaskAvailibleDuration = 15;

    private CreatureTask _task;
    private Moods _mood;
    private CreatureScore _score;
    private IRelayBinding _fullyCompletedEventBinding;

    void Start()
    {
        _task = GetComponent<CreatureTask>();
        // Manual mode lets this class decide when each demand starts.
        _task.m_ManualMode = true;
        _task.m_DisallowCategoryComplete = true;
        _mood = GetComponent<Moods>();
        _score = GetComponent<CreatureScore>();
        // Kept so OnDestroy can switch the binding off.
        _fullyCompletedEventBinding = _task.FullyCompletedEvent.BindListener(OnFullyCompletedTask, false);
    }

    private void OnDestroy()
    {  
        _fullyCompletedEventBinding.Enable(false);
    }

    private void OnFullyCompletedTask(ShopItem task)
    {
        // The category value is used directly as the mood index.
        _mood.moods[(int)task.itemCategory] = 100;

        // Example: order A, B, C with index 2 after assigning B; B completes, so index drops to 1
        // and, with A, C left, C comes next.
        int removed = m_TaskOrder.IndexOf(task.itemCategory);
        m_TaskOrder.Remove(task.itemCategory);
        // The index already points past the demand just met; the removal shifts the rest down.
        if (removed >= 0 && removed < m_CurrentTaskIndex)
            m_CurrentTaskIndex--;
        if (m_TaskOrder.Count != 0)
            m_CurrentTaskIndex %= m_TaskOrder.Count;

        // Points are paid in list order, one entry per fulfilled demand.
        int points = m_ScoreOrder[0];
        m_ScoreOrder.RemoveAt(0);
        Debug.Log($"Scored {points}", this);
        _score.m_Score += points;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing happens while arriving or leaving, nor in the Done mood.
        if (!GetComponent<Creature>().isArriving() && !GetComponent<Creature>().isLeaving()) {
            switch (mood)
            {
                case BossMood.Start:
                    BossStart();
                    break;
                case BossMood.Active:
                    BossActive();
                    break;
            }
        }
    }
    public BossMood GetMood()
    {
        return mood;
    }
    void BossStart()
    {
        // Boredom reaching 0 turns the boss; until then it drains faster over time, since
        // timePassed*alpha grows every frame.
        if (GetComponent<Moods>().moods[(int)EMoods.boredom] <= 0)
        {
            BossTransform();
        }
        else
        {
            // Example with 0.02 second frames: 5 * 0.02 * 0.9 = 0.09 per frame, plus timePassed *
            // 0.1, which after 10 seconds adds 1 every frame.
            GetComponent<Moods>().moods[(int)EMoods.boredom] -= (moodDecrement * Time.deltaTime * (1 - alpha)) + timePassed * alpha;
            timePassed += Time.deltaTime;
        }
    }
    void BossActive()
    {
        // Reverts only when moods 0, 1 and 2 are all at least 90; the first one below stops the
        // check.
        for (int i = 0; i < 3; i++)
        {
            if (GetComponent<Moods>().moods[i] < 90)
                break;
            else if (i == 2)
            {
                BossRevert();
                return;
            }
        }

        // Once every demand is met it waits in Cooldown for the moods to recover.
        if (_task.CurrentState == CreatureTask.CreatureTaskState.Cooldown && m_TaskOrder.Count > 0)
        {
            // Each new demand is given 15 seconds.
            m_TaskAvailibleDuration = 15;
            // A new demand starts only while the task is in Cooldown, cycling through m_TaskOrder.
            _task.AssignTask(CreatureTask.RandomItemFromCategory(m_TaskOrder[m_CurrentTaskIndex]), m_TaskAvailibleDuration);
            m_CurrentTaskIndex = (m_CurrentTaskIndex + 1) % m_TaskOrder.Count;
        }
    }

    void BossTransform()
    {
        mood = BossMood.Active;
        for (int i = 0; i < 3; i++)
            GetComponent<Moods>().moods[i] = 0;

        gameObject.GetComponentInChildren<Renderer>().material.color = Color.red;
        Transform transform = gameObject.transform;
        // Raises it one unit as it grows to full scale.
        transform.position += new Vector3(0, 1, 0);
        transform.localScale = new Vector3(1, 1, 1);
    }
    void BossRevert()
    {
        mood = BossMood.Done;
        // copy refers to the same object, not a clone.
        GameObject copy = gameObject;
        copy.GetComponentInChildren<Renderer>().material.color = Color.white;
        copy.transform.localScale = new Vector3(.5f, .5f, .5f);
    }
}
