/*
 * Implements the punch-box trap for a TrapBase. On Start it places a decision point the configured
 * distance left of the trap and broadcasts it. When a Player or Ghost enters, it plays the punch
 * and reports the hit to the trap's owner. It then either breaks the racer's shield, or announces
 * and counts the hit and knocks the racer left with the trap's punch force.
 */
using UnityEngine;

public class TrapNormal : iBullet
{

    TrapBase parent;
    private GameObject m_MyGameObject;

    public TrapNormal(TrapBase p)
    {
        this.parent = p;
    }

    public void Start(GameObject go)
    {
        this.m_MyGameObject = go;
        // Example: a trap at x 100 with a decision distance of 15 puts the point at x 85.
        parent.m_vDecisionPoint = this.m_MyGameObject.transform.position + (Vector3.left * parent.m_fDecisionMakingDistance);
        Messenger.Broadcast<DecisionMakingPoint>("AddDecisionPoint", new DecisionMakingPoint(parent.m_vDecisionPoint, this.m_MyGameObject.transform, ObjectType.Obstacle));

        if (!GameManager.Instance.m_bSoundFXOn)
        {
            AudioSource tempSource = parent.transform.parent.GetComponent<AudioSource>();
            tempSource.Stop();
        }
    }

    public void OnTriggerEnter(Collider incoming)
    {
        if (incoming.tag == "Player" || incoming.tag == "Ghost")
        {
            var _player = incoming.GetComponent<PlayerController>();
            if (GameManager.Instance.m_bSoundFXOn)
            {
                _player._AudioSourceControl.PlayOneShot(_player.m_PunchBoxHit);
            }
            // Turns the punch sprite so its local right axis matches world right before the
            // animation plays.
            parent.m_PunchSprite.rotation = Quaternion.FromToRotation(parent.m_PunchSprite.right,Vector3.right);
            parent.Animation();

            // Racers who have already finished still see the punch but take no hit.
            if (_player.m_bFinishedRace)
                return;

            var t = new object[4] { parent.m_PlayerFiredThisPower.m_iPlayerCurrentRank, PowerUpType.Trap, _player.m_iPlayerCurrentRank, _player.m_sPlayerState };
            parent.m_PlayerFiredThisPower.BroadcastMessage("PowerHit", t, SendMessageOptions.DontRequireReceiver);

            // Collisions are ignored before the shield check, so both branches leave the racer
            // free to pass through.
            parent.IgnorePlayerCollision(_player);
            if (_player.m_bShieldActive)
            {
               
               
                _player.ShieldDeactivated();
                parent.IgnorePlayerCollision(_player);
                GameManager.Instance.m_GameStats[_player.m_sPlayerName].shield_deflections++;
                return;
            }

            string message = string.Empty;
            if (_player.tag == "Player")
                message = parent.m_PlayerName + " punched You away";
            else
                message = parent.m_PlayerName + " punched " + _player.m_sPlayerName + " away";

            Messenger.Broadcast<string>("UpdateConsoleWindow", message);

            Util.Log("[punchbox] - " + _player.m_sPlayerName);
            GameManager.Instance.m_GameStats[_player.m_sPlayerName].hit_by_punchbox++;

            if (parent.m_PlayerFiredThisPower.tag == "Player")
                parent.m_PlayerFiredThisPower.ShowSpeechBubble("Got you,\n" + _player.m_sPlayerName + "!");

            _player.ApplyReaction(this.parent.PunchForce, Vector3.left);
            parent.IgnorePlayerCollision(_player);
        }

    }

    public void Update()
    {
      
    }
}
