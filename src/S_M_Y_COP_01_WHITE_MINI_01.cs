/*
 * A ScriptHookVDotNet script that shows a NativeUI menu of police megaphone lines and plays the
 * chosen line through the player character's voice. The constructor reads key bindings from an ini
 * file, builds the menu, and only then hooks the Tick and KeyDown events. A key press inside a
 * police vehicle flips the menu's visibility and sets the shared toggle flag; with the slowmotion
 * modifier it also sets the game time scale to 0.25. Picking a line, pressing Escape or Backspace,
 * or being on foot clears the flag and puts the time scale back to 1, while aiming only restores
 * the speed.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using NativeUI;

/// <summary>
/// One instance is created by the script host, and its event handlers run on the game's script
/// thread, so the fields below are not shared with other threads.
/// </summary>
public class S_M_Y_COP_01_WHITE_MINI_01 : Script
{
    // Declare keys and menu related variables
    private Keys MALE_COP_01_WHITE_MINI_01, OpenWithSlowmotion, OpenWithoutSlowmotion;
    /// <summary>
    /// Owns mainMenu; onTick must pass it to ProcessMenus every frame or the menu is neither drawn
    /// nor given input.
    /// </summary>
    private MenuPool modMenuPool;
    private UIMenu mainMenu;
    /// <summary>
    /// Each field holds the exact instance added to mainMenu in Setup, because OnMainMenuItemSelect
    /// picks the speech line by comparing references, not labels.
    /// </summary>
    private UIMenuItem ArrivalAnnounce, SuspectSpotted, SuspectLost, ClearAreaWarning, ClearAreaAggressive,
                       StopCarWarning, StopCarAggressive, StopVehicleWarning, StopVehicleAggressive, StopSuspectOnFoot,
                       RandomPursuitYelp, ShotTyrePursuitYelp, ShotsFiredPursuitYelp, NoLoiteringAllowed;
    /// <summary>
    /// True from the moment the hotkey opens the menu until a line is chosen, the hotkey is pressed
    /// again, Escape or Backspace is pressed, or the player is on foot. It is set on both open
    /// paths, so it does not by itself mean the time scale is slowed.
    /// </summary>
    private bool toggle = false;

    /// <summary>
    /// LoadSettings must run before Setup and before the handlers are bound, because onKeyDown
    /// compares against the loaded keys and both handlers use mainMenu, which Setup creates.
    /// </summary>
    public S_M_Y_COP_01_WHITE_MINI_01()
    {
        // Display a notification to let you know the script has successfully loaded
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");

        // Initialize keys and configurations from config file
        LoadSettings();

        // Conduct all the tasks to initialize the script
        Setup();

        // Bind event handlers
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    /// <summary>
    /// Items appear in the menu in the order they are added, so reordering the AddItem calls
    /// changes the on-screen order but not which line plays.
    /// </summary>
    private void Setup()
    {
        // Initialize MenuPool and Menu objects to be used by this mod
        modMenuPool = new MenuPool();
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        modMenuPool.Add(mainMenu);

        // Add voicelines
        ArrivalAnnounce = new UIMenuItem("Arrival Announce");
        mainMenu.AddItem(ArrivalAnnounce);

        SuspectSpotted = new UIMenuItem("Suspect Spotted");
        mainMenu.AddItem(SuspectSpotted);

        SuspectLost = new UIMenuItem("Suspect Lost");
        mainMenu.AddItem(SuspectLost);

        ClearAreaWarning = new UIMenuItem("Clear Area Warning");
        mainMenu.AddItem(ClearAreaWarning);

        ClearAreaAggressive = new UIMenuItem("Clear Area Aggressive");
        mainMenu.AddItem(ClearAreaAggressive);

        StopCarWarning = new UIMenuItem("Stop Car Warning");
        mainMenu.AddItem(StopCarWarning);

        StopCarAggressive = new UIMenuItem("Stop Car Aggressive");
        mainMenu.AddItem(StopCarAggressive);

        StopVehicleWarning = new UIMenuItem("Stop Vehicle Warning");
        mainMenu.AddItem(StopVehicleWarning);

        StopVehicleAggressive = new UIMenuItem("Stop Vehicle Aggressive");
        mainMenu.AddItem(StopVehicleAggressive);

        StopSuspectOnFoot = new UIMenuItem("Stop Suspect On Foot");
        mainMenu.AddItem(StopSuspectOnFoot);

        RandomPursuitYelp = new UIMenuItem("Random Pursuit Yelp");
        mainMenu.AddItem(RandomPursuitYelp);

        ShotTyrePursuitYelp = new UIMenuItem("Shot Tyre Pursuit Yelp");
        mainMenu.AddItem(ShotTyrePursuitYelp);

        ShotsFiredPursuitYelp = new UIMenuItem("Shots Fired Pursuit Yelp");
        mainMenu.AddItem(ShotsFiredPursuitYelp);

        NoLoiteringAllowed = new UIMenuItem("No Loitering Allowed");
        mainMenu.AddItem(NoLoiteringAllowed);

        // Refresh the menu components
        mainMenu.RefreshIndex();
        // Subscribed after all items exist so that every selection reaches the reference
        // comparisons in OnMainMenuItemSelect.
        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // Initialize Menu mechanics and behaviors
        mainMenu.ResetCursorOnOpen = true;
        // Stops the camera from turning when the mouse reaches the screen edge while the menu is
        // open.
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        // Hides the button hints NativeUI would otherwise draw along the bottom of the screen.
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Every branch follows the same three steps: play one speech context, flip the menu's
    /// visibility (it is open during a selection, so this closes it), and, if toggle is set, clear
    /// it and restore normal speed. The conditions are separate ifs, but item is a single instance,
    /// so at most one branch runs per selection.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            // Arguments are the player's ped, the speech context, the voice name and the speech
            // parameter string. This branch passes a different voice name from every other branch,
            // so a new item should copy the voice from whichever branch it is meant to sound like.
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_MINI_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            // After a no-slowmotion open, toggle is true but the speed was never changed, so
            // setting the scale to 1 here has no visible effect in that case.
            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        // The remaining branches differ only in the speech context string. To add a line, create a
        // field, add it to the menu in Setup, and add a branch like this one.
        if (item == SuspectSpotted)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == SuspectLost)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaWarning)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaAggressive)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopCarWarning)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopCarAggressive)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopVehicleWarning)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopVehicleAggressive)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopSuspectOnFoot)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == RandomPursuitYelp)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotTyrePursuitYelp)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotsFiredPursuitYelp)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        if (item == NoLoiteringAllowed)
        {
            Function.Call(GTA.Native.Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }
    }

    /// <summary>
    /// Runs once per game frame. Menu processing comes first so the menu stays drawn and responsive
    /// even on frames where the checks below change state.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        // Process addon menus
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();

        // Disable slowmotion and revert back to normal speed when you get off the vehicle (Good for users who likes to just smash the keys)
        if (Game.Player.Character.IsOnFoot)
        {
            // Toggle can only become true inside a police vehicle, so this catches leaving the
            // vehicle with the menu open. Because the flag is cleared here, the block runs on only
            // one frame per exit.
            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.Visible = !mainMenu.Visible; // Closes the police megaphone menu after getting off the vehicle
            }
        }

        // Disable slowmotion and revert back to normal speed when you aim a weapon (Good for users who likes to just smash the keys)
        if (Game.Player.IsAiming)
        {
            // Aiming restores speed but leaves the menu's visibility and toggle as they are.
            if (toggle)
            {
                // Toggle stays true, so this call repeats on every frame while the player aims.
                // Nothing sets the scale back to 0.25 afterwards, so the open menu stays at normal
                // speed until the hotkey is pressed again.
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
            }
        }
    }

    /// <summary>
    /// Raised for every key press. The modifiers must match exactly: with F as the main key and
    /// Shift as OpenWithSlowmotion, Shift+F works but Ctrl+Shift+F matches neither branch.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        // Only works when you are in a Police vehicle
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Opening police megaphone with slowmotion
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_01 && e.Modifiers == OpenWithSlowmotion)
            {
                // Second press of the same combination: clears the flag, hides the menu and
                // restores speed. Shift+F on a closed menu sets toggle true and the scale to 0.25;
                // pressing Shift+F again sets toggle false and the scale to 1.
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                    // With slowmotion the menu blocks game controls and accepts mouse input, so
                    // the player is not driving while picking a line.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    // Opening: the flag is set before visibility flips so the onTick checks see
                    // the slowed state from the next frame on.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 0.25f); // Slow things down
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // Opening police megaphone without slowmotion
            else if (e.KeyCode == MALE_COP_01_WHITE_MINI_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
                // Reached only when the slowmotion combination did not match. If both modifier
                // settings are equal, the branch above always wins and this one never runs.
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed

                    // Without slowmotion, game controls and the mouse are left to the player, so
                    // they can keep driving while the menu is shown.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    // The flag is set even though the speed stays at 1, so the next press of this
                    // combination takes the closing branch.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Quick reset just case
        if (e.KeyCode == Keys.Escape)
        {
            // Runs whether or not the player is in a police vehicle. It clears only the flag and
            // the speed; the menu's visibility is not changed here.
            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        // Quick reset just case
        if (e.KeyCode == Keys.Back)
        {
            // Works the same way as the Escape reset, giving a second key for restoring normal
            // speed.
            if (toggle)
            {
                toggle = false;
                Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f); // Revert back to normal speed
                mainMenu.RefreshIndex();
            }
        }

        // If people forgets to get in the police vehicle and attempt to use the megaphone while on foot, give em a reminder
        if (Game.Player.Character.IsOnFoot)
        {
            // Compares only the key code, so the reminder appears for the main key with any
            // modifiers, but not while a menu from the pool is still open.
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Any failure while loading is shown as an on-screen notification. The key fields then keep
    /// their default value, Keys.None, so the hotkey branches in onKeyDown do not match an ordinary
    /// key press.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            // The path is relative, so it is resolved against the game process's working
            // directory.
            var config = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");

            // Reads the key name from the OpenPoliceMegaphoneMenu section and falls back to
            // Keys.None when the entry is absent.
            MALE_COP_01_WHITE_MINI_01 = config.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_WHITE_MINI_01", Keys.None);
            // Both modifier settings share one section. Their values are compared whole against
            // e.Modifiers, so a combination such as Shift and Control must be written as the
            // combined flags value.
            OpenWithSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            // Display the error message
            UI.Notify(ex.Message);
        }
    }
}
