// Replacement for I2 Localization (not its code): the manager that holds the registered language
// sources and the current language, and ScriptLocalization.Get, written from the game's calls.
// Lookup: the sources are asked in the order they registered (the first registered wins); an
// empty cell counts as no entry, and a term no source translates comes back as its key.
// Setting CurrentLanguage does not re-translate Localize components (see Localize.cs).
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static readonly List<LanguageSource> s_Sources = new List<LanguageSource>();
		const string PrefKey = "I2 Language";

		/// <summary>
		/// The language set last (kept in PlayerPrefs "I2 Language", as I2 does) while a registered
		/// source has it; otherwise the system language when a source has it, else the first language
		/// of the first source, else "". Setting a language that no source has is ignored.
		/// </summary>
		public static string CurrentLanguage
		{
			get
			{
				string chosen = PlayerPrefs.GetString(PrefKey, "");
				if (HasLanguage(chosen)) return chosen;
				string system = Application.systemLanguage.ToString();
				if (HasLanguage(system)) return system;
				foreach (LanguageSource s in LiveSources())
					if (s.m_Languages.Count > 0) return s.m_Languages[0];
				return "";
			}
			set
			{
				if (HasLanguage(value)) PlayerPrefs.SetString(PrefKey, value);
			}
		}

		public static bool HasLanguage(string language)
		{
			if (string.IsNullOrEmpty(language)) return false;
			foreach (LanguageSource s in LiveSources())
				if (s.m_Languages.Contains(language)) return true;
			return false;
		}

		public static void RemoveSource(LanguageSource source) { s_Sources.Remove(source); }

		internal static void AddSource(LanguageSource source)
		{
			if (!s_Sources.Contains(source)) s_Sources.Add(source);
		}

		internal static string Translate(string term)
		{
			if (string.IsNullOrEmpty(term)) return term;
			string language = CurrentLanguage;
			foreach (LanguageSource s in LiveSources())
			{
				string found = s.Find(term, language);
				if (!string.IsNullOrEmpty(found)) return found;
			}
			return term;
		}

		// A source whose object was destroyed without OnDestroy (a world reset) no longer counts.
		static IEnumerable<LanguageSource> LiveSources()
		{
			s_Sources.RemoveAll(s => s == null);
			return s_Sources.ToArray();
		}
	}

	public static class ScriptLocalization
	{
		/// <summary>The term's text in the current language, or the term itself when there is none.</summary>
		public static string Get(string term) { return LocalizationManager.Translate(term); }
	}
}
