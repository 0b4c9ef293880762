using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI strings of one language, loaded from "Language/{language}".
/// </summary>
public class LanguageData : ScriptableObject
{
    public List<LanguageString> listString;

    /// <summary>
    /// Null when the key is missing.
    /// </summary>
    public string GetString(string key)
    {
        LanguageString entry = listString.Find(item => item.key == key);
        return entry != null ? entry.text : null;
    }
}

[Serializable]
public class LanguageString
{
    public string key;
    public string text;
}
