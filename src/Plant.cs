using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A plant is bought as a seed and carried unseen, then planted on the field, where it shoots at the
/// player until it is gathered and sold.
/// </summary>
public abstract class Plant : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public int purchaseCost;
    public int sellBenefit;
    public AudioSource shootSound;

    [Space]
    // Handed to Shoot when the plant is planted.
    public float timeToShoot;
    // Seconds from planting until the plant can be gathered.
    public float growTime;

    private float squishHeight = 0.7f;
    private float squishDuration = 0.2f;

    private void Awake()
    {
        // A bought seed is carried unseen until it is planted.
        spriteRenderer.enabled = false;
    }

    /// <summary>
    /// Squashes the plant down and out, then tweens it back to its normal scale.
    /// </summary>
    public void DoMeASquish()
    {
        DOTween.To(() => transform.localScale.y, SetSquish, squishHeight, squishDuration / 2f).OnComplete(() =>
        {
            DOTween.To(() => transform.localScale.y, SetSquish, 1f, squishDuration / 2f);
        });
    }

    private void SetSquish(float height)
    {
        // What the plant loses in height it gains in width.
        transform.localScale = new Vector3(2f - height, height, 1f);
    }

    public abstract IEnumerator Shoot(float timeToShoot);
}
