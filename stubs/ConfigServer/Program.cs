// Replacement for the remote game-config server (DownloadGameConfig's URL): answers every GET on
// 127.0.0.1 with one JSON file. Usage: ConfigServer [PORT [FILE]] (defaults 8765, config.json).
// Point the game at it with UNITY_URL_BASE=http://127.0.0.1:PORT.
using System;
using System.IO;
using System.Net;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
        string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "config.json");
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("config server listening on http://127.0.0.1:" + port + "/ with " + file);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            HttpListenerResponse response = context.Response;
            byte[] body = File.ReadAllBytes(file);
            response.ContentType = "application/json";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
