// Stand-in for SmartLocalization's LanguageManager: reads the plain language file Resources/SmartLocalization/Language.en.txt
// (one "key=value" a line, "\n" in a value is a line break, lines starting with '#' are comments);
// a key with no entry comes back as the key itself.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		const string LanguageFile = "SmartLocalization/Language.en";

		static LanguageManager instance;
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance => instance ?? (instance = new LanguageManager());

		LanguageManager()
		{
			TextAsset file = Resources.Load<TextAsset>(LanguageFile);
			if (file == null)
			{
				Debug.LogWarning("SmartLocalization: no language file " + LanguageFile);
				return;
			}
			foreach (string line in file.text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0 && !line.StartsWith("#"))
					texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}

		public string GetTextValue(string key) => key != null && texts.TryGetValue(key, out string value) ? value : key;

		public bool HasKey(string key) => key != null && texts.ContainsKey(key);
	}
}
