// STAND-IN for the game's native-call API (namespace GTA.Native). No game runs behind it: each
// call is recorded and printed with its name, hash and arguments, and SET_TIME_SCALE is applied
// to the time scale that Game keeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GTA.Native
{
    /// <summary>
    /// The natives the scripts call, with the game's hash values. Some natives go by two names.
    /// </summary>
    public enum Hash : ulong
    {
        SET_TIME_SCALE = 0x1D408577D440E81E,
        _PLAY_AMBIENT_SPEECH1 = 0x8E04FEDD28D42462,
        PLAY_PED_AMBIENT_SPEECH_NATIVE = 0x8E04FEDD28D42462,
        _PLAY_AMBIENT_SPEECH_WITH_VOICE = 0x3523634255FC3318,
        PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE = 0x3523634255FC3318
    }

    public sealed class InputArgument
    {
        public object Value { get; }

        private InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(Ped value)
        {
            return new InputArgument(value);
        }

        public static implicit operator InputArgument(string value)
        {
            return new InputArgument(value);
        }

        public static implicit operator InputArgument(int value)
        {
            return new InputArgument(value);
        }

        public static implicit operator InputArgument(float value)
        {
            return new InputArgument(value);
        }

        public static implicit operator InputArgument(double value)
        {
            return new InputArgument(value);
        }

        public override string ToString()
        {
            if (Value is Ped)
            {
                return "player";
            }
            if (Value is string)
            {
                return "\"" + Value + "\"";
            }
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One native call as the game would have received it.
    /// </summary>
    public sealed class NativeCall
    {
        public Hash Hash { get; }
        public InputArgument[] Arguments { get; }

        internal NativeCall(Hash hash, InputArgument[] arguments)
        {
            Hash = hash;
            Arguments = arguments;
        }
    }

    public static class Function
    {
        /// <summary>
        /// Every call since the host started the script, oldest first.
        /// </summary>
        public static List<NativeCall> Calls { get; } = new List<NativeCall>();

        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Calls.Add(new NativeCall(hash, arguments));
            string names = string.Join("/", Enum.GetNames(typeof(Hash)).Where(n => (Hash)Enum.Parse(typeof(Hash), n) == hash).OrderBy(n => n, StringComparer.Ordinal));
            Game.Output.WriteLine("[native] {0} 0x{1:X16}({2})", names.Length > 0 ? names : "unknown", (ulong)hash, string.Join(", ", arguments.Select(a => a.ToString())));
            if (hash == Hash.SET_TIME_SCALE)
            {
                Game.TimeScale = Convert.ToSingle(arguments[0].Value, CultureInfo.InvariantCulture);
            }
        }
    }
}
