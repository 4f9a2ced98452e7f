/*
 * Fires a spiral of 16 bullets one at a time, sweeping clockwise through the eight compass
 * directions twice, then pauses before the next cycle. The spacing is derived from timeToShoot, so
 * the burst fills all but one second of it. Example: timeToShoot 5 gives 0.25 s spacing and a 4 s
 * burst, then a 5 s wait, so a cycle lasts about 9 s. The player is checked only at the start of a
 * cycle, so a burst that has begun runs to its end unless the coroutine is stopped. The loop never
 * returns on its own.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PumpkinPlant : Plant
{
    private float timeBetweenBullets = 0.0f;
    /// <summary>
    /// These diagonals have unit length, so diagonal shots start one unit out, just like the axis
    /// shots.
    /// </summary>
    private Vector2 upRightDir = new Vector2(0.7071f, 0.7071f);
    private Vector2 upLeftDir = new Vector2(-0.7071f, 0.7071f);

    public override IEnumerator Shoot(float timeToShoot)
    {
        // Recomputed on each call, spreading all but one second of timeToShoot over 16 equal
        // waits.
        timeBetweenBullets = (timeToShoot - 1.0f) / 16.0f;
        while (true)
        {
            // With no player the burst is skipped, but the wait below still runs, so the check
            // repeats every timeToShoot seconds.
            if (MapManager.instance.player != null)
            {
                shootSound.Play();
                DoMeASquish();
                GameObject bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUp";
                // First sweep, shot 1 of 8: up. In every shot the spawn offset equals velDir, one
                // unit from the plant centre.
                bulletInstantiate.transform.position = (Vector2)transform.position + Vector2.up;
                Bullet bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = Vector2.up;
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUpRight";
                // Shot 2: up-right, 45° clockwise from up.
                bulletInstantiate.transform.position = (Vector2)transform.position + upRightDir;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = upRightDir;
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "PotatoBulletLeft";
                // Shot 3: right, along positive x.
                bulletInstantiate.transform.position = (Vector2)transform.position + Vector2.right;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = Vector2.right;
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownRight";
                // Shot 4: down-right, the negated up-left vector (0.7071, -0.7071).
                bulletInstantiate.transform.position = (Vector2)transform.position + (-upLeftDir);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-upLeftDir);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownLeft";
                // Shot 5: straight down.
                bulletInstantiate.transform.position = (Vector2)transform.position - Vector2.up;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-Vector3.up);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownLeft";
                // Shot 6: down-left, the negated up-right vector (-0.7071, -0.7071).
                bulletInstantiate.transform.position = (Vector2)transform.position + (-upRightDir);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-upRightDir);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "PotatoBulletRight";
                // Shot 7: left, along negative x.
                bulletInstantiate.transform.position = (Vector2)transform.position - Vector2.right;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-Vector3.right);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUpLeft";
                // Shot 8: up-left, completing the first full turn.
                bulletInstantiate.transform.position = (Vector2)transform.position + upLeftDir;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (upLeftDir);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUp";
                // The second sweep repeats the same eight directions in the same order.
                bulletInstantiate.transform.position = (Vector2)transform.position + Vector2.up;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = Vector2.up;
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUpRight";
                bulletInstantiate.transform.position = (Vector2)transform.position + upRightDir;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = upRightDir;
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "PotatoBulletLeft";
                bulletInstantiate.transform.position = (Vector2)transform.position + Vector2.right;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = Vector2.right;
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownRight";
                bulletInstantiate.transform.position = (Vector2)transform.position + (-upLeftDir);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-upLeftDir);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownLeft";
                bulletInstantiate.transform.position = (Vector2)transform.position - Vector2.up;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-Vector3.up);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletDownLeft";
                bulletInstantiate.transform.position = (Vector2)transform.position + (-upRightDir);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-upRightDir);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "PotatoBulletRight";
                bulletInstantiate.transform.position = (Vector2)transform.position - Vector2.right;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (-Vector3.right);
                yield return new WaitForSeconds(timeBetweenBullets);

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "WatermelonBulletUpLeft";
                bulletInstantiate.transform.position = (Vector2)transform.position + upLeftDir;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = (upLeftDir);
                // This sixteenth wait makes the burst last exactly 16 spacings before the cycle
                // pause.
                yield return new WaitForSeconds(timeBetweenBullets);


            }
            // The cycle pause applies whether or not a burst fired.
            yield return new WaitForSeconds(timeToShoot);
        }
    }
}
