/*
 * Sends email through one SmtpClient configured at construction, attaching credentials only when a
 * non-blank user name is given. Each Send builds a message from the configured sender address, a
 * display name made from the software title, and the caller's recipients, subject, body and HTML
 * flag. Dispose releases the client, so Send must not follow it.
 */
using System;
using System.Net;
using System.Net.Mail;
using LORRIRIA.Properties;
using LORRIRIA.PrivateLabel;

internal sealed class EmailSender : IMessageSender, IDisposable
{
	private SmtpClient smtpClient;

	private readonly string senderName = string.Concat(PrivateLabel.LabelingInformation.SoftwareTitle, StringResolver.GetString(1311445800));

	public EmailSender(string host, int port, bool enableSsl, string userName, string password)
	{
		smtpClient = new SmtpClient(host, port);
		smtpClient.EnableSsl = enableSsl;
		if (!string.IsNullOrWhiteSpace(userName))
		{
			smtpClient.Credentials = new NetworkCredential(userName, password);
		}
	}

	public void Send(EmailMessage2 message)
	{
		MailMessage mailMessage = new MailMessage();
		mailMessage.From = new MailAddress(Settings.Default.MailFrom, senderName);
		foreach (string recipient in message.Recipients)
		{
			mailMessage.To.Add(recipient);
		}
		mailMessage.Subject = message.Subject;
		mailMessage.Body = message.Body;
		mailMessage.IsBodyHtml = message.IsHtml;
		smtpClient.Send(mailMessage);
	}

	public void Dispose()
	{
		smtpClient.Dispose();
	}
}
