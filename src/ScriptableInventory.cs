using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player carries: bought seeds, up to seedsCapacity, and gathered plants to sell.
/// </summary>
public class ScriptableInventory : ScriptableObject
{
    public List<Plant> seeds = new List<Plant>();
    public List<Plant> plants = new List<Plant>();
    public int seedsCapacity;
}
