// Stand-in for I2 Localization's LocalizationManager (NOT the real library): a small working
// replacement that reads the term table Resources/I2Languages (a CSV: Key, then one column per
// language named like SystemLanguage values) and returns the current language's text of a term.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static string currentLanguage = "English";
        private static List<string> languages;                  // column names after Key
        private static Dictionary<string, string[]> terms;      // term -> one cell per language

        // Raised when the language is set, so that each Localize shows its term again.
        public static event Action OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                currentLanguage = value;
                if (OnLocalizeEvent != null) OnLocalizeEvent();
            }
        }

        // The stand-in's language codes are the language names.
        public static string CurrentLanguageCode
        {
            get { return currentLanguage; }
        }

        public static string GetTermTranslation(string Term)
        {
            return GetTermTranslation(Term, false, 0);
        }

        // Returns null for an unknown term, as I2 does. An empty cell, or a language missing from the
        // table, falls back to the first language column. Right-to-left fixing is not needed here.
        public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            Load();
            string[] row;
            if (Term == null || !terms.TryGetValue(Term, out row)) return null;
            int column = currentLanguage == null ? -1 : languages.IndexOf(currentLanguage);
            if (column >= 0 && !string.IsNullOrEmpty(row[column])) return row[column];
            return row.Length > 0 ? row[0] : null;
        }

        private static void Load()
        {
            if (terms != null) return;
            var newLanguages = new List<string>();
            var newTerms = new Dictionary<string, string[]>();
            TextAsset asset = Resources.Load<TextAsset>("I2Languages");
            List<List<string>> records = asset == null ? new List<List<string>>() : ParseCsv(asset.text);
            if (records.Count > 0)
            {
                for (int i = 1; i < records[0].Count; i++) newLanguages.Add(records[0][i].Trim());
                for (int r = 1; r < records.Count; r++)
                {
                    List<string> record = records[r];
                    if (record.Count == 0 || record[0].Length == 0) continue;
                    var cells = new string[newLanguages.Count];
                    for (int i = 0; i < cells.Length; i++)
                        cells[i] = i + 1 < record.Count ? record[i + 1] : "";
                    newTerms[record[0]] = cells;
                }
            }
            languages = newLanguages;
            terms = newTerms;
        }

        // RFC 4180 style: fields split by commas, records by CR/LF; a quoted field may hold commas,
        // line breaks and doubled quotes ("" for ").
        private static List<List<string>> ParseCsv(string text)
        {
            var records = new List<List<string>>();
            var record = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, anything = false;
            if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') { quoted = true; anything = true; }
                else if (c == ',') { record.Add(field.ToString()); field.Clear(); anything = true; }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    if (anything || field.Length > 0)
                    {
                        record.Add(field.ToString());
                        records.Add(record);
                    }
                    record = new List<string>();
                    field.Clear();
                    anything = false;
                }
                else { field.Append(c); anything = true; }
            }
            if (anything || field.Length > 0)
            {
                record.Add(field.ToString());
                records.Add(record);
            }
            return records;
        }
    }
}
