/*
 * Shows each of three tutorial popups once, on day start, day ending and day finished events from
 * GameManager, and records in PlayerPrefs that each has been shown. Listeners are added in
 * OnEnable and removed in OnDisable, so events only reach this component while it is enabled. In
 * debugging mode, the flags are cleared on every enable and a key press changes the game clock.
 */
using System;
using Sirenix.OdinInspector;
using SmartData;
using UnityEngine;
using UnityEngine.UI;

public class GameHintsConductor : MonoBehaviour
{
    /// <summary>
    /// These strings are PlayerPrefs keys, so changing one makes its popup appear again for players
    /// who already saw it.
    /// </summary>
    public const string HAS_SEEN_DAY_END_TUTORIAL = "Tutortial_HasSeenDayEndTutorial";

    public const string HAS_SEEN_SECOND_DAY_READY_TUTORIAL = "Tutortial_HasSeenSecondDayReadyTutorial";

    public const string HAS_SEEN_STORAGE_TUTORIAL = "Tutorial_HasSeenStorageTutorial";

    [Required, AssetsOnly]
    public GameObject m_DayEndTutorial_Prefab;

    [Required, AssetsOnly]
    public GameObject m_SecondDayReadyPopup;

    [Required, AssetsOnly]
    public GameObject m_SecondDayStartStoragePopup;

    public SmartBool.BoolWriter m_DisableParents;

    [SerializeField]
    bool m_Debugging;

    void OnEnable()
    {
        GameManager.Instance.DayEndingEvent.AddListener(OnDayEnding);
        GameManager.Instance.DayFinishedEvent.AddListener(OnDayFinished);
        GameManager.Instance.DayStartEvent.AddListener(OnDayStarted);

        if (m_Debugging)
        {
            PlayerPrefs.DeleteKey(HAS_SEEN_DAY_END_TUTORIAL);
            PlayerPrefs.DeleteKey(HAS_SEEN_SECOND_DAY_READY_TUTORIAL);
            PlayerPrefs.DeleteKey(HAS_SEEN_STORAGE_TUTORIAL);
        }
    }

    void OnDisable()
    {
        GameManager.Instance.DayEndingEvent.RemoveListener(OnDayEnding);
        GameManager.Instance.DayFinishedEvent.RemoveListener(OnDayFinished);
        GameManager.Instance.DayStartEvent.RemoveListener(OnDayStarted);
    }

    void Update()
    {
        if (m_Debugging && Input.GetKeyDown(KeyCode.Equals))
        {
            GameManager.Instance.currentTime = 9999999;
        }
    }

    void OnDayStarted()
    {
        // GetInt returns 0 for a missing key, so a first run shows the popup, and setting 1 right
        // after keeps it from showing again.
        if (PlayerPrefs.GetInt(HAS_SEEN_STORAGE_TUTORIAL) == 0)
        {
            // The instance is not kept, so this component never closes or destroys the popup.
            var _go = GameObject.Instantiate(m_SecondDayStartStoragePopup);

            PlayerPrefs.SetInt(HAS_SEEN_STORAGE_TUTORIAL, 1);
        }
    }

    void OnDayFinished()
    {
        if (PlayerPrefs.GetInt(HAS_SEEN_SECOND_DAY_READY_TUTORIAL) == 0)
        {
            var _go = GameObject.Instantiate(m_SecondDayReadyPopup);

            PlayerPrefs.SetInt(HAS_SEEN_SECOND_DAY_READY_TUTORIAL, 1);

            // The shared SmartBool is set only the first time this popup is shown.
            m_DisableParents.value = true;
        }
    }

    void OnDayEnding()
    {
        if (PlayerPrefs.GetInt(HAS_SEEN_DAY_END_TUTORIAL) == 0)
        {
            var _go = GameObject.Instantiate(m_DayEndTutorial_Prefab);
            PlayerPrefs.SetInt(HAS_SEEN_DAY_END_TUTORIAL, 1);
        }
    }
}
