using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where gathered plants are sold. It shows its outlined sprite while the player is in reach with
/// plants to sell.
/// </summary>
public class Truck : MonoBehaviour
{
    public Sprite spriteNormal;
    public Sprite spriteOutlined;

    [HideInInspector] public List<Plant> load = new List<Plant>();

    public void AddPlant(Plant plant)
    {
        // The sold plant is loaded on the truck: kept in its load and parented to it.
        load.Add(plant);
        plant.transform.parent = transform;
    }
}
