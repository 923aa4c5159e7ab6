using Assets.Scripts.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out the level of the current mode and hands the knife its spawn platform. In Endless it
/// keeps a row of logs ahead of the knife, moving the ones left behind to the front.
/// </summary>
public class Generator : MonoBehaviour
{
    [HideInInspector] public GameMode mode;

    [SerializeField] private GameObject meditationLevel;
    [SerializeField] private GameObject endlessLevel;
    [SerializeField] private GameObject treesLevel;
    [SerializeField] private GameObject targetLevel;

    [SerializeField] private Transform meditationPlatform;
    [SerializeField] private Transform treesPlatform;
    [SerializeField] private Transform targetPlatform;

    [Header("Endless settings")]
    [Space(10)]
    // Each log has the children "Coin" and "GoldenBag" (CoinControl, CoinsType.Logs).
    [SerializeField] private Transform[] endlessPlatforms;
    [SerializeField] private Vector3 endlessStartPos;
    [SerializeField] private float endlessStep = 25;
    [SerializeField] private int goldenBagStep = 10;
    [SerializeField] private int coinStep = 3;
    [SerializeField] private Vector3 coinOffset = new Vector3(0, 6, 0);
    [SerializeField] private GameObject endlessTV;

    private GameManager gameManager;

    // The logs in row order; the first is the one the knife last landed on.
    private List<Transform> endlessPool = new List<Transform>();
    // The state a recycled log gave to its coin while that coin was still flying.
    private Dictionary<Transform, bool> flyingCoins = new Dictionary<Transform, bool>();
    private Transform endlessThrustedPlatform;
    private float? prevPos;
    private int genCount;
    private int thrustCountFromGoldenBag;
    private int thrustRange;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();

        // Subscribed before GameManager wakes, so its own handlers already see the new mode and
        // the new spawn.
        EventManager.onSwitchMode += SwitchMode;
        EventManager.onRestart += Restart;
        EventManager.onContinueTarget += GenerateStart;
        EventManager.onNewThrust += NewThrust;
    }

    private void OnDestroy()
    {
        EventManager.onSwitchMode -= SwitchMode;
        EventManager.onRestart -= Restart;
        EventManager.onContinueTarget -= GenerateStart;
        EventManager.onNewThrust -= NewThrust;
    }

    public void GenerateStart()
    {
        meditationLevel.SetActive(mode == GameMode.Meditation);
        endlessLevel.SetActive(mode == GameMode.Endless);
        treesLevel.SetActive(mode == GameMode.Trees);
        targetLevel.SetActive(mode == GameMode.Target);

        switch (mode)
        {
            case GameMode.Meditation:
                EventManager.FirstGeneration(meditationPlatform);
                break;
            case GameMode.Endless:
                if (endlessPool.Count == 0)
                {
                    foreach (var platform in endlessPlatforms)
                        GenerateEndlessPlatform(platform);
                    endlessThrustedPlatform = endlessPool[0];
                }
                EventManager.FirstGeneration(endlessThrustedPlatform);
                break;
            case GameMode.Trees:
                EventManager.FirstGeneration(treesPlatform);
                break;
            case GameMode.Target:
                EventManager.FirstGeneration(targetPlatform);
                break;
        }
    }

    private void SwitchMode(bool next)
    {
        // Next goes Meditation, Endless, Trees, Target and round; prev goes back.
        mode = (GameMode)(((int)mode + (next ? 1 : 3)) % 4);
        Restart();
    }

    private void Restart()
    {
        // As in GameManager.Restart, nothing is put back in the menu.
        if (gameManager.gameState == GameState.Menu) { return; }
        GenerateStart();
    }

    #region Endless

    private void GenerateEndlessPlatform(Transform platform)
    {
        prevPos = prevPos == null ? endlessStartPos.x : prevPos + endlessStep;
        platform.position = new Vector3(prevPos.Value, endlessStartPos.y, endlessStartPos.z);

        // Every goldenBagStep-th log after the first carries the golden bag, and every
        // coinStep-th of the others a coin.
        bool golden = genCount != 0 && genCount % goldenBagStep == 0;
        SetCoin(platform.Find("GoldenBag"), golden);
        SetCoin(platform.Find("Coin"), !golden && genCount % coinStep == coinStep - 1);

        genCount++;
        endlessPool.Add(platform);
    }

    private void SetCoin(Transform coin, bool value)
    {
        // A taken coin on a recycled log finishes its flight; RemoveCoin then gives it the new state.
        if (coin.GetComponent<CoinControl>().IsFlying())
        {
            flyingCoins[coin] = value;
            return;
        }
        coin.localPosition = coinOffset;
        coin.gameObject.SetActive(value);
    }

    private void NewThrust(ref Collider col, bool newThrust)
    {
        if (mode != GameMode.Endless) { return; }

        // The range is the landing log's place in the row; the logs left behind move to the front.
        thrustRange = endlessPool.IndexOf(col.transform);
        for (int i = 0; i < thrustRange; i++)
        {
            var platform = endlessPool[0];
            endlessPool.RemoveAt(0);
            GenerateEndlessPlatform(platform);
        }

        endlessThrustedPlatform = col.transform;
        // Counts 1..goldenBagStep after a landing, goldenBagStep on a golden bag log.
        if (thrustRange > 0)
            thrustCountFromGoldenBag = (thrustCountFromGoldenBag + thrustRange - 1) % goldenBagStep + 1;
    }

    public int GetThrustRange()
    {
        return thrustRange;
    }

    public int GetDistanceToGoldenBug()
    {
        return goldenBagStep - thrustCountFromGoldenBag;
    }

    public void RemoveCoin(ref Transform coin)
    {
        coin.gameObject.SetActive(false);
        bool value;
        if (flyingCoins.TryGetValue(coin, out value))
        {
            flyingCoins.Remove(coin);
            SetCoin(coin, value);
        }
    }

    public void EndlessTVInit(bool value)
    {
        endlessTV.SetActive(value);
    }

    public void LoadEndlessParams(PlayerData data)
    {
        ResetData();
        genCount = data.genCountEndless;
        thrustCountFromGoldenBag = data.endlessThrustCountFromGoldenBag;
        prevPos = data.prevPosEndless;

        for (int i = 0; i < data.activePoolEndlessName.Count; i++)
        {
            var platformName = data.activePoolEndlessName[i];
            var platform = Array.Find(endlessPlatforms, p => p.name == platformName);
            platform.position = data.activePoolEndlessPos[i];
            // Coins on the logs are not saved; only the golden bags come back.
            SetCoin(platform.Find("GoldenBag"), data.endlessGoldenBagPlatformsName.Contains(platformName));
            SetCoin(platform.Find("Coin"), false);
            endlessPool.Add(platform);

            if (platformName == data.lastEndlessThrustedPlatformName)
                endlessThrustedPlatform = platform;
        }
    }

    public void SaveEndlessParams(PlayerData data)
    {
        data.genCountEndless = genCount;
        data.endlessThrustCountFromGoldenBag = thrustCountFromGoldenBag;
        data.prevPosEndless = prevPos;
        data.lastEndlessThrustedPlatformName = endlessThrustedPlatform != null ? endlessThrustedPlatform.name : string.Empty;
        data.activePoolEndlessPos = new List<SerializableVector3>();
        data.activePoolEndlessName = new List<string>();
        data.endlessGoldenBagPlatformsName = new List<string>();

        foreach (var platform in endlessPool)
        {
            data.activePoolEndlessPos.Add(platform.position);
            data.activePoolEndlessName.Add(platform.name);
            if (platform.Find("GoldenBag").gameObject.activeSelf)
                data.endlessGoldenBagPlatformsName.Add(platform.name);
        }
    }

    public void ResetData()
    {
        endlessPool.Clear();
        endlessThrustedPlatform = null;
        prevPos = null;
        genCount = 0;
        thrustCountFromGoldenBag = 0;
        thrustRange = 0;
    }

    #endregion
}
