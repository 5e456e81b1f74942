/*
 * Tracks one creature from arrival to departure: picking it up completes its arrival, which
 * creates its canvas icon and starts draining a random lifespan. When the lifespan runs out the
 * creature turns leaving, shows its halo and an icon marker, and is finally marked dead and
 * written to m_LeavingCreature when it enters a door trigger. Update drives all of this only while
 * paused is false; it also keeps the halo particles in step with pause and turns the icon's arrow
 * from the player toward the creature. SetArrived must run before SetLeaving or UpdateArrow, since
 * both use the icon it creates.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartData.SmartEvent;
using SmartData.SmartCanvas;
using Sigtrap.Relays;
using SmartData.SmartGameObject;

using SmartData.SmartBool;

public class Creature : MonoBehaviour
{


    public MonsterType monsterType;
    public float interactRadius;
    public bool isHeld;

    public BoolReader paused;
    public BoolReader m_DisableLifedraining;

    public Personality personality;

    [ShowInInspector][ReadOnly] private bool arriving = true;
    [ShowInInspector][ReadOnly] private bool leaving;

    public float lifespan;
    public float lifespanMax = 10;
    public float lifespanMin = 6;

    private bool isDead;


    public bool isGrounded = true;


    public GameObject isLeavingHaloPrefab;
    private GameObject isLeavingHalo;
    private GameObject UIicon;

    public GameObjectWriter m_LeavingCreature;

    public UnityEvent ArrivedEvent;
    public UnityEvent LeftEvent;

    [SerializeField]
    private GameManager gameManager;

    [SerializeField]
    private AudioClip landingClip;

    private IRelayBinding m_OnGamePausedBind;

    void OnEnable()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        m_OnGamePausedBind = paused.BindListener(Character_OnGamePausedHandler);
    }

    void OnDisable()
    {
        m_OnGamePausedBind.Enable(false);
    }

    void Start()
    {
        Initialize();
    }


    public void Initialize ()
    {
        // The halo sits at the creature's position as its child and stays hidden until
        // SetLeaving(true).
        isLeavingHalo = (GameObject)Instantiate(isLeavingHaloPrefab);

        // Float Random.Range includes both ends, so the defaults give a lifespan between 6 and 10
        // seconds.
        lifespan = Random.Range(lifespanMin, lifespanMax);

        isLeavingHalo.transform.position = transform.position;
        isLeavingHalo.transform.SetParent(transform);

        isLeavingHalo.SetActive(false);

        personality = monsterType.personality;

        transform.name = monsterType.KnownName;
        
    }

    void Update()
    {
        if (!paused.value)
        {
            if (isLeavingHalo.GetComponent<ParticleSystem>().isPaused)
            {
                isLeavingHalo.GetComponent<ParticleSystem>().Play();
            }

            // Picking a creature up is what completes its arrival.
            if (arriving && isHeld)
            {
                SetArrived();
            }
            // Drain only between arrival and leaving; once SetLeaving(true) runs this stops, so
            // LeftEvent fires once per departure from the lifespan path.
            if (!arriving && !leaving && !m_DisableLifedraining.value)
            {
                UpdateLifespan();
            }
            if (!isGrounded)
            {
                timeUngrounded += Time.deltaTime;
            }
            // After 2 seconds without a landing collision the creature counts as grounded again.
            if (!isGrounded && timeUngrounded >= 2)
            {
                isGrounded = true;
                timeUngrounded = 0;
            }
            // The arrow lives on the icon created by SetArrived, so it is only updated after
            // arrival.
            if (!arriving)
            {
                UpdateArrow();
            }
        }

        if (paused.value && isLeavingHalo.GetComponent<ParticleSystem>().isPlaying)
        {
            isLeavingHalo.GetComponent<ParticleSystem>().Pause();
        }
    }


    private void Awake()
    {
        gameObject.name = monsterType.KnownName;
    }

    public void CreateUIIcon()
    {
        UIicon = (GameObject)Instantiate(monsterType.UiIconPrefab, GameObject.FindGameObjectWithTag("CurrentCreaturesUI").transform);
        UIicon.GetComponent<Image>().sprite = monsterType.KnownSprite;
    }

    public void Die ()
    {
        GetComponent<CreatureTask>().DestroyTaskUI();
        Destroy(UIicon);
        Destroy(gameObject);
    }

    void UpdateArrow()
    {
        // Icon child 1 is the arrow; child 0 is the marker that SetLeaving turns on.
        GameObject arrow = (UIicon.transform.GetChild(1)).gameObject;
        Vector3 direction = transform.position - GameObject.FindGameObjectWithTag("Player").transform.position;
        direction.y = 0;
        direction.Normalize();

        Quaternion q = Quaternion.LookRotation(direction, Vector3.up);

        // Yaw maps to a negative screen rotation: a creature due +x of the player gives a yaw of
        // 90 and a z rotation of -90.
        arrow.transform.localRotation = Quaternion.Euler(0, 0, -q.eulerAngles.y);
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Ground" || col.gameObject.tag == "Object")
        {
            // The landing sound plays only on the change from airborne to grounded.
            if (!isGrounded)
            {
                GetComponent<AudioSource>().PlayOneShot(landingClip);

                isGrounded = true;
                timeUngrounded = 0;
            }
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (!leaving)
        {
            return;
        }
        if (!other.gameObject.CompareTag("Door"))
        {
            Debug.Log("Trigger not door", other);
            return;
        }


        // While ParentManager reports a child in the door, the creature keeps leaving and is not
        // marked dead.
        if(GameObject.FindGameObjectWithTag("ParentManager").GetComponent<ParentManager>().ChildInDoor())
        {
            Debug.Log("Parent manager has child in door", this);
            return;
        }

        Debug.Log("Door Trigger Entered", this);
        isDead = true;
        m_LeavingCreature.value = gameObject;
    }

    public int GetScore()
    {
        // Score uses only boredom; for example a mood of 80 with a modifier of 1.5 gives 120.
        return (int)(GetComponent<Moods>().moods[(int)EMoods.boredom] * monsterType.ValueModifier);
    }


    [Button(ButtonSizes.Medium)]
    public void SetArrived()
    {
        arriving = false;
        CreateUIIcon();
        ArrivedEvent.Invoke();
    }

    public bool isArriving()
    {
        return arriving;
    }

    public bool isLeaving()
    {
        return leaving;
    }

    [Button(ButtonSizes.Medium)]
    public void SetLeaving(bool value)
    {
        if (value)
        {
            leaving = true;
            isLeavingHalo.SetActive(true);
            // Needs the icon from CreateUIIcon, so SetArrived must already have run.
            UIicon.transform.GetChild(0).gameObject.SetActive(true);
            LeftEvent.Invoke();
        }

        // Passing false only clears the flag; the halo and marker stay visible.
        leaving = value;
    }

    float timeUngrounded;


    void UpdateLifespan()
    {
        lifespan -= Time.deltaTime;
        if (lifespan <= 0)
        {
            SetLeaving(true);
        }
    }

    public bool IsDead()
    {
        return isDead;
    }

    void Character_OnGamePausedHandler()
    {
    }






}
