using UnityEngine;

/// <summary>
/// A kind of creature; Prefab is the creature ParentManager spawns and must carry this type in
/// its Creature.monsterType.
/// </summary>
[CreateAssetMenu(menuName = "Game/Monster Type")]
public class MonsterType : ScriptableObject
{
    public Personality personality;
    public string KnownName;
    public GameObject UiIconPrefab;
    public Sprite KnownSprite;
    public float ValueModifier = 1;
    public GameObject Prefab;
}
