/*
 * Shows the names of the GameObjects in a set in a text component, rebuilding the text when the
 * set's parameterless listener fires. The binding is made on enable and switched off on disable. A
 * Console version of the same list is available from an inspector button.
 */
using System.Text;
using SmartData.SmartGameObject;
using Sigtrap.Relays;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class ZalnezoDemoActiveCreatureList : MonoBehaviour
{
    public GameObjectSetReader m_CreatureList;

    public TMP_Text m_Text;

    public IRelayBinding m_OnCreatureAddedBind;
    
    void OnEnable()
    {
        // This replaces any inspector-assigned text with the TMP_Text on this same object.
        m_Text = GetComponent<TMP_Text>();

        // Uses the set's parameterless BindListener overload, so the callback does not learn which
        // element changed.
        m_OnCreatureAddedBind = m_CreatureList.BindListener(OnCreatureAdded);

    }

    void OnDisable()
    {
        // The binding is switched off, not removed. Enabling again makes a new binding.
        m_OnCreatureAddedBind.Enable(false);

    }

    void OnCreatureAdded()
    {
        UpdateText();
    }

    void UpdateText()
    {
        // Builds the list as a two-line header followed by one name per element, in index order.
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Active Creatures");
        sb.AppendLine("---------------");

        for (int i = 0; i < m_CreatureList.count; i++)
        {
            sb.AppendLine(m_CreatureList[i].name);
        }

        m_Text.text = sb.ToString();
    }


    /// <summary>
    /// Writes the same list to the Console on demand.
    /// </summary>
    [Button(ButtonSizes.Large)]
    public void PrintActiveCreatures()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Active Creatures");
        sb.AppendLine("---------------");

        for (int i = 0; i < m_CreatureList.count; i++)
        {
            sb.AppendLine(m_CreatureList[i].name);
        }

        Debug.Log(sb.ToString());
    }

}
