/*
 * Pages a horizontal row of groups. Dragging moves the content within limits, releasing snaps it
 * one groupWidth page along an animation curve, and a row of dots marks the current page. Init
 * recounts the active children each time it runs, and OnEnable calls it. Only one snap coroutine
 * runs at a time, and savedPosX holds the settled page position that the next snap starts from.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UniversalAutoScroller : MonoBehaviour, IDragHandler, IEndDragHandler
{

    [SerializeField]
    private RectTransform contentRect;
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private float groupWidth;
    [SerializeField]
    private bool haveSelectedBar;
    [SerializeField]
    private RectTransform selectedBarRect;
    [SerializeField]
    private Sprite selectSprite;
    [SerializeField]
    private Sprite unselectSprite;

    private int selectBarIndex;
    private int enabledChildCount;
    private float curveLenght;
    private float ratioScreenX;
    private float posX;
    private float width;
    private float savedPosX;
    private Coroutine scrollCoroutine;

    private void Awake()
    {
        // Snap duration in seconds, taken from the time of the curve's last key.
        curveLenght = curve.keys[curve.length - 1].time;
        // Converts pointer pixels to a 1000-unit reference width; for example, it is 0.5 on a
        // 2000-pixel screen.
        ratioScreenX = 1000f / Screen.width;
    }

    private void OnEnable()
    {
        // A snap stopped by the disable never cleared its handle.
        scrollCoroutine = null;
        Init();
    }

    public void Init()
    {
        enabledChildCount = 0;
        foreach (Transform child in contentRect)
        {
            if (child.gameObject.activeSelf)
            {
                enabledChildCount++;
            }
        }
        // The content moves between -posX and posX. Example: four groups of 200 give width 800 and
        // posX 300, so the pages sit at 300, 100, -100 and -300, starting from 300 with dot 0.
        posX = (enabledChildCount - 1) * (groupWidth / 2f);
        width = enabledChildCount * groupWidth;
        contentRect.anchoredPosition = new Vector2(posX, contentRect.anchoredPosition.y);
        contentRect.sizeDelta = new Vector2(width, contentRect.sizeDelta.y);
        savedPosX = contentRect.anchoredPosition.x;
        // The dot bar is 30 units wide per page.
        selectedBarRect.sizeDelta = new Vector2(enabledChildCount * 30, selectedBarRect.sizeDelta.y);
        selectBarIndex = 0;
        SetSelectedBar(selectBarIndex);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.delta * ratioScreenX;
        float currentX = contentRect.anchoredPosition.x;
        contentRect.anchoredPosition = new Vector2(Mathf.Clamp(currentX + delta.x, -posX, posX), contentRect.anchoredPosition.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A negative x steps back by +groupWidth; zero or positive x, meaning the pointer moved
        // left or not at all, steps forward by -groupWidth.
        float x = (eventData.pressPosition.x - eventData.position.x) * ratioScreenX;
        float step = (x < 0f) ? groupWidth : (-groupWidth);
        float posit = savedPosX + step;
        posit = Mathf.Clamp(posit, -posX, posX);
        // Skips the snap when the content already sits at the target or a snap is running, so a
        // drag that ends mid-snap is ignored.
        if (posit != Mathf.RoundToInt(contentRect.anchoredPosition.x) && scrollCoroutine == null)
        {
            scrollCoroutine = StartCoroutine(Scroll(posit));
        }
    }

    private IEnumerator Scroll(float pos)
    {
        float startPos = contentRect.anchoredPosition.x;
        float time = Time.time;
        // The curve is evaluated at elapsed seconds and used as the lerp fraction. The assignment
        // after the loop lands exactly on the target, whatever the curve's last value.
        while (Time.time - time <= curveLenght)
        {
            yield return null;
            float progress = curve.Evaluate(Time.time - time);
            float newPos = Mathf.Lerp(startPos, pos, progress);
            contentRect.anchoredPosition = new Vector2(newPos, contentRect.anchoredPosition.y);
        }
        contentRect.anchoredPosition = new Vector2(pos, contentRect.anchoredPosition.y);
        // A move to smaller x is the next page, so the dot index goes up. A snap back to the same
        // page keeps it.
        if (contentRect.anchoredPosition.x < savedPosX)
        {
            selectBarIndex++;
        }
        else if (contentRect.anchoredPosition.x > savedPosX)
        {
            selectBarIndex--;
        }
        SetSelectedBar(selectBarIndex);
        savedPosX = contentRect.anchoredPosition.x;
        scrollCoroutine = null;
    }

    /// <summary>
    /// Highlights the dot at index, marks the other dots up to the page count as unselected and
    /// hides the rest.
    /// </summary>
    private void SetSelectedBar(int index)
    {
        for (int i = 0; i < selectedBarRect.childCount; i++)
        {
            if (i == index)
            {
                selectedBarRect.GetChild(i).GetComponent<Image>().sprite = selectSprite;
            }
            else if (i < enabledChildCount)
            {
                selectedBarRect.GetChild(i).GetComponent<Image>().sprite = unselectSprite;
            }
            else
            {
                selectedBarRect.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
