/*
 * Every timeToShoot seconds, while a player exists, fires eight bullets in the same frame, one
 * toward each 45° compass direction. Each bullet starts one unit from the plant along its own
 * direction. There is no spacing between these shots.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class WatermelonPlant : Plant
{
    /// <summary>
    /// 0.7071 is about 1/√2, so the diagonals have unit length like Vector2.up. Diagonal bullets
    /// therefore spawn one unit out and fly as fast as the axis ones.
    /// </summary>
    private Vector2 upRightDir = new Vector2(0.7071f, 0.7071f);
    private Vector2 upLeftDir = new Vector2(-0.7071f, 0.7071f);

    public override IEnumerator Shoot(float timeToShoot)
    {
        while (true)
        {
            // When no player exists nothing fires, but the wait below still runs, so the check
            // repeats every timeToShoot seconds.
            if (MapManager.instance.player != null)
            {
                shootSound.Play();
                DoMeASquish();
                GameObject bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUp";
                // Up. For every bullet here the spawn offset matches its velDir.
                bulletInstantiate.transform.position = (Vector2)transform.position + Vector2.up;
                Bullet bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = Vector2.up;

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUpRight";
                // Up-right.
                bulletInstantiate.transform.position = (Vector2)transform.position + upRightDir;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = upRightDir;

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUpLeft";
                // Up-left.
                bulletInstantiate.transform.position = (Vector2)transform.position + upLeftDir;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = upLeftDir;

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "PotatoBulletLeft";
                // Right, along positive x.
                bulletInstantiate.transform.position = (Vector2)transform.position + Vector2.right;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = Vector2.right;

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "PotatoBulletRight";
                // Left, along negative x.
                bulletInstantiate.transform.position = (Vector2)transform.position - Vector2.right;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-Vector3.right);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownLeft";
                // Straight down.
                bulletInstantiate.transform.position = (Vector2)transform.position - Vector2.up;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-Vector3.up);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownRight";
                // Negating up-right gives down-left, (-0.7071, -0.7071).
                bulletInstantiate.transform.position = (Vector2)transform.position + (-upRightDir);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-upRightDir);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownLeft";
                // Negating up-left gives down-right, (0.7071, -0.7071).
                bulletInstantiate.transform.position = (Vector2)transform.position + (-upLeftDir);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-upLeftDir);
            }
            // The loop never exits; it runs until the coroutine is stopped or the plant is
            // destroyed.
            yield return new WaitForSeconds(timeToShoot);
        }
    }
}
