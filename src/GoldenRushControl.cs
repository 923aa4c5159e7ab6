/*
 * Drives an Animator: SetGoldenRush fires "enter", and each EventManager mode switch fires "reset"
 * whatever its direction flag.
 */
using UnityEngine;

public class GoldenRushControl : MonoBehaviour {

    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        EventManager.onSwitchMode += OnSwitchMode;
    }

    void OnDestroy()
    {
        EventManager.onSwitchMode -= OnSwitchMode;
    }

    void OnSwitchMode(bool next)
    {
        anim.SetTrigger("reset");
    }

    public void SetGoldenRush()
    {
        anim.SetTrigger("enter");
    }
}
