using UnityEngine;

/// <summary>
/// A popup window; Dismiss closes it once, however often it is called.
/// </summary>
public class Popup : MonoBehaviour
{
    public event System.Action OnDismissed;

    bool m_Dismissed;

    public void Dismiss()
    {
        if (m_Dismissed)
        {
            return;
        }
        m_Dismissed = true;
        OnDismissed?.Invoke();
        if (this)
        {
            Destroy(gameObject);
        }
    }
}
