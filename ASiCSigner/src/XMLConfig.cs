using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

// XMLConfig - Manages the application configuration in a XML file...

namespace ASiCSigner
{
    public class XMLConfig
    {
        private String _configurationFile;

        /// <summary>
        /// Holds the items found in the XML file or the values of modified settings.
        /// </summary>
        private List<SettingsEntry> settingsEntries = new List<SettingsEntry>();

        private const string RootElementName = "configuration";

        // Represents a new "line" in the configuration file: name - value - comment
        public class SettingsEntry
        {
            private string _name;
            private string _value;
            private string _comment;

            public SettingsEntry(string name, string value, string comment)
            {
                this._name = name;
                this._value = value;
                this._comment = comment;
            }

            public string Name
            {
                get { return this._name; }
            }

            public string Value
            {
                get { return this._value; }
            }

            public string Comment
            {
                get { return this._comment; }
            }
        }

        /// <summary>
        /// Specify the configuration file to use.
        /// </summary>
        /// <param name="configFile">Full path to the XML file</param>
        public XMLConfig(string configFile)
        {
            this._configurationFile = configFile;
        }

        // Saves the elements of the current configuration to an XML file...
        public void SaveConfigFile(string comment)
        {
            XmlDocument _document = new XmlDocument();

            // Create the XML Declaration...
            XmlDeclaration declarationNode = _document.CreateXmlDeclaration("1.0", null, null);
            _document.AppendChild(declarationNode);

            //Create a comment...
            XmlComment commentNode = _document.CreateComment(comment);
            _document.AppendChild(commentNode);

            //Create the root element...
            XmlElement rootNode = _document.CreateElement(RootElementName);
            _document.AppendChild(rootNode);

            // Create the child elements...
            foreach (SettingsEntry x in settingsEntries)
            {
                XmlElement configNode = _document.CreateElement(x.Name);

                if (x.Value != null && x.Value.Length > 0)
                {
                    configNode.InnerText = x.Value;
                }
                
                if (!string.IsNullOrEmpty(x.Comment))
                {
                    commentNode = _document.CreateComment(x.Comment);
                    rootNode.AppendChild(commentNode);
                }
                
                rootNode.AppendChild(configNode);
            }

            // Save the configuration atomically: write a temporary file and replace the existing configuration
            // with it. Thus a crash or a power loss while saving cannot leave a truncated configuration file,
            // which would fall back to the defaults.
            var tempFile = this._configurationFile + ".tmp";
            try
            {
                _document.Save(tempFile);
                if (!File.Exists(this._configurationFile))
                {
                    File.Move(tempFile, this._configurationFile);
                }
                else
                {
                    try
                    {
                        File.Replace(tempFile, this._configurationFile, null);
                    }
                    catch (IOException)
                    {
                        // The configuration file could not be replaced (e.g. it is in use): copy it.
                        File.Copy(tempFile, this._configurationFile, true);
                    }
                }
            }
            finally
            {
                try
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }
                catch (Exception) { }
            }
        }

        // Add a setting & value item(line) to the XML file without an explanatory comment
        public void SetConfigValue(string name, string value)
        {
            this.SetConfigValue(name, value, string.Empty);
        }

        // Add a setting, value & comment item to the XML file; a setting that is already there gets the new value
        public void SetConfigValue(string name, string value, string comment)
        {
            int index = this.settingsEntries.FindIndex(x => x.Name == name);
            if (index >= 0)
            {
                this.settingsEntries[index] = new SettingsEntry(name, value, comment);
                return;
            }
            this.settingsEntries.Add(new SettingsEntry(name, value, comment));
        }

        // Read the values from a XML file...
        public void ReadConfiguration()
        {
            XmlDocument configDoc = new XmlDocument();
            configDoc.Load(this._configurationFile);
            var root = configDoc.DocumentElement;

            if (root == null || root.Name != RootElementName)
            {
                throw new InvalidDataException("The file is not an ASiC Signer configuration file: " + this._configurationFile);
            }

            settingsEntries.Clear();

            foreach (XmlNode setting in root.GetElementsByTagName("*"))
            {
                this.settingsEntries.Add(new SettingsEntry(setting.Name, setting.InnerText.Trim(), string.Empty));
            }
        }

        // Get the value of one entry item. The method will throw an exception if the configuration item is not found!
        public string GetConfigValue(string name)
        {
            string value;
            if (!this.TryGetConfigValue(name, out value))
            {
                throw new Exception("Not found");
            }

            return value;
        }

        // Get the value of the specified configuration item. Returns false if the configuration item is not found.
        // E.g. the configuration file may be from an older application version which not contains the item.
        public bool TryGetConfigValue(string name, out string value)
        {
            foreach (SettingsEntry x in this.settingsEntries)
            {
                if (x.Name == name)
                {
                    value = x.Value;
                    return true;
                }
            }

            value = null;
            return false;
        }
    }
}
