namespace WriteBufferAO.ViewModels
{
    /// <summary>
    /// Interface for simplified dialogs.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Opens a file browser dialog.
        /// </summary>
        /// <param name="defaultPath">The default directory to open in.</param>
        /// <param name="filter">The file extension filter.</param>
        /// <returns>The path.</returns>
        string BrowseFileDialog(string defaultPath, string filter);
    }
}
