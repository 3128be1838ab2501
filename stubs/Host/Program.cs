// Host stand-in's start: loads the app headless and prints what a user would see.
using System;
using System.Threading;
using Argon.Host;

string portal = Environment.GetEnvironmentVariable("ARGON_PORTAL");
string data = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--portal") portal = args[i + 1];
    else if (args[i] == "--data") data = args[i + 1];
}

var host = HeadlessHost.Start(portal, data);
var stop = false;
Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };
new Thread(() => { while (Console.In.ReadLine() != null) { } stop = true; }) { IsBackground = true }.Start();

string last = null;
var alerts = 0;
// Every alert is answered at once with its cancel button, where a device waits for the user to tap
// one.
host.AnswerAlert = alert => false;
while (!stop && !host.CloseRequested)
{
    if (host.Loop.RunOne(TimeSpan.FromMilliseconds(100)))
        continue;
    for (; alerts < host.Alerts.Count; alerts++)
        Console.WriteLine(host.Alerts[alerts]);
    var menu = host.OpenMenu;
    var screen = HeadlessHost.Describe(host.VisiblePage) + (menu != null ? HeadlessHost.Describe(menu) : "");
    if (screen != last)
        Console.Write(last = screen);
}
if (host.CloseRequested)
    Console.WriteLine("[device] the app asked to close");
host.Dispose();
