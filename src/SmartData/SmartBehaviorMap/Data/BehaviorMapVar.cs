/*
 * Asset variable of PersonalityMap; its nested BehaviorMapEvent is the serializable UnityEvent
 * every BehaviorMap reader and writer here declares.
 */
using UnityEngine.Events;
using UnityEngine;

namespace SmartData.SmartBehaviorMap.Data {

    [UnityEngine.CreateAssetMenu(menuName = "SmartData/BehaviorMap/BehaviorMap Variable", order = 0)]
    public class BehaviorMapVar : SmartData.Abstract.SmartVar<PersonalityMap>
    {
        [System.Serializable]
        public class BehaviorMapEvent : UnityEngine.Events.UnityEvent<PersonalityMap> { }
    }
}
