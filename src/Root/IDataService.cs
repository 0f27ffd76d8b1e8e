namespace Root
{
    /// <summary>
    /// Key-value save data. Objects are kept as JSON strings under their key, so GetString reads
    /// back what SetObject wrote; a missing key gives the default.
    /// </summary>
    public interface IDataService
    {
        bool GetBool(string key, bool defaultValue = false);

        void SetBool(string key, bool value);

        T GetObject<T>(string key, T defaultValue);

        void SetObject<T>(string key, T value);

        string GetString(string key);

        void Save();
    }
}
