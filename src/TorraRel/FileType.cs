namespace TorraRel
{
    /// <summary>
    /// A file type of a project folder and the file name extension its files carry.
    /// </summary>
    public class FileType
    {
        public FileTypes Type { get; private set; }

        public FileType(FileTypes type)
        {
            Type = type;
        }

        /// <summary>
        /// The extension with its dot, e.g. ".scz" for configuration data; empty for a type
        /// whose files have no fixed extension.
        /// </summary>
        public string ExtensionLabel
        {
            get
            {
                switch (Type)
                {
                    case FileTypes.Configurationdata:
                        return ".scz";
                    default:
                        return "";
                }
            }
        }
    }
}
