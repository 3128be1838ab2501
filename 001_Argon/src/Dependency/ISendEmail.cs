/*
 * Declares asynchronous email sending with optional recipient and subject, yielding an
 * EmailResult.
 */
using System;
using System.Threading.Tasks;

namespace Argon.Dependency
{
    public interface ISendEmail
    {
        Task<EmailResult> SendEmailAsync(String to = null, String subject = "");
    }
}
