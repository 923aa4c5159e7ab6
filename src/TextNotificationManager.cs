using System.Collections;
using System.Collections.Generic;
using Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Всплывающие текстовые уведомления, по одному за раз
/// </summary>
public class TextNotificationManager : Singleton<TextNotificationManager> {

    [SerializeField] private Text text; //текст уведомления
    [SerializeField] private Animator anim; //анимация появления
    [SerializeField] private float showTime = 2; //сколько висит одно уведомление

    private Queue<string> texts = new Queue<string>();
    private Coroutine showCoroutine;

    /// <summary>
    /// wait - показать после уже добавленных, иначе сразу вместо них
    /// </summary>
    public void Add(string value, bool wait)
    {
        if (!wait)
        {
            texts.Clear();
            // The old Show is stopped and cleared before the Enqueue, so the check below starts a
            // fresh one at once instead of waiting out the old one's showTime.
            if (showCoroutine != null)
                StopCoroutine(showCoroutine);
            showCoroutine = null;
        }

        texts.Enqueue(value);
        if (showCoroutine == null)
            showCoroutine = StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        while (texts.Count > 0)
        {
            text.text = texts.Dequeue();
            anim.SetTrigger("show");
            yield return new WaitForSeconds(showTime);
        }

        // Hide fires only once the queue runs dry. Texts added while one is showing are picked up
        // by the same loop.
        anim.SetTrigger("hide");
        showCoroutine = null;
    }
}
