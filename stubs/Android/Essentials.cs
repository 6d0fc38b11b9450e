// Stand-in for the device part of Xamarin.Essentials that the app calls (its netstandard build
// throws for it), written for this project: the e-mail composer prints the mail it would open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailBodyFormat BodyFormat { get; set; }

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        /// <summary>Prints the mail the composer would open, with each attachment's path and size.</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine("MAIL " + message.Subject + " | " + message.Body + " | attachments: " +
                string.Join(", ", message.Attachments.Select(a => a.FullPath + " (" + new FileInfo(a.FullPath).Length + " bytes)")));
            return Task.CompletedTask;
        }
    }
}
