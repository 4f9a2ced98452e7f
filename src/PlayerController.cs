/*
 * Drives the player each frame: reads raw input, sets the Rigidbody2D velocity, and on one
 * interact press plants, buys, sells and gathers using the shared inventory, money and MapManager.
 * A roll sets currentDashForce high, and a DOTween eases it back to 1. While it stays above
 * moveDashLimit, all input handling is skipped, so the roll keeps the velocity it started with.
 * Seed boxes and the truck swap to an outlined sprite when they are in reach. Damage lowers life
 * and starts a blink driven by Invoke and InvokeRepeating; at zero life it ends the game and
 * disables the component until Revive.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed;
    /// <summary>
    /// Seconds the roll tween takes to ease currentDashForce back to 1; the dust plays at its
    /// midpoint.
    /// </summary>
    public float dashDuration = 1f;
    /// <summary>
    /// Velocity factor a roll starts at. Example: at 3, the first roll frame moves at three times
    /// speed, and input is then ignored until the eased factor falls to 1.2.
    /// </summary>
    public float dashMultiplier;

    [Space]
    public ScriptableInventory inventory;
    public ScriptableFloatRange life;
    public ScriptableFloat money;

    [Space]
    public float interactRadius;

    /// <summary>
    /// Recomputed every frame; null when no seed box lies within interactRadius.
    /// </summary>
    [HideInInspector] public SeedBox interactingSeedBox;
    [HideInInspector] public Truck interactingTruck;
    private SpriteRenderer truckRenderer;
    public SpriteRenderer spriteRenderer;
    [HideInInspector] public bool isRolling;
    /// <summary>
    /// Set by both rolls and Damage. StopInvulnerabilityEffect leaves it set while rolling, so the
    /// roll's OnComplete clears it.
    /// </summary>
    public bool isInvulnerable;

    private Animator anim;
    private Rigidbody2D body;

    private SeedBox[] seedBoxes;

    public ParticleSystem dust;
    public AudioSource buySound, plantSound, sellSound, rollSound;

    private float h, v;

    /// <summary>
    /// Multiplies walking velocity; 1 means normal speed.
    /// </summary>
    private float currentDashForce = 1f;
    private float moveDashLimit = 1.2f;
    private float invulnerabilityTimeAfterHit = 1f;
    private float outline = 4f;

    /// <summary>
    /// Renderer of the last nearest seed box, kept so its tweens can be killed when the nearest box
    /// changes.
    /// </summary>
    SpriteRenderer lastNearestInteractable;

    private void Start()
    {
        anim = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
        // Collected once, so seed boxes that appear later are never considered.
        seedBoxes = FindObjectsOfType<SeedBox>();
        interactingTruck = FindObjectOfType<Truck>();
        // A Truck must exist in the scene, because it is dereferenced right here.
        truckRenderer = interactingTruck.GetComponentInChildren<SpriteRenderer>();

        // Only a fresh Start empties these lists; Revive leaves them as they are.
        inventory.seeds.Clear();
        inventory.plants.Clear();

    }

    private void Update()
    {
        // The previous box is reset first, so at most one box shows the outline.
        if (interactingSeedBox)
        {
            interactingSeedBox.spriteRenderer.sprite = interactingSeedBox.spriteNormal;
        }

        interactingSeedBox = GetNearestInteractable(seedBoxes);
        if (interactingSeedBox)
        {
            interactingSeedBox.spriteRenderer.sprite = interactingSeedBox.spriteOutlined;
        }
        
        // Uses the same condition as selling below, so the outline shows only when a sell press
        // would succeed.
        truckRenderer.sprite = interactingTruck.spriteNormal;
        if (interactingTruck && Vector3.Distance(interactingTruck.transform.position, transform.position) < interactRadius && inventory.plants.Count > 0)
        {
            truckRenderer.sprite = interactingTruck.spriteOutlined;
        }
        
        // Pausing and interacting are blocked too during the fast part of a roll.
        if (currentDashForce <= moveDashLimit)
        {
            // Gather input.
            h = Input.GetAxisRaw("Horizontal");
            v = Input.GetAxisRaw("Vertical");

            bool isWalking = h != 0 || v != 0;
            anim.SetBool("isWalking", isWalking);

            // A roll needs movement input and cannot start while another one runs.
            if (isWalking && Input.GetKeyDown(KeyCode.Space) && !isRolling)
            {
                anim.SetTrigger("dodge");

                currentDashForce = dashMultiplier;
                isInvulnerable = true;
                isRolling = true;
                rollSound.Play();
                // InSine starts slowly, so most of the speed loss comes late in the roll;
                // OnComplete clears both flags.
                DOTween.To(() => currentDashForce, (value) => currentDashForce = value, 1f, dashDuration).SetEase(Ease.InSine).OnComplete(() =>
                {
                    isInvulnerable = false;
                    isRolling = false;
                });
                DOVirtual.DelayedCall(dashDuration / 2f, () => { dust.Play(); });
            }

            if (h != 0)
            {
                // Facing is kept when there is no horizontal input.
                spriteRenderer.transform.localScale = new Vector3(h >= 0 ? 1 : -1, 1, 1);
            }
            // Normalizing keeps diagonals at the same speed: input (1,1) becomes about (0.707,
            // 0.707). No input gives a zero vector and stops the body.
            body.velocity = currentDashForce * speed * new Vector2(h, v).normalized;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                FindObjectOfType<PausePanel>().Show();
            }

            // All four actions below run in this order on one press. Planting comes first and
            // frees a slot, so with 3 of 3 seeds a press near a box both plants one and buys one.
            if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.J))
            {
                // Only the first seed is tried, and it leaves the inventory only if planting
                // succeeded.
                if (inventory.seeds.Count > 0 &&  MapManager.instance.TryPlant(inventory.seeds[0]))
                {
                    plantSound.Play();
                    inventory.seeds.RemoveAt(0);
                }

                if (interactingSeedBox && inventory.seeds.Count < inventory.seedsCapacity && money.value >= interactingSeedBox.plantPrefab.purchaseCost)
                {
                    buySound.Play();
                    money.value -= interactingSeedBox.plantPrefab.purchaseCost;
                    // The seed is a live Plant instance made at purchase, not the prefab.
                    Plant plantInstance = Instantiate(interactingSeedBox.plantPrefab).GetComponent<Plant>();
                    plantInstance.spriteRenderer.flipX = UnityEngine.Random.value > 0.5f ;
                    inventory.seeds.Add(plantInstance);
                }

                if (interactingTruck && Vector3.Distance(interactingTruck.transform.position, transform.position) < interactRadius && inventory.plants.Count > 0)
                {
                    if (inventory.plants.Count > 0)
                    {
                        sellSound.Play();
                    }
                    // The list is cleared after the loop, not inside it.
                    inventory.plants.ForEach(x =>
                    {
                        money.value += x.sellBenefit;
                        interactingTruck.AddPlant(x);
                    });
                    inventory.plants.Clear();
                }

                // Gathering runs after selling, so a plant picked up now is sold on a later press.
                // Its sprite stays hidden while it is carried.
                if (MapManager.instance.TryGather(out Plant gatheredPlant))
                {
                    inventory.plants.Add(gatheredPlant);
                    gatheredPlant.spriteRenderer.enabled = false;
                }
            }
            
            // Both branches stop any tween on the truck's renderer.
            if (interactingTruck && Vector3.Distance(interactingTruck.transform.position, transform.position) < interactRadius)
            {
                truckRenderer.DOKill();
            }
            else
            {
                truckRenderer.DOKill();
            }

        }
    }

    /// <summary>
    /// Check if there is a object in range and is the closest object.
    /// </summary>
    /// <typeparam name="T">Type of the object to check.</typeparam>
    /// <param name="objects">Objects to check.</param>
    /// <returns>The nearest object if in range. Null otherwise.</returns>
    private T GetNearestInteractable<T>(T[] objects) where T : MonoBehaviour
    {
        // Linear scan; on equal distance the earlier element wins. A distance exactly equal to
        // interactRadius still counts as in range, unlike the truck checks, which need strictly
        // less.
        if (objects.IsNull() || objects.Length == 0)
            return null;

        T nearestObject = objects[0];
        float closestDistance = Vector3.Distance(nearestObject.transform.position, transform.position);
        
        for (int i = 1; i < objects.Length; i++)
        {
            float distance = Vector3.Distance(objects[i].transform.position, transform.position);
            if (closestDistance > distance)
            {
                nearestObject = objects[i];
                closestDistance = distance;
            }
        }

        if(closestDistance > interactRadius)
            nearestObject = null;
        
        var spriteRenderer = nearestObject != null ? nearestObject.GetComponent<SpriteRenderer>() : null;

        // Because && binds tighter than ||, this fires whenever the renderer differs from the last
        // one, including changes to or from none.
        if(spriteRenderer == null && lastNearestInteractable != null || lastNearestInteractable != spriteRenderer)
        {
            if (lastNearestInteractable != null)
            {
                lastNearestInteractable.DOKill();
            }
            
            if (spriteRenderer != null)
            {
                spriteRenderer.DOKill();
            }
            lastNearestInteractable = spriteRenderer;
        }

        return nearestObject;
    }

    public void Damage(float dmg)
    {
        // Hits during a roll or during the blink are ignored entirely.
        if (isInvulnerable) return;

        // Life is clamped at 0, so a 30 damage hit at 20 life leaves 0 and ends the game.
        life.value = Math.Max(0, life.value - dmg);
        isInvulnerable = true;
        PlayInvulnerabilityEffect();

        if (life.value <= 0)
        {
            GameManager.Instance.EndGame(GameManager.EndGameType.PlayerDeath);

            // Disabling stops Update, so the player cannot move again until Revive.
            body.velocity = Vector2.zero;
            enabled = false;
        }
    }

    public void Revive()
    {
        // Inventory, position and invulnerability are not reset here.
        life.value = life.maxValue;
        money.value = 0;

        enabled = true;
    }
    
    public void PlayInvulnerabilityEffect()
    {
        // Toggles alpha every 0.1 s for invulnerabilityTimeAfterHit. At 1 s that is about ten
        // toggles.
        InvokeRepeating("SwapPlayerArtAlpha", 0.1f, 0.1f);
        // Ends the blink, and the invulnerability too unless a roll is running.
        Invoke("StopInvulnerabilityEffect", invulnerabilityTimeAfterHit);
    }

    public void StopInvulnerabilityEffect()
    {
        CancelInvoke("SwapPlayerArtAlpha");
        if (!isRolling)
        {
            isInvulnerable = false;
        }
        // Needs a direct child named Art with a SpriteRenderer. Alpha is forced back to 1, since
        // the blink may have stopped on 0.
        SpriteRenderer characterRenderer = gameObject.transform.Find("Art").gameObject.GetComponent<SpriteRenderer>();
        characterRenderer.color = new Color(characterRenderer.color.r, characterRenderer.color.g, characterRenderer.color.b, 1f);
    }

    public void SwapPlayerArtAlpha()
    {
        SpriteRenderer characterRenderer = gameObject.transform.Find("Art").gameObject.GetComponent<SpriteRenderer>();
        // Any alpha below 1 goes to 1, otherwise to 0, so the sprite flips between fully shown and
        // hidden.
        if (characterRenderer.color.a < 1f)
        {
            characterRenderer.color = new Color(characterRenderer.color.r, characterRenderer.color.g, characterRenderer.color.b, 1f);
        }
        else
        {
            characterRenderer.color = new Color(characterRenderer.color.r, characterRenderer.color.g, characterRenderer.color.b, 0f);
        }
    }
}
