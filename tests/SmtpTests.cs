/*
 * Sends mail through Smtp.SendAsync to an in-process test SMTP server and checks what arrived: the
 * subject, the To, Cc and Bcc lists, and the attachment's name in the raw message. A second fact
 * checks that an empty subject is rejected with ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using com.galnotia.sw.core.system.net;
using netDumbster.smtp;
using Xunit;

namespace BackEnd.Tests
{
    public class SmtpTests
    {
        [Fact]
        public async Task Smtp_SendsToRecipientsWithAttachment()
        {
            using (var Server = SimpleSmtpServer.Start())
            {
                // The port is the one the test server chose, passed as text, since SendAsync takes
                // host and port as strings.
                await Smtp.SendAsync(new[] { "one@example.org", "two@example.org" }, new[] { "cc@example.org" }, new[] { "bcc@example.org" },
                    "from@example.org", "Body text", "Monthly report", Peer.Host, Server.Configuration.Port.ToString(), "", "",
                    new List<Smtp.SmtpAttachment> { new Smtp.SmtpAttachment { Data = Encoding.UTF8.GetBytes("report data"), Name = "report.txt" } });

                // Single requires all the recipients to be served by one message, not one message
                // per address.
                var Message = Assert.Single(Server.ReceivedEmail);
                Assert.Equal("Monthly report", Message.Subject);
                Assert.Equal(new[] { "one@example.org", "two@example.org" }, Message.ToAddresses.Select(x => x.Address));
                Assert.Equal("cc@example.org", Assert.Single(Message.CcAddresses).Address);
                Assert.Equal("bcc@example.org", Assert.Single(Message.BccAddresses).Address);
                Assert.Contains("report.txt", Message.Data);
            }
        }

        [Fact]
        public async Task Smtp_EmptySubjectThrows()
        {
            // Only the subject is blank here; the recipient lists are empty arrays, not null.
            await Assert.ThrowsAsync<ArgumentNullException>(() => Smtp.SendAsync(new string[0], new string[0], new string[0], "from@example.org", "Body text", "", "localhost", "25", "", ""));
        }
    }
}
