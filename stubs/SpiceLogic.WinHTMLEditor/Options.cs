// Stand-in for the SpiceLogic HTML editor's option classes: the settings the designer code
// assigns. The text-box editor keeps them but needs none of them to edit the HTML.
using System.Drawing;

namespace SpiceLogic.HtmlEditorControl.Domain.BOs
{
    public enum HtmlContentTypes
    {
        CompleteHtmlDocument,
        BodyContent
    }
}

namespace SpiceLogic.HtmlEditorControl.Domain.BOs.UserOptions
{
    public class FTPSettings
    {
        public enum ConnectionModes
        {
            Active,
            Passive
        }

        public ConnectionModes ConnectionMode { get; set; }

        public string Host { get; set; }

        public string Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string RemoteFolderPath { get; set; }

        public string UrlOfTheRemoteFolderPath { get; set; }

        public int Timeout { get; set; }
    }

    public class UserOption
    {
        public enum ImageStorage
        {
            KeepInClipboard,
            SaveToFolder
        }

        public bool ContinueSameStyleAfterEnterKey { get; set; }

        public bool ConvertFileUrlsToLocalPaths { get; set; }

        public string CustomDOCTYPE { get; set; }

        public HtmlContentTypes DefaultHtmlType { get; set; }

        public Font FooterTagNavigatorFont { get; set; }

        public Color FooterTagNavigatorTextColor { get; set; }

        public FTPSettings FTPSettingsForRemoteResources { get; } = new FTPSettings();

        public ImageStorage PasteImageFromClipboardBehavior { get; set; }
    }

    public class SpellCheckOptions
    {
        public string CurlyUnderlineImageFilePath { get; set; }

        public DesignTime.DictionaryFileInfo DictionaryFile { get; set; }

        public bool FireInlineSpellCheckingOnKeyStroke { get; set; }

        public string NHunspellDllFolderPath { get; set; }

        public string WaitAlertMessage { get; set; }
    }
}

namespace SpiceLogic.HtmlEditorControl.Domain.DesignTime
{
    public class DictionaryFileInfo
    {
        public string AffixFilePath { get; set; }

        public string DictionaryFilePath { get; set; }

        public bool EnableUserDictionary { get; set; }

        public string UserDictionaryFilePath { get; set; }
    }
}
