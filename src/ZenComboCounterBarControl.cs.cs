/*
 * Shows a combo count as a row of child objects under barsParent, with the first N switched on. It
 * also fires Animator triggers for shots and for golden rush. OnEnable resets the count to zero
 * each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZenComboCounterBarControl : MonoBehaviour
{
    [SerializeField] private Transform barsParent;
    
    private Transform[] bars;

    private GameManager gameManager;
    private Animator anim;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        anim = GetComponent<Animator>();

        int barsCount = barsParent.childCount;
        // Children are only read as Transform, so any child works.
        bars = new Transform[barsCount];
        for (int i = 0; i < barsCount; i++)
        {
            bars[i] = barsParent.GetChild(i);
        }
    }

    private void OnEnable()
    {
        SetComboCounter(0);
    }

    /// <summary>
    /// Выстрелы в ритме зен комбы
    /// </summary>
    public void SetComboCounter(int value)
    {
        // For example, with 5 bars, a value of 7 shows all 5, 3 shows the first three, and 0 or a
        // negative value shows none.
        value = Mathf.Clamp(value, 0, bars.Length);

        // Everything is switched off before the first value bars are switched on, so lowering the
        // count hides the extra bars.
        DisableEnableBars(bars.Length, false);
        if (value > 0)
        {
            DisableEnableBars(value, true);
        }
    }

    private void DisableEnableBars(int count, bool enable)
    {
        for (int i = 0; i < count; i++)
        {
            bars[i].gameObject.SetActive(enable);
        }
    }

    public void SetShootAnim(int count)
    {
        // The trigger name is the count as text, so count 2 fires trigger "2". Nothing is fired
        // before the Animator is initialized.
        if (anim.isInitialized)
        {
            anim.SetTrigger($"{count}");
        }
    }

    public void GoldenRushAnim(bool value)
    {
        if(!anim.isInitialized)
            return;

        if (value)
        {
            anim.SetTrigger("zenGoldenRushEnter");
        }
        else
        {
            anim.SetTrigger("zenGoldenRushExit");
        }
    }
}
