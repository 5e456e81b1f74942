/*
 * Chooses and runs one of six behaviours for a creature. Every 0.1 seconds Update asks each
 * CalculateWeight method for an integer score, picks the highest, and resets the time-on-action
 * counters when the choice changes; every frame it passes the current action's index to the
 * Animator as Behavior and runs the matching Behave method. The weight methods share the target
 * field: MoveToTarget and InteractItem weighting may replace it, and the interaction weights and
 * behaviours read it. Hops set isGrounded to false, and only a collision with Ground or Object
 * sets it back.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using SmartData.SmartEvent;
using Sigtrap.Relays;
using SmartData.SmartBehaviorMap;



public class MenuBehavior : MonoBehaviour
{
    public enum Action { Default, IsHeld, MoveToTarget, InteractItem, InteractCreature, Sleep, _COUNT };
    GameObject target;

    [ShowInInspector][ReadOnly] Action currentAction;
    float timeOnCurr;

    float lastUpdate;
    float timePerUpdate = 0.1f; //Perform weight calculations this often

    float timeToEvent;

    public BehaviorMapWriter behaviorMap;

    private bool paused;
    public EventListener m_OnGamePausedListener;
    public bool m_Debugging;

    private IRelayBinding m_OnGamePausedBind;


    float speed = 0.1f;

    /// <summary>
    /// Indexed by the Action enum, so its order matches the Animator's Behavior values, Default 0
    /// through Sleep 5.
    /// </summary>
    int[] weights = new int[(int)Action._COUNT];

    float threshold = 0.3f; //Fit in threshold of best action


    bool isGrounded;


    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        lastUpdate = Time.time;
    }


    void Update()
    {
        timeOnCurr += Time.deltaTime;

        //Update on chosen action at a fixed interval rather than constant recalc
        // - states can last less than a second
        if (Time.time - lastUpdate >= timePerUpdate)
        {
            weights[(int)Action.Default] = CalculateWeight_Default();
            weights[(int)Action.IsHeld] = CalculateWeight_IsHeld();
            weights[(int)Action.MoveToTarget] = CalculateWeight_MoveToTarget();
            weights[(int)Action.InteractItem] = CalculateWeight_InteractItem();
            weights[(int)Action.InteractCreature] = CalculateWeight_InteractCreature();
            weights[(int)Action.Sleep] = CalculateWeight_Sleep();


            // Default always weighs at least 30, so this sum is positive and the ratio below is
            // defined.
            int weightsum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                weightsum += weights[i];
            }

            Action res = Action.Default;
            int goodactions = 0;
            List<Action> goodoptions = new List<Action>();

            for (int i = 0; i < weights.Length; i++)
            {
                if ((float)weights[i] / (float)weightsum > threshold)
                {
                    goodoptions.Add((Action)i);
                    goodactions += weights[i];
                }

                // Strict comparison keeps the earlier action on ties, starting from Default; equal
                // weights of 30 for Default and MoveToTarget pick Default.
                if (weights[i] > weights[(int)res])
                {
                    res = (Action)i;
                }
            }

            //NOTE: Currently choosing highest action
            Action chosen = res;

            // Zeroing timeToEvent lets a fresh Default hop on its first grounded frame.
            if (chosen != currentAction)
            {
                timeOnCurr = 0;
                timeToEvent = 0;
            }

            currentAction = chosen;

            lastUpdate = Time.time;
        }

        anim.SetInteger("Behavior", (int)currentAction);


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

            case Action.InteractCreature:
                Behave_InteractCreature();
                break;

            case Action.Sleep:
                Behave_Sleep();
                break;
        }
    }



    int CalculateWeight_Default()
    {
        // Base 30, raised to 70 during the first second of Default, so another action needs more
        // than 70 to cut a fresh Default short and more than 30 after that.
        int wd = 30;

        if (currentAction == Action.Default && timeOnCurr < 1)
        {
            wd += 40;
        }

        return wd;
    }

    void Behave_Default()
    {
        timeToEvent -= Time.deltaTime;
        if (timeToEvent <= 0 && isGrounded == true)
        {
            timeToEvent = Random.Range(1.5f, 5f);

            float mass = GetComponent<Rigidbody>().mass;
            // Forces scale with mass, so the speed gained does not depend on it: a mass of 2 gives
            // 300 to 500 on each axis.
            float XForce = Random.Range(150 * mass, 250 * mass);
            float YForce = Random.Range(150 * mass, 250 * mass);

            // Random heading in radians; the horizontal force and the facing both use it, so the
            // creature faces where it jumps.
            float direction = Random.Range(0, Mathf.PI * 2);
            GetComponent<Rigidbody>().AddForce(XForce * Mathf.Cos(direction), YForce, XForce * Mathf.Sin(direction)); ;
            transform.forward = new Vector3(Mathf.Cos(direction), 0, Mathf.Sin(direction));

            isGrounded = false;
        }
    }



    int CalculateWeight_IsHeld()
    {
        int wh = 0;
        return wh;
    }

    void Behave_IsHeld()
    {
        return;
    }



    int CalculateWeight_MoveToTarget()
    {
        int wmtt = 0;

        // After 10 seconds of Default, head for a random item or creature; the target is redrawn
        // on each tick while this holds.
        if (currentAction == Action.Default && timeOnCurr > 10)
        {
            wmtt = 70;
            target = FindRandomAnyTarget();
        }


        // A Unity object compares equal to false when it is null or destroyed.
        if (target == false)
        {
            wmtt = 0;
        }
        



        //Circumvents default timeOnCurr problems - we chose to go to an object on the way
        GameObject closestObj = GetClosestObject();
        // Being within 1 unit of an item makes it the target with 50, whatever came before.
        if (DistToObject(closestObj) < 1f)
        {
            target = closestObj;
            wmtt = 50;
        }




        if (currentAction == Action.MoveToTarget)
        {
            // Example: an item 0.8 away while already moving gives 50 + 30 = 80, which beats
            // Default.
            wmtt += 30;
        }

        //Target initially is null, CLOSE to target -> stop MTT
        if (DistToObject(target) < 0.35f)
        {
           // Within 0.35 of the target the move is over, even with the bonus above.
           wmtt = 0;
        }

        return wmtt;
    }

    void Behave_MoveToTarget()
    {
        Vector3 direction = target.transform.position - transform.position;
        direction.y = 0;
        direction.Normalize();

        transform.forward = direction;

        if (isGrounded)
        {
            // Far targets are reached by hops with a fixed force; within 2 units the creature
            // slides 0.1 units per frame.
            if (DistToObject(target) > 2f)
            {
                GetComponent<Rigidbody>().AddForce(direction.x * 150, 150, direction.z * 150);
                isGrounded = false;
            }
            else
            {
                transform.position += direction * speed;
            }
        }

    }



    int CalculateWeight_InteractItem()
    {
        int wii = 0;



        if (currentAction == Action.InteractItem)
        {
            wii += 70;

            if (timeOnCurr > 8)
            {
                wii -= (int)(2 * timeOnCurr);
            }
        }




        // DistToObject returns float.MaxValue for a missing target, so the tag is read only when a
        // target exists.
        if (DistToObject(target) < 0.3f && target.tag == "Object")
        {
            wii += 90;
        }



        // Anything beyond 1 unit cancels the interaction.
        if (DistToObject(target) > 1f)
        {
            wii = 0;
        }

        //To circumvent default timeOnCurr problems
        GameObject closestObj = GetClosestObject();
        // A touching item wins 60 and becomes the target even when the current target is far or
        // missing.
        if (DistToObject(closestObj) < 0.3f)
        {
            target = closestObj;
            wii = 60;
        }


        if (target == false)
        {
            return 0;
        }

        // Only items tagged Object count; a creature target leaves this at 0.
        if (target.tag != "Object")
        {
            wii = 0;
        }

        //If been doing this for a while decrement weight - basically get bored
        if (currentAction == Action.InteractItem && timeOnCurr > 8)
        {
            wii -= (int)(2 * timeOnCurr);
        }


        if (wii < 0)
        {
            wii = 0;
        }

        return wii;
    }

    void Behave_InteractItem()
    {
        if (target == false)
        {
            return;
        }

        Vector3 direction = target.transform.position - transform.position;
        direction.y = 0;
        direction.Normalize();

        transform.forward = direction;
    }



    int CalculateWeight_InteractCreature()
    {
        int wic = 0;

        if (currentAction == Action.InteractCreature)
        {
            // Staying on a creature starts at 70 and, after 8 seconds, loses twice the seconds
            // spent: at 20 seconds 70 - 40 = 30, plus 80 when within 0.3 of a Monster.
            wic += 70;

            if (timeOnCurr > 8)
            {
                wic -= (int)(2 * timeOnCurr);
            }
        }





        if (DistToObject(target) < 0.3f && target.tag == "Monster")
        {
            wic += 80;
        }

        

        if (target == false)
        {
            return 0;
        }

        if (target.tag != "Monster")
        {
            return 0;
        }

        return wic;
    }

    void Behave_InteractCreature()
    {

    }



    int CalculateWeight_Sleep()
    {
        int ws = 0;

        if (ws < 0)
        {
            ws = 0;
        }

        if (currentAction == Action.Sleep)
        {
            // Sleep weighs 50 only while it is already the current action.
            ws += 50;
        }

        return ws;
    }

    void Behave_Sleep()
    {

    }


    GameObject FindRandomItemTarget()
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Object");
        if (objects.Length == 0)
        {
            return null;
        }
        int randomIndex = Random.Range(0, objects.Length);
        return objects[randomIndex];
    }

    GameObject FindRandomCreatureTarget()
    {
        // Every creature but this one; none means no target.
        GameObject[] objects = System.Array.FindAll(GameObject.FindGameObjectsWithTag("Monster"), o => o != gameObject);
        if (objects.Length == 0)
        {
            return null;
        }
        int randomIndex = Random.Range(0, objects.Length);
        return objects[randomIndex];
    }

    GameObject FindRandomAnyTarget()
    {
        // The integer Random.Range excludes its maximum: 0 picks an item, 1 a creature.
        int choice = Random.Range(0, 2);
        if (choice == 0)
        {
            return FindRandomItemTarget();
        }
        else
        {
            return FindRandomCreatureTarget();
        }
    }



    float DistToObject(GameObject obj)
    {
        // A missing object is infinitely far, so every distance threshold fails for it.
        if (obj == false)
        {
            return float.MaxValue;
        }

        Collider collider = GetComponent<Collider>();
        if (collider is MeshCollider)
        {
            MeshCollider mc = (MeshCollider)collider;
            // Collider.ClosestPoint does not support non-convex mesh colliders, so those fall back
            // to the distance between pivots.
            if (!mc.convex)
            {
                Vector3 d = transform.position - obj.transform.position;
                return d.magnitude;
            }
        }


        // Otherwise this is the gap between the two surfaces, each point taken toward the other's
        // pivot, so touching colliders give a value near 0. The other object needs a Collider.
        Vector3 closestTo = collider.ClosestPoint(obj.transform.position);
        Vector3 closestFrom = obj.GetComponent<Collider>().ClosestPoint(transform.position);
        float dist = (closestTo - closestFrom).magnitude;
        return dist;
    }

    GameObject GetClosestObject()
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Object");
        if (objects.Length == 0)
        {
            return null;
        }
        GameObject closestObj = objects[0];

        // Linear scan starting from the first item; ties keep the earlier one, and finding no
        // items returns null.
        for (int i = 0; i < objects.Length; i++)
        {
            if (DistToObject(objects[i]) < DistToObject(closestObj))
            {
                closestObj = objects[i];
            }
        }

        return closestObj;
    }

    void KickItem(GameObject item)
    {
        // Forward with a fixed upward part: facing (1, 0, 0) gives a force of (200, 200, 0).
        Vector3 dir = transform.forward;
        dir.y = 1;
        dir *= 200;
        item.GetComponent<Rigidbody>().AddForce(dir);
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Ground" || col.gameObject.tag == "Object")
        {
            if (!isGrounded)
            {
                isGrounded = true;
            }
        }
    }



}
