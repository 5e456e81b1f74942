/*
 * A floating task icon that follows a creature on screen and shows a countdown with a radial fill
 * drawn from its CreatureTask timer. DisplayShopItem sets the item sprite and subscribes to the
 * task's update event. A result then swaps in a success or failure sprite, freezes the timer
 * display, and hides the icon about a second later. Screen offsets are scaled from an 800×600
 * reference so placement holds across resolutions.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class TaskUI : MonoBehaviour
{
    [Required]
    public Image m_Image;

    [Required]
    public TMP_Text m_TimerText;
    public Image dimmedImage;

    /// <summary>
    /// While true, Update stops refreshing the timer and fill, and FinishAnimation is allowed to
    /// hide the icon.
    /// </summary>
    public bool _showingNotification=false;

    [Required]
    public Sprite m_SuccessSprite;
    [Required]
    public Sprite m_FailedSprite;

    [Required]
    public CreatureTask m_CreatureTask;

    public GameObject creature;
    private GameObject player;
    private float heldYoffset = 110f;
    private float normalYoffset=50f;
    private float barXoffset=-30f;
    private float widthScale=800;
    private float heightScale=600;

    private float normalXoffset=0;

    public int m_NotificationDuration=2;

    [Button]
    public void DisplayShopItem(ShopItem item, Transform target, CreatureTask creatureTask)
    {
        _showingNotification=false;
        m_CreatureTask = creatureTask;
        m_Image.sprite = item.UISprite;
        dimmedImage.sprite = item.UISprite;

        // The handler is registered with AddOnce, so each DisplayShopItem call links one task
        // result to this icon.
        m_CreatureTask.TaskUpdatedEvent.AddOnce(OnTaskUpdated);
    }

    void OnTaskUpdated(bool success)
    {
        StartCoroutine(FinishAnimation(success ? m_SuccessSprite : m_FailedSprite));
    }

    IEnumerator FinishAnimation(Sprite sprite)
    {
        _showingNotification=true;
        dimmedImage.fillAmount=0;
        m_Image.sprite = sprite;
        // This overrides any inspector value, so the result sprite always shows for one second.
        m_NotificationDuration = 1;
    
        yield return new WaitForSeconds(m_NotificationDuration);

        // A task shown meanwhile (DisplayShopItem clears the flag) keeps the icon up.
        if (_showingNotification)
            gameObject.SetActive(false);
        yield break;

    }

    void OnEnable()
    {
        // These lookups replace inspector assignments each time the object is enabled. The dimmed
        // image must be on the first child.
        m_Image=this.GetComponent<Image>();
        m_TimerText=this.GetComponentInChildren<TMP_Text>();
        dimmedImage=this.transform.GetChild(0).gameObject.GetComponent<Image>();
        player=GameObject.FindGameObjectWithTag("Player");
    }
    // Update is called once per frame
    void Update()
    {
        if(!_showingNotification)
        {
            if(m_CreatureTask.m_Timer<=0){
                m_TimerText.text=string.Empty;
            }
            else
            {
                // The timer is truncated for display, so 7.8 seconds shows as "7".
                m_TimerText.text=""+((int)m_CreatureTask.m_Timer);
            }
            // The fill grows as time runs out. A timer of 15 out of 60 gives 1 - 0.25 = 0.75.
            dimmedImage.fillAmount= 1 - (m_CreatureTask.m_Timer / m_CreatureTask.m_AvailibleDuration);
        }


        // If no object tagged Player was found, the creature is used as the anchor instead.
        if(!player){
            player=creature;
        }
        Vector3 position = Camera.main.WorldToScreenPoint(creature.transform.position);
        if(creature.GetComponent<Creature>().isHeld)
        {
            // While the creature is held, the icon follows the player. On a 1080-pixel-high screen
            // it sits 110 × 1080 / 600 = 198 pixels up.
            position=Camera.main.WorldToScreenPoint(player.transform.position);
            position.y+=heldYoffset*Screen.height/heightScale;
        }
        else
        {
            position.y+=normalYoffset*Screen.height/heightScale;
        }
        // When the creature's mood bar is visible, the icon shifts left. At 1920 pixels wide that
        // is -30 × 1920 / 800 = -72 pixels.
        if(creature.GetComponent<MoodUI>().IsActive()){
            position.x+=barXoffset*Screen.width/widthScale;
        }
        else
        {
            position.x+=normalXoffset*Screen.width/widthScale;
        }
        transform.position = position;
    }
}
