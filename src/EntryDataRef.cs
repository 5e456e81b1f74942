/*
 * Sends clicks on this object's Button to the scene's AttendanceController, passing this entry's
 * monster type.
 */
using UnityEngine;
using UnityEngine.UI;

public class EntryDataRef : MonoBehaviour
{
    public Button button;
    public MonsterType myMonsterType;

    [SerializeField]    
    private GameObject attendanceCanvas;

    private void Start()
    {
        // Found by name at Start, replacing any value set in the Inspector.
        attendanceCanvas = GameObject.Find("NewAttendanceCanvas");
        button = gameObject.GetComponent<Button>();
        button.onClick.AddListener(HandleClick);
    }

    public void HandleClick()
    {
        attendanceCanvas.GetComponent<AttendanceController>().EntryClick(myMonsterType);
    }    
}
