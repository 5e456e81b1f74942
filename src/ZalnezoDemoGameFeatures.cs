/*
 * An empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class ZalnezoDemoGameFeatures : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
