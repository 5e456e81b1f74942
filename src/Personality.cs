/// <summary>
/// Creature temperament; PersonalityMap pairs two of them into an interaction.
/// </summary>
public enum Personality { Happy, Grumpy, Drowsy }
