// Host example: plays the capture program's part for an output plug-in and no more. It creates
// the plug-in's entry class, hands it the host object and its folders, and calls the entry
// points named on its command line, in order:
//   Host.exe relay PREFERENCES_DIR menu | select ID | options | output FILE | toaster ...
//   Host.exe youtube PREFERENCES_DIR output VIDEO | cancel ...
// FILE is the host's current capture (an image, or a video when it ends in .mp4). While an
// output runs on, the host keeps its window's message loop going until the plug-in finishes it.
using System;
using System.IO;
using System.Windows.Forms;

namespace HostExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 3 || (args[0] != "relay" && args[0] != "youtube"))
            {
                Console.Error.WriteLine("usage: Host.exe relay PREFERENCES_DIR menu | select ID | options | output FILE | toaster ...");
                Console.Error.WriteLine("       Host.exe youtube PREFERENCES_DIR output VIDEO | cancel ...");
                return 2;
            }

            var relay = args[0] == "relay";
            var host = new Host(relay ? typeof(RelayOutput.COutput).Assembly : typeof(YouTubeOutput.COutput).Assembly, args[1]);
            var relayOutput = relay ? host.CreateOutput<RelayOutput.COutput>() : null;
            var youTubeOutput = relay ? null : host.CreateOutput<YouTubeOutput.COutput>();
            for (var i = 2; i < args.Length; i++)
            {
                var command = args[i];
                try
                {
                    if (relay)
                        Run(host, relayOutput, args, ref i);
                    else
                        Run(host, youTubeOutput, args, ref i);
                }
                catch (Exception ex)
                {
                    // As the host does: the plug-in's failure is reported, the host goes on.
                    Console.Error.WriteLine("host: " + command + " failed: " + ex.Message);
                }
                if (host.AsyncRunning)
                    Application.Run();
            }
            return 0;
        }

        private static void Run(Host host, RelayOutput.COutput output, string[] args, ref int i)
        {
            switch (args[i])
            {
                case "menu":
                    Console.WriteLine(output.GetOutputMenuData());
                    break;
                case "select":
                    output.SelectOutputMenuItem(args[++i]);
                    break;
                case "options":
                    output.ShowPackageOptionsUI();
                    break;
                case "output":
                    host.CaptureFile = Path.GetFullPath(args[++i]);
                    output.Output();
                    break;
                case "toaster":
                    output.ToasterClicked();
                    break;
            }
        }

        private static void Run(Host host, YouTubeOutput.COutput output, string[] args, ref int i)
        {
            switch (args[i])
            {
                case "output":
                    host.CaptureFile = Path.GetFullPath(args[++i]);
                    output.Output();
                    break;
                case "cancel":
                    output.CancelOutput();
                    break;
            }
        }
    }
}
