/*
 * Holds a few per-level numeric settings in a serializable data class.
 */
using UnityEngine;
using Json;
using System;

[Serializable]
public class AELevelData
{
    public int max;
    public int target;
    public int range;
    public float speed;
    private LeanTweenType type;
}
