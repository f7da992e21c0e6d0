// Stand-in for MailBee's IMAP namespace (MailBee.ImapMail), which the desktop app imports but
// whose members it does not call.
namespace MailBee.ImapMail
{
    internal static class ImapMail
    {
    }
}
