using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

[CreateAssetMenu(fileName = "SoundListData", menuName = "SoundListData", order = 2)]
// Перечень всех игровых звуков
public class SoundList : ScriptableObject
{
	[Serializable]
	// Клипы одного звука
	public class Clip
	{
        public string name;
        // Уникальный ключ
        public string key;
		// Хэш вычисляется автоматически из ключа
		[HideInInspector]
		public int hash;
        // Параметры звука
        [SerializeField]
		public SoundOptions options;

        // Варианты звука
        public AudioClip[] variants;

        // Дополнительная громость для случайной громости
        [Range(0, 1)]
		public float volumeScale = 1;
	}

	[HideInInspector]
	public bool changed = false;
	// Все звуки
	public List<Clip> clips;

	// Сохранить из редактора перечня
	public void Save()
	{
		CalcHash();
		Sort();
	}

	// Посчитать хэши
	void CalcHash()
	{
		foreach (var clip in clips)
			clip.hash = clip.key.GetHashCode();
	}

	// Сортировка звуков по имени, чтобы было удобно смотреть
	void Sort()
	{
		// Sorting is ordinal by display name, so it does not depend on culture. It does change
		// which clip wins on a hash collision.
		clips.Sort((x, y) => String.CompareOrdinal(x.name, y.name));
	}

	// Получить по хэшу. Если нет, то вернуть null
	public Clip GetClip(int hash)
	{
		Clip found = null;
		// This is a linear search, so each lookup costs time in proportion to the number of clips.
		foreach (var c in clips)
		{
			if (c.hash == hash)
			{
				found = c;
				break;
			}
		}
		return found;
	}

	void OnValidate()
	{
		// This only marks the list as edited. The hashes are recalculated only when Save is
		// called.
		changed = true;
	}
}
