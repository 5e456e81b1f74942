using UnityEngine;

/// <summary>
/// An item the shop sells; effects are per mood (EMoods order), per second of eating.
/// </summary>
[CreateAssetMenu(menuName = "Game/Shop Item")]
public class ShopItem : ScriptableObject
{
    /// <summary>
    /// In mood order, so a category's value is also the index of the mood it serves.
    /// </summary>
    public enum Category { Hunger, Boredom, Energy }

    public Category itemCategory;
    public float[] effects = new float[3];
    public AnimationClip interactAnim;
    public GameObject Prefab;
    public Sprite UISprite;
    public string objname;
}
