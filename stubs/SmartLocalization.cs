// Stand-in for SmartLocalization's LanguageManager: a language is one key=value file beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization;

public class LanguageManager
{
    public static LanguageManager Instance = new LanguageManager();
    Dictionary<string, string> texts = new Dictionary<string, string>();

    public void ChangeLanguage(string languageCode)
    {
        texts.Clear();
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Language." + languageCode + ".txt")))
        {
            texts[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
        }
    }

    // Null for a key the language doesn't hold.
    public string GetTextValue(string key) { return texts.ContainsKey(key) ? texts[key] : null; }
}
