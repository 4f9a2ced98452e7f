using UnityEngine;

/// <summary>
/// A float with its maximum, kept as an asset (life; the round time).
/// </summary>
public class ScriptableFloatRange : ScriptableObject
{
    public float value;
    public float maxValue;
}
