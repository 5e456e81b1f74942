/*
 * Answers how one personality reacts to another from a fixed three-by-three table built in Start.
 * The table is symmetric: Happy and Drowsy clash, Grumpy and Drowsy get along, and Happy and
 * Grumpy are neutral. For like pairs, Happy likes Happy, Grumpy dislikes Grumpy, and Drowsy is
 * neutral toward Drowsy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonalityMap : MonoBehaviour
{
    public enum Interaction { Error, Positive, Negative, Neutral }

    Dictionary<Personality, Dictionary<Personality, Interaction>> grid;

    void Start()
    {
        grid = new Dictionary<Personality, Dictionary<Personality, Interaction>>();
        grid.Add(Personality.Happy, new Dictionary<Personality, Interaction>());
        grid.Add(Personality.Grumpy, new Dictionary<Personality, Interaction>());
        grid.Add(Personality.Drowsy, new Dictionary<Personality, Interaction>());

        grid[Personality.Happy].Add(Personality.Happy, Interaction.Positive);
        grid[Personality.Happy].Add(Personality.Grumpy, Interaction.Neutral);
        grid[Personality.Happy].Add(Personality.Drowsy, Interaction.Negative);

        grid[Personality.Grumpy].Add(Personality.Happy, Interaction.Neutral);
        grid[Personality.Grumpy].Add(Personality.Grumpy, Interaction.Negative);
        grid[Personality.Grumpy].Add(Personality.Drowsy, Interaction.Positive);

        grid[Personality.Drowsy].Add(Personality.Happy, Interaction.Negative);
        grid[Personality.Drowsy].Add(Personality.Grumpy, Interaction.Positive);
        grid[Personality.Drowsy].Add(Personality.Drowsy, Interaction.Neutral);

    }

    void Update()
    {

    }

    public Interaction GetBehavior (Personality actor, Personality acted)
    {
        if (grid.ContainsKey(actor))
        {
            // Every row holds the same three keys as the outer table, so checking the outer keys
            // also covers the column.
            if (grid.ContainsKey(acted))
            {
                return grid[actor][acted];
            }
            else
            {
                // Error covers any personality outside the three rows.
                return Interaction.Error;
            }
        }
        else
        {
            return Interaction.Error;
        }
    }
}
