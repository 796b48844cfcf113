/*
 * Declares the localization enums for spreadsheet update mode, auto-translation flags and term
 * asset types, plus a request struct carrying a term, its text, a source language code, target
 * language codes and results.
 */
using I2.Loc.SimpleJSON;
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace I2.Loc
{
    #region Language Source

    public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms };
    /// <summary>
    /// AutoTranslated_All is 255, so every bit of the byte is set, covering both the Normal and
    /// Touch bits.
    /// </summary>
    public enum TranslationFlag : byte { AutoTranslated_Normal = 1, AutoTranslated_Touch = 2, AutoTranslated_All = 255 };
    public enum eTermType { Text, Font, Texture, AudioClip, GameObject, Sprite, Material, Object }

    public struct TranslationRequest
    {
        public string Term;
        public string Text;

        public string LanguageCode;
        public string[] TargetLanguagesCode;
        public string[] Results;
    }

    #endregion
}
