/*
 * Shows a chest progress counter as a row of child bars under barsParent, lighting the first N of
 * them. It fires animator triggers for a full chest and for hit counts, and resets to zero on
 * enable.
 */
using UnityEngine;

public class TargetChestCounterControl : MonoBehaviour {

    [SerializeField]
    private Transform barsParent;

    private Transform[] bars;
    private Animator anim;

    private void Awake()
    {
        bars = new RectTransform[barsParent.childCount];
        anim = GetComponent<Animator>();
        for (int i = 0; i < barsParent.childCount; i++)
        {
            bars[i] = barsParent.GetChild(i);
        }
    }

    private void OnEnable()
    {
		SetChestCounter (0);
    }

    /// <summary>
    /// Установить кол-во ячеек сундука цели.
    /// </summary>
    public void SetChestCounter(int value)
    {
        // Clamped to the bar count, so 7 with five bars lights all five and fires fullPrize, while
        // 0 leaves them all hidden.
        value = Mathf.Clamp(value, 0, bars.Length);
		DisableEnableBars (bars.Length, false);
        if (value > 0)
        {
            DisableEnableBars(value, true);
        }
        if (value == bars.Length)
        {
            anim.SetTrigger("fullPrize");
        }
    }

	private void DisableEnableBars(int count, bool enable)
	{
		for (int i = 0; i < count; i++) {
			bars [i].gameObject.SetActive (enable);
		}
	}

    /// <summary>
    /// Установить анимацию по кол-ву тычек
    /// </summary>
    public void SetShootAnim(int count)
    {
        // The trigger name is the count as text; for example, 2 fires "2".
        anim.SetTrigger(count + "");
    }
}
