// The host plays Unity's part: the console program. It presents the device, boots KickStart to the profile screen,
// then stands in for the player's devices, reading plain lines from INPUT (or standard input) until Application.Quit
// or the end of the input.
//   dotnet run --project host [-- [--persistent DIR] [INPUT]]     (DIR also from HOST_PERSISTENT_DATA)
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string persistent = Environment.GetEnvironmentVariable(Boot.PersistentDataVariable);
            string input = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--persistent" && i + 1 < args.Length)
                {
                    persistent = args[++i];
                }
                else if (args[i] == "-h" || args[i] == "--help")
                {
                    Console.WriteLine("usage: Host [--persistent DIR] [INPUT]\n" + Devices.Help);
                    return 0;
                }
                else
                {
                    input = args[i];
                }
            }
            if (input != null && !File.Exists(input))
            {
                Console.Error.WriteLine("[Host] No input file " + input);
                return 2;
            }
            Boot.Setup(string.IsNullOrEmpty(persistent) ? null : persistent);
            bool shown = Boot.RunToProfileScreen();
            Console.WriteLine(shown ? "[Host] Profile screen: " + Boot.ProfileSlots().Count + " slot(s): " + string.Join(", ", Boot.ProfileSlots())
                : "[Host] The profile screen did not show within " + Boot.BootSeconds + " simulated seconds.");
            using (TextReader reader = input != null ? new StreamReader(input) : Console.In)
            {
                string line;
                while (!Engine.QuitRequested && (line = reader.ReadLine()) != null)
                {
                    Devices.Execute(line);
                }
            }
            if (Engine.QuitRequested)
            {
                Console.WriteLine("[Host] The game quit.");
            }
            return shown ? 0 : 1;
        }
    }
}
