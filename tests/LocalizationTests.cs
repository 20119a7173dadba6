/*
 * Checks how LocalizationManager looks up keys and fills in arguments, and how localized Text and
 * Dropdown components follow a change of LocalizationManager.Language. It also covers the
 * fallbacks for unknown keys and missing languages, and runs Downloader against a local HTTP
 * listener on a free port. The tests change static state (the language, the current culture and
 * Downloader's OnNetworkReady event), so each one restores it in a finally block.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizationTests
{
    [Fact]
    public void LocalizeFillsTheArgumentsFromTheCsv()
    {
        // The three arguments fill the key's placeholders in order.
        Assert.Equal("Runs: 2, best floor: 3, best score: 40", LocalizationManager.Localize("journal_common_progress", "2", "3", "40"));
    }

    [Fact]
    public void LocalizedTextAndDropdownFollowALanguageChange()
    {
        Session game = Fixture.NewGame();
        Text text = game.scene.Get<Text>("localized-text");
        Dropdown dropdown = game.scene.Get<Dropdown>("language-dropdown");
        Assert.Equal("Trap", text.text);
        Assert.Equal(("English", "Russian"), (dropdown.captionText.text, dropdown.options[1].text));
        try
        {
            // No Russian column: every text falls back to its key.
            LocalizationManager.Language = "Russian";
            Assert.Equal("trap_header", text.text);
            Assert.Equal(("language_english", "language_russian"), (dropdown.captionText.text, dropdown.options[1].text));
            // An option without a key, selected: the caption shows its own text.
            dropdown.options.Add(new Dropdown.OptionData("Deutsch"));
            dropdown.value = 2;
            LocalizationManager.Language = "English";
            Assert.Equal(("Deutsch", "Russian"), (dropdown.captionText.text, dropdown.options[1].text));
        }
        finally
        {
            // Restored in finally so a failed assertion cannot leave later tests in Russian.
            LocalizationManager.Language = "English";
        }
        Assert.Equal("Trap", text.text);
    }

    [Fact]
    public void UnknownKeysComeBackAsTheyAreAndNumbersIgnoreTheCulture()
    {
        // An unknown key is used as the format string itself.
        Assert.Equal("Score: 4", LocalizationManager.Localize("Score: {0}", 4));
        Assert.Equal(string.Empty, LocalizationManager.Localize(null));
        CultureInfo before = CultureInfo.CurrentCulture;
        // InvariantCulture is read-only, so a clone is changed to use a comma as the decimal mark.
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        try
        {
            CultureInfo.CurrentCulture = comma;
            // 0.5 is still written with a point, so numbers are formatted without regard to the
            // current culture.
            Assert.Equal("Music volume: 0.5", LocalizationManager.Localize("settings_volume_music", 0.5f));
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a free port; the listener is stopped at once so the number
        // can be reused.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Downloads from the URL, counting OnNetworkReady; the callback's WWW comes back.
    /// </summary>
    static (WWW www, int ready) Download(string url)
    {
        int ready = 0;
        WWW result = null;
        Action onReady = () => ready++;
        // The handler is removed in finally so the count belongs to this call alone.
        Downloader.OnNetworkReady += onReady;
        try
        {
            // The result is read as soon as Download returns, so the tests rely on the callback
            // having run by then.
            Downloader.Download(url, www => result = www);
        }
        finally
        {
            Downloader.OnNetworkReady -= onReady;
        }
        return (result, ready);
    }

    [Fact]
    public async Task DownloaderHandsTheTextToTheCallbackAndRaisesNetworkReady()
    {
        int port = FreePort();
        using HttpListener server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // Answers exactly one request with a two-line CSV body.
        Task serve = Task.Run(async () =>
        {
            HttpListenerContext context = await server.GetContextAsync();
            byte[] body = Encoding.UTF8.GetBytes("Key,English\nhello,Hello");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });

        (WWW www, int ready) = Download($"http://127.0.0.1:{port}/sheet.csv");

        // WaitAsync throws after five seconds, so a request that never arrives fails the test
        // instead of hanging it.
        await serve.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Null(www.error);
        Assert.Equal("Key,English\nhello,Hello", www.text);
        // A successful download raises OnNetworkReady once.
        Assert.Equal(1, ready);
    }

    [Fact]
    public void DownloadFromAClosedPortCallsBackWithAnErrorAndNoNetworkReady()
    {
        (WWW www, int ready) = Download($"http://127.0.0.1:{FreePort()}/sheet.csv");

        // Nothing listens on the freshly freed port, so the callback still runs, but with an error
        // set.
        Assert.NotNull(www);
        Assert.NotNull(www.error);
        Assert.Equal(0, ready);
    }
}
