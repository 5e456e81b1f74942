/*
 * Keeps a face icon on the canvas above the creature, or above the player while the creature is
 * held. Each frame it averages the three Moods values to pick a sad, neutral or happy sprite and
 * to blend a colour between sadColor and happyColor. It also moves the icon up and sideways when a
 * task is active or MoodUI bars are showing. MoodChangeUI anchors its marker to the same
 * GetPosition.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartData.SmartCanvas;

public class MoodSummary : MonoBehaviour
{
    public CanvasReader canvas;
    public GameObject UIprefab;
    public Sprite happy;
    public Sprite neutral;
    public Sprite sad;

    private GameObject ui;

    private float moodAvg;

    private bool barsActive;

    private float heldYoffset = 110;
    private float normalYoffset = 50;
    private float desireYoffset = 80;
    private float barsYoffset = 75;
    private float barsXoffset = -25;
    private float bothXoffset = -30;

    //Set in UI, to offset if screen res changes
    private float widthScale = 800;
    private float heightScale = 600;

    public Color sadColor = new Color((186f / 255f),(43f / 255f),(79f / 255f),(255f / 255f));
    public Color happyColor = new Color((193f / 255f),(255f / 255f),(139f / 255f),(255f / 255f));

    void Start()
    {
        ui = (GameObject)Instantiate(UIprefab, canvas.value.transform);
    }
    
    void Update()
    {
        if (GetComponent<MoodUI>().IsActive())
        {
            barsActive = true;
        }
        else
        {
            barsActive = false;
        }

        ui.transform.position = GetPosition();

        UpdateAvg();
        UpdateSprite();
        UpdateColor();

    }

    public Vector3 GetPosition()
    {
        Vector3 pos;

        if (!GetComponent<Creature>().isHeld)
        {
            pos = Camera.main.WorldToScreenPoint(transform.position);
            // Pixel offsets are authored for a 600-high screen: 50 becomes 90 at a height of 1080.
            pos.y += normalYoffset / heightScale * Screen.height;
        }
        else
        {
            pos = Camera.main.WorldToScreenPoint(GameObject.FindGameObjectWithTag("Player").transform.position);
            pos.y += heldYoffset / heightScale * Screen.height;
        }
        

        if (GetComponent<CreatureTask>().HasActiveTask())
        {
            pos.y += desireYoffset / heightScale * Screen.height;
            if(barsActive)
            {
                pos.x += bothXoffset / widthScale * Screen.width;
            }
        }
        else
        {
            if (barsActive)
            {
                pos.y += barsYoffset / heightScale * Screen.height;
                pos.x += barsXoffset / widthScale * Screen.width;
            }

        }

        return pos;
    }

    void UpdateAvg()
    {
        float[] moods = GetComponent<Moods>().moods;

        float sum = 0;
        for (int i = 0; i < 3; i++)
        {
            sum += moods[i];
        }

        moodAvg = sum / 3;
    }

    void UpdateSprite ()
    {
        // An average below 30 is sad, 30 up to 70 neutral, 70 or more happy.
        if (moodAvg < 30)
        {
            ui.GetComponent<Image>().sprite = sad;
        }
        else if (moodAvg < 70)
        {
            ui.GetComponent<Image>().sprite = neutral;
        }
        else
        {
            ui.GetComponent<Image>().sprite = happy;
        }
    }

    void UpdateColor()
    {
        // Linear blend by average: 0 gives sadColor, 100 happyColor, 50 an even mix; the weights
        // sum to 1, so alpha stays 1.
        Color col = (((100- moodAvg)/100) * sadColor) + ((moodAvg / 100) * happyColor);

        ui.GetComponent<Image>().color = col;
    }

    void OnDestroy()
    {
        // The icon is under the canvas, not this object, so it is destroyed here.
        Destroy(ui);
    }
}
