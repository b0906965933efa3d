using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// A text by its localisation key, from the Localization.txt that ships with the game ("key=text" lines).
/// </summary>
[Serializable]
public class LocalizedField
{
    private static Dictionary<string, string> sTexts;

    public string key;

    /// <summary>
    /// The text of the key; empty when the key has none.
    /// </summary>
    public string GetText()
    {
        if (sTexts == null)
        {
            sTexts = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt")))
            {
                var split = line.IndexOf('=');
                if (split > 0 && !line.StartsWith("#"))
                    sTexts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }
        string text;
        return key != null && sTexts.TryGetValue(key, out text) ? text : string.Empty;
    }
}
