/*
 * Implements a star pickup for the "Player" tag only: it plays its clip through CameraControl and
 * sets StarAnimation's trigger flag, and UpdateStat is empty.
 */
using UnityEngine;
using P31RestKit.Data.TinyDB;


public class Stars : PickUp {

    public AudioClip clip;

    void OnTriggerEnter(Collider collision)
    {
        GameObject collidedObject = collision.gameObject;
        // Unlike PowerUps, Ghost and AIPlayer racers do not trigger it.
        if (collidedObject.tag == "Player")
        {
         
            UpdateStat();
            PickupAnimation();
        }
    }

    protected override void UpdateStat()
    {
      
    }

    protected override void PickupAnimation()
    {
        CameraControl.instance.PlaySoundEffect(clip);

        GetComponent<StarAnimation>().m_bTriggerAnimation = true;
    }
}
