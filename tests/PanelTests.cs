/*
 * Drives the panel page as a browser would: it reads tables, follows the links that call service
 * methods, posts the environment form and switches the session server. All classes of the Site
 * collection share one running site, so a change made here, such as the Spooler's state, stays
 * visible to later tests.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace HttpCompMgr.Tests;

[Collection("Site")]
public class PanelTests(SiteFixture site)
{
    /// <summary>
    /// Takes up to three cells after the cell holding the name in the same row, keeps each cell's
    /// text before its first tag and joins them with '|': a row of EventLog, Windows Event Log,
    /// Running and Auto gives "Windows Event Log|Running|Auto".
    /// </summary>
    private static string Row(string html, string name) =>
        string.Join("|", Regex.Match(html, $"<td>{name}</td>(.*?)</tr>", RegexOptions.Singleline)
            .Groups[1].Value.Split("<td>").Skip(1).Take(3).Select(td => td.Split('<')[0]));

    // The href of a row's link, as a browser follows it.
    private static string Link(string html, string name, string action) =>
        WebUtility.HtmlDecode(Regex.Match(html, $"href=\"([^\"]*{name}&quot;[^\"]*action={action}[^\"]*)\"").Groups[1].Value);

    [Fact]
    public async Task ServicesPanelShowsTheStateAskedFor()
    {
        HttpClient browser = site.NewClient();

        string running = await browser.GetStringAsync("pgQuery.aspx?panel=Services");
        // %40State is the URL-encoded key @State; without it the panel lists running services
        // only, as the assertions below show.
        string stopped = await browser.GetStringAsync("pgQuery.aspx?panel=Services&%40State=Stopped");

        Assert.Equal("Windows Event Log|Running|Auto", Row(running, "EventLog"));
        Assert.DoesNotContain("<td>Fax</td>", running);
        Assert.Equal("Fax|Stopped|Manual", Row(stopped, "Fax"));
        Assert.DoesNotContain("<td>EventLog</td>", stopped);
    }

    [Fact]
    public async Task ServiceMethodsChangeTheService()
    {
        HttpClient browser = site.NewClient();
        string stop = Link(await browser.GetStringAsync("pgQuery.aspx?panel=Services"), "Spooler", "StopService");

        string afterStop = await browser.GetStringAsync(stop);
        string stopped = await browser.GetStringAsync("pgQuery.aspx?panel=Services&%40State=Stopped");
        // The Spooler is stopped by now, so the same link gets return code 6, which the page shows
        // as its decoded message.
        string stopAgain = await browser.GetStringAsync(stop);
        string disable = Link(stopped, "Spooler", "ChangeStartMode[^\"]*Disabled");
        string afterDisable = await browser.GetStringAsync(disable);

        Assert.DoesNotContain("<td>Spooler</td>", afterStop);
        Assert.DoesNotContain("class=\"error\"", afterStop);
        Assert.Equal("Print Spooler|Stopped|Auto", Row(stopped, "Spooler"));
        Assert.Contains("<p class=\"error\">The service has not been started.</p>", stopAgain);
        Assert.Equal("Print Spooler|Stopped|Disabled", Row(afterDisable, "Spooler"));
    }

    [Fact]
    public async Task EnvironmentFormUpdatesTheValue()
    {
        HttpClient browser = site.NewClient();
        string form = await browser.GetStringAsync("pgQuery.aspx?panel=Environment");
        Dictionary<string, string> fields = Regex.Matches(form, "<input (?:type=\"hidden\" )?name=\"([^\"]*)\" value=\"([^\"]*)\"")
            .ToDictionary(m => WebUtility.HtmlDecode(m.Groups[1].Value), m => WebUtility.HtmlDecode(m.Groups[2].Value));
        string temp = fields.Keys.Single(k => k.Contains("\"TEMP\""));
        // A backslash and an apostrophe check that the value survives the quoting of the UPDATE
        // statement and comes back unchanged.
        fields[temp] = @"D:\Temp's";

        await browser.PostAsync("pgQuery.aspx?panel=Environment", new FormUrlEncodedContent(fields));
        string after = await browser.GetStringAsync("pgQuery.aspx?panel=Environment");

        Assert.Contains(@"value=""D:\Temp's""", after);
        // Another variable of the form keeps its old value.
        Assert.Contains("value=\"Windows_NT\"", after);
    }

    [Fact]
    public async Task PanelFailsWhenTheSessionServerIsAnotherHost()
    {
        HttpClient browser = site.NewClient();

        HttpResponseMessage local = await browser.GetAsync("pgQuery.aspx?panel=Services");
        // Pointing the session at another host makes the connection refuse to open, which the page
        // answers with a server error.
        await browser.GetStringAsync("pgNavTree.aspx?server=unreachable-host");
        HttpResponseMessage remote = await browser.GetAsync("pgQuery.aspx?panel=Services");

        Assert.Equal(HttpStatusCode.OK, local.StatusCode);
        Assert.Equal(HttpStatusCode.InternalServerError, remote.StatusCode);
    }
}
