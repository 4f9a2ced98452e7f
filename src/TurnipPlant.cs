/*
 * Every timeToShoot seconds, while a player exists, fires one bullet from the plant's centre,
 * aimed at where the player stands at that moment.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TurnipPlant : Plant
{
    public override IEnumerator Shoot(float timeToShoot)
    {
        while (true)
        {
            if (MapManager.instance.player != null)
            {
                shootSound.Play();
                DoMeASquish();

                // Only x and y of the difference are kept; a player exactly on the plant yields a
                // zero direction.
                Vector2 dir = MapManager.instance.player.transform.position - transform.position;
                dir.Normalize();
                GameObject bulletInstantiate = Instantiate(Resources.Load("Bullet") as GameObject);
                bulletInstantiate.name = "TurnipBullet";
                bulletInstantiate.transform.position = transform.position;
                Bullet bullet = bulletInstantiate.GetComponent<Bullet>();
                bullet.velDir = dir;
            }
            yield return new WaitForSeconds(timeToShoot);
        }
    }
}
