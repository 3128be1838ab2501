// Host stand-in: the device services that the Android head registers for the app's DependencyService calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Argon.Dependency;

namespace Argon.Host
{
    /// <summary>The head stops when the app asks to close: the start program exits.</summary>
    sealed class CloseApplication : ICloseApplication
    {
        public event EventHandler Requested;

        public void closeApplication() => Requested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Sizes at density 1, as on a screen without scaling.</summary>
    sealed class ScaleSize : IScaleSize
    {
        public float GetScaledSize(float size) => size;

        public float GetDesity() => 1;
    }

    /// <summary>Keeps each mail the app hands to the device's mail app.</summary>
    sealed class SendEmail : ISendEmail
    {
        public List<(string To, string Subject)> Sent { get; } = new List<(string, string)>();

        public Task<EmailResult> SendEmailAsync(string to = null, string subject = "")
        {
            Sent.Add((to, subject));
            Console.WriteLine("[device] mail to " + to + ": " + subject);
            return Task.FromResult(EmailResult.Sent);
        }
    }
}
