/*
 * A serializable wrapper for one string array, so a list of rows can be stored by Unity.
 */
using System;
using UnityEngine;

/// <summary>
/// Структура данных для сериализации
/// </summary>
[Serializable]
public class StringArray
{
    public string[] data;

    public StringArray()
    {
       
    }

    public StringArray(string[] values)
    {
        // The given array is stored as passed, and the indexer reads and writes through it.
        data = values;
    }

    public string this[int i]
    {
        get { return data[i]; }
        set { data[i] = value; }
    }
}
