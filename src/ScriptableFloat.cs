using UnityEngine;

/// <summary>
/// A float kept as an asset, so the scripts that show or change it share one value (money).
/// </summary>
public class ScriptableFloat : ScriptableObject
{
    public float value;
}
