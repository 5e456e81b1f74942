using UnityEngine;

/// <summary>
/// Shows popups in the middle of the UI.
/// </summary>
public class PopupManager : Singleton<PopupManager>
{
    /// <summary>
    /// The UI transform popups are placed under; this object when unset.
    /// </summary>
    public Transform m_Center;

    public static Popup DisplayCenterPopup(GameObject prefab)
    {
        PopupManager manager = Instance;
        GameObject go = Instantiate(prefab, manager.m_Center ? manager.m_Center : manager.transform);
        return go.GetComponent<Popup>();
    }
}
