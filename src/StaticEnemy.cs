/*
 * An Enemy that stays in place. On Start it registers an obstacle decision point with the AI
 * manager. When a Player or Ghost touches it, by collision or trigger, it pushes the racer back,
 * resets the racer's state and plays its destruction effects. Its collider and head trigger are
 * switched off and on together.
 */
using UnityEngine;

public class StaticEnemy : Enemy {

    public string m_sAnimationName;

    void Awake()
    {
        Messenger.AddListener<GameObject>("ManagerInitiated", new Callback<GameObject>(ManagerInitialized));
    }

    new void Start()
    {
        base.Start();
        AIManager.instance.m_ListofDecisionMakingPoints.Add(new DecisionMakingPoint(m_vDecisionPoint, this.transform, ObjectType.Obstacle));
    }

    void OnDestroy()
    {
        
    }

    void OnCollisionEnter(Collision incoming)
    {
      
        if (incoming.collider.tag == "Player" || incoming.collider.tag == "Ghost")
        {
          
            Feedback(incoming.gameObject);
            DestroyEnemy();
        }
    }

    void OnTriggerEnter(Collider incoming)
    {
      
        if (incoming.tag == "Player" || incoming.tag=="Ghost")
        {
            if (this.m_HeadTrigger != null)
            {
                // The head trigger is disabled first so it cannot report the same contact as
                // another hit.
                m_HeadTrigger.collider.enabled = false;
            }
           
            Feedback(incoming.gameObject);
            DestroyEnemy();
        }
    }

    protected override void Feedback(GameObject collidedObject)
    {
        // These calls do not pass DontRequireReceiver, so Unity logs an error if the collided
        // object has no matching method.
        collidedObject.SendMessage("ApplyEnemyReaction", this.m_fForceFeedback);
        collidedObject.SendMessage("ResetPlayerState");
    }



    protected override void DestroyEnemy()
    {

        CameraControl.instance.PlaySoundEffect(m_HitSound);

        if (m_Explosion != null)
        {
            GameObject efx = Instantiate(m_Explosion, transform.position, transform.rotation) as GameObject;
            efx.transform.parent = transform.parent;
        }
       

        // Without an animation name the enemy plays its sound and explosion only and is not marked
        // dead.
        if (m_sAnimationName == string.Empty)
            return;

        base.Animation(m_sAnimationName);
        m_bEnemyDead = true;
    }

    public void DisableCollider(GameObject go)
    {
        if (collider != null)
        {
         collider.enabled = false;
        }

        if (this.m_HeadTrigger != null)
        {
            m_HeadTrigger.collider.enabled = false;
        }
    }

    public void EnableCollider(GameObject go)
    {
        if (collider != null)
        {
            collider.enabled = true;
        }

        if (this.m_HeadTrigger != null)
        {
            m_HeadTrigger.collider.enabled = true;
        }
    }

    private void ManagerInitialized(GameObject arg1)
    {
        
    }
}
