// Stand-in for the Windows API Code Pack's CommonOpenFileDialog: a folder picker over WinForms'
// FolderBrowserDialog, or a file picker over OpenFileDialog, with the members the desktop app calls.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog
    {
        private readonly List<string> fileNames = new List<string>();

        public string Title { get; set; }

        public bool IsFolderPicker { get; set; }

        public bool Multiselect { get; set; }

        /// <summary>Kept for the callers; the WinForms dialogs show file-system items only.</summary>
        public bool AllowNonFileSystemItems { get; set; }

        /// <summary>The chosen folder, or the chosen files, after ShowDialog answered Ok.</summary>
        public IEnumerable<string> FileNames
        {
            get { return fileNames; }
        }

        public CommonFileDialogResult ShowDialog()
        {
            fileNames.Clear();
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { Description = Title, ShowNewFolderButton = true })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    fileNames.Add(dialog.SelectedPath);
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog { Title = Title, Multiselect = Multiselect })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    fileNames.AddRange(dialog.FileNames);
                }
            }
            return CommonFileDialogResult.Ok;
        }
    }
}
