using SmartData.SmartCanvas;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mood bars beside a creature on screen, shown while the mouse hovers the creature.
/// </summary>
public class MoodUI : MonoBehaviour, IInteractTrigger
{
    public CanvasReader canvas;
    /// <summary>
    /// UI object whose child i holds the filled Image for mood i (EMoods order).
    /// </summary>
    public GameObject m_BarsPrefab;
    /// <summary>
    /// Screen offset from the creature, authored for 800x600 and scaled to the screen.
    /// </summary>
    public Vector2 m_Offset = new Vector2(40, 60);

    GameObject m_Bars;
    bool m_Active;

    public bool IsActive()
    {
        return m_Active;
    }

    void Start()
    {
        m_Bars = Instantiate(m_BarsPrefab, canvas.value.transform);
        m_Bars.SetActive(m_Active);
    }

    void LateUpdate()
    {
        if (!m_Active || m_Bars == null)
        {
            return;
        }
        float[] moods = GetComponent<Moods>().moods;
        if (moods == null)
        {
            return;
        }
        Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
        pos.x += m_Offset.x / 800 * Screen.width;
        pos.y += m_Offset.y / 600 * Screen.height;
        m_Bars.transform.position = pos;
        for (int i = 0; i < 3; i++)
        {
            m_Bars.transform.GetChild(i).GetComponent<Image>().fillAmount = moods[i] / 100;
        }
    }

    void OnDestroy()
    {
        if (m_Bars != null)
        {
            Destroy(m_Bars);
        }
    }

    void Show(bool show)
    {
        m_Active = show;
        if (m_Bars != null)
        {
            m_Bars.SetActive(show);
        }
    }

    public void InteractHoverEnter()
    {
        Show(true);
    }

    public void InteractHoverLeave()
    {
        Show(false);
    }

    public void Interact() { }
    public void InteractHoverHold() { }
    public void InteractHoldStart() { }
    public void InteractHold() { }
    public void InteractHoldEnd() { }
}
