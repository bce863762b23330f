// STAND-IN for the game's script host, the program that loads a script: it creates the script
// class named on its command line (as a player installs one voice variant), then reads typed
// commands, one per line, each followed by one frame (Tick), and prints what the game would show
// or do.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace GTA
{
    public sealed class ScriptHost
    {
        private const string Commands = "key <Key> | key <Modifier>+<Key> | police | vehicle | foot | aim on | aim off | frame";

        private readonly Script script;
        private int frame;

        /// <summary>
        /// Starts the game afresh (player on foot, time scale 1) and creates the script, looking
        /// for its class in the assemblies beside the host.
        /// </summary>
        public ScriptHost(string scriptName, TextWriter output)
        {
            Game.Reset(output);
            Type type = FindScript(scriptName);
            if (type == null)
            {
                throw new ArgumentException("No script class named " + scriptName);
            }
            script = (Script)Activator.CreateInstance(type);
        }

        private static Type FindScript(string name)
        {
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Type type = Assembly.LoadFrom(file).GetType(name);
                if (type != null && typeof(Script).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs one typed command, then one frame.
        /// </summary>
        public void Run(string command)
        {
            string[] words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "frame";
            Keys key = Keys.None;
            if (verb == "key" && words.Length == 2 && TryParseKey(words[1], out key))
            {
                Game.KeyThisFrame = key & Keys.KeyCode;
                script.RaiseKeyDown(new KeyEventArgs(key));
            }
            else if (verb == "police" || verb == "vehicle" || verb == "foot")
            {
                Game.Player.Character.Vehicle = verb == "police" ? VehicleKind.Police : verb == "vehicle" ? VehicleKind.Other : VehicleKind.None;
            }
            else if (verb == "aim" && words.Length == 2 && (words[1] == "on" || words[1] == "off"))
            {
                Game.Player.IsAiming = words[1] == "on";
            }
            else if (verb != "frame")
            {
                Game.Output.WriteLine("[host] unknown command: {0} (commands: {1})", command.Trim(), Commands);
                return;
            }
            Frame();
        }

        private void Frame()
        {
            frame++;
            script.RaiseTick();
            Game.KeyThisFrame = Keys.None;
            Ped character = Game.Player.Character;
            Game.Output.WriteLine("[game] frame {0}: {1}{2}, time scale {3}", frame, character.IsOnFoot ? "on foot" : character.IsInPoliceVehicle ? "in a police vehicle" : "in another vehicle", Game.Player.IsAiming ? ", aiming" : "", Game.TimeScale.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static bool TryParseKey(string text, out Keys key)
        {
            key = Keys.None;
            foreach (string part in text.Split('+'))
            {
                Keys one;
                if (!Enum.TryParse(part, true, out one))
                {
                    return false;
                }
                key |= one;
            }
            return true;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: GameHost.exe <script class>, then one command per line: " + Commands);
                return 2;
            }
            ScriptHost host;
            try
            {
                host = new ScriptHost(args[0], Console.Out);
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 2;
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                host.Run(line);
            }
            return 0;
        }
    }
}
