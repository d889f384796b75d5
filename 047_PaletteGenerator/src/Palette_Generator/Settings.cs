/*
 * Holds program-wide settings in static properties, and stores the paths and the resolution as
 * "key: value" lines in settings.txt next to the program. LoadSettings reads that file, or creates
 * it from the current values when it is missing. SaveSettings rewrites the whole file each time.
 * The image source, image mode and scaling mode are not stored. Their setters raise a change event
 * only when the value actually differs, which lets other code react, for example when
 * RadiometricImage switches the source to CSV.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Palette_Generator
{
    public static class Settings
    {
        #region Variables
        /// <summary>
        /// The settings file is read and written beside the program files, whatever the working
        /// directory.
        /// </summary>
        private static readonly String c_strSettingsFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.txt");
        public static int PaletteResolution { get; set; }
        public static String PaletteExportPath { get; set; }
        public static String PaletteFolder { get; set; }
        public static String CsvFolder { get; set; }
        public static String RadiometricFolder { get; set; }
        public static String ImageFolder { get; set; }
        /// <summary>
        /// Raises OnImageSourceChanged with a null sender, since the class is static. Setting the
        /// same value again raises nothing.
        /// </summary>
        public static ReferanceImageSources ImageSource
        {
            get { return m_enImageSource; }
            set
            {
                if (value != m_enImageSource)
                {
                    m_enImageSource = value;
                    OnImageSourceChanged(null, EventArgs.Empty);
                }
            }
        }
        public static ImageModes ImageMode
        {
            get { return m_enImageMode; }
            set
            {
                if (value != m_enImageMode)
                {
                    m_enImageMode = value;
                    OnImageModeChanged(null, EventArgs.Empty);
                }
            }
        }
        public static ImageScalingModes ImageScalingMode
        {
            get { return m_enImageScalingMode; }
            set
            {
                if (value != m_enImageScalingMode)
                {
                    m_enImageScalingMode = value;
                    OnImageScalingModeChanged(null, EventArgs.Empty);
                }
            }
        }

        public enum ReferanceImageSources
        {
            None,
            Radiometric,
            CSV,
            Visual,
        }
        public enum ImageModes
        {
            None,
            MSX,
            Thermal,
            VisibleBW,
            VisibleColor,
            Blend,
        }
        public enum ImageScalingModes
        {
            None,
            Histogram,
            Signal,
            Linear,
        }

        static ReferanceImageSources m_enImageSource = ReferanceImageSources.None;
        static ImageModes m_enImageMode = ImageModes.None;
        static ImageScalingModes m_enImageScalingMode = ImageScalingModes.None;
        #endregion
        #region Events
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public static event EventHandler OnImageSourceChanged = delegate { };
        public static event EventHandler OnImageModeChanged = delegate { };
        public static event EventHandler OnImageScalingModeChanged = delegate { };
        #endregion


        /// <summary>
        /// A missing file is created from the current property values and nothing is read. If the
        /// file cannot be read, a message is shown and the properties keep their current values.
        /// </summary>
        public static void LoadSettings()
        {
            if (!File.Exists(c_strSettingsFilePath))
            {
                SaveSettings();
                return;
            }
            // Counts every line, blank and comment lines included, so the number in an error
            // message matches the line in the file.
            int lineNumber = 1;
            String[] lines;
            try
            {
                lines = File.ReadAllLines(c_strSettingsFilePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error reading settings file. Continuing with defaut settings.\n" + ex.Message);
                return;
            }
            foreach (String line in lines)
            {
                if (line.Length >= 1)
                {
                    if (line[0] != '#')
                    {
                        // A key is the first word including its colon, so "paletteFolder:" matches
                        // but "paletteFolder :" does not. A line with no space after the key has
                        // fewer than two words and is skipped.
                        String[] words = line.Split(' ');
                        if (words.Length >= 2)
                        {
                            try
                            {
                                switch (words[0])
                                {
                                    case "paletteExportPath:":
                                        PaletteExportPath = GetPathFromConfig(words);
                                        break;
                                    case "paletteResolution:":
                                        // A value that is not a number throws FormatException. The
                                        // catch below reports it, and the remaining lines are
                                        // still read.
                                        PaletteResolution = Convert.ToInt32(words[1]);
                                        break;
                                    case "paletteFolder:":
                                        PaletteFolder = GetPathFromConfig(words);
                                        break;
                                    case "csvFolder:":
                                        CsvFolder = GetPathFromConfig(words);
                                        break;
                                    case "radiometricFolder:":
                                        RadiometricFolder = GetPathFromConfig(words);
                                        break;
                                    case "imageFolder:":
                                        ImageFolder = GetPathFromConfig(words);
                                        break;
                                    default: break;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(String.Format("Error reading line {0} from settings file.\n{1}", lineNumber, ex.Message));
                            }
                        }
                    }
                }
                lineNumber++;
            }
        }

        /// <summary>
        /// Rejoins every word after the key with single spaces, so a path containing spaces comes
        /// back whole, and a doubled space survives as an empty word. Example: ["imageFolder:",
        /// "My", "Images"] gives "My Images", and the line "imageFolder: " gives an empty string.
        /// </summary>
        private static string GetPathFromConfig(string[] data)
        {
            string returnPath = data[1] ?? "";

            for (int i = 2; i < data.Length; i++)
            {
                returnPath = returnPath + " " + data[i];
            }

            return returnPath;
        }

        /// <summary>
        /// Overwrites the file with the header comments and every stored key. A null path is
        /// written as an empty value, which loads back as an empty string. Write errors are not
        /// caught here, so they reach the caller, LoadSettings included.
        /// </summary>
        public static void SaveSettings()
        {
            StringBuilder saveSettings = new StringBuilder();
            saveSettings.AppendLine("# This settings file is auto generated by Palette Generator.");
            saveSettings.AppendLine("# Do not manually change this file.");
            saveSettings.AppendLine();
            saveSettings.AppendLine("paletteExportPath: " + PaletteExportPath);
            saveSettings.AppendLine("paletteResolution: " + PaletteResolution);
            saveSettings.AppendLine("paletteFolder: " + PaletteFolder);
            saveSettings.AppendLine("csvFolder: " + CsvFolder);
            saveSettings.AppendLine("radiometricFolder: " + RadiometricFolder);
            saveSettings.AppendLine("imageFolder: " + ImageFolder);
            File.WriteAllText(c_strSettingsFilePath, saveSettings.ToString());
        }
    }
}
