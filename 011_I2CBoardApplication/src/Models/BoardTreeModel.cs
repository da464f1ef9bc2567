/*
 * Holds the board-search options as bindable properties. Each setter stores the value and raises
 * PropertyChanged without checking for equality, so the view refreshes on every assignment.
 */
namespace I2CBoardApplication.Models
{
    public class BoardTreeModel : PELRERIO.WPF_Components.Models.NotifyPropertyChanged
    {
        public BoardTreeModel()
        {
        }

        // The search options SearchCommand reads.
        private bool useJTAG;
        public bool UseJTAG { get => useJTAG; set { useJTAG = value; OnPropertyChanged(nameof(UseJTAG)); } }
        private uint enumerationLevel;
        /// <summary>
        /// EnumerationLevel and NRetries are unsigned, so the value range starts at zero.
        /// </summary>
        public uint EnumerationLevel { get => enumerationLevel; set { enumerationLevel = value; OnPropertyChanged(nameof(EnumerationLevel)); } }
        private uint nRetries;
        public uint NRetries { get => nRetries; set { nRetries = value; OnPropertyChanged(nameof(NRetries)); } }
        private bool iterativeUniqueLocalization;
        public bool IterativeUniqueLocalization { get => iterativeUniqueLocalization; set { iterativeUniqueLocalization = value; OnPropertyChanged(nameof(IterativeUniqueLocalization)); } }
        private bool aDQ63_153_UseXMLFile;
        public bool ADQ63_153_UseXMLFile { get => aDQ63_153_UseXMLFile; set { aDQ63_153_UseXMLFile = value; OnPropertyChanged(nameof(ADQ63_153_UseXMLFile)); } }
        private bool aDQ63_154_AlwaysADQLink;
        public bool ADQ63_154_AlwaysADQLink { get => aDQ63_154_AlwaysADQLink; set { aDQ63_154_AlwaysADQLink = value; OnPropertyChanged(nameof(ADQ63_154_AlwaysADQLink)); } }
    }
}
