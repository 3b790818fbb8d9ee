/*
 * Watches the projectile's 2D collisions. When it touches an object tagged "Die" outside the
 * results state, it reports death to GameScene and freezes its own physics.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class ProjectileChecker : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Collisions during results are ignored, so death cannot be reported twice.
        if (GameScene.instance.m_eState == GAME_STATE.RESULTS)
            return;
        
        if(coll.gameObject.tag == "Die")
        {
            GameScene.instance.Die();

            // Turning off the collider and making the body kinematic stops further hits and
            // movement after death.
            this.GetComponent<BoxCollider2D>().enabled = false;
            this.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        else if (coll.gameObject.tag == "Enemy")
        {
        }
    }
}
