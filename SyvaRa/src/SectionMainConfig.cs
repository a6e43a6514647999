using Salaros.Configuration;

namespace SyvaRa
{
    /// <summary>
    /// Универсальный класс для чтения и записи необходимых данных
    /// </summary>
    public class SectionMainConfig
    {
        private ConfigParser configFile;
        private string name;

        public SectionMainConfig(string name, MainConfig configFile)
        {
            this.name = name;
            this.configFile = configFile.configFile;
        }

        /// <summary>
        /// Устанавливает значение для поля ключа
        /// </summary>
        public void SetValue(string key, string value)
        {
            // Every call saves the whole file straight away, so a value is persisted at once, but
            // a run of calls rewrites the file each time.
            configFile.SetValue(name, key, value);
            configFile.Save();
        }

        public string GetValue(string key)
        {
            // Reads the key from this object's section only.
            return configFile.GetValue(name, key);
        }
    }
}
