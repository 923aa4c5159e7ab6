/*
 * Plays the game's sound effects and music through SoundManager in response to EventManager
 * events. Awake subscribes the handlers and OnDestroy removes the same ones. ChangeWeapon sets
 * curSound from the weapon index, and the swipe, thrust and fail handlers choose their clip by
 * that value. The main theme, the golden rush theme and the ambience loop each keep the handle
 * returned by PlayLooped in a nullable field, which is null while that loop is not playing and is
 * passed to SoundManager.Stop when it ends.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SoundController : MonoBehaviour
{
    [SerializeField] BoxCollider[] grassColliders;
    [SerializeField] private bool playMainTheme;
    [SerializeField] private bool playAmbient;

    private GameManager gameManager;

    private WeaponsSound curSound;
    private int? mainThemeLink;
    private int? ambienceLink;
    private int? goldenRushThemeLink;
    private EventManager.OnThrustEvent knifeThrusted;
    private EventManager.OnWeaponEvent changeWeapon;

    private void Awake()
    {
        EventManager.onMenu += DisableAmbientSound;
        EventManager.onKnifeSwiped += KnifeSwipedSound;
        // The lambdas are kept so that OnDestroy can remove every handler added here.
        EventManager.onKnifeThrusted += knifeThrusted = (Vector3 pos, bool newThrust) =>
        {
            KnifeThrustedSound();
        };
        EventManager.onKnifeTarget += KnifeTargetSound;

        EventManager.onGameOver += KnifeFailSound;
        EventManager.onChangeWeapon += changeWeapon = (int index, CoinsRatio ratio) =>
        {
            ChangeWeapon(index);
        };

        // KnifeSwipedSound and KnifeThrustedSound read gameManager, so they need a GameManager in
        // the scene.
        gameManager = FindObjectOfType<GameManager>();
    }

    private void OnDestroy()
    {
        EventManager.onMenu -= DisableAmbientSound;
        EventManager.onKnifeSwiped -= KnifeSwipedSound;
        EventManager.onKnifeThrusted -= knifeThrusted;
        EventManager.onKnifeTarget -= KnifeTargetSound;
        EventManager.onGameOver -= KnifeFailSound;
        EventManager.onChangeWeapon -= changeWeapon;
    }

    private void Start()
    {
        // Start runs after every Awake, so the handlers are subscribed before SoundManager is set
        // up and the theme starts.
        SoundManager.Init(10);
        if (playMainTheme)
            PlayMainTheme();
    }

    /// <summary>
    /// Цикличный звук главной темы в меню
    /// </summary>
    public void PlayMainTheme(bool play = true, bool fade = false)
    {
        // The null check keeps a second call from starting another copy of the loop while one is
        // already playing.
        if (play && mainThemeLink == null)
        {
            mainThemeLink = SoundManager.PlayLooped("mainTheme", fade: fade);
        }
        else if (!play)
        {
            // Stopping also clears the handle, so a later PlayMainTheme(true) can start the loop
            // again.
            SoundManager.Stop(mainThemeLink, fade);
            mainThemeLink = null;
        }
    }
    /// <summary>
    /// Цикличный звук темы золотого ранша в мини-игре
    /// </summary>
    public void PlayGoldenRushTheme(bool play = true, bool fade = false)
    {
        // Entering golden rush stops the main theme without a fade, plays the start sound, and
        // loops the rush theme. Leaving it stops that theme and brings the main theme back with a
        // fade.
        if (play)
        {
            PlayMainTheme(false);
            SoundManager.Play("goldenRushStart");
            goldenRushThemeLink = SoundManager.PlayLooped("goldenRushTheme", fade: fade);
        }
        else
        {
            SoundManager.Stop(goldenRushThemeLink, fade);
            goldenRushThemeLink = null;
            PlayMainTheme(true, true);
        }
    }

    public void SwitchSoundMode(GameMode mode)
    {
        // With playAmbient off, no ambience is started or stopped here.
        if (!playAmbient) return;

        // The current ambience is stopped first, so at most one ambience loop plays. A mode with
        // no case leaves no ambience playing.
        DisableAmbientSound();
        switch (mode)
        {
            case GameMode.Endless:
                ambienceLink = SoundManager.PlayLooped("ambienceCabin");
                break;
            case GameMode.Meditation:
                ambienceLink = SoundManager.PlayLooped("ambienceZen");
                break;
            case GameMode.Trees:
                ambienceLink = SoundManager.PlayLooped("ambienceSeq");
                break;
            case GameMode.Target:
                ambienceLink = SoundManager.PlayLooped("ambienceTarget");
                break;
            default:
                break;
        }
    }

    private void DisableAmbientSound()
    {
        SoundManager.Stop(ambienceLink);
        ambienceLink = null;
    }

    private void KnifeSwipedSound()
    {
        // No swipe sound is played once the game state is GameOver.
        if (gameManager.gameState == GameState.GameOver)
        {
            return;
        }

        // A curSound with no case here leaves the name empty, and that empty name is still passed
        // to Play.
        string soundName = string.Empty;
        switch (curSound)
        {
            case WeaponsSound.Light:
                soundName = "lightUp";
                break;
            case WeaponsSound.Middle:
                soundName = "midUp";
                break;
            case WeaponsSound.CS:
                soundName = "csUp";
                break;
            case WeaponsSound.FF:
                soundName = "ffUp";
                break;
            case WeaponsSound.Nornemex:
                soundName = "nornemexUp";
                break;
            case WeaponsSound.Hot:
                soundName = "hotUp";
                break;
            case WeaponsSound.Mine:
                soundName = "mineUp";
                break;
            case WeaponsSound.Heavy:
                soundName = "heavyUp";
                break;
            case WeaponsSound.Axe:
                soundName = "axeUp";
                break;
            default:
                break;
        }

        SoundManager.Play(soundName);

        // While the zen combo is active, an extra golden rush sound plays on top of the weapon's
        // own sound.
        if (gameManager.InZenCombo())
        {
            SoundManager.Play("goldenRushUp");
        }
    }

    private void KnifeThrustedSound()
    {
        string soundName = string.Empty;
        switch (curSound)
        {
            case WeaponsSound.Light:
                soundName = "lightHit";
                break;
            case WeaponsSound.Middle:
                soundName = "midHit";
                break;
            case WeaponsSound.CS:
                soundName = "csHit";
                break;
            case WeaponsSound.FF:
                soundName = "ffHit";
                break;
            case WeaponsSound.Nornemex:
                soundName = "nornemexHit";
                break;
            case WeaponsSound.Hot:
                soundName = "hotHit";
                break;
            case WeaponsSound.Mine:
                soundName = "mineHit";
                break;
            case WeaponsSound.Heavy:
                soundName = "heavyHit";
                break;
            case WeaponsSound.Axe:
                soundName = "axeHit";
                break;
            default:
                break;
        }
        SoundManager.Play(soundName);

        if (gameManager.InZenCombo())
        {
            SoundManager.Play("goldenRushHit");
        }
    }

    /// <summary>
    /// The collider that ended the game is checked against grassColliders, and a match picks the
    /// grass variant of the weapon's fail sound.
    /// </summary>
    private void KnifeFailSound(ref Collider col)
    {
        bool isGrass = false;

        foreach (var grass in grassColliders)
        {
            if(grass == col)
            {
                isGrass = true;
                break;
            }
        }

        string soundName = string.Empty;

        switch (curSound)
        {
            case WeaponsSound.Light:
                soundName = isGrass ? "lightFailGrass" : "lightFail";
                break;
            case WeaponsSound.Middle:
                soundName = isGrass ? "midFailGrass" : "midFail";
                break;
            case WeaponsSound.CS:
                soundName = isGrass ? "csFailGrass" : "csFail";
                break;
            case WeaponsSound.FF:
                soundName = isGrass ? "ffFailGrass" : "ffFail";
                break;
            case WeaponsSound.Nornemex:
                soundName = isGrass ? "nornemexFailGrass" : "nornemexFail";
                break;
            case WeaponsSound.Hot:
                soundName = isGrass ? "hotFailGrass" : "hotFail";
                break;
            case WeaponsSound.Mine:
                soundName = isGrass ? "mineFailGrass" : "mineFail";
                break;
            case WeaponsSound.Heavy:
                soundName = isGrass ? "heavyFailGrass" : "heavyFail";
                break;
            case WeaponsSound.Axe:
                soundName = isGrass ? "axeFailGrass" : "axeFail";
                break;
            default:
                break;
        }

        SoundManager.Play(soundName);
    }

    /// <summary>
    /// Weapon indices that are not listed leave curSound as it was, so the previous weapon's sounds
    /// keep playing.
    /// </summary>
    private void ChangeWeapon(int index)
    {
        switch (index)
        {
            case 1:
            case 2:
            case 4:
            case 5:
            case 6:
            case 8:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 22:
            case 23:
            case 31:
                curSound = WeaponsSound.Light;
                break;
            case 3:
            case 7:
            case 9:
            case 12:
            case 20:
            case 24:
            case 32:
            case 33:
            case 35:
                curSound = WeaponsSound.Middle;
                break;
            case 10:
            case 21:
            case 26:
            case 34:
            case 36:
                curSound = WeaponsSound.Heavy;
                break;
            case 11:
            case 27:
            case 28:
            case 30:
                curSound = WeaponsSound.Axe;
                break;
            case 25:
                curSound = WeaponsSound.Hot;
                break;
            case 29:
                curSound = WeaponsSound.CS;
                break;
            case 37:
                curSound = WeaponsSound.Nornemex;
                break;
            case 38:
                curSound = WeaponsSound.Mine;
                break;
            case 39:
                curSound = WeaponsSound.FF;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hitting a target plays the same sound as a thrust, and the points are ignored.
    /// </summary>
    private void KnifeTargetSound(ref int points)
    {
        KnifeThrustedSound();
    }
}
