using UnityEngine;

public class DismissWhenPlayerBesideBart : MonoBehaviour
{
    public SmartData.SmartGameObject.GameObjectReader m_Player;
    public SmartData.SmartGameObject.GameObjectReader m_Bart;
    public float m_WaitTime = 1;
    
    public float m_Distance = 1;

    System.Collections.IEnumerator WaitDismiss()
    {
        yield return new WaitForSeconds(m_WaitTime);
        GetComponent<Popup>().Dismiss();
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(m_Player.value.transform.position, m_Bart.value.transform.position) <= m_Distance)
        {
            StartCoroutine(WaitDismiss());
            // One dismissal is enough; the coroutine runs on while this is disabled.
            enabled = false;
        }
    }
}
