using System;
using UnityEngine;
using Random = System.Random;

[Serializable]
public class SoundOptions
{
    // Период воспроизведения. Не воспроизводит звук, если был воспроизведён в период <=timePeriod
    public float trottle;
    // Задержка звука. Если звук воспроизведется несколько раз, то будет всего один вызов
    public float delay;
    // Время последнего воспроизведения звука. Нужно для trottle
    [NonSerialized]
    public float lastPlay;
    // Выбор случайного варианта вместо циклического проигрывания
    public bool random = true;
    // Последний воспроизведённый индекс. Для циклического проигрывания
    [NonSerialized]
    public int lastIndex;
}
