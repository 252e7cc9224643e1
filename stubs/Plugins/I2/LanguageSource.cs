// Replacement for I2 Localization (not its code): a language source, the component on the object
// "I2Languages" that a view makes from a bundle prefab. Its terms are shipped as a CSV data file,
// wired by the prefab to the field `csv` (`@csv = I2Languages_Intro` loads I2Languages_Intro.csv
// from the same bundle or folder). Layout: the first row is `Key,<language>,<language>...`
// (e.g. Key,English,Japanese,Chinese); each further row is a term and its text per language.
// Fields follow RFC 4180: quoted fields may hold commas, newlines and doubled quotes ("").
// The source registers with LocalizationManager when enabled and leaves it when destroyed
// (or on LocalizationManager.RemoveSource).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public class LanguageSource : MonoBehaviour
	{
		public TextAsset csv;

		internal readonly List<string> m_Languages = new List<string>();
		readonly Dictionary<string, string[]> m_Terms = new Dictionary<string, string[]>();
		TextAsset m_Parsed;

		void OnEnable()
		{
			Load();
			LocalizationManager.AddSource(this);
		}

		void OnDestroy() { LocalizationManager.RemoveSource(this); }

		void Load()
		{
			if (m_Parsed == csv) return;
			m_Parsed = csv;
			m_Languages.Clear();
			m_Terms.Clear();
			if (csv == null) return;
			List<List<string>> rows = ParseCsv(csv.text.TrimStart('\uFEFF'));
			if (rows.Count == 0) return;
			for (int i = 1; i < rows[0].Count; i++) m_Languages.Add(rows[0][i].Trim());
			for (int r = 1; r < rows.Count; r++)
			{
				List<string> row = rows[r];
				string key = row[0].Trim();
				if (key.Length == 0) continue;
				string[] texts = new string[m_Languages.Count];
				for (int i = 0; i < texts.Length && i + 1 < row.Count; i++) texts[i] = row[i + 1];
				m_Terms[key] = texts;
			}
		}

		internal string Find(string term, string language)
		{
			Load();
			int column = m_Languages.IndexOf(language);
			return column >= 0 && m_Terms.TryGetValue(term, out string[] texts) ? texts[column] : null;
		}

		/// <summary>Rows of fields; blank lines are skipped.</summary>
		static List<List<string>> ParseCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"') field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
					else quoted = false;
					continue;
				}
				switch (c)
				{
					case '"' when field.Length == 0:
						quoted = any = true;
						break;
					case ',':
						row.Add(field.ToString());
						field.Clear();
						any = true;
						break;
					case '\r':
					case '\n':
						if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
						EndRow(rows, ref row, field, ref any);
						break;
					default:
						field.Append(c);
						any = true;
						break;
				}
			}
			EndRow(rows, ref row, field, ref any);
			return rows;
		}

		static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder field, ref bool any)
		{
			if (any)
			{
				row.Add(field.ToString());
				rows.Add(row);
				row = new List<string>();
			}
			field.Clear();
			any = false;
		}
	}
}
