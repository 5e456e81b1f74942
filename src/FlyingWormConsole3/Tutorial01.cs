using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Sirenix.OdinInspector;
using System.Security.Principal;
using Sigtrap.Relays;
using UnityEngine.Events;
using SmartData.SmartBool;
using SmartData.SmartGameObject;
using SmartData.SmartEvent;

    public class Tutorial01 : MonoBehaviour
    {
        /// <summary>
        /// Shared flags read by other systems; TutorialDriver sets all but m_IsPaused at the start,
        /// and StopTutorial sets the same seven back to false.
        /// </summary>
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_IsPaused;
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_DisableWASD;
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_DisablePickingUp;
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_DisableMoods;
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_DisableParents;
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_DisableInventory;
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_DisableMoodDraining;
        [FoldoutGroup("Knobs to Disable Game Features")]
        public BoolWriter m_DisableDayCycle;

        [FoldoutGroup("Hookup Variables")]
        public GameObjectReader m_Player;
        [FoldoutGroup("Hookup Variables")]
        public GameObjectReader m_ParentManager;
        
        [FoldoutGroup("Hookup Variables")]
        public GameObjectReader m_LeavingCreature;
        /// <summary>
        /// These readers are used for their relays, which fire with the object that was picked up
        /// or thrown, so listeners must filter by the tutorial creature.
        /// </summary>
        [FoldoutGroup("Hookup Variables")]
        public GameObjectReader m_PickedUpTarget;
        [FoldoutGroup("Hookup Variables")]
        public GameObjectReader m_ThrownTarget;

        /// <summary>
        /// Holds the creature spawned for the tutorial; every later step and listener reads it
        /// through .value at the moment it runs.
        /// </summary>
        [FoldoutGroup("Hookup Variables")]
        public GameObjectWriter m_ActiveBart;
        [FoldoutGroup("Hookup Variables"), Required]
        public MonsterType m_TutorialBart;

        [FoldoutGroup("Hookup Variables")]
        public GameObjectWriter m_InventoryTab;
        
        [FoldoutGroup("Hookup Variables")]
        public GameObjectWriter m_PlacedItem;
        
        [FoldoutGroup("Hookup Variables")]
        public GameObjectWriter m_TutorialHintTarget;
        [FoldoutGroup("Hookup Variables")]
        [Required]
        public ShopItem m_FirstTask;
        [SceneObjectsOnly]
        [FoldoutGroup("Hookup Variables")]
        [Required]
        public GameObject m_FirstTaskDispenser;
        [FoldoutGroup("Hookup Variables")]
        [Required]
        public ShopItem m_SecondUnbuiltTask;
        [FoldoutGroup("Hookup Variables")]
        [Required]
        public ShopItem m_ThirdExpensiveTask;

        /// <summary>
        /// These dispensers are hidden and unbuildable for the whole tutorial and are only
        /// reactivated by StopTutorial.
        /// </summary>
        [FoldoutGroup("Hookup Variables"), Required, SceneObjectsOnly]
        public List<ShopDispenser> m_SecondUnbuiltDisableDispensers = new List<ShopDispenser>();
        [FoldoutGroup("Hookup Variables")]
        [Required]
        public ShopDispenser m_FirstDesireDispenser;
        [FoldoutGroup("Hookup Variables")]
        [Required]
        public ShopDispenser m_SecondUnbuiltDispenser;

        [Required]
        public GameObject m_WalkWASDAndPickupBart;
        [Required]
        public GameObject m_FirstBartAppears;
        [Required, AssetsOnly]
        public GameObject m_ParentsPickup;
        [Required, AssetsOnly]
        public GameObject m_LeftClickThrowBart;
        [Required, AssetsOnly]
        public GameObject m_UnbuiltDesire;
        
        [FoldoutGroup("Hookup Variables")]
        [Required]
        public int m_SecondUnbuiltBonus = 200;
        [Required, AssetsOnly]
        public GameObject m_ThirdExpensiveTaskPopup;
        [Required, AssetsOnly]
        public GameObject m_PointerPrefab;
        [Required, AssetsOnly]
        public GameObject m_TaskReminderPopup;

        /// <summary>
        /// Dispatched each time StopTutorial runs.
        /// </summary>
        [Required]
        public EventDispatcher stopTutorial;
        [Required, AssetsOnly]
        public GameObject m_FirstDesireBananaPopup;
        [Required, AssetsOnly]
        public GameObject m_FirstDesireFeedPopup;
        [Required, AssetsOnly]
        public GameObject m_OpenCatelogueTutorial;

        private void Start()
        {
            StartCoroutine(TutorialDriver());
        }

        /// <summary>
        /// Each braced block below is one step with its own locals, so flags and listeners from one
        /// step never leak into the next.
        /// </summary>
        IEnumerator TutorialDriver()
        {
            // Walking and picking up stay enabled from the start, since the first step needs both;
            // every other feature is locked until its step or until StopTutorial.
            m_DisableWASD.value = false;
            m_DisableInventory.value = true;
            m_DisablePickingUp.value = false;
            m_DisableMoods.value = true;
            m_DisableParents.value = true;
            m_DisableMoodDraining.value = true;
            m_DisableDayCycle.value = true;

            // The first dispenser is built up front and opened for purchase, so the first desire
            // step needs no building.
            m_FirstDesireDispenser.Build();
            m_FirstDesireDispenser.m_DisablePurchase = false;
            foreach (ShopDispenser disp in m_SecondUnbuiltDisableDispensers)
            {
                disp.m_DisableBuild = true;
                disp.gameObject.SetActive(false);
            }

            ParentManager parent = m_ParentManager.value.GetComponent<ParentManager>();
            // The spawned creature is stored first, because the hint target and every pickup,
            // throw and task listener identify it through m_ActiveBart.
            m_ActiveBart.value = parent.Spawn(m_TutorialBart);
            
            // Declared outside the block so the following fallback step can tell whether the
            // pickup already happened.
            bool pickedUp = false;
            {
                m_TutorialHintTarget.value = m_ActiveBart.value;
                Popup popup = PopupManager.DisplayCenterPopup(m_WalkWASDAndPickupBart);
                System.Action<GameObject> onOnPickedUp = obj =>
                {
                    if (obj == m_ActiveBart.value)
                    {
                        pickedUp = true;
                    }
                };
                m_PickedUpTarget.relay.AddListener(onOnPickedUp);
                
                bool closeEnough = false;

                // closeEnough is set only by dismissing the popup, so closing it ends the wait
                // even without a pickup.
                popup.OnDismissed += () =>
                {
                    closeEnough = true;
                };
                
                // Example: the player closes the popup first, so closeEnough is true and pickedUp
                // false; the popup is not dismissed again and the fallback step runs. If the
                // pickup comes first, closeEnough stays false and the popup is dismissed below.
                yield return new WaitUntil(() => closeEnough || pickedUp != false);

                m_PickedUpTarget.relay.RemoveListener(onOnPickedUp);
                // Dismiss only when the player has not already closed the popup, so it is never
                // dismissed twice.
                if (!closeEnough)
                {
                    popup.Dismiss();
                }
            }

            // Runs only when the first popup was closed without a pickup; this time nothing but
            // picking up the creature ends the wait.
            if (!pickedUp)
            {
                bool pickedup = false;
                var onOnPickedUp = new System.Action<GameObject> (obj =>
                {
                    if (obj == m_ActiveBart.value)
                    {
                        pickedup = true;
                    }
                });
                m_PickedUpTarget.relay.AddListener(onOnPickedUp);
                Popup popup = PopupManager.DisplayCenterPopup(m_FirstBartAppears);
                yield return new WaitUntil(() => pickedup);
                m_PickedUpTarget.relay.RemoveListener(onOnPickedUp);
                
                popup.Dismiss();
            }

            {
                // The hint is cleared since the creature is already in hand.
                m_TutorialHintTarget.value = null;
                Popup popup = PopupManager.DisplayCenterPopup(m_LeftClickThrowBart);
                bool thrownAway = false;
                var onThrown = new System.Action<GameObject>((obj) =>
                {
                    if (obj == m_ActiveBart.value)
                    {
                        thrownAway = true;
                    }
                });
                // Stays bound until the creature itself is thrown; other throws are ignored.
                m_ThrownTarget.relay.AddListener(onThrown);
                yield return new WaitUntil(() => thrownAway);
                m_ThrownTarget.relay.RemoveListener(onThrown);
                popup.Dismiss();
            }

            // The inventory is unlocked just before the player is told to open the catalogue.
            m_DisableInventory.value = false;
            {
                Popup popup = PopupManager.DisplayCenterPopup(m_OpenCatelogueTutorial);
                yield return new WaitUntil(() =>
                    GameManager.Instance.catalogueOpen);
                popup.Dismiss();
            }
            // The next step waits until the catalogue is closed again, so its popup only appears
            // after the player leaves the catalogue.
            yield return new WaitUntil(() =>
                GameManager.Instance.catalogueOpen == false);
            // Player uses inventory to place first desire item.
            {
                m_ActiveBart.value.GetComponent<Moods>().moods[(int)EMoods.hunger] = 11f;
                CreatureTask creatureTask = m_ActiveBart.value.GetComponent<CreatureTask>();
                creatureTask.AssignTask(m_FirstTask, -1f);
                // The pointer marks m_FirstTaskDispenser, while the hint and the purchase listener
                // use m_FirstDesireDispenser.
                GameObject pointer = HighlightPointer.SpawnPointer(m_PointerPrefab, m_FirstTaskDispenser.transform, -1f);
                m_TutorialHintTarget.value = m_FirstDesireDispenser.gameObject;
                bool purchased = false;
                bool ate = false;
                Popup popup = PopupManager.DisplayCenterPopup(m_FirstDesireBananaPopup);
                // A task update sets both flags, so if it arrives before any purchase is seen,
                // both waits below end at once; the success value is not checked.
                System.Action<bool> taskedUpdated = success =>
                {
                    purchased = true;
                    ate = true;
                };
                UnityAction<ShopItem> onPurchase = (ShopItem ShopItem) =>
                {
                    purchased = true;
                };
                m_FirstDesireDispenser.OnPurchase.AddListener(onPurchase);
                creatureTask.TaskUpdatedEvent.AddOnce(taskedUpdated);

                yield return new WaitUntil(() => purchased);

                m_TutorialHintTarget.value = m_ActiveBart.value;
                // The feed popup is shown before the purchase popup is dismissed, then the step
                // waits for the task update.
                Popup feedPopup = PopupManager.DisplayCenterPopup(m_FirstDesireFeedPopup);
                popup.Dismiss();
                yield return new WaitUntil(() => ate);
                feedPopup.Dismiss();

                // Both listeners stay bound through both waits, so a purchase or task update
                // during either wait still counts.
                m_FirstDesireDispenser.OnPurchase.RemoveListener(onPurchase);
                creatureTask.TaskUpdatedEvent.RemoveOnce(taskedUpdated);
                Destroy(pointer);
                
                Debug.Log("First task finished");
                m_TutorialHintTarget.value = null;
                // Stopping the task keeps the creature from carrying it into the next step.
                creatureTask.Stop();
            }
            
            // Purchases from the first dispenser are closed during the second step and reopened
            // for the third.
            m_FirstDesireDispenser.m_DisablePurchase = true;
            yield return new WaitForSeconds(1.0f);

            // Second task
            {
                m_TutorialHintTarget.value = m_SecondUnbuiltDispenser.gameObject;
                // The second dispenser, hidden until now, is unlocked and shown; the step waits on
                // its m_DispenserBuilt flag rather than on an event.
                m_SecondUnbuiltDispenser.m_DisableBuild = false;
                m_SecondUnbuiltDispenser.m_DisablePurchase = false;
                m_SecondUnbuiltDispenser.gameObject.SetActive(true);

                Popup popup = PopupManager.DisplayCenterPopup(m_UnbuiltDesire);
                yield return new WaitUntil(() => m_SecondUnbuiltDispenser.m_DispenserBuilt);
                popup.Dismiss();

                m_TutorialHintTarget.value = m_ActiveBart.value;
                
                bool fullyCompleted = false;
                CreatureTask creatureTask = m_ActiveBart.value.GetComponent<CreatureTask>();
                creatureTask.AssignTask(m_SecondUnbuiltTask, 40);
                // The repeat task and its timer are set so the creature asks for the task again;
                // after completion only m_RepeatTask is cleared.
                creatureTask.m_RepeatTask = m_SecondUnbuiltTask;
                creatureTask.m_RepeatTaskTimer = 5;
                
                GameObject taskReminder = null;
                taskReminder = Instantiate(m_TaskReminderPopup);
                
                System.Action<ShopItem> fullyCompleteListener = task =>
                {
                    fullyCompleted = true;
                };
                // Unlike the first step, this one waits for FullyCompletedEvent rather than any
                // task update.
                creatureTask.FullyCompletedEvent.AddOnce(fullyCompleteListener);

                yield return new WaitUntil(() => fullyCompleted);
                // A destroyed Unity object compares equal to null, so this skips Destroy when the
                // reminder is already gone.
                if (taskReminder != null)
                {
                    Destroy(taskReminder);
                }
                creatureTask.FullyCompletedEvent.RemoveOnce(fullyCompleteListener);
                
                Debug.Log("Second task finished");
                creatureTask.m_RepeatTask = null;
                m_TutorialHintTarget.value = null;
                m_SecondUnbuiltDispenser.m_DisablePurchase = true;
                creatureTask.Stop();
            }

            yield return new WaitForSeconds(1.0f);
            
            // Third task
            {
                // The first dispenser is reopened for the third task.
                m_FirstDesireDispenser.m_DisablePurchase = false;
                
                CreatureTask creatureTask = m_ActiveBart.value.GetComponent<CreatureTask>();
                creatureTask.AssignTask(m_ThirdExpensiveTask, 60);
                creatureTask.m_RepeatTask = m_ThirdExpensiveTask;
                creatureTask.m_RepeatTaskTimer = 60;
                
                Debug.Log("Third task started");
                Popup popup = PopupManager.DisplayCenterPopup(m_ThirdExpensiveTaskPopup);
                    
                bool fullyCompleted = false;
                // The success argument is ignored, so any TaskUpdatedEvent ends this step.
                creatureTask.TaskUpdatedEvent.AddOnce(success =>
                {
                    fullyCompleted = true;
                });
                    
                yield return new WaitUntil(() => fullyCompleted);

                Debug.Log("Third task finished");
                popup.Dismiss();
                // The task is stopped before its repeat task is cleared.
                creatureTask.Stop();
                creatureTask.m_RepeatTask = null;
            }

            yield return new WaitForSeconds(1.0f);

            {
                // FindWithTag returns null when no object has the Door tag, which leaves no hint.
                m_TutorialHintTarget.value = GameObject.FindWithTag("Door");
                // SetLeaving starts the departure; the step ends when this creature's
                // m_LeavingCreature relay fires with any argument.
                m_ActiveBart.value.GetComponent<Creature>().SetLeaving(true);
                bool left = false;
                var onLeft = new System.Action<GameObject>(creature =>
                {
                    left = true;
                });
                m_ActiveBart.value.GetComponent<Creature>().m_LeavingCreature.relay.AddListener(onLeft);
                Popup popup = PopupManager.DisplayCenterPopup(m_ParentsPickup);
                yield return new WaitUntil(() => left);
                if (popup != null)
                {
                    popup.Dismiss();
                }
                m_ActiveBart.value.GetComponent<Creature>().m_LeavingCreature.relay.RemoveListener(onLeft);
            }

            m_TutorialHintTarget.value = null;
            // Ending here runs the same cleanup as an outside call to StopTutorial.
            StopTutorial();

            yield return null;
        }

        /// <summary>
        /// Can be called at any step: it sets every lock flag back to false, reopens both tutorial
        /// dispensers, stops the driver coroutine so no pending wait resumes, dispatches
        /// stopTutorial and reactivates the hidden dispensers with building and purchase allowed.
        /// </summary>
        public void StopTutorial()
        {
            m_FirstDesireDispenser.m_DisablePurchase = false;
            m_SecondUnbuiltDispenser.m_DisablePurchase = false;
            m_DisableWASD.value = false;
            m_DisableInventory.value = false;
            m_DisablePickingUp.value = false;
            m_DisableMoods.value = false;
            m_DisableParents.value = false;
            m_DisableMoodDraining.value = false;
            m_DisableDayCycle.value = false;
            // When reached from inside TutorialDriver this stops the driver itself, yet the rest
            // of this method still runs because it is an ordinary call.
            StopAllCoroutines();
            stopTutorial.Dispatch();
            m_TutorialHintTarget.value = null;
            foreach (ShopDispenser disp in m_SecondUnbuiltDisableDispensers)
            {
                disp.m_DisableBuild = false;
                disp.m_DisablePurchase = false;
                disp.gameObject.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// Unity polls keepWaiting each frame, so a coroutine yielding this instance resumes on the
    /// first frame after the popup's OnDismissed fires; if it never fires, the wait never ends.
    /// </summary>
    public class WaitUntilPopupDismissed : CustomYieldInstruction
    {
        private Popup _popup;
        private bool _dismissed = false;
        public WaitUntilPopupDismissed(Popup popup)
        {
            _popup = popup;
            _popup.OnDismissed += PopupOnOnDismissed;
        }

        private void PopupOnOnDismissed()
        {
            _dismissed = true;
            // The handler unbinds itself after the first dismissal, so it runs only once.
            _popup.OnDismissed -= PopupOnOnDismissed;
        }

        public override bool keepWaiting
        {
            get { return _dismissed == false; }
        }
    }

    // Temporarily fix for using ConsoleProDebug without using the console Pro plugin

    public static class ConsoleProDebug
    {
        /// <summary>
        /// Does nothing; the Unity console is not cleared.
        /// </summary>
        public static void Clear()
        {
        }

        /// <summary>
        /// Logs the message followed by a second line holding a CPAPI filter command that names
        /// inFilterName; without the plugin this is an ordinary Unity log entry.
        /// </summary>
        public static void LogToFilter(string inLog, string inFilterName)
        {
            Debug.Log(inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
        }

        public static void Watch(string inName, string inValue)
        {
            // Logs "name : value" followed by a CPAPI watch command naming inName, in the same
            // format as LogToFilter.
            Debug.Log(inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}");
        }
    }
    
namespace FlyingWormConsole3 {
    // fake class so we can use the public declare but don't need the console pro dll
    public class ConsoleProRemoteServer : MonoBehaviour {
        public bool useNATPunch;
        public int port = 51000;

        /// <summary>
        /// Awake only writes this notice to the log; nothing else runs on this component.
        /// </summary>
        public void Awake ()
		{
            Debug.Log ("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
        }
    }
}
