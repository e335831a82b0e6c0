using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Solitaire.Tests
{
    /// <summary>
    /// Runs the built example host as a child process with its own cache folder (the game keeps static state, so one
    /// process per run) and returns what it printed.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        public readonly string cache = Directory.CreateTempSubdirectory("solitaire-test-").FullName;
        public readonly Dictionary<string, string> environment = new Dictionary<string, string>();

        /// <summary>Writes the save file (data.ds) before a run: dictionaries of ints, floats and strings.</summary>
        public void Seed(Dictionary<string, int> ints, Dictionary<string, string> strings = null)
        {
            var data = new Newtonsoft.Json.Linq.JObject
            {
                ["dictionaryInt"] = Newtonsoft.Json.Linq.JObject.FromObject(ints ?? new Dictionary<string, int>()),
                ["dictionaryFloat"] = new Newtonsoft.Json.Linq.JObject(),
                ["dictionaryString"] = Newtonsoft.Json.Linq.JObject.FromObject(strings ?? new Dictionary<string, string>())
            };
            File.WriteAllText(Path.Combine(cache, "data.ds"), data.ToString());
        }

        public string SaveFile => File.ReadAllText(Path.Combine(cache, "data.ds"));

        /// <summary>Starts the host, types the commands (the host quits at the end of input) and returns its output.</summary>
        public string Run(params string[] commands)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            info.Environment["UNITY_CACHE_PATH"] = cache;
            foreach (var pair in environment)
                info.Environment[pair.Key] = pair.Value;
            using var process = Process.Start(info);
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (var command in commands)
                process.StandardInput.WriteLine(command);
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(120000), "the host did not exit");
            return output.Result + error.Result;
        }

        /// <summary>Run, where every command must reach the game (no host complaint) and nothing may throw.</summary>
        public string Play(params string[] commands)
        {
            string output = Run(commands);
            Assert.DoesNotContain("[host] ", output);
            Assert.DoesNotContain("[exception] ", output);
            return output;
        }

        public void Dispose()
        {
            try { Directory.Delete(cache, true); } catch (IOException) { }
        }
    }

    /// <summary>The web services stand-in on a free loopback port, with UNITY_URL_MAP pointing the game at it.</summary>
    public sealed class WebServices : IDisposable
    {
        private readonly Process process;
        public readonly string urlMap;

        public WebServices()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "WebServices.dll") + " " + port)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            process = Process.Start(info);
            Assert.StartsWith("listening on", process.StandardOutput.ReadLine());
            string local = "http://127.0.0.1:" + port + "/";
            urlMap = "https://sheets.googleapis.com/=" + local + ";https://reinstall-detector.example/=" + local +
                     ";https://deals.example/=" + local;
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            process.WaitForExit(5000);
        }
    }
}
