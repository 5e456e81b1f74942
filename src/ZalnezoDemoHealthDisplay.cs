/*
 * Shows the current value of a shared integer as "Volume: N" in this object's text each frame.
 */
using SmartData.SmartInt;
using TMPro;
using UnityEngine;

public class ZalnezoDemoHealthDisplay : MonoBehaviour
{
    public IntReader m_Health;

    TMP_Text m_Text;

    
    void Update()
    {
        // When no reference is set, the text is left as it is.
        if (m_Health != null)
        {
            m_Text.text = "Volume: " + m_Health.value;
        }
        
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start runs before the first Update, so the text component is found before it is written.
        m_Text = GetComponent<TMP_Text>();
    }
}
