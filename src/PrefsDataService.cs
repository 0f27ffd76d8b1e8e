/*
 * Stores save data in Unity PlayerPrefs under this service's prefix joined to the key. Booleans
 * are stored as the int 1 or 0, and objects as JSON text from the injected IJsonService, which
 * GetObject parses back. Writes reach disk when Save is called.
 */
using Root;
using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Save data in PlayerPrefs. Every key gets this service's prefix, so two services never share
    /// a key; objects are stored as JSON strings.
    /// </summary>
    public class PrefsDataService : IDataService
    {
        private string m_KeyPrefix;
        private IJsonService m_Json;

        public PrefsDataService(string keyPrefix, IJsonService json)
        {
            m_KeyPrefix = keyPrefix;
            m_Json = json;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            // Reads the stored int, so any nonzero value counts as true; a missing key falls back
            // to defaultValue.
            return PlayerPrefs.GetInt(m_KeyPrefix + key, defaultValue ? 1 : 0) != 0;
        }

        public void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(m_KeyPrefix + key, value ? 1 : 0);
        }

        public T GetObject<T>(string key, T defaultValue)
        {
            // Checks for the key first, because GetString returns an empty string rather than
            // defaultValue for a missing key.
            if (!PlayerPrefs.HasKey(m_KeyPrefix + key))
            {
                return defaultValue;
            }
            return m_Json.FromJson<T>(GetString(key));
        }

        public void SetObject<T>(string key, T value)
        {
            PlayerPrefs.SetString(m_KeyPrefix + key, m_Json.ToJson(value));
        }

        public string GetString(string key)
        {
            return PlayerPrefs.GetString(m_KeyPrefix + key, string.Empty);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
