using System.IO;
using System.Xml.Serialization;
namespace App.Options
{
	public class PresetFile
	{
        private PresetData expression;

        private string name;

        public PresetData Expression
        {
            get { return this.expression; }
            set { this.expression = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public PresetFile()
        {
        }

        public PresetFile(PresetData _expression, string _name)
        {
            this.Expression = _expression;
            this.Name = _name;
        }

        /// <summary>
        /// Ensures the presets folder exists before writing, so the first save does not fail on a
        /// missing directory. Any existing file with the same name is replaced. The name and the
        /// preset data are written as XML.
        /// </summary>
        public void Save(string fileName)
        {
            if (!Directory.Exists(AppPaths.presetsDir))
            {
                Directory.CreateDirectory(AppPaths.presetsDir);
            }
            using (StreamWriter writer = new StreamWriter(Path.Combine(AppPaths.presetsDir, fileName)))
            {
                new XmlSerializer(typeof(PresetFile)).Serialize(writer, this);
            }
        }
    }
}
