/*
 * A static event hub. Each event has a static raiser that invokes its subscribers only when at
 * least one is attached, so raising an event with no listeners does nothing. Handlers run
 * synchronously, in the order they were added, on the caller's thread. Because the events are
 * static, they hold references to their subscribers until the subscribers remove themselves, as
 * CameraControl does in OnDestroy.
 */
using UnityEngine;

public class EventManager {

    public delegate void OnGameEvent();
    /// <summary>
    /// The collider is passed by ref, so a handler can replace the reference the raiser and later
    /// handlers see.
    /// </summary>
    public delegate void OnGameEventWhithCollider(ref Collider col);
    public delegate void OnGameEventWhithColliderAndFlag(ref Collider col, bool flag);
    public delegate void OnGameEventWhithFlag(bool flag);
    /// <summary>
    /// The ref int lets handlers change a score in place: if a handler adds 5 to points 10, later
    /// handlers and the caller both see 15.
    /// </summary>
    public delegate void OnGameEventWhithParams(ref int points);
    public delegate void OnGenerateEvent(Transform tr);
    public delegate void OnKnifeEvent(Vector3 pos);
    public delegate void OnThrustEvent(Vector3 pos, bool newThrust);
    public delegate void OnWeaponEvent(int index, CoinsRatio ratio);

    public static event OnGameEvent onKnifeForced;
    public static void KnifeForced() {
        // The null check is required because invoking a C# event with no subscribers throws a
        // NullReferenceException.
        if (onKnifeForced != null) {
            onKnifeForced();
        }
    }

    public static event OnGameEvent onKnifeRevive;
    public static void KnifeRevive() {
        if (onKnifeRevive != null) {
            onKnifeRevive();
        }
    }

    public static event OnGameEvent onKnifeSwiped;
    public static void KnifeSwiped() {
        if (onKnifeSwiped != null) {
            onKnifeSwiped();
        }
    }


    public static event OnGameEvent onSetWeapon;
    public static void SetWeapon() {
        if (onSetWeapon != null) {
            onSetWeapon();
        }
    }

    public static event OnGameEvent onKnifeTurned;
    public static void KnifeTurned() {
        if (onKnifeTurned != null) {
            onKnifeTurned();
        }
    }

    public static event OnGameEventWhithParams onKnifeTarget;
    /// <summary>
    /// The caller's own variable is passed through, so the caller reads any change made by the
    /// handlers once the call returns.
    /// </summary>
    public static void KnifeTarget(ref int points) {
        if (onKnifeTarget != null) {
            onKnifeTarget(ref points);
        }
    }

    public static event OnGameEventWhithParams onGetPrize;
    /// <summary>
    /// Handlers may change the reward in place, the same way KnifeTarget handles points.
    /// </summary>
    public static void GetPrize(ref int reward) {
        if (onGetPrize != null) {
            onGetPrize(ref reward);
        }
    }

    public static event OnGameEvent onContinueTarget;
    public static void ContinueTarget() {
        if (onContinueTarget != null) {
            onContinueTarget();
        }
    }

    public static event OnGameEventWhithCollider onGameOver;
    /// <summary>
    /// CameraControl reacts here with its one-time camera shake.
    /// </summary>
    public static void GameOver(ref Collider col) {
        if (onGameOver != null) {
            onGameOver(ref col);
        }
    }

    public static event OnGameEventWhithColliderAndFlag onNewThrust;
    /// <summary>
    /// The collider is passed by ref, and the flag is passed by value.
    /// </summary>
    public static void NewThrust(ref Collider col, bool newThrust) {
        if (onNewThrust != null) {
            onNewThrust(ref col, newThrust);
        }
    }

    public static event OnGameEvent onRestart;
    public static void Restart() {
        if (onRestart != null) {
            onRestart();
        }
    }

    public static event OnGameEventWhithFlag onSwitchMode;
    public static void SwitchMode(bool next) {
        if (onSwitchMode != null) {
            onSwitchMode(next);
        }
    }

    public static event OnGameEvent onGamePlay;
    public static void GamePlay() {
        if (onGamePlay != null) {
            onGamePlay();
        }
    }

    public static event OnGameEvent onMenu;
    public static void Menu() {
        if (onMenu != null) {
            onMenu();
        }
    }

    public static event OnWeaponEvent onChangeWeapon;
    public static void ChangeWeapon(int index, CoinsRatio ratio) {
        if (onChangeWeapon != null) {
            onChangeWeapon(index, ratio);
        }
    }


    public static event OnGenerateEvent onFirstGeneration;
    /// <summary>
    /// In Endless, CameraControl moves its start X to this transform's X plus its offset.
    /// </summary>
    public static void FirstGeneration(Transform tr) {
        if (onFirstGeneration != null) {
            onFirstGeneration(tr);
        }
    }

    public static event OnGenerateEvent onFinishAnimation;
    public static void FinishAnimation(Transform tr) {
        if (onFinishAnimation != null) {
            onFinishAnimation(tr);
        }
    }


    public static event OnThrustEvent onKnifeThrusted;
    /// <summary>
    /// CameraControl subscribes both this event and onKnifeSpawned with overloads of the same
    /// method name; the delegate type picks the overload, and this two-argument one adds the
    /// Meditation "down" animation.
    /// </summary>
    public static void KnifeThrusted(Vector3 pos, bool newThrust) {
        if (onKnifeThrusted != null) {
            onKnifeThrusted(pos, newThrust);
        }
    }

    public static event OnKnifeEvent onKnifeSpawned;
    /// <summary>
    /// Shares the camera move of KnifeThrusted but skips the Meditation animation.
    /// </summary>
    public static void KnifeSpawned(Vector3 pos) {
        if (onKnifeSpawned != null) {
            onKnifeSpawned(pos);
        }
    }

    public static event OnGameEvent onFullTutorFinished;
    public static void FullTutorFinished() {
        if (onFullTutorFinished != null) {
            onFullTutorFinished();
        }
    }
}
