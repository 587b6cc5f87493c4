using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>One run of the player on a data folder: commands in, printed lines out.</summary>
    public sealed class Session : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public readonly string Data;
        public readonly Host Host;

        public static string DataFile(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "data", name);
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "player-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public Session(string data = null, string avatar = null)
        {
            Data = data ?? NewFolder();
            Host = new Host(Data, Log.Add);
            Host.Start(avatar ?? DataFile("avatar.vrm"));
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            int start = Log.Count;
            foreach (var c in commands) Host.Command(c);
            return string.Join("\n", Log.Skip(start));
        }

        public string Show(string path)
        {
            return Run("show " + path);
        }

        public string Errors()
        {
            return string.Join("\n", Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")));
        }

        public void Dispose()
        {
            Host.Stop();
        }
    }
}
