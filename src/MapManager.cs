using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the field that seeds are planted on, and the player that the plants and bullets aim at.
/// </summary>
public class MapManager : MonoBehaviour
{
    public static MapManager instance;

    public PlayerController player;

    [Space]
    // The field's lower-left cell is this object's position; width and height count whole cells.
    public int width;
    public int height;

    // Each planted cell, with its plant and the time it was planted.
    private Dictionary<Vector2, (Plant plant, float plantedTime)> cells = new Dictionary<Vector2, (Plant plant, float plantedTime)>();

    private void Awake()
    {
        instance = this;
    }

    public bool TryPlant(Plant seed)
    {
        Vector2 cell = PlayerCell();
        if (!IsOnField(cell) || cells.ContainsKey(cell))
            return false;

        cells[cell] = (seed, Time.time);
        seed.transform.position = cell;
        seed.spriteRenderer.enabled = true;
        seed.StartCoroutine(seed.Shoot(seed.timeToShoot));
        return true;
    }

    public bool TryGather(out Plant plant)
    {
        plant = null;
        // A plant is gathered only once it has grown, so the press that plants a seed cannot
        // gather it again.
        Vector2 cell = PlayerCell();
        if (!cells.TryGetValue(cell, out var planted) || Time.time - planted.plantedTime < planted.plant.growTime)
            return false;

        cells.Remove(cell);
        plant = planted.plant;
        plant.StopAllCoroutines();
        return true;
    }

    // The cell under the player: its position rounded to whole units.
    private Vector2 PlayerCell()
    {
        Vector3 position = player.transform.position;
        return new Vector2(MathF.Round(position.x), MathF.Round(position.y));
    }

    private bool IsOnField(Vector2 cell)
    {
        return cell.x >= transform.position.x && cell.x < transform.position.x + width
            && cell.y >= transform.position.y && cell.y < transform.position.y + height;
    }
}
