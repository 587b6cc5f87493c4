using System;
using System.IO;

namespace Player
{
    /// <summary>
    /// The start: `Player [--data DIR] [--no-vr-rendering] [--mic NAME=WAV]... AVATAR`, each --mic a
    /// microphone that hears the WAV file; --no-vr-rendering clears VRInitialize.VRRendering (OpenVR
    /// then starts as an overlay). Loads the main scene on the avatar, then reads one command a line
    /// from standard input until `quit` goes through or the input ends.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VRAvatarPlayer");
            string avatar = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--external-scene") LoadAvatar.isExternalScene = true;
                else if (args[i] == "--no-vr-rendering") VRInitialize.VRRendering = false;
                else if (args[i] == "--mic" && i + 1 < args.Length)
                {
                    string[] mic = args[++i].Split('=', 2);
                    UnityEngine.Microphone.AddDevice(mic[0], mic.Length > 1 ? mic[1] : null);
                }
                else avatar = args[i];
            }
            if (avatar == null)
            {
                Console.Error.WriteLine("usage: Player [--data DIR] [--external-scene] [--no-vr-rendering] [--mic NAME=WAV]... AVATAR");
                return 2;
            }
            var host = new Host(data, Console.WriteLine);
            host.Start(avatar);
            string line;
            while (!host.Quit && (line = Console.In.ReadLine()) != null)
            {
                host.Command(line);
            }
            host.Stop();
            return 0;
        }
    }
}
