/*
 * Gives the test classes of the Site collection one running copy of the site, each test making its
 * browsers with NewClient against the base address found here.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace HttpCompMgr.Tests;

// Starts the site through run.sh on free ports, waits until it answers, and stops it at the end.
public sealed class SiteFixture : IDisposable
{
    private readonly Process m_Site;

    public Uri BaseAddress { get; }

    public SiteFixture()
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the build output until it reaches the folder that holds run.sh.
        while (!File.Exists(Path.Combine(root, "run.sh")))
        {
            root = Path.GetDirectoryName(root)!;
        }
        // Binding to port 0 lets the system pick two free ports; both listeners are stopped before
        // the site starts so that it can bind those ports itself.
        TcpListener site = new(IPAddress.Loopback, 0), fastCgi = new(IPAddress.Loopback, 0);
        site.Start();
        fastCgi.Start();
        int port = ((IPEndPoint)site.LocalEndpoint).Port;
        BaseAddress = new Uri($"http://127.0.0.1:{port}/");
        ProcessStartInfo start = new("bash", "run.sh") { WorkingDirectory = root };
        start.Environment["PORT"] = port.ToString();
        start.Environment["FCGI_PORT"] = ((IPEndPoint)fastCgi.LocalEndpoint).Port.ToString();
        site.Stop();
        fastCgi.Stop();
        m_Site = Process.Start(start)!;

        using HttpClient client = NewClient();
        // Polls once a second for at most five minutes and gives up early when run.sh has already
        // exited.
        DateTime end = DateTime.Now.AddMinutes(5);
        while (!Answers(client))
        {
            if (m_Site.HasExited || DateTime.Now > end)
            {
                // Stops the started process before the failure is reported.
                Dispose();
                throw new InvalidOperationException("The site did not start");
            }
            Thread.Sleep(1000);
        }
    }

    // A browser of its own: its own session cookie.
    public HttpClient NewClient() => new() { BaseAddress = BaseAddress };

    private static bool Answers(HttpClient client)
    {
        try
        {
            // A refused connection surfaces through Result as an AggregateException; an error
            // status counts as not answering too.
            return client.GetAsync("Default.aspx").Result.IsSuccessStatusCode;
        }
        catch (AggregateException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        // The kill command lets run.sh end on its own; after ten seconds without exit the whole
        // process tree is killed.
        Process.Start("kill", m_Site.Id.ToString()).WaitForExit();
        if (!m_Site.WaitForExit(10000))
        {
            m_Site.Kill(entireProcessTree: true);
        }
    }
}

/// <summary>
/// Every class marked with this collection shares the one fixture, so the site starts once and the
/// tests run one after another against the same state.
/// </summary>
[CollectionDefinition("Site")]
public class SiteCollection : ICollectionFixture<SiteFixture>
{
}
