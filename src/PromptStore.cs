/*
 * Keeps the whole prompt list in one XML file, PromptMaster/prompts.xml under the user's
 * application-data folder. Load reads it back, Save writes all of it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace PromptMaster
{
    public class PromptStore
    {
        readonly string _path;
        readonly XmlSerializer _serializer;

        public PromptStore()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PromptMaster");
            _path = Path.Combine(folder, "prompts.xml");
            _serializer = new XmlSerializer(typeof(List<Prompt>));
        }

        /// <summary>
        /// Never null: before the first save there is no file and the list is empty.
        /// </summary>
        public List<Prompt> Load()
        {
            if (!File.Exists(_path)) return new List<Prompt>();
            using (FileStream fs = File.OpenRead(_path))
                return (List<Prompt>)_serializer.Deserialize(fs);
        }

        public void Save(List<Prompt> prompts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            using (FileStream fs = File.Create(_path))
                _serializer.Serialize(fs, prompts);
        }
    }
}
