// Stand-in for MailBee's SMTP component (MailBee.SmtpMail): builds the message and sends it
// through System.Net.Mail.SmtpClient to the first server of SmtpServers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace MailBee.SmtpMail
{
    public class SmtpServer
    {
        public SmtpServer(string name)
        {
            Name = name;
        }

        public SmtpServer(string name, string accountName, string password)
        {
            Name = name;
            AccountName = accountName;
            Password = password;
        }

        public string Name { get; }

        public string AccountName { get; }

        public string Password { get; }

        /// <summary>0 leaves the port to AutodetectPortAndSslMode (25).</summary>
        public int Port { get; set; }
    }

    public class SmtpServerCollection : List<SmtpServer>
    {
    }

    public class EmailAddress
    {
        internal MailAddress Address { get; private set; }

        /// <summary>"Name &lt;address&gt;" or a plain address.</summary>
        public string AsString
        {
            get { return Address?.ToString() ?? ""; }
            set { Address = new MailAddress(value); }
        }
    }

    public class EmailAddressCollection
    {
        internal MailAddressCollection Addresses { get; } = new MailAddressCollection();

        /// <summary>One address, or several separated by commas.</summary>
        public void Add(string addresses)
        {
            Addresses.Add(addresses);
        }
    }

    public class Smtp : IDisposable
    {
        public SmtpServerCollection SmtpServers { get; } = new SmtpServerCollection();

        public EmailAddress From { get; } = new EmailAddress();

        public EmailAddressCollection To { get; } = new EmailAddressCollection();

        public EmailAddressCollection Cc { get; } = new EmailAddressCollection();

        public EmailAddressCollection Bcc { get; } = new EmailAddressCollection();

        public string Subject { get; set; } = "";

        public MailBee.Mime.MailMessage Message { get; } = new MailBee.Mime.MailMessage();

        public string BodyHtmlText
        {
            get { return Message.BodyHtmlText; }
            set { Message.BodyHtmlText = value; }
        }

        /// <summary>A missing file throws at once, as the caller expects.</summary>
        public void AddAttachment(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("Attachment not found: " + filename, filename);
            }
            Message.Attachments.Add(filename);
        }

        public bool Send()
        {
            if (SmtpServers.Count == 0)
            {
                throw new InvalidOperationException("No SMTP server was given.");
            }
            SmtpServer server = SmtpServers[0];
            int port = server.Port > 0 ? server.Port : 25;
            // Unlike MailBee's Smtp, which keeps a connection that Dispose closes, this Send
            // builds a fresh message from Message and opens its own SmtpClient each time, then
            // disposes both before returning.
            using (System.Net.Mail.MailMessage message = Message.ToNetMessage())
            using (var client = new SmtpClient(server.Name, port))
            {
                message.From = From.Address;
                message.Subject = Subject;
                foreach (MailAddress address in To.Addresses) { message.To.Add(address); }
                foreach (MailAddress address in Cc.Addresses) { message.CC.Add(address); }
                foreach (MailAddress address in Bcc.Addresses) { message.Bcc.Add(address); }
                client.EnableSsl = MailBee.Global.AutodetectPortAndSslMode && (port == 587 || port == 465);
                if (!string.IsNullOrEmpty(server.AccountName))
                {
                    client.Credentials = new NetworkCredential(server.AccountName, server.Password);
                }
                client.Send(message);
            }
            return true;
        }

        /// <summary>
        /// The body is empty because Send leaves no open connection or message behind.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
