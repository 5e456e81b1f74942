/*
 * Spawns a pointer prefab that follows a given transform on screen, and can destroy it after a set
 * time.
 */
using UnityEngine;

public static class HighlightPointer
{
    public static GameObject SpawnPointer(GameObject pointerPrefab, Transform target, float pointTime = -1)
    {
        var go = Object.Instantiate(pointerPrefab);

        var follower = go.GetComponent<FollowWorldInScreen>();
        follower.m_Target = target;
        // Ticking once places the pointer over its target at once, instead of at the prefab's own
        // position until its first Update.
        follower.TickFollow();

        // With the default of -1, or with 0, the pointer is never destroyed here.
        if (pointTime > 0)
        {
            Object.Destroy(go.gameObject, pointTime);
        }
        return go;
    }
}
