using UnityEngine;

public class GameOverTrigger : MonoBehaviour
{
    /// <summary>
    /// Unity calls this on a physical collision: the knife touching the ground ends the run. The
    /// ground's own collider goes with the event, so SoundController can tell the grass apart.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        var col = collision.contacts[0].thisCollider;
        EventManager.GameOver(ref col);
    }
}
