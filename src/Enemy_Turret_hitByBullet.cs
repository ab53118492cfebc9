/*
 * Moves a turret projectile forward each frame and casts a ray ahead of its step to find what it
 * will strike. On the frame after a hit is found, it spawns an impact effect on anything not
 * tagged Player. For the player, it applies turret damage through the main game controller and
 * starts the damage effect instead. It then destroys itself, and it also self-destructs once its
 * lifetime runs out.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Lorvirex;

public class Enemy_Turret_hitByBullet : MonoBehaviour
{
    public ScoringSystem.ETurretDamage TurretType;
    public float velocity = 20.0f;
    public float lifeTime = 20.0f;
    public GameObject impactEffect;
    public LayerMask layerMask;
    /// <summary>
    /// The ray length is this multiple of the step; at 20 units/s and 0.02 s per frame the step is
    /// 0.4, so the ray reaches 0.8 units.
    /// </summary>
    private float raycastAdvance = 2.0f;
    private float timer;    
    private bool isHit;
    RaycastHit hitPoint;
    private PlayerDamagedEffect playerDamagedEffect = null;

    /* ===================================================================== */
    /* 
     * Name: Update
     * 
     * ===================================================================== */
    void Update()
    {
        timer += Time.deltaTime;

        // A hit is handled one frame after it is detected, using the hitPoint the raycast filled
        // in on that earlier frame.
        if (isHit)
        {
            if (!hitPoint.transform.tag.Equals("Player"))
            {
                Instantiate(impactEffect, hitPoint.point, hitPoint.transform.rotation);
            }
            else
            {
                hitPoint.transform.gameObject.GetComponent<Player_DataManager>().GetMainGameController().ApplyTurretDamage(hitPoint.transform.gameObject, TurretType);
                playerDamagedEffect = hitPoint.transform.gameObject.GetComponent<PlayerDamagedEffect>();
                if (playerDamagedEffect == null)
                {
                    // Falls back to a child component when the player's root object has no
                    // PlayerDamagedEffect.
                    playerDamagedEffect = hitPoint.transform.gameObject.GetComponentInChildren<PlayerDamagedEffect>();
                }
                playerDamagedEffect.StartDamageEffect(3);
            }


            Despawn();
        }
        else
        {
            Vector3 movement = transform.forward * Time.deltaTime * velocity;
            if (Physics.Raycast(transform.position, transform.forward, out hitPoint, movement.magnitude * raycastAdvance, layerMask))
            {
                isHit = true;
            }

            // Translate works in local space by default, so Vector3.forward here matches the
            // transform.forward the raycast used.
            transform.Translate(Vector3.forward * velocity * Time.deltaTime);
        }

        // The timer counts from the bullet's first Update, whether or not it has hit anything.
        if (timer >= lifeTime)
        {
            Despawn();
        }
    }

    /* ===================================================================== */
    /* 
     * Name: Despawn
     * 
     * ===================================================================== */
    private void Despawn()
    {        
        Destroy(gameObject);
    }
}
