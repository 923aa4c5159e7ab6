/*
 * Runs a four-stage combo meter. Each stage is a bar whose x scale goes from 0 to 1, and
 * currentBar (1 to 4) marks the active stage. IncreaseSegment adds the active bar's per-thrust
 * amount, times flip, and IncreseNextSegment passes any overflow on to the following bars, moving
 * currentBar forward when a bar fills. The ConsiderSegments coroutine drains only the active bar
 * each frame, and an empty bar 2, 3 or 4 drops currentBar back by one. Bars behind the active one
 * stay full until it empties. OnEnable resets the meter and starts the drain, and OnDisable stops
 * it.
 */
using System.Collections;
using UnityEngine;

public class ZenComboCounterControl : MonoBehaviour
{
    [SerializeField] RectTransform bar1;
    [SerializeField] RectTransform bar2;
    [SerializeField] RectTransform bar3;
    [SerializeField] RectTransform bar4;
    [SerializeField] float dPerFrameBar1;
    [SerializeField] float dPerFrameBar2;
    [SerializeField] float dPerFrameBar3;
    [SerializeField] float dPerFrameBar4;
    [SerializeField] float iPerThrustBar1;
    [SerializeField] float iPerThrustBar2;
    [SerializeField] float iPerThrustBar3;
    [SerializeField] float iPerThrustBar4;

    private int currentBar;

    /// <summary>
    /// Bars start with zero width; y and z are reused whenever a bar's scale is rebuilt.
    /// </summary>
    Vector3 startScale = new Vector3(0, 1, 1);

    private void OnEnable()
    {
        ResetCombo();
        StartCoroutine(ConsiderSegments());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void ResetCombo()
    {
        currentBar = 1;
        bar1.localScale = startScale;
        bar2.localScale = startScale;
        bar3.localScale = startScale;
        bar4.localScale = startScale;
    }

    /// <summary>
    ///  Increses next segment by remainder from '1.0f'
    ///  remainder = (1.0f - previousBar.scale)
    /// </summary>
    /// <param name="addValue">Value to increse</param>
    /// <param name="barIndex">Index of active bar</param>
    private void IncreseNextSegment(float addValue, int barIndex)
    {
        float addMod1; float addMod2;
        RectTransform curBar;

        // Case 1 rates are never used for rescaling, since barIndex 1 can never be above
        // currentBar.
        switch (barIndex)
        {
            case 1:
                addMod1 = 1f;
                addMod2 = 1f;
                curBar = bar1;
                break;
            case 2:
                addMod1 = iPerThrustBar2;
                addMod2 = iPerThrustBar1;
                curBar = bar2;
                break;
            case 3:
                addMod1 = iPerThrustBar3;
                addMod2 = iPerThrustBar2;
                curBar = bar3;
                break;
            case 4:
            default:
                addMod1 = iPerThrustBar4;
                addMod2 = iPerThrustBar3;
                curBar = bar4;
                break;
        }

        // Overflow from the previous bar is rescaled into the next bar's fill rate. For example,
        // with iPerThrustBar1 = 0.5 and iPerThrustBar2 = 0.25, an overflow of 0.2 from bar 1 adds
        // 0.1 to bar 2, the same number of thrusts' worth. A thrust's own gain on the active bar
        // (barIndex == currentBar) is already at that bar's rate.
        if (barIndex > currentBar)
        {
            addValue *= addMod1 / addMod2;
        }

        float scaleValue = curBar.localScale.x;
        scaleValue += addValue;

        float nextValue = scaleValue - 1f;
        // Overflow from bar 4 has nowhere to go and is lost when the value is clamped.
        if (nextValue > 0 && barIndex < 4)
        {
            // The recursion runs before this bar's own check, so the rescale inside it still sees
            // the old currentBar. For example, with currentBar 1, bar 1 at 0.9 and an add of 0.5,
            // bar 1 reaches 1.4 and passes 0.4 to bar 2. If bar 2 fills as well, currentBar
            // becomes 2 inside the call and 3 after it.
            IncreseNextSegment(nextValue, barIndex + 1);
        }
        // A negative add (flip below 0) can empty the bar here, but it never lowers currentBar;
        // only ConsiderSegments steps it back.
        scaleValue = Mathf.Clamp01(scaleValue);
        // Reaching exactly 1 after the clamp is what moves the combo on; a partly filled bar
        // leaves currentBar unchanged.
        if (scaleValue == 1f)
        {
            currentBar++;
        }
        // currentBar stays at 4 once the last bar is full.
        currentBar = Mathf.Clamp(currentBar, 1, 4);
        curBar.localScale = new Vector3(scaleValue, startScale.y, startScale.z);
    }

    public void IncreaseSegment(int flip)
    {
        // With currentBar always between 1 and 4, the default case is not reached and add keeps 0.
        float add = 0;
        switch (currentBar)
        {
            case 1:
                add = flip * iPerThrustBar1;
                break;
            case 2:
                add = flip * iPerThrustBar2;
                break;
            case 3:
                add = flip * iPerThrustBar3;
                break;
            case 4:
                add = flip * iPerThrustBar4;
                break;
            default:
                break;
        }
        IncreseNextSegment(add, currentBar);
    }

    /// <summary>
    /// Returns the active stage, from 1 to 4.
    /// </summary>
    public int GetComboRatio()
    {
        return currentBar;
    }

    IEnumerator ConsiderSegments()
    {
        while (true)
        {
            float curX;

            switch (currentBar)
            {
                case 1:
                    {
                        curX = bar1.localScale.x;
                        // The drain rate is multiplied by Time.deltaTime, so it is per second. For
                        // example, with a rate of 0.5, a full bar empties in 2 seconds.
                        curX -= dPerFrameBar1 * Time.deltaTime;
                        curX = Mathf.Clamp01(curX);
                        bar1.localScale = new Vector3(curX, startScale.y, startScale.z);
                    }
                    // Bar 1 can drain to zero, but currentBar never goes below 1.
                    break;
                case 2:
                    {
                        curX = bar2.localScale.x;
                        curX -= dPerFrameBar2 * Time.deltaTime;
                        curX = Mathf.Clamp01(curX);
                        bar2.localScale = new Vector3(curX, startScale.y, startScale.z);
                        // Clamp01 returns exactly 0 at the bottom, so this comparison is reliable.
                        // currentBar then falls back to a bar that is still full, which starts
                        // draining on the next frame.
                        if (curX == 0f)
                        {
                            currentBar--;

                        }
                    }
                    break;
                case 3:
                    {
                        curX = bar3.localScale.x;
                        curX -= dPerFrameBar3 * Time.deltaTime;
                        curX = Mathf.Clamp01(curX);
                        bar3.localScale = new Vector3(curX, startScale.y, startScale.z);
                        if (curX == 0f)
                        {
                            currentBar--;

                        }
                    }
                    break;
                case 4:
                    {
                        curX = bar4.localScale.x;
                        curX -= dPerFrameBar4 * Time.deltaTime;
                        curX = Mathf.Clamp01(curX);
                        bar4.localScale = new Vector3(curX, startScale.y, startScale.z);
                        if (curX == 0f)
                        {
                            currentBar--;
                        }
                    }
                    break;
                default:
                    {
                        break;
                    }
            }
            yield return null;
        }
    }
}
