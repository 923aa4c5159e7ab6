using UnityEngine;

/// <summary>
/// Throws the knife on an upward swipe, counts its turns in flight and decides by the touching
/// part (Blade or Handle collider) whether it sticks, scores on the target or fails.
/// </summary>
public class KnifeControl : MonoBehaviour
{
    // Velocity and spin per screen height of swipe; a swipe shorter than minSwipe screen heights
    // upward does not throw.
    [SerializeField] private float throwForce = 200;
    [SerializeField] private float spinForce = 20;
    [SerializeField] private float minSwipe = 0.05f;

    private GameManager gameManager;
    private Transform thisTransform;
    private Rigidbody rig;
    private Transform lastPlatform;
    private Vector3 touchPos;
    private float turnAngle;
    private bool touched;
    private bool ready;
    private bool flying;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        thisTransform = transform;
        rig = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        EventManager.onGameOver += GameOver;
        EventManager.onKnifeRevive += Revive;
    }

    private void OnDisable()
    {
        EventManager.onGameOver -= GameOver;
        EventManager.onKnifeRevive -= Revive;
    }

    private void Update()
    {
        // The swipe runs from the touch to the release of the mouse button (the touch).
        if (touched && !Input.GetMouseButton(0))
        {
            touched = false;
            Throw((Input.mousePosition - touchPos) / Screen.height);
        }

        if (!flying) { return; }

        // Each full turn of spin since the throw counts once.
        turnAngle += Mathf.Abs(rig.angularVelocity.z) * Mathf.Rad2Deg * Time.deltaTime;
        if (turnAngle >= 360)
        {
            turnAngle -= 360;
            EventManager.KnifeTurned();
        }
    }

    public void OnKnifeTouched()
    {
        touched = true;
        touchPos = Input.mousePosition;
    }

    private void Throw(Vector3 swipe)
    {
        if (!ready || swipe.y < minSwipe) { return; }
        // The first swipe of the tutorial throws only when it ends in the tutorial zone.
        if (gameManager.playerData.firstSwipeKnife && !gameManager.CompleteDrag) { return; }

        ready = false;
        flying = true;
        turnAngle = 0;
        rig.isKinematic = false;
        rig.velocity = new Vector3(swipe.x, swipe.y, 0) * throwForce;
        // A swipe to the left spins the knife counterclockwise, any other clockwise.
        rig.angularVelocity = new Vector3(0, 0, (swipe.x < 0 ? 1 : -1) * swipe.magnitude * spinForce);
        EventManager.KnifeSwiped();
    }

    private void OnCollisionEnter(Collision collision)
    {
        // A knife standing still doesn't land again.
        if (!flying) { return; }

        var col = collision.collider;
        var part = collision.contacts[0].thisCollider;

        if (part.CompareTag("Handle") && (col.CompareTag("Platform") || col.CompareTag("Target")))
        {
            EventManager.GameOver(ref col);
        }
        else if (part.CompareTag("Blade") && col.CompareTag("Platform"))
        {
            // The knife sticks at the platform's place; landing on another platform than the last
            // one is a new thrust.
            Hold();
            thisTransform.position = col.transform.position;
            var newThrust = col.transform != lastPlatform;
            lastPlatform = col.transform;
            ready = true;
            EventManager.NewThrust(ref col, newThrust);
            EventManager.KnifeThrusted(thisTransform.position, newThrust);
        }
        else if (part.CompareTag("Blade") && col.CompareTag("Target"))
        {
            // Target zones are named by their points; any other part of the target is a miss
            // worth 0. The knife waits in the target for the next spawn.
            Hold();
            int points;
            int.TryParse(col.name, out points);
            EventManager.KnifeTarget(ref points);
        }
    }

    /// <summary>
    /// Stops the knife where it is. The spin is kept for the points text until the next spawn.
    /// </summary>
    private void Hold()
    {
        flying = false;
        rig.isKinematic = true;
        rig.velocity = Vector3.zero;
    }

    public void SpawnAtPlatform(Transform tr, int adjust)
    {
        Hold();
        rig.angularVelocity = Vector3.zero;
        thisTransform.position = tr.position;
        thisTransform.rotation = Quaternion.Euler(0, 0, adjust);
        lastPlatform = tr;
        ready = true;
        EventManager.KnifeSpawned(thisTransform.position);
    }

    private void GameOver(ref Collider col)
    {
        flying = false;
        ready = false;
    }

    private void Revive()
    {
        // GameManager has put the knife back on its last landing.
        Hold();
        rig.angularVelocity = Vector3.zero;
        ready = true;
    }
}
