/*
 * Loads translation tables from language resource files and looks up display strings in the chosen
 * table. Initalise reads each file that ResourceManager supplies, parsing it into a
 * LanguageDetails stored under its language code; a file that fails to parse is reported in a
 * message box and skipped. CurrentLanguage picks the active table. Translate maps a key through
 * that table and then fills in the distributor and currency placeholders. The languages dictionary
 * and the active language are static state shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;

using Zalralix.Resources;

namespace Zalralix.Languages
{
    public static class ResourceLanguage
    {
        /// <summary>
        /// One parsed language file: its code, display name, flag image and key-to-text table.
        /// </summary>
        private class LanguageDetails
        {
            public string name;
            public string fullname;
            public Image image;

            /// <summary>
            /// Keyed by each entry's value attribute and holding its text attribute; a duplicate
            /// key throws inside ReadLanguage, which then drops the whole file.
            /// </summary>
            public Dictionary<string, string> trans = new Dictionary<string, string>();
        }

        // When changing the language - something that would require a restart anyway as some
        // objects might have cached their transalted text - to we won't reload the files.
        // Just change the translationt to use.
        private static Dictionary<string, LanguageDetails> languages = new Dictionary<string, LanguageDetails>();
        /// <summary>
        /// Set only after the loop, and ReadLanguage catches its own errors, so later calls do
        /// nothing even when some files failed.
        /// </summary>
        private static bool hasBeenInitialised = false;
        public static void Initalise()
        {
            if (hasBeenInitialised) return;

            var files = ResourceManager.GetLanguageFiles();
            foreach (byte[] file in files)
                ReadLanguage(new MemoryStream(file));

            hasBeenInitialised = true;
        }

        private const string LANG_SEARCH_DISTRIBUTOR = "%%distributor%%";
        private const string LANG_SEARCH_CURRENCY = "%%currency%%";
        public static string Translate(string s)
        {
            // A key with no entry, or no active language, passes through as its own text.
            if (language != null && language.trans.ContainsKey(s))
                language.trans.TryGetValue(s, out s);

            // Placeholders are replaced after the lookup, so they work in translated and
            // untranslated strings alike; "Call %%distributor%%" becomes "Call " followed by the
            // result of GetDistributor.
            if (s.Contains(LANG_SEARCH_DISTRIBUTOR))
                s = s.Replace(LANG_SEARCH_DISTRIBUTOR, ResourceManager.GetDistributor());

            if (s.Contains(LANG_SEARCH_CURRENCY))
                s = s.Replace(LANG_SEARCH_CURRENCY, ResourceManager.GetCurrency());

            return s;
        }

        static void ReadLanguage(string file)
        {
            ReadLanguage(File.OpenRead(file));
        }

        static void ReadLanguage(Stream file)
        {
            int line = 2;
            try
            {
                XmlDocument docLanguage = new XmlDocument();
                XmlTextReader reader = new XmlTextReader(file);
                // With no resolver, external entities or DTDs that the document refers to are not
                // fetched.
                reader.XmlResolver = null;
                docLanguage.Load(reader);

                // A missing text root or a missing attribute throws, the catch below reports it,
                // and that language is not added.
                XmlNode root = docLanguage["text"];

                LanguageDetails lang = new LanguageDetails();
                lang.name = root.Attributes["language"].Value;
                lang.fullname = root.Attributes["name"].Value;
                lang.image = ResourceManager.GetLanguageImage(root.Attributes["image"].Value);

                foreach (XmlNode xml in root.SelectNodes("str"))
                {
                    line++;
                    string text = xml.Attributes["text"].Value;
                    string value = xml.Attributes["value"].Value;

                    // The alt attribute marks an access key. An ampersand goes before the first
                    // occurrence of its value, so text "Save" with alt "S" becomes "&Save", which
                    // Windows Forms controls read as the mnemonic marker.
                    if (xml.Attributes["alt"] != null)
                    {
                        if (text.Contains(xml.Attributes["alt"].Value))
                        {
                            int i = text.IndexOf(xml.Attributes["alt"].Value);
                            text = text.Insert(i, "&");
                        }
                    }

                    lang.trans.Add(value, text);
                }

                // A second file with the same language code throws here and is reported like a
                // parse error.
                languages.Add(lang.name, lang);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading language file: " + file + "\n\n" + ex.ToString(), "Error");
            }
        }

        public static string LanguageFullname(string lang)
        {
            LanguageDetails details;
            // An unknown code throws ArgumentException, whereas CurrentLanguage falls back to a
            // default.
            if (!languages.TryGetValue(lang, out details))
                throw new ArgumentException();

            return details.fullname;
        }

        public static Image LanguageImage(string lang)
        {
            LanguageDetails details;
            if (!languages.TryGetValue(lang, out details))
                throw new ArgumentException();

            return details.image;
        }

        public static String[] AllLanguages
        {
            get
            {
                // A snapshot of the codes in the dictionary's enumeration order; changing the
                // array does not affect the loaded languages.
                String[] names = new String[languages.Count];
                int i = 0;
                foreach (String s in languages.Keys)
                    names[i++] = s;

                return names;
            }
        }

        /// <summary>
        /// Null until CurrentLanguage is set to a known code; until then Translate returns keys
        /// unchanged apart from placeholders.
        /// </summary>
        static LanguageDetails language = null;
        public static String CurrentLanguage
        {
            get
            {
                if (language != null)
                    return language.name;
                return null;
            }
            set
            {
                // Falls back to the code from GetCurrentLanguageCode when value is not loaded; if
                // neither is loaded, TryGetValue leaves language null. A null value throws
                // ArgumentNullException from the dictionary.
                if (!languages.TryGetValue(value, out language))
                    languages.TryGetValue(ResourceManager.GetCurrentLanguageCode(), out language);
            }
        }
    }
}
