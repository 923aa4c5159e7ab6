/*
 * Plays the tutorial's sound cues by name through SoundManager, with one public method per cue.
 * Only the button-wave sound loops, and its handle is kept so StopButtonWave can stop it and clear
 * it.
 */
using UnityEngine;

public class TutorSoundReciever : MonoBehaviour
{
    /// <summary>
    /// Handle returned by PlayLooped; null when no loop is tracked.
    /// </summary>
    private int? buttonWaveSoundLink;

    public void ButtonWave()
    {
        buttonWaveSoundLink = SoundManager.PlayLooped("tutorButtonWave", null, false);
    }

    public void StopButtonWave()
    {
        SoundManager.Stop(buttonWaveSoundLink, false);
        buttonWaveSoundLink = null;
    }

    public void BuyNewKnives()
    {
        SoundManager.Play("tutorBuyNewKnives", null);
    }

    public void TryNextModes()
    {
        SoundManager.Play("tutorTryNextModes", null);
    }

    public void CollectCombo()
    {
        SoundManager.Play("tutorCollectCombo", null);
    }

    public void ShopFirst()
    {
        SoundManager.Play("tutorShopFirst", null);
    }

    public void ShopSecond()
    {
        SoundManager.Play("tutorShopSecond", null);
    }

    public void ShopThird()
    {
        SoundManager.Play("tutorShopThird", null);
    }

    public void Swipe()
    {
        SoundManager.Play("tutorSwipe", null);
    }

    public void Tap()
    {
        SoundManager.Play("tutorTap", null);
    }
}
