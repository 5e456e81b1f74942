/// <summary>
/// Mood indices into Moods.moods; ShopItem.Category and item effects use the same order.
/// </summary>
public enum EMoods { hunger, boredom, energy }
