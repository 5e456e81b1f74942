/*
 * Drives a creature's behaviour as a weighted choice among the Action members. Every 0.1 seconds
 * Update asks each CalculateWeight_ method for a score, damps recently left actions with
 * CooldownWeights, and takes the action with the highest score; every frame it then runs the
 * matching Behave_ method. The weight methods share the fields target, nextTarget, permPosIndex
 * and timeOnCurr: they read the current target and may propose a new one in nextTarget, which is
 * adopted only when the chosen action changes. An active Boss takes its own weight branches that
 * chase, eat and kick items. A pause event flips a flag that freezes the rigidbody until the game
 * resumes.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartData.SmartEvent;
using SmartData.SmartBehaviorMap;

public class Behavior : MonoBehaviour
{
    /// <summary>
    /// Order matters: weights and lastTimeonAction are indexed by these values, _COUNT sizes both
    /// arrays, and when two weights are equal the earlier member wins the decision.
    /// </summary>
    public enum Action
    {
        Default,
        IsHeld,
        MoveToTarget,
        InteractItem,
        InteractPermanentInstallment,
        InteractCreature,
        Sleep,

        _COUNT
    }

    [Sirenix.OdinInspector.ShowInInspector]
    [Sirenix.OdinInspector.ReadOnly]
    GameObject target;
    /// <summary>
    /// Distance added per frame when stepping toward a close target; it is not scaled by frame
    /// time.
    /// </summary>
    float speed = 0.1f;
    /// <summary>
    /// Velocity saved when a pause freezes the body, put back on the first unpaused frame.
    /// </summary>
    Vector3 movementSavedOnPause;
    // Set while the body is frozen for a pause; a creature at rest saves a zero velocity.
    bool frozenOnPause;

    [Sirenix.OdinInspector.ShowInInspector]
    [Sirenix.OdinInspector.ReadOnly]
    Action currentAction;

    /// <summary>
    /// One score per action, rebuilt on every decision tick.
    /// </summary>
    int[] weights = new int[(int)Action._COUNT];

    //put a minimum amount of time on an action so it doesnt constantly update
    float timeOnCurr = 0f;
    /// <summary>
    /// Time of the last decision; Behave_InteractItem winds it back to force an early one.
    /// </summary>
    float lastUpdate = 0f;
    /// <summary>
    /// Share of the total weight an action must exceed to join the candidate list.
    /// </summary>
    float threshold = 0.3f;
    /// <summary>
    /// Seconds between decisions; the chosen behaviour still runs every frame.
    /// </summary>
    float timePerUpdate = 0.1f;
    /// <summary>
    /// Countdown to the next idle jump in Behave_Default; it is reset to 0 on an action change, so
    /// the first jump comes at once.
    /// </summary>
    float timeToEvent = 0f;

    /// <summary>
    /// Spot index held at the targeted installment, -1 when none is held; set by
    /// FindRandomPermanentInstallment and by the installment check in CalculateWeight_MoveToTarget.
    /// </summary>
    int permPosIndex = -1;

    public SmartData.SmartBehaviorMap.BehaviorMapWriter behaviorMap;
    /// <summary>
    /// Time each action was last left, read by CooldownWeights; 0 means the action was never left.
    /// </summary>
    float[] lastTimeonAction = new float[(int)Action._COUNT];

    private bool paused = false;
    public SmartData.SmartEvent.EventListener m_OnGamePausedListener;
    private Sigtrap.Relays.IRelayBinding m_OnGamePausedBind;
    [SerializeField]
    public bool m_Debugging = false;

    /// <summary>
    /// Target proposed during a decision. It starts as the current target and each weight method
    /// may overwrite it, so the last method to write in Update's order wins.
    /// </summary>
    GameObject nextTarget;

    Animator anim;

    void OnEnable()
    {
        // Binding kept so OnDisable can switch it off; each pause event flips paused.
        m_OnGamePausedBind = m_OnGamePausedListener.BindListener(Character_OnGamePausedHandler);
    }

    void OnDisable()
    {
        m_OnGamePausedBind.Enable(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        movementSavedOnPause = Vector3.zero;
        lastUpdate = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Decisions and behaviours stop entirely while the game is paused or the creature is
        // arriving or leaving.
        if (!paused && !GetComponent<Creature>().isArriving() && !GetComponent<Creature>().isLeaving())
        {
            // First unpaused frame after a pause: give back gravity and the saved velocity.
            if (frozenOnPause)
            {
                gameObject.GetComponent<Rigidbody>().useGravity = true;
                gameObject.GetComponent<Rigidbody>().velocity = movementSavedOnPause;
                movementSavedOnPause = Vector3.zero;
                frozenOnPause = false;
            }

            timeOnCurr += Time.deltaTime;
            if (Time.time - lastUpdate >= timePerUpdate)
            {
               // Starting from the current target means an action change with no new proposal
               // keeps the same target.
               nextTarget = target;
                //Purpose
                weights[(int)Action.Default] = CalculateWeight_Default();

                //Caused by out of user reach
                weights[(int)Action.IsHeld] = CalculateWeight_IsHeld();

                //Interactions
                weights[(int)Action.MoveToTarget] = CalculateWeight_MoveToTarget();
                weights[(int)Action.InteractItem] = CalculateWeight_InteractItem();
                weights[(int)Action.InteractPermanentInstallment] = CalculateWeight_InteractPermanentInstallment();
                weights[(int)Action.InteractCreature] = CalculateWeight_InteractCreature();

                weights[(int)Action.Sleep] = CalculateWeight_Sleep();

                //if not Boss then cooldown weights
                if (!GetComponent<Boss>() || GetComponent<Boss>().mood != BossMood.Active)
                {
                    // An active Boss keeps full weights, so it can return to its item chase
                    // without damping.
                    CooldownWeights();
                }

                int weightSum = 0;
                for (int i = 0; i < (int)Action._COUNT; i++)
                {
                    weightSum += weights[i];
                }

                // Strict greater-than means ties keep the earlier member: Default 30 and Sleep 40
                // picks Sleep, while Default 70 and MoveToTarget 70 keeps Default.
                Action highKey = Action.Default;
                int highTotal = 0;

                List<Action> candidates = new List<Action>();

                for (int i = 0; i < (int)Action._COUNT; i++)
                {
                    if ((float)weights[i] / (float)weightSum > threshold)
                    {
                        candidates.Add((Action)i);
                        highTotal += weights[i];
                    }

                    //Simply want the highest weight regardless of threshold
                    if (weights[i] > weights[(int)highKey])
                    {
                        highKey = (Action)i;
                    }
                    
                }


                Action nextAction;

                nextAction = highKey;

                //start countdown on previous behavior start when set
                if (nextAction != currentAction)
                {
                    timeOnCurr = 0;
                    timeToEvent = 0;
                    // Stamp the action being left so CooldownWeights damps a return to it for five
                    // seconds.
                    lastTimeonAction[(int)currentAction] = Time.time;

                    // Leaving an installment frees the held spot before the target is replaced.
                    if (currentAction == Action.InteractPermanentInstallment)
                    {
                        target.GetComponent<PermanentInstallment>().vacateSpot(permPosIndex);
                        permPosIndex = -1;

                        target = FindRandomAnyTarget();
                    }

                    // The proposal from the weight methods is adopted only here, on a change of
                    // action.
                    target = nextTarget;
                }
                
                currentAction = nextAction;
                lastUpdate = Time.time;
            }

            
            //Action Behaviors
            switch (currentAction)
            {
                case Action.Default:  
                    Behave_Default();
                    break;

                case Action.IsHeld:
                    Behave_IsHeld();
                    break;

                case Action.MoveToTarget:
                    Behave_MoveToTarget();
                    break;
                
                case Action.InteractItem:
                    Behave_InteractItem();
                    break;

                case Action.InteractPermanentInstallment:
                    Behave_InteractPermanentInstallment();
                    break;

                case Action.InteractCreature:
                    Behave_InteractCreature();
                    break;

                case Action.Sleep:
                    Behave_Sleep();
                    break;
            }

            
        }

        //Want to prevent movement during paused game

        if (paused && !frozenOnPause)
        {
            // Runs once per pause: save the velocity and hold the body still without gravity.
            frozenOnPause = true;
            movementSavedOnPause = gameObject.GetComponent<Rigidbody>().velocity;
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            gameObject.GetComponent<Rigidbody>().useGravity = false;
        }
    }

    #region Default
    int CalculateWeight_Default()
    {
        // Base 30, so idling wins only when nothing scores higher; 70 during the first second of
        // idling, and 1 for an active Boss so its item chase of 70 always beats it.
        int weight = 30;

        if (currentAction == Action.Default && timeOnCurr < 1.0f)
        {
            //stick around for a bit incase there isnt a better behavior
            weight += 40;
        }

        if (GetComponent<Boss>() && GetComponent<Boss>().mood == BossMood.Active)
        {
            weight = 1;
        }

        return weight;
    }

    void Behave_Default()
    {
        anim.Play("Idle");

        //Idle jumping for when a creature has nothing else to explore
        timeToEvent -= Time.deltaTime;
        // Jumps only when grounded; Jump clears isGrounded, so this waits until the creature
        // counts as grounded again.
        if (timeToEvent <= 0 && GetComponent<Creature>().isGrounded)
        {
            //Choose a random time for next jump
            timeToEvent = Random.Range(1.5f, 5.0f);

            //Choose a random direction
            float angle = Random.Range(0, 2 * Mathf.PI);
            // Unit vector on the ground plane at the random angle.
            Vector3 random = new Vector3(Mathf.Cos(angle), 0.0f, Mathf.Sin(angle));

            //Jump in that direction
            Jump(random);
        }
    }
    #endregion

    #region IsHeld
    int CalculateWeight_IsHeld()
    {
        int weight = 0;

        if (GetComponent<Creature>().isHeld)
        {
            // 20000 outweighs any other score, so a held creature always takes IsHeld.
            weight = 20000;
        }

        return weight;
    }

    void Behave_IsHeld()
    {
        anim.Play("Idle");
    }
    #endregion

    #region MoveToTarget
    int CalculateWeight_MoveToTarget()
    {
        int weight = 0;
        

        // Active Boss: keep an unheld item as target at weight 70, dropping to 2 within 0.35 units
        // so InteractItem's 90 takes over.
        if (GetComponent<Boss>() && GetComponent<Boss>().mood == BossMood.Active)
        {
            weight = 70;

            if (target == null)
            {
                // FindRandomItemTarget returns null when no items exist.
                target = FindRandomItemTarget();
            }
            // A target chosen before the Boss turned (a creature, an installment) is no item either.
            if (target != null && (target.GetComponent<Obj>() == null || target.GetComponent<Obj>().IsHeld))
            {
                target = FindRandomItemTarget();
            }
        
            // An item nearby (within 3 units) that was held less than 5 seconds ago overrides the
            // chase.
            GameObject closestObj = GetClosestWithTag("Object");
            if (closestObj != null && DistToObject(closestObj) < 3.0f && closestObj.GetComponent<Obj>().timeSinceLastHeld < 5.0f && closestObj.GetComponent<Obj>().timeSinceLastHeld > 0)
            {
                target = closestObj;
            }

            // DistToObject gives -1 for a null target, which also falls under 0.35 here.
            if (DistToObject(target) < 0.35f)
            {
                weight = 2;
            }
        } else
        {
            //Prevents looping
            if (currentAction == Action.Default && timeOnCurr > 10)
            {
                // After 10 seconds of idling, propose any random target so the creature wanders.
                weight = 70;
                nextTarget = FindRandomAnyTarget();
            }

            //Find the lowest mood val
            EMoods key = GetLowestMood();

            //Need for an item to interact with for fulfillment
            if (GetComponent<Moods>().moods[(int)key] < 50.0f)
            {
                weight += 50;
                nextTarget = FindTargetByMood(key);
            }
            else
            {
                //Curiosity
                weight = 30;
            }


            // The checks below test the current target, not the proposal.
            if (target == null)
            {
                weight = 0;
            }

            //May be heldObject or have been held since assigning
            if (target != null && target.tag == "Monster")
            {
                if (target.GetComponent<Creature>().isHeld || target.GetComponent<Creature>().isArriving() || target.GetComponent<Creature>().isLeaving())
                {
                    weight = 0;
                }
            }

            if (target != null && target.tag == "PermanentInstallment")
            {
                if (!target.GetComponent<PermanentInstallment>().hasOpenSpot())
                {
                    weight = 0;
                }
            }

            if (target != null && target.tag == "Object")
            {
                if (target.GetComponent<Obj>().IsHeld)
                {
                    weight = 0;
                }
            }



            // Within 5 units of an installment, propose it and reserve its next spot index, unless
            // already using one; the > 0 test excludes the -1 of a null installment.
            GameObject permInst = GetClosestWithTag("PermanentInstallment");
            if (permInst != null && DistFromPermInst(permInst)< 5.0f && DistFromPermInst(permInst) > 0 && currentAction != Action.InteractPermanentInstallment)
            {
                nextTarget = permInst;
                permPosIndex = nextTarget.GetComponent<PermanentInstallment>().nextPositionIndex();
                weight = 70;
            }

            GameObject closestObj = GetClosestWithTag("Object");
            if (closestObj != null && DistToObject(closestObj) < 3.0f && closestObj.GetComponent<Obj>().timeSinceLastHeld < 5.0f && closestObj.GetComponent<Obj>().timeSinceLastHeld > 0)
            {
                nextTarget = closestObj;
                weight = 50;
            }

            //Stick with the action for a bit
         
            if (currentAction == Action.MoveToTarget)
            {
                weight += 30;
            }

            //Reached our target
            if (target != null && DistToObject(target) < 0.35f)
            {
                weight = 0;
            }

            // For an installment the goal is the reserved spot, not the collider.
            if (target != null && target.tag == "PermanentInstallment")
            {
                float distFromPosition = Vector3.Distance(transform.position, target.GetComponent<PermanentInstallment>().getPositionAtIndex(permPosIndex));

                if (distFromPosition <= 0.3f)
                {
                    weight = 0;
                }
            }

            if (nextTarget == null)
            {
                weight = 0;
            }
        }
        
        return weight;
    }

    void Behave_MoveToTarget()
    {
        if (!target)
        {
            return;
        }

        anim.Play("Walk");
        
        Vector3 targetPosition;
        // Installments are approached at the reserved spot rather than at their centre.
        if (target.tag == "PermanentInstallment")
        {
            targetPosition = target.GetComponent<PermanentInstallment>().getPositionAtIndex(permPosIndex);
        }
        else
        {
            targetPosition = target.transform.position;
        }
        Vector3 direction = targetPosition - transform.position;
        // Flatten so the creature turns and moves only in the horizontal plane.
        direction.y = 0;
        direction.Normalize();

        transform.forward = direction;


        if (GetComponent<Creature>().isGrounded)
        {
            // Over 3 units of collider gap it jumps toward the target; closer it steps speed units
            // each frame.
            if (DistToObject(target) > 3.0f)
            {
                //far means jump instead
                Jump(direction);
            }
            else
            {
                transform.position += direction * speed;
            }

      
        }
    }
    #endregion

    #region InteractItem
    int CalculateWeight_InteractItem()
    {
        int weight = 0;

        if (GetComponent<Boss>() && GetComponent<Boss>().mood == BossMood.Active)
        {
            // Active Boss: 90 within 0.4 units of an item target so eating replaces walking; the
            // >= 0 test excludes a null target's -1.
            if (target != null && target.tag == "Object" && DistToObject(target) < 0.4f && DistToObject(target) >= 0.0)
            {
                weight = 90;
            }



            return weight;
        }

        //Stick around for a while
        if (currentAction == Action.InteractItem)
        {
            weight += 70;
                 
            //Gets boring if staying with it too long
            if (timeOnCurr > 8.0f)
            {
                //Instead of completely leaving just reduce the weight, cuz maybe there wont be better options
                weight -= (int)(2.0f * timeOnCurr);
            }
        }


        if (target != null && target.tag == "Object" && DistToObject(target) < 0.3f && DistToObject(target) > 0.0)
        {
            weight += 90;
        }

        // A null target gives -1 and passes this check; the proposal checks below handle that
        // case.
        if (DistToObject(target) > 1.0f)
        {
            weight = 0;
        }

        //Curiosity, lower the threshold for item interaction when passing by an item
        GameObject obj = GetClosestWithTag("Object");
        // Passing within 0.3 units of any item resets the score to 60 and proposes it; an item
        // held 2 seconds ago adds (5 - 2) * 10 = 30, for 90.
        if (obj != null && DistToObject(obj) < 0.3f)
        {
            nextTarget = obj;
            weight = 60;

            //Further encouragement if its a new item.
            if (nextTarget.GetComponent<Obj>().timeSinceLastHeld < 5.0f && nextTarget.GetComponent<Obj>().timeSinceLastHeld > 0)
            {
                weight += (int)((5.0f - nextTarget.GetComponent<Obj>().timeSinceLastHeld) * 10.0f);
            }

        }

        // The proposed target must exist, be tagged Object and not be held, or the score is 0.
        if (nextTarget == null)
        {
            return 0;
        }

        if (nextTarget.tag != "Object")
        {
            return 0;
        }

        if (nextTarget.GetComponent<Obj>().IsHeld)
        {
            return 0;
        }

        // Halved once the item can raise no mood that is still below 99.
        if (currentAction == Action.InteractItem && MoodsFilled(target))
        {
            weight = weight / 2;
        }



        if (currentAction == Action.InteractItem && timeOnCurr > 8.0f)
        {
            weight -= (int)(2.0f * timeOnCurr);
        }

        if (weight < 0)
        {
            weight = 0;
        }

        return weight;
    }

    void Behave_InteractItem()
    {
        // The Boss's target can still be a non-item on the tick it switches to this action.
        if (target == null || target.GetComponent<Obj>() == null)
        {
            return;
        }

        Vector3 direction = target.transform.position - transform.position;
        direction.y = 0;
        direction.Normalize();
        transform.forward = direction;
        // Active Boss: eats an item held within the last 1.5 seconds, or any item once 0.15
        // seconds have passed on this action; otherwise it kicks the item away, picks another
        // random item and winds lastUpdate back one interval so the next frame makes a fresh
        // decision.
        if (GetComponent<Boss>() && GetComponent<Boss>().mood == BossMood.Active)
        {
            if (target.GetComponent<Obj>().timeSinceLastHeld < 1.5f || timeOnCurr > 0.15f)
            {
                
                GainEffects(target);


                // Swaps the Eat clip for the item's own interaction animation; a new override
                // controller is built on every frame this runs.
                AnimatorOverrideController animatorOverrideController =
                   new AnimatorOverrideController(anim.runtimeAnimatorController);
                animatorOverrideController["Eat"] = target.GetComponent<Obj>().item.interactAnim;

                anim.runtimeAnimatorController = animatorOverrideController;
            } else
            {
                KickItem(target);
                target = FindRandomItemTarget();
                lastUpdate = Time.time - timePerUpdate;
            }
        } else
        {
            GainEffects(target);


            AnimatorOverrideController animatorOverrideController =
               new AnimatorOverrideController(anim.runtimeAnimatorController);
            animatorOverrideController["Eat"] = target.GetComponent<Obj>().item.interactAnim;

            anim.runtimeAnimatorController = animatorOverrideController;
        }
        

        anim.Play("Interact");
    }
    #endregion

    #region InteractPermanentInstallment
    int CalculateWeight_InteractPermanentInstallment()
    {
        int weight = 0;
        
        // 90 once within 0.3 units of the reserved spot, while the installment still reports an
        // open spot.
        if (target != null && target.tag == "PermanentInstallment" && target.GetComponent<PermanentInstallment>().hasOpenSpot())
        {
            float distFromPosition = Vector3.Distance(transform.position, target.GetComponent<PermanentInstallment>().getPositionAtIndex(permPosIndex));

            if (distFromPosition <= 0.3f)
            {
                weight = 90;
            }
        }

        //Stick around for a while
        if (currentAction == Action.InteractPermanentInstallment)
        {
            weight += 50;

            //Gets boring if staying with it too long
            if (timeOnCurr > 8.0f)
            {
                //Instead of completely leaving just reduce the weight, cuz maybe there wont be better options
                weight -= (int)(2.0f * timeOnCurr);
            }
        }

            

        if (weight < 0)
        {
            weight = 0;
        }

        // An active Boss gets half, applied after the clamp.
        if (GetComponent<Boss>() && GetComponent<Boss>().mood == BossMood.Active)
        {
            weight = weight / 2;
        }

        return weight;
    }

    void Behave_InteractPermanentInstallment()
    {
        if (target == null || target.tag != "PermanentInstallment")
        {
            return;
        }


        PermanentInstallment permInst = target.GetComponent<PermanentInstallment>();

        // Snaps onto the reserved spot and marks it filled each frame; the spot is vacated in
        // Update when the action changes.
        transform.position = permInst.getPositionAtIndex(permPosIndex);
        permInst.fillSpot(permPosIndex);

        anim.Play("Interact");
        // Faces the installment's facePoint.
        transform.forward = permInst.facePoint - transform.position;

        GainPermInstEffects(target);
    }
    #endregion

    #region InteractCreature
    int CalculateWeight_InteractCreature()
    {
        int weight = 0;

        //Stick around for a while
        if (currentAction == Action.InteractCreature)
        {
            weight += 70;

            //Gets boring if staying with it too long
            if (timeOnCurr > 5.0f)
            {
                //Instead of completely leaving just reduce the weight, cuz maybe there wont be better options
                weight -= (int)(2.0f * timeOnCurr);
            }
        }

        //They notice each other
        if (target != null && DistToObject(target) < 0.3f && target.tag == "Monster")
        {
            // Meeting within 0.3 units sets 80, replacing the stay bonus.
            weight = 80;
        }

        // A null target gives -1 and passes; the proposal check below handles it.
        if (DistToObject(target) > 1.0f)
        {
            weight = 0;
        }

        if (target != null && target.tag == "Monster")
        {
            //Dont interact with creatures not in playspace
            if (target.GetComponent<Creature>().isHeld || target.GetComponent<Creature>().isArriving() || target.GetComponent<Creature>().isLeaving())
            {
                weight = 0;
            }
        }

        //Curiosity, lower the threshold for creature interaction when passing by a creature
        GameObject creature = GetClosestWithTag("Monster");
        // Any other creature within 0.3 units is proposed at 80.
        if (creature != null && DistToObject(creature) < 0.3f)
        {
            nextTarget = creature;
            weight = 80;
        }

        if (nextTarget == null)
        {
            weight = 0;
        }

        return weight;
    }

    void Behave_InteractCreature()
    {
        // The creature met can have gone through the door since the last decision, and an active
        // Boss's item chase rewrites target while it still meets a creature.
        if (target == null || target.GetComponent<Creature>() == null) return;
        transform.forward = target.transform.position - transform.position;

        // The reaction comes from the shared PersonalityMap, looked up by both creatures'
        // personalities; Error does nothing.
        switch (behaviorMap.value.GetComponent<PersonalityMap>().GetBehavior(GetComponent<Creature>().personality, target.GetComponent<Creature>().personality))
        {
            case PersonalityMap.Interaction.Error:
                break;
            case PersonalityMap.Interaction.Positive:
                anim.Play("Positive");

                //gain boredom  from visual stimulation
                GetComponent<Moods>().moods[(int)EMoods.boredom] += 5.0f * Time.deltaTime;
                // Boredom changes at 5 per second and stays within 0 to 100.
                if (GetComponent<Moods>().moods[(int)EMoods.boredom] > 100)
                {
                    GetComponent<Moods>().moods[(int)EMoods.boredom] = 100;
                }
                break;
            case PersonalityMap.Interaction.Negative:
                anim.Play("Negative");

                //lose some boredom from the negativity
                GetComponent<Moods>().moods[(int)EMoods.boredom] -= 5.0f * Time.deltaTime;
                if (GetComponent<Moods>().moods[(int)EMoods.boredom] < 0)
                {
                    GetComponent<Moods>().moods[(int)EMoods.boredom] = 0;
                }
                break;
            case PersonalityMap.Interaction.Neutral:
                anim.Play("Neutral");
                break;
        }
    }
    #endregion

    #region Sleep
    int CalculateWeight_Sleep()
    {
        int weight = 0;

        if (!GetComponent<Boss>() || GetComponent<Boss>().mood != BossMood.Active)
        {
            // Example: energy 20 scores 30; energy 60 gives -10, clamped to 0; while already
            // sleeping 50 is added, so energy 20 scores 80.
            weight = 50 - (int)GetComponent<Moods>().moods[(int)EMoods.energy];
        }

        if (weight < 0)
        {
            weight = 0;
        }

        if (currentAction == Action.Sleep)
        {
            weight += 50;
        }


        return weight;
    }

    void Behave_Sleep()
    {
        anim.Play("Sleep");
        // Restores 2 energy per second, so the sleep score falls toward the 50 stay bonus as
        // energy rises.
        GetComponent<Moods>().moods[(int)EMoods.energy] += 2.0f * Time.deltaTime;
    }
#endregion

    #region behavioral help functions
    GameObject FindRandomItemTarget()
    {
        // Returns null when no item exists or all are held; the TrueForAll check guarantees the
        // retry loop below finds an unheld item.
        GameObject[] items = GameObject.FindGameObjectsWithTag("Object");

        if (items.Length < 1)
        {
            return null;
        }

        // With every item held there is none to find.
        if (System.Array.TrueForAll(items, item => item.GetComponent<Obj>().IsHeld))
        {
            return null;
        }

        int index = Random.Range(0, items.Length);

        // Loops until it finds an item that is not held.
        while (items[index].GetComponent<Obj>().IsHeld)
        {
            index = Random.Range(0, items.Length);
        }

        return items[index];
    }

    GameObject FindRandomCreatureTarget()
    {
        GameObject[] creatures = GameObject.FindGameObjectsWithTag("Monster");

        // At least two creatures are needed, since this creature is one of them.
        if (creatures.Length <= 1)
        {
            return null;
        }

        //Find a valid target
        List<GameObject> options = new List<GameObject>();
        for (int i = 0; i < creatures.Length; i++)
        {
            options.Add(creatures[i]);
        }

        // Draws without replacement: each rejected creature (this one, held, arriving or leaving)
        // is removed, giving null once none remain.
        int index = Random.Range(0, options.Count);

        while (options[index] == gameObject || options[index].GetComponent<Creature>().isHeld || options[index].GetComponent<Creature>().isLeaving() || options[index].GetComponent<Creature>().isArriving())
        {
            options.RemoveAt(index);

            if (options.Count < 1)
            {
                return null;
            }

            index = Random.Range(0, options.Count);
        }

        return options[index];
    }

    GameObject FindRandomPermanentInstallment()
    {
        GameObject[] permInsts = GameObject.FindGameObjectsWithTag("PermanentInstallment");

        if (permInsts.Length < 1)
        {
            return null;
        }

        // With no open spot anywhere there is none to find.
        if (System.Array.TrueForAll(permInsts, permInst => !permInst.GetComponent<PermanentInstallment>().hasOpenSpot()))
        {
            return null;
        }

        int index = Random.Range(0, permInsts.Length);

        // Loops until an installment with an open spot is found.
        while (!permInsts[index].GetComponent<PermanentInstallment>().hasOpenSpot())
        {
            index = Random.Range(0, permInsts.Length);
        }

        // Reserves the next spot index as a side effect, for use when this installment becomes the
        // target.
        permPosIndex = permInsts[index].GetComponent<PermanentInstallment>().nextPositionIndex();
        return permInsts[index];
    }

    //Targets of a random kind
    GameObject FindRandomAnyTarget()
    {
        // Each kind with something available is equally likely, then a random target of that kind
        // is chosen; that kind can still give null, for example when every item is held.
        int objCount = GameObject.FindGameObjectsWithTag("Object").Length;
        int creatureCount = GameObject.FindGameObjectsWithTag("Monster").Length;
        int permInstCount = GameObject.FindGameObjectsWithTag("PermanentInstallment").Length;

        List<int> candidates = new List<int>();


        if (objCount > 0)
        {
            candidates.Add(0);
        }
        //More than one because creatures cannot interact with themselves
        if (creatureCount > 1)
        {
            candidates.Add(1);
        }
        if (permInstCount > 0)
        {
            candidates.Add(2);
        }

        if (candidates.Count <= 0)
        {
            return null;
        }

        int index = Random.Range(0, candidates.Count);
        
        
        switch (candidates[index])
        {
            case 0:
                return FindRandomItemTarget();         
            case 1:
                return FindRandomCreatureTarget();             
            case 2:
                return FindRandomPermanentInstallment();                     
        }

        return null;
    }

    GameObject FindTargetByMood(EMoods mood)
    {
        // Picks at random among items whose effect on the given mood is positive; null when there
        // are none.
        GameObject[] items = GameObject.FindGameObjectsWithTag("Object");

        if (items.Length < 1)
        {
            return null;
        }

        List<GameObject> targets = new List<GameObject>();

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].GetComponent<Obj>().item != null && items[i].GetComponent<Obj>().item.effects[(int)mood] > 0f)
            {           
                targets.Add(items[i]);            
            }
        }
        if (targets.Count < 1)
        {
            return null;
        }

        int index = Random.Range(0, targets.Count);
        return targets[index];
    }

    EMoods GetLowestMood()
    {
        EMoods key = EMoods.hunger;

        // Compares only the first three mood entries; ties keep the earlier one, starting from
        // hunger.
        for (int i = 0; i < 3; i++)
        {
            if (GetComponent<Moods>().moods[i] < GetComponent<Moods>().moods[(int)key])
            {
                key = (EMoods)i;
            }
        }

        return key;
    }

    /// <summary>
    /// Returns -1 for a missing object; callers test &gt; 0 or &gt;= 0 to skip it.
    /// </summary>
    float DistToObject(GameObject obj)
    {
        if (!obj)
        {
            return -1.0f;
        }

        Collider thisCollider = GetComponent<Collider>();


        if (thisCollider is MeshCollider)
        {
            //Flow should rarely reach here, just for disallowing mesh collider forced convexity to be considered
            MeshCollider mCol = (MeshCollider)thisCollider;
            // Physics ClosestPoint works only with convex mesh colliders, so non-convex ones fall
            // back to the distance between centres.
            if (!mCol.convex)
            {
                Vector3 distance = transform.position - obj.transform.position;
                return distance.magnitude;
            }
        }

        if (!obj.GetComponent<Collider>())
        {
            Vector3 distance = transform.position - obj.transform.position;
            return distance.magnitude;
        }

        // Measures from the point on this collider nearest the other's centre to the point on the
        // other's collider nearest this centre, so large colliders read as closer than their
        // centres.
        Vector3 pos1 = thisCollider.ClosestPoint(obj.transform.position);
        Vector3 pos2 = obj.GetComponent<Collider>().ClosestPoint(transform.position);

        float distCol = (pos1 - pos2).magnitude;     

        return distCol;
    }

    GameObject GetClosestWithTag(string tag)
    {
        GameObject[] arr = GameObject.FindGameObjectsWithTag(tag);

        if (arr.Length <= 0)
        {
            return null;
        }

        // With only one Monster it can only be this creature.
        if (tag == "Monster" && arr.Length <= 1)
        {
            return null;
        }

        GameObject closest;

        // Seed the search with the first entry that is not this creature.
        if (arr[0] == gameObject)
        {
            closest = arr[1];
        }
        else
        {
            closest = arr[0];
        }

        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == gameObject)
            {
                continue;
            }

            float dist;
            float distClosest;

            // Installments are measured to their nearest spot.
            if (tag == "PermanentInstallment")
            {
                dist = DistFromPermInst(arr[i]);
                distClosest = DistFromPermInst(closest);
            } else
            {
                dist = DistToObject(arr[i]);
                distClosest = DistToObject(closest);
            }

            if (dist < distClosest)
            {
                closest = arr[i];
            }
        }
        return closest;
    }

    float DistFromPermInst(GameObject obj)
    {
        if (!obj || obj.tag != "PermanentInstallment")
        {
            return -1.0f;
        }

        PermanentInstallment permInst = obj.GetComponent<PermanentInstallment>();

        // The result is the smallest of the collider gap and the distance to each spot position.
        float shortestDist = DistToObject(obj);

        for (int i = 0; i < permInst.spotCount; i++)
        {
            float dist = Vector3.Distance(transform.position, permInst.getPositionAtIndex(i));
            if (dist < shortestDist)
            {
                shortestDist = dist;
            }
        }

        return shortestDist;
    }
    
    bool MoodsFilled(GameObject obj)
    {
        // A missing object or a non-item counts as filled.
        if (!obj || obj.tag != "Object")
        {
            return true;
        }


        for (int i = 0; i < 3; i++)
        {
            Obj objScript = obj.GetComponent<Obj>();
            // Not filled while the item raises some mood that is still below 99.
            if (objScript.item != null && objScript.item.effects[i] > 0.0f && GetComponent<Moods>().moods[i] < 99.0f)
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    #region Interaction Helper Functions
    void GainEffects(GameObject item)
    {
        for (int i = 0; i < 3; i++)
        {
            // Adds each effect, taken per second, to the first three moods, and records the time
            // on the item.
            GetComponent<Moods>().moods[i] += item.GetComponent<Obj>().item.effects[i] * Time.deltaTime;
        }
        item.GetComponent<Obj>().IncrementInteractTime(Time.deltaTime);
    }

    void GainPermInstEffects(GameObject item)
    {
        PermanentInstallment permInst = item.GetComponent<PermanentInstallment>();

        for (int i = 0; i < 3; i++)
        {
            float gainEffect = permInst.effects[i] * Time.deltaTime;

            // A matching personality multiplies each gain by the installment's biasMultiplier.
            if (GetComponent<Creature>().personality == permInst.personalityBias)
            {
                gainEffect *= permInst.biasMultiplier;
            }

            GetComponent<Moods>().moods[i] += gainEffect;
        }
    }
    
    void KickItem(GameObject item)
    {
        // Example: forward (1,0,0) becomes (200,400,0).
        Vector3 forceDirection = transform.forward;
        forceDirection.y = 2.0f;
        forceDirection *= 200.0f;

        item.GetComponent<Rigidbody>().AddForce(forceDirection);
    }
    #endregion

    void Jump(Vector3 direction)
    {
        anim.Play("Jump");
        float mass = GetComponent<Rigidbody>().mass;
        // Both forces are drawn from 150 to 200 times the mass, so the push grows with the mass.
        float horizontalForce = Random.Range(150.0f * mass, 200.0f * mass);
        float verticalForce = Random.Range(150.0f * mass, 200.0f * mass);
        transform.forward = direction;
        GetComponent<Rigidbody>().AddForce(horizontalForce * direction.x, verticalForce, horizontalForce * direction.z);
        GetComponent<Creature>().isGrounded = false;
    }

    void CooldownWeights()
    {
        for (int i = 0; i < (int)Action._COUNT; i++)
        {
            // Skips Default, IsHeld, the current action, actions never left and actions left five
            // or more seconds ago.
            if (i != (int)Action.Default && i != (int)Action.IsHeld && i != (int)currentAction && (Time.time - lastTimeonAction[i]) < 5 && lastTimeonAction[i] != 0f)
            {
                // Divisor is the time left in the cooldown, at least 1: for example left 1
                // second ago, 80/(5-1) = 20; in the last second the weight is kept as it is.
                weights[i] = (int)((float)weights[i] / Mathf.Max(1f, 5f - (Time.time - lastTimeonAction[i])));
            }
        }
    }

    #region Events
    void Character_OnGamePausedHandler()
    {
        // Each event flips the flag; Update freezes or thaws the body to match.
        paused = !paused;
    }
    #endregion

    public Action CurrentAction()
    {
        return currentAction;
    }
}
