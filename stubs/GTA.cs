// STAND-IN for the game's script host API (namespace GTA). The game itself is not rebuilt here:
// this file keeps only the members the megaphone scripts call, holds the player's state that the
// host program (Host.cs) sets from typed commands, and prints what the game would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GTA
{
    /// <summary>
    /// Base of every script. The host creates the script once, then raises KeyDown for each key
    /// press and Tick for each frame.
    /// </summary>
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// On-screen notifications, printed as lines.
    /// </summary>
    public static class UI
    {
        public static void Notify(string message)
        {
            Game.Output.WriteLine("[notify] " + message);
        }
    }

    /// <summary>
    /// The game's global state as far as the scripts read it.
    /// </summary>
    public static class Game
    {
        internal static TextWriter Output = Console.Out;
        internal static Keys KeyThisFrame = Keys.None;

        public static Player Player { get; internal set; } = new Player();

        /// <summary>
        /// Kept for SET_TIME_SCALE: 1 is normal speed.
        /// </summary>
        public static float TimeScale { get; internal set; } = 1f;

        /// <summary>
        /// True only for the key pressed in the current frame; the menu reads its keys here.
        /// </summary>
        public static bool IsKeyPressed(Keys key)
        {
            return KeyThisFrame == key;
        }

        internal static void Reset(TextWriter output)
        {
            Output = output;
            KeyThisFrame = Keys.None;
            Player = new Player();
            TimeScale = 1f;
            GTA.Native.Function.Calls.Clear();
        }
    }

    public sealed class Player
    {
        public Ped Character { get; } = new Ped();
        public bool IsAiming { get; internal set; }
    }

    /// <summary>
    /// Where the player's character is: on foot, in a police vehicle or in another vehicle.
    /// </summary>
    internal enum VehicleKind
    {
        None,
        Police,
        Other
    }

    public sealed class Ped
    {
        internal VehicleKind Vehicle = VehicleKind.None;

        public bool IsOnFoot
        {
            get { return Vehicle == VehicleKind.None; }
        }

        public bool IsInPoliceVehicle
        {
            get { return Vehicle == VehicleKind.Police; }
        }
    }

    /// <summary>
    /// Reads an ini file: [Section] lines, then key = value lines; lines starting with ';' are
    /// comments.
    /// </summary>
    public sealed class ScriptSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The path is taken as the scripts write it, with Windows backslashes, relative to the
        /// working directory. A missing file fails with an error that names it.
        /// </summary>
        public static ScriptSettings Load(string filename)
        {
            string path = filename.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Settings file not found: " + filename, filename);
            }
            ScriptSettings settings = new ScriptSettings();
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    settings.values[section + "]" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            return settings;
        }

        /// <summary>
        /// A key that is missing or whose value can't be read as T gives the default.
        /// </summary>
        public T GetValue<T>(string section, string name, T defaultvalue)
        {
            string text;
            if (!values.TryGetValue(section + "]" + name, out text))
            {
                return defaultvalue;
            }
            try
            {
                if (typeof(T).IsEnum)
                {
                    return (T)Enum.Parse(typeof(T), text, true);
                }
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultvalue;
            }
        }
    }
}

namespace GTA.Math
{
    // The scripts import this namespace but use none of its types; a namespace exists for them
    // only through a type in it.
    internal struct Vector3
    {
    }
}
