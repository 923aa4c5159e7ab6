/*
 * Snaps a wide shop strip between four stops by moving the left and right offsets of a
 * RectTransform together. The right offset is always 1980 more than the left, so the width stays
 * the same. States L, L2, M and H put the left offset at 0, -656, -1322 and -1980. A drag moves
 * the strip freely within those bounds. On release, a short drag snaps back to the current stop
 * and a longer one moves one stop in the swipe direction, animated by Scroll along the curve.
 * While the shop tutorial flag is set, drags are ignored and enabling plays a fixed scroll from H
 * back to L.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class AutoScroller : MonoBehaviour  {
    [SerializeField] RectTransform rect; //Сам объект со вьюхой
    [SerializeField] AnimationCurve curve; //Движение
    [SerializeField] Toggle[] toggles; //Группа с переключателями

    /// <summary>
    /// Measured in the 1000-unit reference width, because drag distances are scaled by ratioScreenX
    /// first.
    /// </summary>
    [SerializeField] float swipeSens; //При какой длины свайпе скроллится

    GameManager gameManager;
    ScrolState state; //Текущее состояние вьюхи
    float curveLenght; //Длинна кривой

    /// <summary>
    /// Converts screen pixels into a 1000-unit-wide reference, so stop offsets and swipe length do
    /// not depend on resolution.
    /// </summary>
    float ratioScreenX; //выравнивание растягивания экрана по иксу

    //----------------------------------------------
    /// <summary>
    /// Перетаскивание ленты
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(BaseEventData eventData)
    {
        if (gameManager.playerData.shopThirdTutor)
        {
            return;
        }

        var e = (PointerEventData)eventData;
        // On a 2000-pixel-wide screen the ratio is 0.5, so a 40-pixel drag moves the strip 20
        // units.
        Vector2 delta = e.delta * ratioScreenX;

        // The clamps keep the left offset in [-1980, 0] and the right in [0, 1980], the range
        // spanned by the stops.
        rect.offsetMin = new Vector2(Mathf.Clamp(rect.offsetMin.x + delta.x, -1980, 0), rect.rect.yMin);
        rect.offsetMax = new Vector2(Mathf.Clamp(rect.offsetMax.x + delta.x, 0, 1980), rect.rect.yMax);
    }

    //----------------------------------------------
    /// <summary>
    /// на конце драга передвигаем
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(BaseEventData eventData)
    {
        if (gameManager.playerData.shopThirdTutor)
        {
            return;
        }

        PointerEventData e = (PointerEventData)eventData;
        // Uses the total distance from the press point, not the last frame. A positive value means
        // the finger moved left.
        float delta = (e.pressPosition.x - e.position.x) * ratioScreenX;

        //В начале определяем свайп или обычный тач
        if (Mathf.Abs(delta) < swipeSens)
        {
            // Too short to count as a swipe, so the strip animates back to the current stop and
            // the state stays the same.
            switch (state)
            {
                case ScrolState.L:
                    StartCoroutine(Scroll(0, 1980));
                    break;
                case ScrolState.L2:
                    StartCoroutine(Scroll(-656, 1324));
                    break;
                case ScrolState.M:
                    StartCoroutine(Scroll(-1322, 658));
                    break;
                case ScrolState.H:
                    StartCoroutine(Scroll(-1980, 0));
                    break;
            }

            return;
        }


        if (delta > 0) //Если swipe в лево
        {
            switch (state)
            {
                case ScrolState.L:
                    StartCoroutine(Scroll(-656, 1324));
                    state = ScrolState.L2;
                    break;
                case ScrolState.L2:
                    StartCoroutine(Scroll(-1322, 658));
                    state = ScrolState.M;
                    break;
                case ScrolState.M:
                    StartCoroutine(Scroll(-1980, 0));
                    state = ScrolState.H;
                    break;
            }
        }
        else //Иначе
        {
            switch (state)
            {
                case ScrolState.L2:
                    StartCoroutine(Scroll(0, 1980));
                    state = ScrolState.L;
                    break;
                case ScrolState.M:
                    StartCoroutine(Scroll(-656, 1324));
                    state = ScrolState.L2;
                    break;
                case ScrolState.H:
                    StartCoroutine(Scroll(-1322, 658));
                    state = ScrolState.M;
                    break;
            }
        }
    }

    //----------------------------------------------
    #region Awake

    void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();

        // The curve's duration is the time of its last key. Scroll runs for that long and reads
        // the curve with elapsed seconds.
        curveLenght = curve.keys[curve.length - 1].time; //Высчитывем длинну анимации

        state = ScrolState.L; //Присваеваем первоначальное состояние равное первое

        // For example, a 1080-pixel-wide screen gives 1000 / 1080 ≈ 0.926.
        ratioScreenX = 1000.0f / Screen.width; //Высчитываем конвертер координат
    }

    private void OnEnable()
    {
        if (gameManager.playerData.shopThirdTutor)
        {
            StartCoroutine(TutorScroll());
        }
    }
    #endregion
    
    IEnumerator TutorScroll()
    {
        // Jumps straight to stop H, then after half a second walks back through M and L2 to L,
        // with each step waiting for the previous one.
        rect.offsetMin = new Vector2(-1980, rect.rect.yMin);
        rect.offsetMax = new Vector2(0, rect.rect.yMax);

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(Scroll(-1322, 658));
        yield return StartCoroutine(Scroll(-656, 1324));
        yield return StartCoroutine(Scroll(0, 1980));
    }

    //----------------------------------------------
    /// <summary>
    /// Анимация скрола, делает левую и правую границу равным left right
    /// </summary>
    /// <param name="left">левая граница</param>
    /// <param name="right">правая граница</param>
    /// <returns></returns>
    IEnumerator Scroll(float left, float right)
    {
        // Starts from the current offsets, so a snap continues smoothly from wherever a drag left
        // the strip.
        float startLeft = rect.offsetMin.x;
        float startRight = rect.offsetMax.x;

        float time = Time.time;

        while (Time.time - time <= curveLenght)
        {
            float progress = curve.Evaluate(Time.time - time);

            // The curve value is the blend fraction, and Mathf.Lerp clamps it to [0, 1].
            float newLeft = Mathf.Lerp(startLeft, left, progress);
            float newRight = Mathf.Lerp(startRight, right, progress);

            rect.offsetMin = new Vector2(newLeft, rect.rect.yMin);
            rect.offsetMax = new Vector2(newRight, rect.rect.yMax);

            yield return null;
        }

        // Sets the exact stop at the end, since the last frame inside the loop can fall short of
        // the curve's end.
        rect.offsetMin = new Vector2(left, rect.rect.yMin);
        rect.offsetMax = new Vector2(right, rect.rect.yMax);
    }

    //----------------------------------------------
    /// <summary>
    /// Задает состояние ленты 
    /// </summary>
    /// <param name="index">индекс</param>
    public void SetScrolState(int index)
    {
        // Does nothing while inactive, because StartCoroutine needs an active object, or during
        // the tutorial. Indices up to 12 map to L, 13–24 to L2, 25–36 to M and above 36 to H. For
        // example, 20 goes to L2.
        if (!gameObject.activeInHierarchy || gameManager.playerData.shopThirdTutor) return;

        if (index <= 12)
        {
            StartCoroutine(Scroll(0, 1980));
            state = ScrolState.L;
        }

        if(index > 12 && index <= 24)
        {
            StartCoroutine(Scroll(-656, 1324));
            state = ScrolState.L2;
        }
        else if(index > 24 && index <= 36)
        {
            StartCoroutine(Scroll(-1322, 658));
            state = ScrolState.M;
        }
        else if (index > 36)
        {
            StartCoroutine(Scroll(-1980, 0));
            state = ScrolState.H;
        }
    }
}
