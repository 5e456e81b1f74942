using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The attendance book (object "NewAttendanceCanvas"): shows the creature type picked in it.
/// </summary>
public class AttendanceController : MonoBehaviour
{
    public TMP_Text m_DetailText;
    public Image m_DetailImage;

    public void EntryClick(MonsterType type)
    {
        m_DetailText.text = type.KnownName;
        m_DetailImage.sprite = type.KnownSprite;
    }
}
