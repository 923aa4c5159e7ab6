/*
 * Holds one player's saved progress as plain public fields with no logic: coin balances, per-mode
 * records and throw counts, timestamps, weapon and achievement lists, endless-mode layout and
 * tutorial flags; [Serializable] lets it be stored as one object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Utilities;

[Serializable]
public class PlayerData
{
    public int coins;
    public int purchasedCoins;

    public float treesMaxHeight;

    public float treesFlagHeight;

    public int endlessTotalObjects;
    public int meditationMaxThrust;
    public int targetMaxCombo;

    /// <summary>
    /// Each DateTime field is DateTime.MinValue until it is assigned.
    /// </summary>
    public DateTime lastGachaSpinDate;
    public DateTime lastBeesFalling;

    public DateTime lastShopGetCoins;
    public DateTime lastNewSale;

    public DateTime lastEndlessNewRecordShare;

    public int gachaOpenCount;
    public int gachaWeaponsCount;

    public List<int> basicWeapons;
    public List<int> allWeapons;

    public int throws;
    /// <summary>
    /// These per-mode counters sit beside the total in throws; this class never sums them, so
    /// updating one leaves the others unchanged.
    /// </summary>
    public int meditationThrows, treesThrows, endleesThrows, targetThrows, rowThrows;
    public int gameVisit;

    public List<ItemState> weaponStates;
    public List<bool> weaponsNovelty;
    public List<bool> weaponsSale;
    public List<float> weaponsAdsPrice;

    public List<AchivmentState> achivmentStates;

    public bool noAds;
    public bool starterPack;
    public bool weaponsPack1;
    public bool weaponsPack2;
    public bool weaponsPack3;
    public bool weaponsPack4;
    public bool weaponsPack5;
    public bool weaponsPack6;

    /// <summary>
    /// The initializer gives 1 to each newly constructed instance; a loaded save keeps whatever
    /// value it stored.
    /// </summary>
    public int saveVersion = 1;

    //Endless data
    public int genCountEndless;
    public int endlessThrustCountFromGoldenBag;
    /// <summary>
    /// Nullable, so null can mean no position is stored, apart from a real position of 0.
    /// </summary>
    public float? prevPosEndless;
    public string lastEndlessThrustedPlatformName;

    public List<SerializableVector3> activePoolEndlessPos;
    public List<string> activePoolEndlessName;

    public List<string> endlessGoldenBagPlatformsName;

    //Tutors
    public bool mediationTutor;
    public bool endlessTutor;
    public bool treesTutor;
    public bool targetTutor;

    public bool buyNewKnifeTutor;
    public bool collectComboTutor;
    public bool nextTapTutor;

    public bool shopFirstTutor;
    public bool shopSecondTutor;
    public bool shopThirdTutor;

    public bool newModsTutor;
    public bool gotoNextModsTutor;

    public bool fullTutor;

    public bool firstSwipeKnife;
    public bool swipeTutor;
    public string language;
}
