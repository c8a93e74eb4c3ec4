/*
 * Checks the two pages outside the panels: the start page's frame set, and the navigation tree's
 * form, whose server and user stay in the session of one client's cookie.
 */
namespace HttpCompMgr.Tests;

[Collection("Site")]
public class PageTests(SiteFixture site)
{
    [Fact]
    public async Task StartPageHoldsBothFrames()
    {
        string html = await site.NewClient().GetStringAsync("Default.aspx");

        Assert.Contains("<frame name=\"nav\" src=\"pgNavTree.aspx\"", html);
        Assert.Contains("<frame name=\"panel\" src=\"pgQuery.aspx\"", html);
    }

    [Fact]
    public async Task NavTreeKeepsServerAndUserInTheSession()
    {
        HttpClient browser = site.NewClient();

        // The first request shows the localhost default; the one with a query string stores server
        // and user, so the later plain request shows them from the session.
        string first = await browser.GetStringAsync("pgNavTree.aspx");
        await browser.GetStringAsync("pgNavTree.aspx?server=srv01&user=admin");
        string later = await browser.GetStringAsync("pgNavTree.aspx");

        Assert.Contains("name=\"server\" value=\"localhost\"", first);
        Assert.Contains("name=\"server\" value=\"srv01\"", later);
        Assert.Contains("name=\"user\" value=\"admin\"", later);
        Assert.Contains("<a href=\"pgQuery.aspx?panel=Services\" target=\"panel\">", later);
    }
}
