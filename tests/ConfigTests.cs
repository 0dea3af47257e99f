/*
 * Serves the game's remote config from an HttpListener on a free loopback port and points the game
 * at it through UNITY_URL_BASE. ConfigServer answers each request with the next queued status and
 * body and records the path asked. RunUntil keeps game frames going while the download completes
 * on another thread. The tests check that a served config replaces the defaults, that a failed
 * connection keeps them, and how InsertConfig is cut into ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The remote game config, served by an in-test HttpListener on 127.0.0.1 with
/// UNITY_URL_BASE pointing the game's config URL at it.
/// </summary>
public class ConfigTests
{
    private const string Served = "{\"CheckCheckSkillLevelUpGameNum\":5,\"CheckFingerGuideTime\":2,\"IsInsertVideoOpen\":false,"
        + "\"InsertOpenNum\":3,\"FreeLevelUpCd\":20,\"InsertConfig\":[0,10,4,10,50,2,50,2147483647,1]}";

    private static int FreePort()
    {
        // Binding port 0 lets the system pick a free port. The port is released right away and
        // reused by the server or left unused.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Answers each request with the next (status, body) and records the paths asked.</summary>
    private sealed class ConfigServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Queue<(int, string)> Answers = new Queue<(int, string)>();
        public readonly List<string> Paths = new List<string>();

        public ConfigServer(bool listen = true)
        {
            string url = "http://127.0.0.1:" + FreePort() + "/";
            // Set even when not listening, so the game then tries a port where nobody answers.
            Environment.SetEnvironmentVariable("UNITY_URL_BASE", url);
            if (!listen)
            {
                return;
            }
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener makes GetContextAsync throw, which ends this loop.
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                (int status, string body) = Answers.Dequeue();
                Paths.Add(context.Request.Url.AbsolutePath);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Cleared so later tests use the game's own config URL.
            Environment.SetEnvironmentVariable("UNITY_URL_BASE", null);
            if (listener.IsListening)
            {
                listener.Close();
            }
        }
    }

    /// <summary>Runs frames until done holds (the request runs on another thread).</summary>
    private static string RunUntil(CommandRunner game, Func<string, bool> done)
    {
        StringBuilder printed = new StringBuilder();
        // At most 300 rounds of 0.05 s game time plus 10 ms of real sleep. If done never holds,
        // whatever was printed is returned and the caller's assertions report it.
        for (int i = 0; i < 300 && !done(printed.ToString()); i++)
        {
            printed.Append(game.Run("wait 0.05"));
            Thread.Sleep(10);
        }
        return printed.ToString();
    }

    private static List<string> Ranges()
    {
        // Formats each range key and its value as "low-high:every", for example "0-10:4".
        return GameConfig.DicInsertVideoConfig.Select(p => p.Key[0] + "-" + p.Key[1] + ":" + p.Value).ToList();
    }

    [Fact]
    public void ServedConfigIsApplied()
    {
        using (ConfigServer server = new ConfigServer())
        {
            server.Answers.Enqueue((200, Served));
            CommandRunner game = GameBoot.AtMenu();
            // 30 is the default cooldown, so any change means the served config has been applied.
            RunUntil(game, _ => GameConfig.FreeLevelUpCd != 30);
            Assert.Equal(new[] { "/GameConfig/raw/master/CityDestructionKing" }, server.Paths);
            Assert.Equal(20, GameConfig.FreeLevelUpCd);
            Assert.Equal(5, GameConfig.CheckCheckSkillLevelUpGameNum);
            Assert.Equal(2, GameConfig.CheckFingerGuideTime);
            Assert.False(GameConfig.IsInsertVideoOpen);
            Assert.Equal(3, GameConfig.InsertOpenNum);
            // InsertConfig is read in threes (low, high, every): [0,10,4, 10,50,2,
            // 50,2147483647,1].
            Assert.Equal(new[] { "0-10:4", "10-50:2", "50-2147483647:1" }, Ranges());
        }
    }

    [Fact]
    public void FailedDownloadLogsAndKeepsDefaults()
    {
        using (new ConfigServer(false))
        {
            CommandRunner game = GameBoot.Start();
            string printed = RunUntil(game, p => p.Contains("Cannot connect"));
            Assert.Contains("Cannot connect to destination host", printed);
            Assert.Equal(30, GameConfig.FreeLevelUpCd);
            Assert.True(GameConfig.IsInsertVideoOpen);
            Assert.Equal(new[] { "0-5:5", "5-30:3", "30-2147483647:2" }, Ranges());
        }
    }

    [Fact]
    public void InsertConfigReadInThrees()
    {
        using (ConfigServer server = new ConfigServer())
        {
            GameBoot.Fresh();
            CommandRunner game = new CommandRunner();
            Func<int, string, string> download = (status, body) =>
            {
                server.Answers.Enqueue((status, body));
                int asked = server.Paths.Count, after = 0;
                SingleBase<DownloadGameConfig>.getInstance.DownloadConfig();
                // Waits until the server has seen this request and then 20 more rounds, so the
                // response has time to be applied.
                return RunUntil(game, _ => server.Paths.Count > asked && ++after > 20);
            };
            download(200, "{\"FreeLevelUpCd\":7,\"InsertConfig\":[1,2,3,4,5,6,7]}");
            Assert.Equal(7, GameConfig.FreeLevelUpCd);
            // [1..7] gives two full triples, and the leftover 7 is dropped.
            Assert.Equal(new[] { "1-2:3", "4-5:6" }, Ranges());
            download(200, "{\"InsertConfig\":[1,2]}");
            Assert.Empty(Ranges());
            // A body without FreeLevelUpCd sets it to 0, and a short InsertConfig leaves no
            // ranges.
            Assert.Equal(0, GameConfig.FreeLevelUpCd);
            download(200, "{\"InsertConfig\":[0,5,1,0,5,2]}");
            // Equal bounds in two triples give two separate entries.
            Assert.Equal(new[] { "0-5:1", "0-5:2" }, Ranges());
            Assert.Contains("HTTP/1.1 404", download(404, "no config"));
            download(200, "not json");
            // Neither the 404 nor the unparseable body changes the ranges from the last good
            // config.
            Assert.Equal(new[] { "0-5:1", "0-5:2" }, Ranges());
        }
    }
}
