using UnityEngine;

/// <summary>
/// Sells the seeds of one plant. It shows its outlined sprite while it is the nearest box in the
/// player's reach.
/// </summary>
public class SeedBox : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite spriteNormal;
    public Sprite spriteOutlined;

    [Space]
    // The plant that a purchase instantiates as a seed.
    public Plant plantPrefab;
}
