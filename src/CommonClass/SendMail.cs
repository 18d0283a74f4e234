/*
 * Sends a plain-text, normal-priority message to one recipient with an optional single Bcc and Cc,
 * using an SmtpClient given no host or credentials in code.
 */
using System.Net.Mail;

namespace CommonClass
{
    public class SendMail
    {
        public static void SendMailMessage(string from, string to, string bcc, string cc, string subject, string body)
        {
            using MailMessage message = new MailMessage();
            message.From = new MailAddress(from);
            message.To.Add(new MailAddress(to));
            // A null or empty bcc or cc is skipped, and any other value must be one address that
            // MailAddress accepts.
            if ((bcc != null) && (bcc != string.Empty))
            {
                message.Bcc.Add(new MailAddress(bcc));
            }
            if ((cc != null) && (cc != string.Empty))
            {
                message.CC.Add(new MailAddress(cc));
            }
            message.Subject = subject;
            message.Body = body;
            message.IsBodyHtml = false;
            message.Priority = MailPriority.Normal;
            using SmtpClient client = new SmtpClient();
            client.Send(message);
        }
    }
}
