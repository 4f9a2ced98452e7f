using UnityEngine;

/// <summary>
/// Flies along velDir until it reaches the player, whom it damages, or its life time runs out. Its
/// prefab is loaded from Resources, so its tunables are these defaults.
/// </summary>
public class Bullet : MonoBehaviour
{
    [HideInInspector] public Vector2 velDir;
    public float speed = 3f;
    public float damage = 10f;
    public float hitRadius = 0.3f;
    public float lifeTime = 5f;

    private void Update()
    {
        transform.position += (Vector3)(velDir * (speed * Time.deltaTime));

        PlayerController player = MapManager.instance.player;
        if (Vector3.Distance(player.transform.position, transform.position) < hitRadius)
        {
            player.Damage(damage);
            Destroy(gameObject);
            return;
        }

        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}
