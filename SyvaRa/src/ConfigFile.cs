/*
 * Wraps an INI file under the application's base directory in a Salaros ConfigParser, creating the
 * folder and an empty file on first use. The constructor must run first; each SetValue overload
 * writes and then saves the whole file, while the getters read only the parsed copy held in
 * memory.
 */
using Salaros.Configuration;
using System;
using System.IO;

namespace SyvaRa
{
    public class ConfigFile
    {
        private string pathFolder;

        private string pathFile;

        private ConfigParser configFile;

        private const string MainFolderConfigs = "Configs";

        /// <summary>
        /// Holds only the relative folder name until a ConfigFile is constructed; every constructor
        /// call then overwrites it with the absolute path under BaseDirectory.
        /// </summary>
        public static string PathMainFolderConfigs = MainFolderConfigs;

        public static string BaseDirectory
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        /// <summary>
        /// Stays true only if both the folder and the file already existed; either creation step
        /// below clears it.
        /// </summary>
        private bool isExists = true;

        public ConfigFile(string folder, string name)
        {
            PathMainFolderConfigs = Path.Combine(BaseDirectory, MainFolderConfigs);
            pathFolder = Path.Combine(PathMainFolderConfigs, folder);
            // For example, folder "Main" and name "app" resolve to
            // BaseDirectory/Configs/Main/app.ini.
            pathFile = Path.Combine(pathFolder, name + ".ini");

            if (!Directory.Exists(pathFolder))
            {
                Directory.CreateDirectory(pathFolder);
                isExists = false;
            }
            
            if (!File.Exists(pathFile))
            {
                // File.Create returns an open stream, so it is closed at once to release the
                // handle before ConfigParser opens the new empty file.
                File.Create(pathFile).Close();
                isExists = false;
            }

            // A fixed en-US culture keeps number formatting the same whatever the machine's
            // locale.
            configFile = new ConfigParser(pathFile, new ConfigParserSettings
            {
                MultiLineValues = MultiLineValues.AllowValuelessKeys |
                MultiLineValues.QuoteDelimitedValues,
                Culture = new System.Globalization.CultureInfo("en-US")
            });
        }

        public void SetValue(string sectionName, string keyName, bool value)
        {
            configFile.SetValue(sectionName, keyName, value);
            // Saving after every write keeps the file on disk in step with memory, at the cost of
            // rewriting it on each call.
            configFile.Save();
        }

        public void SetValue(string sectionName, string keyName, double value)
        {
            configFile.SetValue(sectionName, keyName, value);
            configFile.Save();
        }

        public void SetValue(string sectionName, string keyName, string value)
        {
            configFile.SetValue(sectionName, keyName, value);
            configFile.Save();
        }

        public string GetValue(string sectionName, string keyName)
        {
            return configFile.GetValue(sectionName, keyName);
        }

        public string[] GetArrayValue(string sectionName, string keyName)
        {
            return configFile.GetArrayValue(sectionName, keyName);
        }
    }
}
