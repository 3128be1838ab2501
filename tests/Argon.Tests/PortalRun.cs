using System;
using Microsoft.AspNetCore.Builder;
using PortalStub;

namespace Argon.Tests
{
    /// <summary>The portal stand-in, started in this process on a free loopback port.</summary>
    public sealed class PortalRun : IDisposable
    {
        readonly WebApplication app;

        public PortalRun()
        {
            // Port 0 lets the system pick a free port, so runs never collide on a fixed port.
            app = PortalStub.Portal.Create(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().GetAwaiter().GetResult();
            // The port is known only after start, so the URL is read from the running app.
            Url = PortalStub.Portal.BaseUrl(app);
        }

        public string Url { get; }

        public PortalState State => PortalStub.Portal.State(app);

        /// <summary>
        /// Blocks until the portal has stopped.
        /// </summary>
        public void Dispose() => app.StopAsync().GetAwaiter().GetResult();
    }
}
