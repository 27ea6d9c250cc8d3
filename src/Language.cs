/*
 * Looks up the game's text by key in the Language/English resource, whose lines are key=value.
 * A key with no entry is returned as it is.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Language
{
    private static Dictionary<string, string> s_strings;

    public static string Get(string key)
    {
        if (s_strings == null)
        {
            s_strings = new Dictionary<string, string>();
            TextAsset text = Resources.Load("Language/English") as TextAsset;
            foreach (string line in text.text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    s_strings[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
                }
            }
        }

        string value;
        return s_strings.TryGetValue(key, out value) ? value : key;
    }
}
