/*
 * Opens the application's INI configuration at Configs/config.ini under the app base directory,
 * creating the folder and an empty file first if they are missing. It hands out SectionMainConfig
 * objects that read and write named sections through the one shared parser.
 */
using Salaros.Configuration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SyvaRa
{
    public class MainConfig
    {
        const string FolderNameConfigs = "Configs";

        internal List<SectionMainConfig> sections;

        /// <summary>
        /// This field is internal so that SectionMainConfig can take the same parser; every section
        /// made by AddSection reads and writes through this single instance.
        /// </summary>
        internal ConfigParser configFile;

        public static string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string ConfigsDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FolderNameConfigs); }
        }

        public MainConfig()
        {
            sections = new List<SectionMainConfig>();
            string fileConfigPath = Path.Combine(ConfigsDirectory, "config.ini");

            // Must run before the parser is built so that ConfigParser always finds an existing
            // file.
            FileTools.CheckExistsFile(fileConfigPath);

            // Accepts quote-delimited multi-line values and keys without values. The en-US culture
            // fixes how culture-sensitive values are parsed and written, whatever the machine's
            // locale.
            configFile = new ConfigParser(fileConfigPath,
                new ConfigParserSettings()
                {
                    MultiLineValues = MultiLineValues.QuoteDelimitedValues | MultiLineValues.AllowValuelessKeys,
                    Culture = new CultureInfo("en-US")
                });
        }

        /// <summary>
        /// Добавляет секцию в конфигурационный файл
        /// </summary>
        public SectionMainConfig AddSection(string name)
        {
            // Each call returns a new wrapper and stores nothing, so two calls with the same name
            // give two objects working on the same section of the same parser.
            return new SectionMainConfig(name, this);
        }
    }
}
