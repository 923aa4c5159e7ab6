using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Проигрывает звуки из перечня SoundList на пуле AudioSource. Цикличный звук держит свой источник,
/// пока его не остановят по выданной ссылке.
/// </summary>
public static class SoundManager
{
    // Путь перечня звуков в Resources
    const string soundListPath = "Sounds/SoundListData";
    // Время плавного появления и затухания
    const float fadeTime = 0.5f;

    // Ключ последнего запущенного звука
    public static string lastPlayed;

    static SoundList soundList;
    static AudioSource[] sources;
    static Runner runner;
    static int nextSource;
    static int lastLink;
    // Цикличные звуки по ссылкам
    static Dictionary<int, AudioSource> looped = new Dictionary<int, AudioSource>();
    // Плавные изменения громкости по источникам
    static Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();
    // Звуки, ждущие своей задержки
    static HashSet<SoundList.Clip> delayed = new HashSet<SoundList.Clip>();

    // Корутины менеджера идут на его скрытом объекте
    class Runner : MonoBehaviour { }

    public static void Init(int sourcesCount)
    {
        soundList = Resources.Load<SoundList>(soundListPath);
        // Хэши считаются здесь, а не в ассете: хэш строки не постоянен между запусками
        soundList.Save();
        foreach (var clip in soundList.clips)
        {
            clip.options.lastPlay = float.MinValue;
            clip.options.lastIndex = -1;
        }

        var go = new GameObject("SoundManager");
        go.hideFlags = HideFlags.HideInHierarchy;
        runner = go.AddComponent<Runner>();
        sources = new AudioSource[sourcesCount];
        for (int i = 0; i < sourcesCount; i++)
            sources[i] = go.AddComponent<AudioSource>();

        looped.Clear();
        fades.Clear();
        delayed.Clear();
    }

    /// <summary>
    /// Звук по ключу. volume - своя громкость вместо полной
    /// </summary>
    public static void Play(string key, float? volume = null)
    {
        var clip = Find(key);
        if (clip == null || delayed.Contains(clip) || Time.time - clip.options.lastPlay <= clip.options.trottle)
            return;

        if (clip.options.delay > 0)
        {
            delayed.Add(clip);
            runner.StartCoroutine(PlayDelayed(clip, volume));
        }
        else
            PlayClip(clip, volume, false);
    }

    /// <summary>
    /// Цикличный звук, без trottle и задержки. Возвращает ссылку для Stop или null, если звук не пошёл
    /// </summary>
    public static int? PlayLooped(string key, float? volume = null, bool fade = false)
    {
        var clip = Find(key);
        var source = clip == null ? null : PlayClip(clip, volume, true);
        if (source == null)
            return null;

        looped.Add(++lastLink, source);
        if (fade)
            fades[source] = runner.StartCoroutine(FadeVolume(source, 0, source.volume, null));
        return lastLink;
    }

    public static void Stop(int? link, bool fade = false)
    {
        AudioSource source;
        if (link == null || !looped.TryGetValue(link.Value, out source))
            return;

        StopFade(source);
        if (fade)
            fades[source] = runner.StartCoroutine(FadeVolume(source, source.volume, 0, link));
        else
            Release(link.Value, source);
    }

    static SoundList.Clip Find(string key)
    {
        // До Init звуки не играют
        return soundList == null ? null : soundList.GetClip(key.GetHashCode());
    }

    static IEnumerator PlayDelayed(SoundList.Clip clip, float? volume)
    {
        yield return new WaitForSeconds(clip.options.delay);
        delayed.Remove(clip);
        PlayClip(clip, volume, false);
    }

    // Случайный или следующий вариант на свободном источнике
    static AudioSource PlayClip(SoundList.Clip clip, float? volume, bool loop)
    {
        var source = FreeSource();
        if (source == null)
            return null;

        var options = clip.options;
        options.lastIndex = options.random ? Random.Range(0, clip.variants.Length) : (options.lastIndex + 1) % clip.variants.Length;
        options.lastPlay = Time.time;

        source.clip = clip.variants[options.lastIndex];
        source.loop = loop;
        source.volume = (volume ?? 1) * clip.volumeScale;
        source.Play();

        lastPlayed = clip.key;
        Debug.Log("[sound] " + clip.key);
        return source;
    }

    // Свободный источник по кругу; если все заняты, то прерывается следующий нецикличный
    static AudioSource FreeSource()
    {
        AudioSource found = null;
        for (int i = 0; i < sources.Length; i++)
        {
            var source = sources[(nextSource + i) % sources.Length];
            if (looped.ContainsValue(source))
                continue;
            if (!source.isPlaying)
            {
                found = source;
                break;
            }
            if (found == null)
                found = source;
        }
        nextSource = (Array.IndexOf(sources, found) + 1) % sources.Length;
        return found;
    }

    static void StopFade(AudioSource source)
    {
        Coroutine coroutine;
        if (fades.TryGetValue(source, out coroutine))
        {
            runner.StopCoroutine(coroutine);
            fades.Remove(source);
        }
    }

    // Плавная громкость; по окончании останавливает цикличный звук stopLink
    static IEnumerator FadeVolume(AudioSource source, float from, float to, int? stopLink)
    {
        float time = Time.time;
        while (Time.time - time < fadeTime)
        {
            source.volume = Mathf.Lerp(from, to, (Time.time - time) / fadeTime);
            yield return null;
        }
        source.volume = to;
        fades.Remove(source);

        if (stopLink != null)
            Release(stopLink.Value, source);
    }

    static void Release(int link, AudioSource source)
    {
        source.Stop();
        looped.Remove(link);
    }
}
