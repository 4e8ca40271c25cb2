using System.Net.Mail;

namespace renrelio.vbecs.DAL.HL7.OpenLibrary
{
    /// <summary>
    /// A plain-text e-mail sent by the HL7 interface; a failure to send is thrown to the caller.
    /// </summary>
    public class HL7MailMessage
    {
        public void SendMessage(string toAddress, string fromAddress, string subject, string body, string smtpServer)
        {
            using (SmtpClient client = new SmtpClient(smtpServer))
            using (MailMessage message = new MailMessage(fromAddress, toAddress, subject, body))
                client.Send(message);
        }
    }
}
