// Stand-in for MailBee's process-wide settings (MailBee.Global).
namespace MailBee
{
    public static class Global
    {
        /// <summary>
        /// When true, a server on port 587 or 465 is spoken to over TLS (STARTTLS) and a server
        /// without a port on 25; otherwise plain SMTP on the port given.
        /// </summary>
        public static bool AutodetectPortAndSslMode { get; set; }
    }
}
