using Sigtrap.Relays;
using SmartData.SmartBool;
using UnityEngine;

/// <summary>
/// Runs the day (on the object named "GameManager"): the clock runs to the day's length, then
/// the day ends, and it is finished once no creature (tag Monster) is left.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public float m_DayLength = 300;
    /// <summary>
    /// While set, the clock stands still.
    /// </summary>
    public BoolReader m_DisableDayCycle;

    public float currentTime;
    public bool catalogueOpen;
    public GameObject m_CataloguePanel;
    /// <summary>
    /// While set, the catalogue can't be opened or closed.
    /// </summary>
    public BoolReader m_DisableInventory;

    public Relay DayStartEvent = new Relay();
    public Relay DayEndingEvent = new Relay();
    public Relay DayFinishedEvent = new Relay();

    public bool dayEnded { get; private set; }
    bool m_DayFinished;

    void Start()
    {
        StartDay();
    }

    public void StartDay()
    {
        currentTime = 0;
        dayEnded = false;
        m_DayFinished = false;
        DayStartEvent.Dispatch();
    }

    /// <summary>
    /// Called by the shop tab's button: opens or closes the catalogue.
    /// </summary>
    public void ToggleCatalogue()
    {
        if (m_DisableInventory.value) return;
        catalogueOpen = !catalogueOpen;
        m_CataloguePanel.SetActive(catalogueOpen);
    }

    void Update()
    {
        if (!dayEnded)
        {
            if (!m_DisableDayCycle.value)
            {
                currentTime += Time.deltaTime;
            }
            // Checked even while the clock stands still, so setting currentTime ends the day.
            if (currentTime >= m_DayLength)
            {
                dayEnded = true;
                DayEndingEvent.Dispatch();
            }
        }
        else if (!m_DayFinished && GameObject.FindGameObjectsWithTag("Monster").Length == 0)
        {
            m_DayFinished = true;
            DayFinishedEvent.Dispatch();
        }
    }
}
