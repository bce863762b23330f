/*
 * Each test starts a new Session, which resets the static Game state, points the working directory
 * at the shipped settings or a temporary folder, and starts one script class through ScriptHost.
 * Every Theory runs once per Script subclass that Session.AllScripts finds. Tests send typed
 * commands, each followed by one frame, then check three things: the text printed in that step,
 * Game.TimeScale (set only by a SET_TIME_SCALE call), and Session.Calls, which holds only that
 * step's native calls. Test parallelization is turned off in Session.cs because Game and
 * Function.Calls are static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GTA;
using GTA.Native;
using Xunit;

/// <summary>
/// The jobs of every voice variant, driven through the host with the shipped settings: hotkey B,
/// B alone for slow motion, Shift+B without.
/// </summary>
public class MegaphoneTests
{
    /// <summary>
    /// This is the start of the menu header. Draw appends " (controls ..., mouse ...)", so a match
    /// on this prefix fits either opening mode. Its absence from a step's output means no menu was
    /// visible once that frame's keys were handled.
    /// </summary>
    private const string Menu = "[menu] Police Megaphone - CHOOSE A YELP";
    private const string Hint = "[notify] GET IN A POLICE VEHICLE TO USE THE MEGAPHONE";

    /// <summary>
    /// Maps the item text read from the "[menu] &gt; " line to the speech line name expected as the
    /// second argument of every speech native that choice calls. Two labels map to the same line.
    /// </summary>
    private static readonly Dictionary<string, string> LineOfItem = new Dictionary<string, string>
    {
        { "Arrival Announce", "COP_ARRIVAL_ANNOUNCE_MEGAPHONE" },
        { "Suspect Spotted", "SPOT_SUSPECT_CHOPPER_MEGAPHONE" },
        { "Suspect Lost", "LOST_SUSPECT_CHOPPER_MEGAPHONE" },
        { "Clear Area Warning", "CLEAR_AREA_MEGAPHONE" },
        { "Clear Area Aggressive", "CLEAR_AREA_PANIC_MEGAPHONE" },
        { "Stop Car Warning", "STOP_VEHICLE_CAR_MEGAPHONE" },
        { "Stop Car Aggressive", "STOP_VEHICLE_CAR_WARNING_MEGAPHONE" },
        { "Stop Vehicle Warning", "STOP_VEHICLE_GENERIC_MEGAPHONE" },
        { "Stop Vehicle Aggressive", "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE" },
        { "Stop Suspect On Foot", "STOP_ON_FOOT_MEGAPHONE" },
        { "Random Pursuit Yelp", "CHASE_VEHICLE_MEGAPHONE" },
        { "Shot Tyre Pursuit Yelp", "SHOT_TYRE_CHOPPER_MEGAPHONE" },
        { "Shots Fired Pursuit Yelp", "SHOT_AT_HELI_MEGAPHONE" },
        // S_M_Y_COP_01_WHITE_FULL_02 spells this label so.
        { "Shots Fired Puruit Yelp", "SHOT_AT_HELI_MEGAPHONE" },
        { "No Loitering Allowed", "NO_LOITERING_MEGAPHONE" }
    };

    private static Session InPoliceVehicle(string script, string directory = null)
    {
        // The "police" step also runs a frame, so the character is already in a police vehicle
        // before any key is pressed.
        Session session = new Session(script, directory);
        session.Step("police");
        return session;
    }

    /// <summary>
    /// A working directory whose settings file is the shipped one without its modifier entries, so
    /// both modifiers are None.
    /// </summary>
    private static string WithBothModifiersUnset()
    {
        // Each call makes a fresh random folder, so sessions never share a settings file.
        string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string settings = Directory.CreateDirectory(Path.Combine(directory, "scripts", "PoliceMegaphoneVariety")).FullName;
        string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts", "PoliceMegaphoneVariety", "PoliceMegaphoneVariety.ini");
        // Only lines beginning with OpenWith are dropped; the section and other keys are copied as
        // they are, so B still opens the menu.
        File.WriteAllLines(Path.Combine(settings, "PoliceMegaphoneVariety.ini"), File.ReadAllLines(shipped).Where(l => !l.StartsWith("OpenWith")));
        return directory;
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void Load_ShowsTheLoadedNotificationAndNoError(string script)
    {
        Session session = new Session(script);

        // The host writes lines with Environment.NewLine. Carriage returns are stripped so the
        // exact comparison holds on Windows as well.
        Assert.Equal("[notify] PoliceMegaphoneVariety SUCCESSFULLY LOADED\n", session.Started.Replace("\r", ""));
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void Load_WithoutSettingsFile_NotifiesTheErrorAndTheHotkeyStaysUnset(string script)
    {
        // An empty folder as the working directory makes the relative settings path missing. The
        // notification shows the path with backslashes because the exception message uses the name
        // as given, not the converted path.
        string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        Session session = new Session(script, empty);
        session.Step("police");

        Assert.Contains("[notify] Settings file not found: .\\scripts\\PoliceMegaphoneVariety\\PoliceMegaphoneVariety.ini", session.Started);
        Assert.DoesNotContain(Menu, session.Step("key B"));
        // Calls covers only the "key B" step, so this shows the press called no native,
        // SET_TIME_SCALE included.
        Assert.Empty(session.Calls);
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void OpenWithSlowmotion_TakesControlsAtQuarterSpeed_AndTheSamePressCloses(string script)
    {
        // With the shipped settings, and with both modifiers equal, where the slow-motion branch
        // alone must take the press.
        foreach (string directory in new[] { null, WithBothModifiersUnset() })
        {
            // A null directory means Session falls back to the test folder with the shipped
            // settings.
            Session session = InPoliceVehicle(script, directory);

            Assert.Contains(Menu + " (controls taken, mouse on)", session.Step("key B"));
            Assert.Equal(0.25f, Game.TimeScale);
            Assert.DoesNotContain(Menu, session.Step("key B"));
            Assert.Equal(1f, Game.TimeScale);
        }
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void OpenWithoutSlowmotion_LeavesControlsLiveAndTimeAlone_AndTheSamePressCloses(string script)
    {
        Session session = InPoliceVehicle(script);

        // The host puts Shift|B in KeyEventArgs but only B in KeyThisFrame, so the script sees the
        // modifier and the menu sees B.
        Assert.Contains(Menu + " (controls live, mouse off)", session.Step("key Shift+B"));
        Assert.Empty(session.Calls);
        Assert.DoesNotContain(Menu, session.Step("key Shift+B"));
        Assert.Equal(1f, Game.TimeScale);
    }

    /// <summary>
    /// Opens the menu in slow motion and chooses each item in turn; gives each item's text with
    /// the speech natives its choice called.
    /// </summary>
    private static List<KeyValuePair<string, List<NativeCall>>> ChooseEachItem(Session session)
    {
        // Unselected item lines print as "[menu]" plus three spaces and the cursor line as "[menu]
        // > ". The header "[menu] Police..." matches neither, so only items are counted. The
        // second press closes the menu again.
        int count = session.Step("key B").Split('\n').Count(l => l.StartsWith("[menu]   ") || l.StartsWith("[menu] > "));
        session.Step("key B");
        Assert.True(count >= 9);
        List<KeyValuePair<string, List<NativeCall>>> spoken = new List<KeyValuePair<string, List<NativeCall>>>();
        for (int index = 0; index < count; index++)
        {
            // The item is read back from the cursor line instead of assumed from index. This keeps
            // the pairing right even if an opening doesn't put the cursor on the first item.
            string shown = session.Step("key B");
            for (int down = 0; down < index; down++)
            {
                shown = session.Step("key Down");
            }
            string item = shown.Split('\n').Single(l => l.StartsWith("[menu] > ")).Substring("[menu] > ".Length).Trim();

            Assert.DoesNotContain(Menu, session.Step("key Enter"));
            Assert.Equal(1f, Game.TimeScale);
            // Closing on Enter also calls SET_TIME_SCALE to restore speed, so that call is
            // filtered out to leave only the speech natives.
            spoken.Add(new KeyValuePair<string, List<NativeCall>>(item, session.Calls.Where(c => c.Hash != Hash.SET_TIME_SCALE).ToList()));
        }
        return spoken;
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void SpeakALine_EveryItemSpeaksItsOwnLine_ClosesTheMenuAndRestoresTime(string script)
    {
        // USE_NO_FALLBACK expects one plain speech call per choice. Other _FALLBACK names expect
        // the plain call followed by the with-voice call. For the voice-named scripts the order
        // isn't checked here. Hash compares by value, so either name of a native matches.
        Hash[] expected = script == "USE_NO_FALLBACK" ? new[] { Hash._PLAY_AMBIENT_SPEECH1 }
            : script.EndsWith("_FALLBACK") ? new[] { Hash._PLAY_AMBIENT_SPEECH1, Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE }
            : null;

        foreach (KeyValuePair<string, List<NativeCall>> choice in ChooseEachItem(InPoliceVehicle(script)))
        {
            Assert.NotEmpty(choice.Value);
            // The first argument must be the Ped itself, as passed through InputArgument's Ped
            // conversion.
            Assert.All(choice.Value, c => Assert.IsType<Ped>(c.Arguments[0].Value));
            Assert.All(choice.Value, c => Assert.Equal(LineOfItem[choice.Key], c.Arguments[1].Value));
            if (expected != null)
            {
                Assert.Equal(expected, choice.Value.Select(c => c.Hash).ToArray());
            }
        }
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void VoiceNamedScripts_SpeakEveryLineThroughTheWithVoiceNative(string script)
    {
        // EndsWith("FALLBACK") skips USE_NO_FALLBACK as well as every _FALLBACK variant.
        if (script.EndsWith("FALLBACK"))
        {
            return;
        }
        foreach (KeyValuePair<string, List<NativeCall>> choice in ChooseEachItem(InPoliceVehicle(script)))
        {
            NativeCall call = Assert.Single(choice.Value);
            Assert.Equal(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, call.Hash);
            Assert.Equal(5, call.Arguments.Length);
            // The voice argument must start with the first twelve characters of the class name,
            // twelve being the length of "S_M_Y_COP_01".
            Assert.StartsWith(script.Substring(0, "S_M_Y_COP_01".Length), (string)call.Arguments[2].Value);
            Assert.Equal("SPEECH_PARAMS_FORCE_NORMAL", call.Arguments[3].Value);
        }
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void Cancel_EscapeOrBackspaceClosesTheMenuAndRestoresTime(string script)
    {
        // One session serves both keys, so the second opening also shows that the first cancel
        // left the script able to reopen.
        Session session = InPoliceVehicle(script);
        foreach (string key in new[] { "Escape", "Back" })
        {
            session.Step("key B");

            Assert.DoesNotContain(Menu, session.Step("key " + key));
            Assert.Equal(1f, Game.TimeScale);
        }
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void OnFoot_TheHotkeyShowsTheHint(string script)
    {
        // A new Session starts with the character on foot.
        Session session = new Session(script);

        string pressed = session.Step("key B");

        Assert.Contains(Hint, pressed);
        Assert.DoesNotContain(Menu, pressed);
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void EveryFrame_LeavingTheVehicleHidesTheMenu_AndAimingRestoresTime(string script)
    {
        Session session = InPoliceVehicle(script);
        session.Step("key B");

        // The frame of the "foot" step must already restore time, and the next frame must not draw
        // the menu.
        session.Step("foot");
        Assert.Equal(1f, Game.TimeScale);
        Assert.DoesNotContain(Menu, session.Step("frame"));

        session.Step("police");
        session.Step("key B");
        // Aiming restores normal speed, but the menu stays open and drawn.
        Assert.Contains(Menu, session.Step("aim on"));
        Assert.Equal(1f, Game.TimeScale);

        // The menu left open by aiming still closes with the hotkey, or on leaving the vehicle.
        Assert.DoesNotContain(Menu, session.Step("key B"));
        Assert.Equal(1f, Game.TimeScale);
        // This press reopens the menu so that leaving the vehicle can be checked as a close path
        // too.
        session.Step("key B");
        session.Step("foot");
        Assert.DoesNotContain(Menu, session.Step("frame"));
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void EveryClosePath_LetsTheNextPressOpenInSlowmotionAgain(string script)
    {
        Session session = InPoliceVehicle(script);
        // Each path closes a menu that was opened in slow motion. Afterwards time must be back at
        // 1, and the next B must slow it to 0.25 again. The final B in each round closes the menu
        // so the next round starts from a closed menu.
        string[][] closePaths =
        {
            new[] { "key B" },
            new[] { "key Shift+B" },
            new[] { "key Enter" },
            new[] { "key Escape" },
            new[] { "key Back" },
            new[] { "foot", "police" }
        };
        foreach (string[] close in closePaths)
        {
            session.Step("key B");
            foreach (string command in close)
            {
                session.Step(command);
            }
            Assert.Equal(1f, Game.TimeScale);

            Assert.Contains(Menu, session.Step("key B"));
            Assert.Equal(0.25f, Game.TimeScale);
            session.Step("key B");
        }
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void OpenWithSlowmotion_AfterAPlainOpening_StillTakesControlsAndMouse(string script)
    {
        Session session = InPoliceVehicle(script);
        // A plain open and close come first. The slow-motion opening must then set controls and
        // mouse again and not keep the plain opening's settings.
        session.Step("key Shift+B");
        session.Step("key Shift+B");

        Assert.Contains(Menu + " (controls taken, mouse on)", session.Step("key B"));
        Assert.Equal(0.25f, Game.TimeScale);
    }

    [Theory]
    [MemberData(nameof(Session.AllScripts), MemberType = typeof(Session))]
    public void Hotkey_WithAnotherModifierOrOutsideAPoliceVehicle_DoesNothing(string script)
    {
        Session session = InPoliceVehicle(script);
        // KeyThisFrame is still B here; only the Control modifier in the KeyDown event differs.
        Assert.DoesNotContain(Menu, session.Step("key Control+B"));
        Assert.Empty(session.Calls);

        // In a vehicle that isn't a police vehicle, the press gives neither the menu nor the
        // on-foot hint.
        session.Step("vehicle");
        string pressed = session.Step("key B");
        Assert.DoesNotContain(Menu, pressed);
        Assert.DoesNotContain(Hint, pressed);
        Assert.Empty(session.Calls);
    }
}
