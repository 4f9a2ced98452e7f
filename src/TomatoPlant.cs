/*
 * Every timeToShoot seconds, while a player exists, fires five bullets that all travel toward
 * where the player stood at that moment. They spawn in a chevron whose tip points at the player.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TomatoPlant : Plant
{
    public override IEnumerator Shoot(float timeToShoot)
    {
        while (true)
        {
            if (MapManager.instance.player != null)
            {
                // Assigning the Vector3 difference to a Vector2 drops z. If the player sits
                // exactly on the plant, Normalize leaves a zero vector and the bullets get no
                // direction.
                Vector2 dir = MapManager.instance.player.transform.position - transform.position;
                dir.Normalize();
                shootSound.Play();
                DoMeASquish();

                GameObject bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "TomatoBulletCenter";
                // Tip of the chevron, half a unit ahead.
                bulletInstantiate.transform.position = (Vector2)transform.position + dir * 0.5f;
                Bullet bullet = bulletInstantiate.GetComponent<Bullet>();
                // All five bullets share this same velDir, so they fly parallel.
                bullet.velDir = dir;


                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "TomatoBulletRight";
                // Cross(dir, forward) turns dir 90° clockwise: for dir (1,0) it gives (0,-1), so
                // this bullet starts at (0.25, -0.5) relative to the plant.
                bulletInstantiate.transform.position = (Vector2)transform.position + dir * 0.25f
                    + (Vector2)Vector3.Cross(dir, Vector3.forward) * 0.5f;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = dir;

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "TomatoBulletRight2";
                // Outer right bullet: one unit to the side and slightly behind, at (-0.05, -1) for
                // dir (1,0).
                bulletInstantiate.transform.position = (Vector2)transform.position - dir * 0.05f
                    + (Vector2)Vector3.Cross(dir, Vector3.forward);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = dir;


                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "TomatoBulletLeft";
                // Swapping the cross product's operands gives the mirror side: (0.25, 0.5) here
                // and (-0.05, 1) below.
                bulletInstantiate.transform.position = (Vector2)transform.position + dir * 0.25f
                    + (Vector2)Vector3.Cross(Vector3.forward, dir) * 0.5f;
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = dir;

                bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "TomatoBulletLeft2";
                bulletInstantiate.transform.position = (Vector2)transform.position - dir * 0.05f
                    + (Vector2)Vector3.Cross(Vector3.forward, dir);
                bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = dir;
            }
            yield return new WaitForSeconds(timeToShoot);
        }
    }
}
