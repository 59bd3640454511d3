using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

/// <summary>
/// Class for providing Exchange services for email.
/// </summary>
internal sealed class ExchangeMailer : IMessageSender, IDisposable
{
    #region Fields

    private ExchangeService service;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ExchangeMailer"/> class.
    /// </summary>
    /// <param name="username">User name to use</param>
    /// <param name="password">Password to use</param>
    public ExchangeMailer(string username, string password)
    {
        // Self-signed Exchange certificates (untrusted root only) are accepted, as the callback below has it.
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallBack;
        // The service is fixed to the Exchange 2007 SP1 schema for every request.
        this.service = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
        // A blank user name leaves Credentials unset, so the service falls back to its default
        // credentials and the password is ignored.
        if (!string.IsNullOrWhiteSpace(username))
        {
            this.service.Credentials = new WebCredentials(username, password);
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the URL used to make EWS requests.
    /// </summary>
    /// <remarks>
    /// This URL is usually determined using the AutodiscoverUrl(String) 
    /// method. You can also set it manually if you know the exact URL for a service.
    /// </remarks>
    public System.Uri Url
    {
        // The service is created in the constructor and never cleared, so this null check has no
        // effect in practice.
        get { return (null != service ? service.Url : null); }
        set
        {
            if (null != service)
            {
                service.Url = value;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Retrieves the exchange web service URL for the specified email address.
    /// </summary>
    /// <remarks>
    /// This method calls the ExchangeService Autodiscover service 
    /// to obtain the user's Web Services URL and sets the value of the
    /// Url property to the Web Services URL returned by Autodiscover.
    /// </remarks>
    /// <param name="smtpAddress">The SMTP address.</param>
    public void AutodiscoverUrl(string smtpAddress)
    {
        // Autodiscover must run before Send, or Url must be set by hand, because the service has
        // no endpoint otherwise.
        this.service.AutodiscoverUrl(smtpAddress, RedirectionUrlValidationCallback);
    }

    /// <summary>
    /// Sends the specified message.
    /// </summary>
    /// <param name="email">Email to send</param>
    public void Send(EmailMessage2 email)
    {
        // IsHtml picks the body format, so HTML markup in a plain text body is shown as literal
        // text.
        var body = email.IsHtml ? BodyType.HTML : BodyType.Text;
        var msg = new EmailMessage(this.service);
        // Only To recipients are added; no Cc or Bcc recipients are set.
        msg.ToRecipients.AddRange(email.Recipients);
        msg.Subject = email.Subject;
        msg.Body = new MessageBody(body, email.Body);
        // Send transmits the message without keeping a copy in Sent Items.
        msg.Send();
    }

    /// <summary>
    /// Releases resources used by this instance.
    /// </summary>
    public void Dispose()
    {
    }

    #region Private Members

    /// <summary>
    /// Implements Certificate Callback.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="cert">Certificate</param>
    /// <param name="chain">Chain to evaluate</param>
    /// <param name="error">Errors in certificate</param>
    /// <returns>True if no errors.</returns>
    private static bool CertificateValidationCallBack(object sender,
                                                      System.Security.Cryptography.X509Certificates.X509Certificate cert,
                                                      System.Security.Cryptography.X509Certificates.X509Chain chain,
                                                      System.Net.Security.SslPolicyErrors error)
    {
        // If the certificate is a valid, signed certificate, return true.
        if (error == System.Net.Security.SslPolicyErrors.None)
        {
            return true;
        }

        // If there are errors in the certificate chain, look at each error to determine the cause.
        if ((error & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != 0)
        {
            if ((null != chain) && (null != chain.ChainStatus))
            {
                foreach (var status in chain.ChainStatus)
                {
                    // A status is allowed only when it is UntrustedRoot and the certificate's
                    // subject equals its issuer, which means it is self-signed.
                    if ((cert.Subject == cert.Issuer) && (status.Status == System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.UntrustedRoot))
                    {
                        // Self-signed certificates with an untrusted root are valid. 
                        continue;
                    }
                    else
                    {
                        if (status.Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError)
                        {
                            // If there are any other errors in the certificate chain, the certificate is invalid,
                            // so the method returns false.
                            return false;
                        }
                    }
                }
            }
            // When processing reaches this line, the only errors in the certificate chain are 
            // untrusted root errors for self-signed certificates.
            return true;
        }

        // In all other cases, return false.
        return false;
    }

    /// <summary>
    /// Implements Redirection callback.
    /// </summary>
    /// <param name="redirectionUrl">Redirection Url</param>
    /// <returns>True for SSL redirection</returns>
    private static bool RedirectionUrlValidationCallback(string redirectionUrl)
    {
        // The default for the validation callback is to reject the URL.
        bool result = false;

        // A string that is not an absolute URI throws UriFormatException here instead of returning
        // false.
        var redirectionUri = new System.Uri(redirectionUrl);

        // The redirection URL is considered valid if it is using HTTPS
        // to encrypt the authentication credentials. 
        if (redirectionUri.Scheme == "https")
        {
            result = true;
        }
        return result;
    }
    #endregion
    #endregion
}
