// Stand-in for MailBee's MIME message (MailBee.Mime) over System.Net.Mail: the HTML body with its
// related files and the attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Text.RegularExpressions;

namespace MailBee.Mime
{
    public enum ImportRelatedFilesOptions
    {
        None,
        ImportFromUris
    }

    public class MailMessage
    {
        private readonly List<string> relatedFiles = new List<string>();

        internal string BodyHtmlText { get; set; } = "";

        internal List<string> Attachments { get; } = new List<string>();

        /// <summary>
        /// Embeds the local files that the HTML body's src attributes name (a file URI or a path of
        /// an existing file); their references become cid: links. Web addresses stay as they are.
        /// </summary>
        public void ImportRelatedFiles(ImportRelatedFilesOptions options)
        {
            if (options != ImportRelatedFilesOptions.ImportFromUris)
            {
                return;
            }
            BodyHtmlText = Regex.Replace(BodyHtmlText ?? "", "(src\\s*=\\s*[\"'])([^\"']+)([\"'])", match =>
            {
                string reference = match.Groups[2].Value;
                Uri uri;
                string path = Uri.TryCreate(reference, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : reference;
                if (uri != null && !uri.IsFile || !File.Exists(path))
                {
                    return match.Value;
                }
                relatedFiles.Add(path);
                return match.Groups[1].Value + "cid:related" + (relatedFiles.Count - 1) + match.Groups[3].Value;
            }, RegexOptions.IgnoreCase);
        }

        /// <summary>The System.Net.Mail message: a plain-text alternative made from the HTML (the Body, as Mono writes two AlternateViews beside attachments without their multipart/alternative header), the HTML with its related files, the attachments.</summary>
        internal System.Net.Mail.MailMessage ToNetMessage()
        {
            var message = new System.Net.Mail.MailMessage();
            string html = BodyHtmlText ?? "";
            message.Body = System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<br\\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", ""));
            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(html, null, MediaTypeNames.Text.Html);
            for (int i = 0; i < relatedFiles.Count; i++)
            {
                htmlView.LinkedResources.Add(new LinkedResource(relatedFiles[i]) { ContentId = "related" + i });
            }
            message.AlternateViews.Add(htmlView);
            foreach (string file in Attachments)
            {
                message.Attachments.Add(new Attachment(file));
            }
            return message;
        }
    }
}
