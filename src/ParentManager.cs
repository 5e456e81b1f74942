using System.Collections.Generic;
using SmartData.SmartBool;
using SmartData.SmartGameObject;
using UnityEngine;

/// <summary>
/// The parents (tag ParentManager): drop creatures off at the door and take leaving ones home.
/// </summary>
public class ParentManager : MonoBehaviour
{
    public List<MonsterType> m_MonsterTypes = new List<MonsterType>();
    public Transform m_DropOffPoint;
    public float m_DropOffInterval = 30;
    /// <summary>
    /// While set, no creature is dropped off.
    /// </summary>
    public BoolReader m_DisableParents;
    /// <summary>
    /// The variable Creature publishes an exiting creature through.
    /// </summary>
    public GameObjectReader m_LeavingCreature;

    float m_Timer;
    List<Creature> m_Brought = new List<Creature>();

    void OnEnable()
    {
        m_LeavingCreature.relay.AddListener(OnCreatureLeaving);
    }

    void OnDisable()
    {
        m_LeavingCreature.relay.RemoveListener(OnCreatureLeaving);
    }

    void Update()
    {
        if (m_DisableParents.value || GameManager.Instance.dayEnded || m_MonsterTypes.Count == 0)
        {
            return;
        }
        m_Timer += Time.deltaTime;
        // The next drop-off waits while the last child still stands in the door.
        if (m_Timer >= m_DropOffInterval && !ChildInDoor())
        {
            m_Timer = 0;
            Spawn(m_MonsterTypes[Random.Range(0, m_MonsterTypes.Count)]);
        }
    }

    public GameObject Spawn(MonsterType type)
    {
        Transform point = m_DropOffPoint ? m_DropOffPoint : transform;
        GameObject creature = Instantiate(type.Prefab, point.position, point.rotation);
        m_Brought.Add(creature.GetComponent<Creature>());
        return creature;
    }

    /// <summary>
    /// True while a creature these parents brought has not been picked up yet.
    /// </summary>
    public bool ChildInDoor()
    {
        m_Brought.RemoveAll(c => c == null);
        return m_Brought.Exists(c => c.isArriving());
    }

    void OnCreatureLeaving(GameObject leaving)
    {
        Creature creature = leaving ? leaving.GetComponent<Creature>() : null;
        if (creature)
        {
            creature.Die();
        }
    }
}
