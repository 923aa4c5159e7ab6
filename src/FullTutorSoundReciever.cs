/*
 * Each public method plays one tutorial sound, and Theme starts a looping track and keeps its
 * handle. Enabling the object stops the main theme. When the tutorial-finished event fires, the
 * looping track is stopped and the main theme restarts. End raises that event and hides the
 * object.
 */
using UnityEngine;

public class FullTutorSoundReciever : MonoBehaviour {
    SoundController sc;
    /// <summary>
    /// Null until Theme runs and stores the handle of the looping track.
    /// </summary>
    int? themeLink;

    void Awake()
    {
        sc = FindObjectOfType<SoundController>();
        // The handler is added in Awake and removed only in OnDestroy, so it still runs while the
        // object is disabled after End.
        EventManager.onFullTutorFinished += StartMainTheme;
    }

    void OnDestroy()
    {
        EventManager.onFullTutorFinished -= StartMainTheme;
    }

    private void OnEnable()
    {
        StopMainTheme();
    }

    void StopMainTheme()
    {
        sc.PlayMainTheme(false, false);
    }

    void StartMainTheme()
    {
        SoundManager.Stop(themeLink, true);
        sc.PlayMainTheme(true, true);
    }

	public void Begin()
    {
        SoundManager.Play("tutorBegin");
    }

    public void Cloud()
    {
        SoundManager.Play("tutorCloud");
    }

    public void Coins()
    {
        SoundManager.Play("tutorCoins");
    }

    public void Knife()
    {
        SoundManager.Play("tutorKnife");
    }

    public void Pencil()
    {
        SoundManager.Play("tutorPencil");
    }

    public void Slide()
    {
        SoundManager.Play("tutorSlide");
    }

    public void Target()
    {
        SoundManager.Play("tutorTarget");
    }

    public void Theme()
    {
        themeLink = SoundManager.PlayLooped("tutorTheme");
    }

    /// <summary>
    /// The last animation event: the full tutorial is over and hides itself.
    /// </summary>
    public void End()
    {
        EventManager.FullTutorFinished();
        gameObject.SetActive(false);
    }
}
