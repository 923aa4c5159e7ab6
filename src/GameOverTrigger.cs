using UnityEngine;

public class GameOverTrigger : MonoBehaviour
{
    /// <summary>
    /// Unity calls this on a physical collision, and the empty body ignores it.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
    }
}
