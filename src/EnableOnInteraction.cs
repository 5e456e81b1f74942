using UnityEngine;

public class EnableOnInteraction : MonoBehaviour
{
    [Sirenix.OdinInspector.Required] 
    public GameObject m_Target;
    // Start is called before the first frame update
    void Start()
    {
        m_Target.gameObject.SetActive(false);
    }

    void OnMouseEnter()
    {
        m_Target.gameObject.SetActive(true);
    }

    void OnMouseExit()
    {
        m_Target.gameObject.SetActive(false);
    }

}
