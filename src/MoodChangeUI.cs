/*
 * Shows a short-lived marker above a creature when its mood total changes. Once a second while
 * unpaused it sums the three Moods values and compares the result with the last sum: a drop of
 * more than 5 shows the decrease sprite, any rise the increase sprite. The marker then follows
 * MoodSummary's position, drifts upward and fades out over one second before Reset hides it. Each
 * pause event flips the paused flag, starting unpaused.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartData.SmartCanvas;
using SmartData.SmartEvent;
using Sigtrap.Relays;

public class MoodChangeUI : MonoBehaviour
{
    public GameObject prefab;
    private GameObject ui;

    private bool active;

    // NaN until the first check, which only records the sum and shows no marker.
    private float prev = float.NaN;

    private float timer;
    private float timeSlice = 1f; //Check this often

    private Vector3 offset = new Vector3(0, 20, 0);

    // Set in UI, used in screen offsetting
    private float widthScale = 800;
    private float heightScale = 600;

    private float offsetPerSecond = 0;

    private float showTimer; //Show for this long
    private float showTimerThreshold = 1;

    public Sprite increaseSprite;
    public Sprite decreaseSprite;

    public CanvasReader canvas;

    bool paused = false;
    public EventListener m_OnGamePausedListener;
    
    private IRelayBinding m_OnGamePausedBind;

    void OnEnable()
    {
        m_OnGamePausedBind = m_OnGamePausedListener.BindListener(Character_OnGamePausedHandler);
    }

    void OnDisable()
    {
        m_OnGamePausedBind.Enable(false);
        
    }

    void Character_OnGamePausedHandler()
    {
        paused = !paused;
    }

    // Use this for initialization
    void Start()
    {
        ui = (GameObject)Instantiate(prefab, canvas.value.transform);
        ui.GetComponent<Image>().sprite = increaseSprite;

        ui.SetActive(false);
    }

    void OnDestroy()
    {
        // The marker lives under the canvas rather than under this object, so it is removed here.
        Destroy(ui);
    }

    // Update is called once per frame
    void Update()
    {
        if (!paused)
        {
            timer += Time.deltaTime;

            if (timer >= timeSlice) //Time to check mood update
            {
                float curr = statsum();

                // Plain decay with the default decrement is 0.5 per second on each of three moods,
                // about 1.5 per check, so on its own it never triggers the sad marker.
                if (curr < prev && (prev - curr) > 5) //Mood decreased and enough to notice
                {
                    TriggerSadFace();
                }
                else if (curr > prev) //Mood increased
                {
                    TriggerHappyFace();
                }

                prev = curr;
                timer = 0;
            }

            if (active)
            {
                showTimer += Time.deltaTime;
                // Drift and fade both run for showTimerThreshold: about 5 pixels upward and alpha
                // from 1 down to 0 over one second.
                offsetPerSecond += 5 * Time.deltaTime;

                // Offsets are authored for 800 by 600: at a height of 1080 the 20-pixel lift
                // becomes 36.
                Vector3 offsetCorrected = new Vector3(offset.x * Screen.width / widthScale, offset.y * Screen.height / heightScale, 0);
                Vector3 pos = GetComponent<MoodSummary>().GetPosition() + offsetCorrected;
                pos.y += offsetPerSecond;
                ui.transform.position = pos;

                Color c = ui.GetComponent<Image>().color;
                c.a -= Time.deltaTime;
                ui.GetComponent<Image>().color = c;


                if (showTimer >= showTimerThreshold)
                {
                    // Reset also zeroes the check timer, so the next mood comparison waits a full
                    // second.
                    Reset();
                }
            }

        }
    }

    float statsum()
    {
        float sum = 0;

        Moods m = GetComponent<Moods>();
        // Reads the first three mood entries; Moods allocates its array in Start.
        for (int i = 0; i < 3; i++)
        {
            sum += m.moods[i];
        }
        return sum;
    }

    void Reset ()
    {
        active = false;

        Color c = ui.GetComponent<Image>().color;
        c.a = 1;
        ui.GetComponent<Image>().color = c;

        ui.SetActive(false);
        offsetPerSecond = 0;
        timer = 0;
        showTimer = 0;
    }

    public Color decreaseColor = new Color((186f / 255f), (43f / 255f), (79f / 255f), (255f / 255f));
    public Color increaseColor = new Color((193f / 255f), (255f / 255f), (139f / 255f), (255f / 255f));

    public void TriggerSadFace ()
    {
        // Restarting clears any running marker and restores its alpha before the new sprite and
        // colour are set.
        Reset();

        ui.SetActive(true);
        active = true;

        Vector3 screenpos = Camera.main.WorldToScreenPoint(transform.position);
        // This start point is replaced by the follow step of Update on its next active frame.
        ui.transform.position = screenpos + new Vector3(0, 40, 0);

        ui.GetComponent<Image>().sprite = decreaseSprite;
        ui.GetComponent<Image>().color = decreaseColor;
    }

    public void TriggerHappyFace ()
    {
        Reset();

        ui.SetActive(true);
        active = true;

        Vector3 screenpos = Camera.main.WorldToScreenPoint(transform.position);
        ui.transform.position = screenpos + new Vector3(0, 40, 0);

        ui.GetComponent<Image>().sprite = increaseSprite;
        ui.GetComponent<Image>().color = increaseColor;
    }
}
