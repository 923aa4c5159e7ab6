using UnityEngine;
using System.Collections;

/// <summary>
/// The Trees drone: a tap sends it up past the knife with its coins, then it waits at its start
/// again.
/// </summary>
public class DroneControl : MonoBehaviour
{
    // The drone's children with CoinControl (CoinsType.Trees).
    [SerializeField] private Transform[] coins;
    [SerializeField] private float flyHeight = 150;
    [SerializeField] private float flyTime = 5;

    private GameManager gameManager;
    private Transform thisTransform;
    private Vector3 startPos;
    private Vector3[] coinsPos;
    private bool isFlying;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        thisTransform = transform;
        startPos = thisTransform.position;

        coinsPos = new Vector3[coins.Length];
        for (int i = 0; i < coins.Length; i++)
            coinsPos[i] = coins[i].localPosition;
    }

    private void OnDisable()
    {
        // Leaving Trees ends the flight with the coroutine.
        Land();
    }

    public void DroneStart()
    {
        if (isFlying) { return; }
        isFlying = true;

        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].localPosition = coinsPos[i];
            coins[i].gameObject.SetActive(true);
        }

        StartCoroutine(Fly());
    }

    private IEnumerator Fly()
    {
        // The flight starts at the knife's height, so the coins pass the knife's way up.
        var start = new Vector3(startPos.x, gameManager.GetKnifePositionY(), startPos.z);
        var target = start + Vector3.up * flyHeight;
        float time = Time.time;

        while (Time.time - time <= flyTime)
        {
            thisTransform.position = Vector3.Lerp(start, target, (Time.time - time) / flyTime);
            yield return null;
        }

        Land();
    }

    private void Land()
    {
        isFlying = false;
        thisTransform.position = startPos;
        // A taken coin finishes its flight and hides itself through RemoveCoin.
        foreach (var coin in coins)
            if (!coin.GetComponent<CoinControl>().IsFlying())
                coin.gameObject.SetActive(false);
    }

    public void RemoveCoin(ref Transform coin)
    {
        coin.gameObject.SetActive(false);
    }
}
