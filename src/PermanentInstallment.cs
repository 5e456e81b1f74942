using UnityEngine;

/// <summary>
/// Furniture (tag PermanentInstallment) with seats creatures sit at to gain its mood effects.
/// </summary>
public class PermanentInstallment : MonoBehaviour
{
    /// <summary>
    /// Seat positions, local to this object.
    /// </summary>
    public Vector3[] m_Spots = new Vector3[0];
    /// <summary>
    /// Point seated creatures face, local to this object.
    /// </summary>
    public Vector3 m_FacePoint;

    /// <summary>
    /// Per mood (EMoods order), per second seated.
    /// </summary>
    public float[] effects = new float[3];
    public Personality personalityBias;
    /// <summary>
    /// Scales the effects for creatures whose personality matches personalityBias.
    /// </summary>
    public float biasMultiplier = 2;

    bool[] m_Filled = new bool[0];

    public int spotCount { get { return m_Spots.Length; } }

    public Vector3 facePoint { get { return transform.TransformPoint(m_FacePoint); } }

    /// <summary>
    /// World position of a seat; an index out of range (Behavior's -1) gives this object's
    /// position.
    /// </summary>
    public Vector3 getPositionAtIndex(int index)
    {
        if (index < 0 || index >= spotCount)
        {
            return transform.position;
        }
        return transform.TransformPoint(m_Spots[index]);
    }

    public bool hasOpenSpot()
    {
        return nextPositionIndex() >= 0;
    }

    /// <summary>
    /// First seat not filled, or -1 when all are.
    /// </summary>
    public int nextPositionIndex()
    {
        for (int i = 0; i < spotCount; i++)
        {
            if (!IsFilled(i))
            {
                return i;
            }
        }
        return -1;
    }

    public void fillSpot(int index)
    {
        SetFilled(index, true);
    }

    public void vacateSpot(int index)
    {
        SetFilled(index, false);
    }

    bool IsFilled(int index)
    {
        return index < m_Filled.Length && m_Filled[index];
    }

    void SetFilled(int index, bool filled)
    {
        if (index < 0 || index >= spotCount)
        {
            return;
        }
        if (m_Filled.Length != spotCount)
        {
            System.Array.Resize(ref m_Filled, spotCount);
        }
        m_Filled[index] = filled;
    }
}
