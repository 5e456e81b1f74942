/*
 * Destroys this popup's object once the game manager reports that the day has finished.
 */
using UnityEngine;

public class FirstDayEndPopup : MonoBehaviour
{
    private void OnEnable()
    {
        Singleton<GameManager>.Instance.DayFinishedEvent.AddOnce(OnDayFinished, false);
    }

    private void OnDestroy()
    {
        // Unhooks the handler so the event stops calling into this destroyed popup.
        Singleton<GameManager>.Instance.DayFinishedEvent.RemoveOnce(OnDayFinished);
    }

    private void OnDayFinished()
    {
        Destroy(gameObject);
    }
}
