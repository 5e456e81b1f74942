/*
 * Destroys every GameObject held in the referenced set.
 */
using SmartData.SmartGameObject;
using UnityEngine;

public class ZalnezoDemoDeleteAllCreature : MonoBehaviour
{
    public GameObjectSetWriter m_CreatureList;

    public void DeleteAll()
    {
        // Counting down keeps the lower indices still to visit valid if the set shrinks as each
        // object is destroyed.
        for (int i = m_CreatureList.count - 1; i >= 0; i--)
        {
            Destroy(m_CreatureList[i]);
        }
    }
}
