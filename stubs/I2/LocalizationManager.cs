// Stand-in for I2 Localization (I2.Loc): a table of translations per language code; an unknown term translates to null.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static readonly Dictionary<string, Dictionary<string, string>> translations = new Dictionary<string, Dictionary<string, string>>();

        public static string CurrentLanguageCode { get; set; } = "en";

        public static string GetTranslation(string Term)
        {
            if (Term != null && translations.TryGetValue(CurrentLanguageCode, out var terms) && terms.TryGetValue(Term, out var translation))
                return translation;
            return null;
        }

        // Stand-in only: puts a term's translation for a language into the table (the language source's part).
        public static void AddTranslation(string languageCode, string term, string translation)
        {
            if (!translations.TryGetValue(languageCode, out var terms)) translations[languageCode] = terms = new Dictionary<string, string>();
            terms[term] = translation;
        }
    }
}
