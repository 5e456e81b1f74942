/*
 * Drives a shared integer variable each frame with a sine wave between 0 and 100.
 */
using SmartData.SmartInt;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

[TypeInfoBox("2. Demos the use of smart variables / which is like global variables. ")]
public class ZalnezoDemoHealth : MonoBehaviour
{
    [InfoBox("Game Volume, which is an int variable, feel free to double click on it to go to the actual Game Volume ScriptableObject. The volume is later displayed in VolumeDisplay gameobject. Go check that out.")]
    public IntWriter m_GameVolume;
    
    
    private void Update()
    {
        // Shifting the sine from -1..1 to 0..1 and scaling by 100 gives, for example, 50 at t=0
        // and 100 at t≈1.57. The int cast truncates the fraction.
        m_GameVolume.value = (int)((Mathf.Sin(Time.time) + 1) / 2 * 100);
    }

    
}
