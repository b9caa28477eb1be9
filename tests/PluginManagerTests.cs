/*
 * Tests for the plugin utilities: the localization manager that finds the consent region from a
 * geo IP request, the logger's gates and prefixes, device ids, RSA signature checks and string
 * helpers. Tests route the geo request by setting HttpClient.DefaultProxy, either to a local
 * server that answers with a country or to a listener that holds the request until Answer, so the
 * timeout comes first. The constructor resets the logger, clears cached native ids by reflection
 * and counts ready events. Dispose puts back the app identifier, the proxy and the culture before
 * the base cleanup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using PM.Utils;
using Stubs.Server;
using UnityEngine;
using Xunit;

public class PluginManagerTests : Scene, System.IDisposable
{
    /// <summary>
    /// Read once when the type loads, so Dispose can put back the process-wide proxy each test
    /// replaces.
    /// </summary>
    static readonly IWebProxy systemProxy = HttpClient.DefaultProxy;
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    /// <summary>
    /// Number of ready events this instance saw; the tests expect exactly one, even after a late
    /// answer.
    /// </summary>
    int ready;

    public PluginManagerTests()
    {
        PMLogger.DEBUG = false;
        PMLogger.LogLevel = PMLogLevel.NORMAL;
        foreach (var name in new[] { "valtaroId", "advertisingId", "idForVendor" })
            typeof(PMNativeUtils).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // The event is static, so handlers from earlier test instances stay attached, but each one
        // counts only into its own instance's field.
        PMLocalizationManager.LocalizationManagerReadyEvent += () => ready++;
    }

    public new void Dispose()
    {
        Application.identifier = "com.example.parking";
        HttpClient.DefaultProxy = systemProxy;
        Region(culture.Name);
        base.Dispose();
    }

    static void Region(string name)
    {
        CultureInfo.CurrentCulture = new CultureInfo(name);
        // Clears the cached culture data so the device region is read again from the new culture,
        // giving "US" for en-US.
        CultureInfo.CurrentCulture.ClearCachedData();
    }

    static ReplacementServer GeoServer(string country)
    {
        var countries = new Dictionary<string, string>();
        // A null country leaves the map empty, and the manager then reports "Unknown".
        if (country != null)
            countries["127.0.0."] = country;
        var server = new ReplacementServer(countries, ".");
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        return server;
    }

    // A proxy that takes the geo request and answers only through Answer, so the timeout comes first.
    static TcpListener HeldProxy()
    {
        // Port 0 lets the system pick a free port, which the proxy address then uses.
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        return proxy;
    }

    static void Answer(TcpListener proxy, string country)
    {
        var accepted = proxy.AcceptTcpClientAsync();
        Assert.True(accepted.Wait(5000));
        using var client = accepted.Result;
        var stream = client.GetStream();
        stream.ReadTimeout = 5000;
        var reader = new StreamReader(stream);
        // Reads and discards request lines up to the blank line that ends the headers before
        // writing the reply.
        while (!string.IsNullOrEmpty(reader.ReadLine()))
        {
        }
        var body = "{\"country\": \"" + country + "\"}";
        // Content-Length uses body.Length, which counts bytes here because the body is ASCII.
        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
    }

    static bool WaitUntilReady()
    {
        return Host.StepUntil(() => PMLocalizationManager.IsReady, 5000, 1e-4f);
    }

    [Fact]
    public void ConsentRegionComesFromTheGeoCountryAndIsReportedOnce()
    {
        Region("en-US");
        using var server = GeoServer("DE");
        Assert.False(PMLocalizationManager.IsInEu);
        Assert.False(PMLocalizationManager.IsReadyForConsent);
        Assert.Equal("", PMLocalizationManager.MccCode);
        Assert.Equal("US", PMLocalizationManager.DeviceRegion);
        Assert.True(WaitUntilReady());
        // Five more seconds pass, to show the ready event does not fire a second time.
        Host.Step(5f);
        Assert.Equal(1, ready);
        Assert.Equal("DE", PMLocalizationManager.CountryByIp);
        Assert.True(PMLocalizationManager.IsInEu);
        Assert.True(PMLocalizationManager.IsReadyForConsent);
    }

    [Theory]
    [InlineData("US", "en-GB", "US", false)]
    [InlineData(null, "en-GB", "Unknown", true)]
    [InlineData(null, "en-US", "Unknown", false)]
    public void DeviceRegionCountsOnlyAfterTheGeoCountryIsUnknown(string answer, string region, string country, bool inEu)
    {
        Region(region);
        using var server = GeoServer(answer);
        Assert.False(PMLocalizationManager.IsInEu);
        Assert.True(WaitUntilReady());
        Assert.Equal(country, PMLocalizationManager.CountryByIp);
        Assert.Equal(inEu, PMLocalizationManager.IsInEu);
    }

    [Fact]
    public void TimeoutReportsTheDeviceRegionOnceAndDropsTheLateAnswer()
    {
        Region("en-GB");
        using var proxy = HeldProxy();
        Assert.False(PMLocalizationManager.IsInEu);
        // No answer comes, so the timeout reports the device region GB and fires ready once.
        Host.Step(3f);
        Assert.Equal(1, ready);
        Assert.Equal("GB", PMLocalizationManager.CountryByIp);
        Assert.True(PMLocalizationManager.IsInEu);
        Assert.True(PMLocalizationManager.IsReadyForConsent);
        var manager = typeof(PMLocalizationManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // Private request object, read so the test can wait until the late answer has been
        // received.
        var www = (WWW)typeof(PMLocalizationManager).GetField("_IPWWW", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
        // The late "US" answer changes neither the country nor the ready count.
        Answer(proxy, "US");
        Assert.True(Host.StepUntil(() => www.isDone, 5000, 1e-4f));
        Host.Step();
        Assert.Equal(1, ready);
        Assert.Equal("GB", PMLocalizationManager.CountryByIp);
        Assert.True(PMLocalizationManager.IsInEu);
    }

    [Theory]
    [InlineData("2.5", 2.5f)]
    [InlineData("soon", 5f)]
    [InlineData("", 5f)]
    public void TimeoutIsParsedOrDefaultsToFiveSeconds(string value, float seconds)
    {
        Region("en-US");
        // "2.5" parses under en-US; "soon" and an empty value fall back to 5 seconds.
        typeof(PluginManager).GetField("parameters", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, new Dictionary<string, object> { { "PM_LOCALIZATION_TIMEOUT", value } });
        using var proxy = HeldProxy();
        Assert.False(PMLocalizationManager.IsReady);
        // Steps to just before and just after the expected timeout, so both sides of the boundary
        // are checked.
        Host.Step(seconds - 0.1f);
        Assert.False(PMLocalizationManager.IsReady);
        Host.Step(0.2f);
        Assert.True(PMLocalizationManager.IsReady);
    }

    /// <summary>
    /// Calls each overload once, with source either a GameObject or null.
    /// </summary>
    static void LogEach(Object source)
    {
        PMLogger.Log("plain");
        PMLogger.Log("low", PMLogLevel.LOW);
        PMLogger.Log("high", PMLogLevel.HIGH);
        PMLogger.Log("object", source);
        PMLogger.Log("lowObject", PMLogLevel.LOW, source);
        PMLogger.Log("highObject", PMLogLevel.HIGH, source);
        PMLogger.LogWarning("warning", source);
        PMLogger.LogWarning("warn");
        PMLogger.LogStackTrace("trace");
    }

    [Fact]
    public void LoggerWritesEachOverloadWithItsPrefix()
    {
        PMLogger.DEBUG = true;
        // DEBUG with LOW lets every overload through.
        PMLogger.LogLevel = PMLogLevel.LOW;
        LogEach(new GameObject());
        LogEach(null);
        Assert.Equal(new[]
        {
            "Log: LOG INFO : plain", "Log: LOG INFO : low", "Log: LOG INFO : high",
            "Log: LOG INFO : UnityEngine.GameObject : object", "Log: LOG INFO : UnityEngine.GameObject : lowObject",
            "Log: LOG INFO : UnityEngine.GameObject : highObject", "Warning: LOG WARN : UnityEngine.GameObject : warning",
            "Warning: LOG WARN : warn", "Log: -----------START STACK TRACE :: trace--------------",
        }, Host.Logs.Take(9));
        // The stack trace fills entries 9 and 10, so the null-source run starts at 11, and its
        // lines drop the type part.
        Assert.Contains(nameof(LogEach), Host.Logs[9]);
        var plain = new[] { "plain", "low", "high", "object", "lowObject", "highObject" }.Select(m => "Log: LOG INFO : " + m);
        Assert.Equal(plain.Append("Warning: LOG WARN : warning").Append("Warning: LOG WARN : warn"), Host.Logs.Skip(11).Take(8));
    }

    [Theory]
    [InlineData(false, PMLogLevel.LOW, "")]
    [InlineData(true, PMLogLevel.NORMAL, "plain high object highObject warning warn trace")]
    [InlineData(true, PMLogLevel.HIGH, "high highObject warning warn trace")]
    public void LoggerOverloadsAreGatedByDebugAndLevel(bool debug, PMLogLevel level, string written)
    {
        PMLogger.DEBUG = debug;
        PMLogger.LogLevel = level;
        LogEach(new GameObject());
        // Keeps the last word of each logger line, trimming the trace banner's dashes. NORMAL
        // drops the LOW calls, HIGH also drops the plain and object ones, warnings and the trace
        // pass at both, and DEBUG off writes nothing.
        var messages = Host.Logs.Where(l => l.Contains("LOG ") || l.Contains("START STACK")).Select(l => l.Split(' ').Last().TrimEnd('-'));
        Assert.Equal(written, string.Join(" ", messages));
    }

    static string MD5Hex(string text)
    {
        return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    [Fact]
    public void ValtaroIdHashesTheAppIdAndStaysCached()
    {
        Assert.Equal("", PMNativeUtils.GetMCC());
        Assert.Equal("ABBA", PMNativeUtils.GetAdvertisingId());
        Assert.Equal("ABBA", PMNativeUtils.GetIdForVendor());
        Assert.Equal(PMDeviceType.Unknown, PMNativeUtils.GetDeviceType());
        Assert.Empty(PMNativeUtils.GetPlistDict("Info"));
        // Expected id: the MD5 hex of the identifier's first two segments followed by the MD5 hex
        // of the identifier plus the vendor id "ABBA".
        var id = MD5Hex("com.example" + MD5Hex("com.example.parking" + "ABBA"));
        Assert.Equal(id, PMNativeUtils.GetValtaroId());
        // The id is cached, so changing the identifier afterwards leaves it unchanged.
        Application.identifier = "com.valtarogames.DancingBall";
        Assert.Equal(id, PMNativeUtils.GetValtaroId());
    }

    [Theory]
    [InlineData("a..b", "a.b")]
    [InlineData("single", "single")]
    [InlineData("com.valtarogames.DancingBall", null)]
    public void ValtaroIdHashesTheFirstTwoSegmentsOrUsesTheVendorId(string identifier, string prefix)
    {
        Application.identifier = identifier;
        // Empty segments are skipped ("a..b" gives "a.b"), a single segment is used alone, and the
        // third identifier makes the vendor id itself the result.
        Assert.Equal(prefix == null ? "ABBA" : MD5Hex(prefix + MD5Hex(identifier + "ABBA")), PMNativeUtils.GetValtaroId());
    }

    [Theory]
    [InlineData(1024)]
    [InlineData(2048)]
    public void SignatureCheckAcceptsTheKeysSignatureOnly(int bits)
    {
        using var key = RSA.Create(bits);
        var publicKey = System.Convert.ToBase64String(key.ExportSubjectPublicKeyInfo());
        var data = Encoding.UTF8.GetBytes("receipt");
        // PKCS#1 v1.5 over SHA-256 with the exported SubjectPublicKeyInfo; flipping one data bit
        // must make the check fail.
        var signature = key.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        Assert.True(PMSecurityUtils.VerifyRSADataWithSHA256(data, signature, publicKey));
        data[0] ^= 1;
        Assert.False(PMSecurityUtils.VerifyRSADataWithSHA256(data, signature, publicKey));
    }

    [Fact]
    public void StringUtilsCleanAMessage()
    {
        // RemoveWhitespaces keeps the carriage return; TrimString cuts "ab" from the start and "a"
        // from the end; ChangeLinkPrefixes rewrites the link prefixes as shown.
        Assert.Equal("abc\r", PMStringUtils.RemoveWhitespaces(" a b\tc\n\r "));
        Assert.Equal("Xb", PMStringUtils.TrimString("abXba", "ab", "a"));
        Assert.Equal("htpts://wuwu.a.com fpt://b", PMStringUtils.ChangeLinkPrefixes("https://www.a.com ftp://b"));
        Assert.Equal("1,2,3", new List<int> { 1, 2, 3 }.ListToDelimitedString());
    }

    [Theory]
    [InlineData("a b", true)]
    [InlineData("a\nb", true)]
    [InlineData("a\tb", true)]
    [InlineData("a\rb", false)]
    public void HasWhitespacesCountsSpaceNewlineAndTab(string text, bool has)
    {
        // Only space, newline and tab count, not a carriage return.
        Assert.Equal(has, PMStringUtils.HasWhitespaces(text));
    }

    [Theory]
    [InlineData("", null)]
    [InlineData(null, null)]
    public void TrimStringGivesNullForEmpty(string text, string trimmed)
    {
        Assert.Equal(trimmed, PMStringUtils.TrimString(text, "-", "-"));
    }

    [Theory]
    [InlineData("", "")]
    [InlineData("a", "a")]
    [InlineData("abc", "a;b;c")]
    public void ListToDelimitedStringPutsDelimitersOnlyBetweenItems(string items, string joined)
    {
        // ToList on a string gives its characters, so "abc" joins as "a;b;c" and an empty string
        // gives "".
        Assert.Equal(joined, items.ToList().ListToDelimitedString(';'));
    }
}
