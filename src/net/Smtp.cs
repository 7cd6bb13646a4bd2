/*
 * Sends one email over SMTP. It builds a client from the host, port and optional credentials,
 * assembles a message with recipients and in-memory attachments, and awaits delivery. Unlike the
 * other helpers it does not catch exceptions, so validation, address and send failures reach the
 * caller.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Net.Mail;
using System.Net;
using System.Linq;
using System.Collections.Generic;

namespace com.galnotia.sw.core.system.net
{
    public static class Smtp
    {
        public static async Task SendAsync(string[] to, string[] cc, string[] bcc, string from, string message, string subject, string host, string port, string userId, string password, IList<SmtpAttachment> attachments = null)
        {
            // A blank sender, body or subject throws ArgumentNullException before any connection
            // is attempted.
            if (string.IsNullOrWhiteSpace(from) || string.IsNullOrWhiteSpace(message) || string.IsNullOrWhiteSpace(subject))
                throw new ArgumentNullException();

            using (var smtpClient = new SmtpClient())
            {
                smtpClient.Host = host;
                // Port text that is not numeric throws FormatException.
                smtpClient.Port = int.Parse(port);
                // Credentials are set only when both the user id and the password are non-blank;
                // otherwise the client's defaults apply.
                if (!string.IsNullOrWhiteSpace(userId) && !string.IsNullOrWhiteSpace(password))
                    smtpClient.Credentials = new NetworkCredential(userId, password);

                // The sender always gets the fixed display name shown here.
                var fromAddress = new MailAddress(from, "Reports Engine");
                // The to, cc and bcc arrays must not be null; pass empty arrays when there are no
                // recipients. Select is lazy, so a malformed address throws only when the loops
                // below add recipients.
                IEnumerable<MailAddress> toAddresses = to.Select(str => new MailAddress(str));
                IEnumerable<MailAddress> ccAddresses = cc.Select(str => new MailAddress(str));
                IEnumerable<MailAddress> bccAddresses = bcc.Select(str => new MailAddress(str));

                using (var mailMessage = new MailMessage())
                {
                    mailMessage.Body = message;
                    mailMessage.Subject = subject;
                    mailMessage.From = fromAddress;
                    foreach (MailAddress toAddr in toAddresses)
                        mailMessage.To.Add(toAddr);
                    foreach (MailAddress ccAddr in ccAddresses)
                        mailMessage.CC.Add(ccAddr);
                    foreach (MailAddress bccAddr in bccAddresses)
                        mailMessage.Bcc.Add(bccAddr);

                    if (attachments != null && attachments.Any())
                    {
                        foreach (var attachment in attachments)
                        {
                            // Each attachment reads from a stream over its Data bytes and is named
                            // by Name alone. Disposing the message at the end of the using block
                            // also disposes these attachments.
                            var mailAttachment = new Attachment(new MemoryStream(attachment.Data), $"{attachment.Name}");
                            mailMessage.Attachments.Add(mailAttachment);
                        }
                    }

                    // Awaited inside both using blocks so the client and the message stay alive
                    // until sending finishes.
                    await smtpClient.SendMailAsync(mailMessage);
                }
            }
        }

        public class SmtpAttachment
        {
            public byte[] Data { get; set; }
            public string Extension { get; set; }
            public string Name { get; set; }
        }
    }
}
