/*
 * Shows a row of bars counting down to the golden bug. The count comes from the generator, is
 * clamped to the number of bars, and that many bars from the start of barsParent are made active.
 * OnEnable sets the row without animation. Animated calls fire an Animator trigger named by the
 * count. At zero, the full-prize trigger also fires, all bars light, the smile is set, and a
 * second later every bar is hidden again.
 */
using UnityEngine;
using System.Collections;

public class EndlessPrizeCounterControl : MonoBehaviour {
    [SerializeField] Transform barsParent; 
    
    Transform[] bars;
    Generator generator;
    GameManager gameManager;
    Animator anim;

    WaitForSeconds wait1s;
    Coroutine disableBarsCoroutine;
    
    //----------------------------------------------------------------
    void Awake()
    {
        generator = FindObjectOfType<Generator>();
        gameManager = FindObjectOfType<GameManager>();
        anim = GetComponent<Animator>();

        // Bars are stored in child order, so the first count children are the ones shown.
        bars = new RectTransform[barsParent.childCount];

        for (int i = 0; i < barsParent.childCount; i++)
        {
            bars[i] = barsParent.GetChild(i);
        }

        // Cached so each full-prize pause reuses one wait object.
        wait1s = new WaitForSeconds(1);
    }

    //----------------------------------------------------------------
    void OnEnable()
    {
        SetPrizeCounter(false);
    }

    //----------------------------------------------------------------
    /// <summary>
    /// Вызывается при реконе что бы анимация была
    /// </summary>
    public void SetPrizeCounter(bool animated = true)
    {
        int count = generator.GetDistanceToGoldenBug();
        count = Mathf.Clamp(count, 0, bars.Length);
        // All bars are hidden first, then the first count are shown again.
        DisableEnableBars(bars.Length, false);

        if (animated)
        {
            if (count == 0)
            {
                anim.SetTrigger("fullPrize");
                disableBarsCoroutine = StartCoroutine(DisableBarsWithPause());
                // The count is raised to the full bar count, so with 5 bars the trigger "5" fires
                // and all five light until the coroutine hides them.
                count = bars.Length;
                gameManager.SetSmile(true);
            }

            SetShootAnim(count);
        }

        DisableEnableBars(count, true);
    }

    //----------------------------------------------------------------
    void DisableEnableBars(int count, bool enable)
    {
        for (int i = 0; i < count; i++)
        {
            bars[i].gameObject.SetActive(enable);
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// Задает анимацию для шкалы
    /// </summary>
    /// <param name="count"> количество полосок </param>
    public void SetShootAnim(int count)
    {
        anim.SetTrigger(string.Format("{0}",count));
    }

    IEnumerator DisableBarsWithPause()
    {
        yield return wait1s;

        DisableEnableBars(bars.Length, false);
    }
}
