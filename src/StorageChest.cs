/*
 * A storage chest that keeps a count for each ShopItem and mirrors every stored unit as one UI
 * display entry. Thrown objects that hit the chest are destroyed and counted in Store, which adds
 * a display and raises the local and global stored events. TakeOut decrements the count, spawns
 * the item's prefab at the take-out point and points the player's Vacuum at it. The display entry
 * removes itself after calling TakeOut. Interaction enter and exit show or hide the UI and set the
 * lid flag, and Update eases the lid toward the open or closed rotation every frame.
 */
using System;
using System.Collections.Generic;
using SmartData.SmartEvent;
using SmartData.SmartGameObject;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Events;

public class StorageChest : SerializedMonoBehaviour,IInteractionNearByHandler
{
    [Required]
    public Transform m_StorageUI;

    /// <summary>
    /// Each value is a count of units, not a list. A key can remain with a count of 0 after its
    /// last unit is taken out.
    /// </summary>
    [OdinSerialize]
    public Dictionary<ShopItem, int> m_StoredItems;

    [AssetsOnly]
    [Required]
    public GameObject m_StorageDisplayPrefab;

    [SceneObjectsOnly]
    [Required]
    public Transform m_StorageDisplayParent;

    /// <summary>
    /// The player is looked up through this reader when an item is taken out, so it must hold a
    /// GameObject with a Vacuum component in its children.
    /// </summary>
    public SmartData.SmartGameObject.GameObjectReader m_Player;
    /// <summary>
    /// This point is in the chest's local space and is converted to world space both at spawn time
    /// and by the gizmo.
    /// </summary>
    public Vector3 m_TakeOutPoint;
    public EventDispatcher m_GlobalItemStoredEvent;

    public ItemStoredEvent OnStored;
    public ItemTakenOutEvent OnTakenOut;

    [Serializable]
    public class ItemStoredEvent : UnityEvent<ShopItem> { }
    [Serializable]
    public class ItemTakenOutEvent : UnityEvent<GameObject> { }

    /// <summary>
    /// Builds one display per stored unit, so an entry with count 3 yields three displays and a
    /// count of 0 or less yields none. Calling this again without clearing the parent would
    /// duplicate the displays.
    /// </summary>
    public void Initialize()
    {
        foreach (var pair in m_StoredItems)
        {
            for (int i = 0; i < pair.Value; i++)
            {
                var display = Instantiate(m_StorageDisplayPrefab, m_StorageDisplayParent.transform);
                var displayInfo = display.GetComponent<StorageItemDisplay>();
                displayInfo.SetShopItem(pair.Key);
                displayInfo.m_StorageChest = this;
            }

        }
    }

    [Button]
    public bool Store(Obj obj)
    {
        // A null item returns false before any sound, count change or destruction happens.
        if (obj.item == null)
        {
            return false;
        }

        Singleton<SoundManager>.Instance.PlayMainSFX("Storage");
        // The key is seeded with 0 so that the increment below works on first insertion; a new
        // item ends at 1.
        if (!m_StoredItems.ContainsKey(obj.item))
        {
            m_StoredItems[obj.item] = 0;
        }
        m_StoredItems[obj.item]++;

        // Unity defers Destroy to the end of the frame, so obj.item is still readable for the
        // display and the events below.
        Destroy(obj.gameObject);
        var display = Instantiate(m_StorageDisplayPrefab, m_StorageDisplayParent.transform);
        var displayInfo = display.GetComponent<StorageItemDisplay>();
        displayInfo.SetShopItem(obj.item);
        displayInfo.m_StorageChest = this;

        OnStored.Invoke(obj.item);
        m_GlobalItemStoredEvent.Dispatch();
        return true;
    }

    [Button]
    public GameObject TakeOut(ShopItem item)
    {
        // Guards both a missing key and a count that is already 0, so counts never go negative.
        if (!m_StoredItems.ContainsKey(item) || m_StoredItems[item] <= 0)
        {
            throw new Exception("Taking out item that's not in inventory");
        }

        m_StoredItems[item]--;

        // The spawned object is a fresh prefab instance, not the one that was stored, since that
        // one was destroyed in Store.
        var obj = Instantiate(item.Prefab, transform.TransformPoint(m_TakeOutPoint), Quaternion.identity);

        // The vacuum is aimed at the spawned object and triggered at once, so the item is pulled
        // straight toward the player.
        var monster = m_Player.value.GetComponentInChildren<Vacuum>();
        monster.target = obj;
        monster.VacuumUp();

        OnTakenOut.Invoke(obj);
        return obj;
    }

    private void Awake()
    {
        m_StorageUI.gameObject.SetActive(false);
        Initialize();
    }

    public float m_ImpactSpeedToStore = 2.0f;
    public float m_DampSmooth = 0.1f;
    public Transform m_LidTransform;
    public Quaternion m_LidOpenAngle;
    public Quaternion m_LidCloseAngle;

    [ShowInInspector]
    [HideInEditorMode]
    bool _lidOpen;

    /// <summary>
    /// The lid is eased every frame, including when it is already at rest, so a change to _lidOpen
    /// takes effect on the next frame.
    /// </summary>
    void Update()
    {
        if (_lidOpen)
        {
            m_LidTransform.localRotation = Damp(m_LidTransform.localRotation, m_LidOpenAngle, m_DampSmooth, Time.deltaTime);
        }
        else
        {
            m_LidTransform.localRotation = Damp(m_LidTransform.localRotation, m_LidCloseAngle, m_DampSmooth, Time.deltaTime);
        }
    }


    public bool m_Debug;
    private void OnCollisionEnter(Collision other)
    {
        var obj = other.gameObject.GetComponent<Obj>();

        if (m_Debug)
        {
            Debug.Log("Collision Enter");
        }

        // Only objects flagged as just thrown and carrying an item are stored. The two branches
        // below only log, and only when m_Debug is set.
        if (obj != null && //has the component
            obj.isJustThrown &&
            obj.item != null)
        {
            Store(obj);
        }
        else if (obj == null)
        {
            if (m_Debug)
            {
                Debug.Log("Missing Obj Component");
            }
        }
        else if (obj.item == null)
        {
            if (m_Debug)
            {
                Debug.Log("Missing Shop Item in Obj Component");
            }
        }

    }

    /// <summary>
    /// The lerp factor 1 - smoothing^dt makes the easing independent of frame rate. With smoothing
    /// 0.1, one frame of dt 1 covers 90% of the gap. Two frames of dt 0.5 leave 0.316 × 0.316 ≈ 0.1
    /// of the gap, the same result. Smoothing 0 snaps to the target, and smoothing 1 never moves.
    /// </summary>
    public static Quaternion Damp(Quaternion source, Quaternion target, float smoothing, float dt)
    {
        return Quaternion.Lerp(source, target, 1 - Mathf.Pow(smoothing, dt));
    }


    /// <summary>
    /// Opening the UI and the lid together keeps the lid state matched to the visibility of the
    /// storage UI.
    /// </summary>
    public void OnInteractionEnter(GameObject interater)
    {
        m_StorageUI.gameObject.SetActive(true);

        _lidOpen = true;


        if (m_Debug)
        {
            Debug.Log("Enter", this);
        }
    }

    public void OnInteractionExit(GameObject interater)
    {
        m_StorageUI.gameObject.SetActive(false);
        _lidOpen = false;
        if (m_Debug)
        {
            Debug.Log("Exit", this);
        }
    }

    /// <summary>
    /// This handler only logs while a nearby interactor stays in range.
    /// </summary>
    public void OnInteractionStay(GameObject interater)
    {
        if (m_Debug)
        {
            Debug.Log("Stay", this);
        }
    }


    /// <summary>
    /// Draws a red 0.2-radius sphere where TakeOut will spawn items.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.TransformPoint(m_TakeOutPoint), 0.2f);
    }
}
