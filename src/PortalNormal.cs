/*
 * Gives a portal projectile its behaviour; Start, Update and OnTriggerEnter all act on the
 * PortalBase passed to the constructor, which holds the shared state. Until it hits, the portal
 * flies along its direction, and after a hit it shrinks each frame until it is destroyed. A hit
 * either breaks the racer's shield or teleports the racer 50 units above the stored player
 * position. A teleport records statistics, posts a console message and may award points.
 */
using UnityEngine;

public class PortalNormal : iBullet
{

    public PortalBase parent;
    private GameObject m_MyGameObject;

    public PortalNormal(PortalBase p)
    {
        this.parent = p;
    }

    public void Start(GameObject go)
    {
        this.m_MyGameObject = go;
        if (!GameManager.Instance.m_bSoundFXOn)
        {
            parent.GetComponent<AudioSource>().Stop();
        }
    }

    public void Update()
    {

        if (!parent.m_bHit)
        {
            parent.m_ThisTransform.Translate(parent.m_vDirection.normalized * parent.m_fMoveSpeed * Time.deltaTime, Space.World);
        }

        if (parent.m_bHit)
        {
            // Each frame the scale moves 40% of the way to zero, so a scale of 1 becomes 0.6,
            // 0.36, 0.216, 0.13 and then 0.078, which passes the check below on the fifth frame.
            parent.m_ThisTransform.localScale = Vector3.Lerp(parent.m_ThisTransform.localScale, Vector3.zero, 0.4f);
            if (parent.m_ThisTransform.localScale.y < 0.1f)
            {
                parent.DestroyGameObject(m_MyGameObject, 0);
            }
            return;
        }
    }

    public void OnTriggerEnter(Collider incoming)
    {

        // After any racer has been teleported, ghosts no longer trigger the portal; the Player tag
        // always does.
        if (incoming.tag == "Player" || (incoming.tag == "Ghost" && !parent.m_bTeleportComplete))
        {
            var _player = incoming.GetComponent<PlayerController>();

            if (_player.m_bFinishedRace)
                return;

            // The PowerHit payload holds shooter rank, power type, target rank and target state,
            // and it is built before the target's state changes below.
            var t = new object[4] { parent.m_PlayerFiredThisPower.m_iPlayerCurrentRank, parent.m_AssociatedPower.m_PowerType, _player.m_iPlayerCurrentRank, _player.m_sPlayerState };
            parent.m_PlayerFiredThisPower.BroadcastMessage("PowerHit", t, SendMessageOptions.DontRequireReceiver);

            // A shield absorbs the portal: the shield is deactivated and the portal destroyed, and
            // no teleport or hit statistics follow.
            if (_player.m_bShieldActive)
            {
                _player.SendMessage("ShieldDeactivated");

                if (incoming.tag == "Player")
                    Messenger.Broadcast<int>("PointsAwarded", GameManager.Instance.m_iPortalDefendPoints);

                parent.DestroyGameObject(m_MyGameObject, 0);

                GameManager.Instance.m_GameStats[_player.m_sPlayerName].shield_deflections++;
                return;
            }

            _player.AssignGameSpeed(50);
            _player.GetToGivenSpeed(1);
            _player.ResetPlayerState();

            Vector3 playerPosition = parent.m_PlayerPosition;
            parent.m_DestiantionPortalPosition = new Vector3(playerPosition.x, playerPosition.y + 50, playerPosition.z);
            if (incoming.tag == "Player")
            {
                BackgroundManager.instance.ReArrengeBgs(parent.m_DestiantionPortalPosition);
            }
            parent.m_vTeleportedPosition = parent.m_DestiantionPortalPosition;
            // The distance is measured from the racer's position before the move, and it feeds the
            // statistics, the message and the points.
            float distance = Vector3.Distance(incoming.transform.position, parent.m_DestiantionPortalPosition);

            incoming.transform.position = parent.m_DestiantionPortalPosition;

            GameStats stat = GameManager.Instance.m_GameStats[parent.m_PlayerFiredThisPower.m_sPlayerName];
            stat.portal_hit++;
            stat.portal_total_distance += distance;
            stat.portal_min_distance = Mathf.Min(stat.portal_min_distance, distance);
            stat.portal_max_distance = Mathf.Max(stat.portal_max_distance, distance);

            Util.Log("[portal] - " + _player.m_sPlayerName);
            GameManager.Instance.m_GameStats[_player.m_sPlayerName].hit_by_portal++;

            string message = string.Empty;
            if (_player.tag == "Player")
                message = parent.PlayerName + " sent You through a Portal";
            else
                message = string.Format("{0} sent {1} {2:0}m back using a portal", parent.PlayerName, _player.m_sPlayerName, distance);

            if (parent.PlayerName == "You")
            {
                // Example: distance 200, divide factor 10 and multiply factor 2 give 40, plus 10,
                // for 50 points; the cast truncates before the 10 is added.
                int pointsToAward = ((int)((distance / parent.m_DistanceDivideFactor) * parent.m_fPointsMultiplyFactor)) + 10;
                Messenger.Broadcast<int>("PointsAwarded", pointsToAward);
            }

            _player.m_sPlayerState = "Portalized";
            Messenger.Broadcast<string>("UpdateConsoleWindow", message);

            if (parent.m_PlayerFiredThisPower.tag == "Player")
                parent.m_PlayerFiredThisPower.ShowSpeechBubble("Got you,\n" + _player.m_sPlayerName + "!");

            parent.m_bHit = true;

            if (GameManager.Instance.m_bSoundFXOn)
            {
                _player._AudioSourceControl.PlayOneShot(parent.m_Soundfx);
            }
            parent.m_bTeleportComplete = true;
        }
    }


}
