/*
 * Keeps a localization table of string keys to rows of strings in an asset Unity can save. Unity
 * does not serialize a Dictionary, so before saving the dictionary is copied into two parallel
 * lists, and after loading it is rebuilt from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "LocalizationData", menuName = "LocalizationData")]
public class LocalizationData : ScriptableObject, ISerializationCallbackReceiver
{
    public List<string> _keys =  new List<string>();
    public List<StringArray> _values = new List<StringArray>();
    public Dictionary<string, string[]> _myDictionary = new Dictionary<string, string[]>();

    public void OnBeforeSerialize()
    {
        _keys.Clear();
        _values.Clear();
        foreach (var kvp in _myDictionary)
        {
            _keys.Add(kvp.Key);
            _values.Add(new StringArray(kvp.Value));
        }
    }

    public void OnAfterDeserialize()
    {
        _myDictionary = new Dictionary<string, string[]>();
        // Pairs entries only up to the shorter list, so an unmatched key or row is dropped; a
        // repeated key makes Dictionary.Add throw.
        for (int i = 0; i != Math.Min(_keys.Count, _values.Count); i++)
        {
            _myDictionary.Add(_keys[i], _values[i].data);
        }
    }
}
