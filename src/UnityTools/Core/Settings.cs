using System;
using System.Collections.Generic;
using UnityEngine;
using UnityTools.Core;

namespace UnityTools.Core
{
    /// <summary>
    /// Static facade over PlayerPrefs with per-type caches. Every key is stored as
    /// PlayerPrefsPrefix + key, e.g. "Locale" becomes "Settings.Locale".
    /// </summary>
    public class Settings
    {
        //---------------------------------------------------------------
        // CORE CONSTANTS
        //---------------------------------------------------------------

        /// <summary>
        /// Defines constant prefix for PlayerPrefs persistence.
        /// </summary>
        public const string PlayerPrefsPrefix = "Settings.";

        //---------------------------------------------------------------
        // ATTRIBUTES
        //---------------------------------------------------------------

        //CORE
        private static bool initialized = false;
        /// <summary>
        /// Caches are filled on first read and on every write, and nothing clears them. A
        /// PlayerPrefs value changed elsewhere is not seen after the first read.
        /// </summary>
        private static Dictionary<string, float> floatData;
        private static Dictionary<string, string> stringData;
        /// <summary>
        /// Bools share this cache with ints, stored as 1 or 0. GetInt and GetBool on the same key
        /// see the same value.
        /// </summary>
        private static Dictionary<string, int> intData;

        //---------------------------------------------------------------
        // PUBLIC PROPERTIES
        //---------------------------------------------------------------

        /// <summary>
        /// Locale used in game
        /// </summary>
        public static string Locale
        {
            get
            {
                // Reads the value seeded by InitDefaults, which is "cs" when nothing is stored.
                return GetString("Locale");
            }
            set
            {
                SetString("Locale", value);
                // Storing first keeps Settings.Locale consistent with Locale.CurrentLocale, whose
                // getter falls back to it. The Locale setter then reloads strings and raises the
                // change event.
                UnityTools.Core.Locale.CurrentLocale = value;
            }
        }

        /// <summary>
        /// Gets a value from the dictionary by key.
        /// </summary>
        public static string GetString(string key)
        {
            //Initialize
            if (!initialized)
                Init();

            //Return value if exists
            if (stringData.ContainsKey(key))
                return stringData[key];

            //Try to parse it
            string value = PlayerPrefs.GetString(PlayerPrefsPrefix + key, string.Empty);
            stringData[key] = value;
            return value;
        }

        /// <summary>
        /// Sets a value in the dictionary.
        /// </summary>
        public static void SetString(string key, string val)
        {
            //Initialize
            if (!initialized)
                Init();

            //Set it
            stringData[key] = val;
            // This does not flush to disk; call ForceSave to write PlayerPrefs immediately.
            PlayerPrefs.SetString(PlayerPrefsPrefix + key, val);
        }
        /// <summary>
        /// Gets a value from the PlayerPrefs by key.
        /// </summary>
        public static float GetFloat(string key)
        {
            //Initialize
            if (!initialized)
                Init();

            //Return value if exists
            if (floatData.ContainsKey(key))
                return floatData[key];

            //Try to parse it
            float value = PlayerPrefs.GetFloat(PlayerPrefsPrefix + key, 0);
            floatData[key] = value;
            return value;
        }

        /// <summary>
        /// Sets a value in the PlayerPrefs.
        /// </summary>
        public static void SetFloat(string key, float val)
        {
            //Initialize
            if (!initialized)
                Init();

            //Set it
            floatData[key] = val;
            PlayerPrefs.SetFloat(PlayerPrefsPrefix + key, val);
        }
        /// <summary>
        /// Gets a value from the PlayerPrefs by key.
        /// </summary>
        public static int GetInt(string key)
        {
            //Initialize
            if (!initialized)
                Init();

            //Return value if exists
            if (intData.ContainsKey(key))
                return intData[key];

            //Try to parse it
            int value = PlayerPrefs.GetInt(PlayerPrefsPrefix + key, 0);
            intData[key] = value;
            return value;
        }

        /// <summary>
        /// Sets a value in the PlayerPrefs.
        /// </summary>
        public static void SetInt(string key, int val)
        {
            //Initialize
            if (!initialized)
                Init();

            //Set it
            intData[key] = val;
            PlayerPrefs.SetInt(PlayerPrefsPrefix + key, val);
        }
        /// <summary>
        /// Gets a value from the PlayerPrefs by key.
        /// </summary>
        public static bool GetBool(string key)
        {
            //Initialize
            if (!initialized)
                Init();

            //Return value if exists
            if (intData.ContainsKey(key))
            {
                // Only exactly 1 reads as true; any other stored int, e.g. 2, reads as false.
                return intData[key] == 1;
            }
            //Try to parse it
            int value = PlayerPrefs.GetInt(PlayerPrefsPrefix + key, 0);
            intData[key] = value;
            return value == 1;
        }

        /// <summary>
        /// Sets a value in the PlayerPrefs.
        /// </summary>
        public static void SetBool(string key, bool val)
        {
            //Initialize
            if (!initialized)
                Init();

            //Set it
            intData[key] = (val ? 1 : 0);
            PlayerPrefs.SetInt(PlayerPrefsPrefix + key, (val ? 1 : 0));
        }

        /// <summary>
        /// Gets an enum value from the PlayerPrefs by key.
        /// </summary>
        public static T GetEnum<T>(string key) where T : struct, IConvertible
        {
            //Initialize
            if (!initialized)
                Init();

            //Return correct enum value
            if (stringData.ContainsKey(key))
            {
                // The parse is case-insensitive. A stored name matching no member throws
                // ArgumentException.
                return (T)Enum.Parse(typeof(T), stringData[key], true);
            }

            //Try to parse it
            string sValue = PlayerPrefs.GetString(PlayerPrefsPrefix + key, default(T).ToString());
            // For an unset key this caches default(T)'s name, i.e. the member with value 0, or "0"
            // if there is none. Enum.Parse accepts both.
            stringData[key] = sValue;
            return (T)Enum.Parse(typeof(T), sValue, true);
        }

        /// <summary>
        /// Sets an enum value in the PlayerPrefs.
        /// </summary>
        public static void SetEnum<T>(string key, T val) where T : struct, IConvertible
        {
            //Initialize
            if (!initialized)
                Init();

            //Set it
            stringData[key] = val.ToString();
            // Stored by member name, so renaming a member makes previously saved values fail to
            // parse.
            PlayerPrefs.SetString(PlayerPrefsPrefix + key, val.ToString());
        }

        /// <summary>
        /// Forces synchronization of PlayerPrefs.
        /// </summary>
        public static void ForceSave()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Initializes the dictionaries and default values.
        /// </summary>
        private static void Init()
        {
            stringData = new Dictionary<string, string>();
            floatData = new Dictionary<string, float>();
            intData = new Dictionary<string, int>();

            // Caches exist and the flag is set before defaults are seeded, so InitDefaults writes
            // into the new caches.
            initialized = true;

            InitDefaults();
        }

        /// <summary>
        /// Initializes default settings.
        /// </summary>
        private static void InitDefaults()
        {
            // The locale is seeded so that the first Locale read yields the stored value, or "cs"
            // when none exists.
            stringData["Locale"] = PlayerPrefs.GetString(PlayerPrefsPrefix + "Locale", "cs");
        }
    }
}
