/*
 * Adds an in-game menu that makes the player's character speak police megaphone lines in one fixed
 * voice, opened by a configurable hotkey while in a police vehicle. The constructor reads the
 * hotkey and two modifier settings from an ini file, builds the menu, then hooks the per-frame
 * Tick and KeyDown events. The key handler opens the menu either with time slowed to a quarter or
 * at normal speed. Selecting a line plays it and closes the menu. The shared toggle flag records a
 * hotkey-opened menu, and every closing path clears it and sets the time scale back to 1.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;
using NativeUI;

public class S_M_Y_HWAYCOP_01_BLACK_FULL_01 : Script
{
    /// <summary>
    /// Main hotkey from the ini file. It stays Keys.None if the entry is absent or loading fails.
    /// </summary>
    private Keys MALE_HWAYCOP_01_BLACK_FULL_01;
    /// <summary>
    /// Modifier that must be held with the main key to open the menu in slow motion. If both
    /// modifier settings are left at Keys.None, pressing the bare key always takes the slow-motion
    /// path, because that check comes first.
    /// </summary>
    private Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier for opening the menu at normal speed with game controls left active.
    /// </summary>
    private Keys OpenWithoutSlowmotion;
    private MenuPool modMenuPool;
    private UIMenu mainMenu;
    private UIMenuItem ArrivalAnnounce;
    private UIMenuItem SuspectSpotted;
    private UIMenuItem SuspectLost;
    private UIMenuItem ClearAreaWarning;
    private UIMenuItem ClearAreaAggressive;
    private UIMenuItem StopCarWarning;
    private UIMenuItem StopCarAggressive;
    private UIMenuItem StopVehicleWarning;
    private UIMenuItem StopVehicleAggressive;
    private UIMenuItem StopSuspectOnFoot;
    private UIMenuItem RandomPursuitYelp;
    private UIMenuItem ShotTyrePursuitYelp;
    private UIMenuItem ShotsFiredPursuitYelp;
    private UIMenuItem NoLoiteringAllowed;
    /// <summary>
    /// True after the hotkey opens the menu and false after any closing path. Escape and Backspace
    /// clear it without touching Visible, so it tracks what the hotkey handler believes rather than
    /// the menu's real visibility.
    /// </summary>
    private bool toggle = false;

    public S_M_Y_HWAYCOP_01_BLACK_FULL_01()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");

        // Settings load before the handlers are attached. Setup also runs first so that mainMenu
        // exists before onTick or onKeyDown dereference it.
        LoadSettings();
        Setup();

        Tick += onTick;
        KeyDown += onKeyDown;
    }

    private void Setup()
    {
        // The menu must be registered in this pool, because onTick draws and drives it only
        // through modMenuPool.ProcessMenus.
        modMenuPool = new MenuPool();
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        modMenuPool.Add(mainMenu);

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

        // Called after all items are added so the selection starts on the first entry.
        mainMenu.RefreshIndex();

        // All fourteen items share one handler, which tells them apart by reference.
        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // The cursor returns to the first line each time the menu opens.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Each branch compares the selected item with one field and has the same shape: play one
    /// speech context, flip Visible, then undo slow motion if toggle is set. The items are distinct
    /// objects, so at most one branch runs per selection. To add a line, create an item in Setup
    /// and copy one branch here with a new context name.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            // Speaks the context on the player's own ped using the voice name given as the third
            // argument, with the speech parameter forcing normal playback.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            // Selection only fires while the menu is shown, so flipping Visible closes it here.
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            // A menu opened without slow motion also sets toggle, so this reset runs then too and
            // sets a scale that is already 1.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == SuspectSpotted)
        {
            // Same pattern as the first branch. Only the speech context differs.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == SuspectLost)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == StopCarWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == StopCarAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == StopVehicleWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == StopVehicleAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == StopSuspectOnFoot)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == RandomPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotTyrePursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotsFiredPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == NoLoiteringAllowed)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }
    }

    /// <summary>
    /// Runs every frame. It first lets the pool draw and handle input for the menu, then cleans up
    /// state when the player leaves the vehicle or aims.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        // The null guard covers a tick that arrives before Setup has assigned the pool.
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();

        // The hotkey only works in a police vehicle, so leaving it while the menu is open closes
        // the menu and restores normal speed.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                // Flipped rather than set to false, so this assumes the menu is still visible
                // whenever toggle is true.
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // While aiming, only the time scale is restored and the menu and toggle stay as they
        // are, so the next hotkey press still takes the closing branch.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    /// <summary>
    /// Handles the hotkey inside a police vehicle, then Escape and Backspace anywhere, then a hint
    /// message when on foot. These checks are independent ifs, so one key press can pass through
    /// more than one of them.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // The key must match exactly and the held modifiers must equal the configured modifier
            // key in full, so Shift+Ctrl does not match a setting of Shift alone. If both modifier
            // settings are equal, the second check below is skipped.
            if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_01 && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press of the same combination closes the menu. Re-enabling control
                // disabling and mouse input on close leaves the menu set for the next slow-motion
                // open.
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;

                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;

                    // A scale of 0.25 runs the game at a quarter speed, so one real second
                    // advances the game by 0.25 s.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    // Game controls are blocked while the slowed menu is open, and mouse input for
                    // the menu is on.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            else if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
                // This path never slows time, but closing here restores it in case the menu had
                // been opened with the slow-motion key.
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;

                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    // Closing from this path leaves control disabling off, so a later slow-motion
                    // open sets it on again itself.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;

                    // Controls stay active, so the player can keep driving with the menu open at
                    // normal speed.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Only clears the flag and restores speed. It does not change Visible, and it runs whether
        // or not the player is in a vehicle.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        // Backspace gets the same cleanup as Escape.
        if (e.KeyCode == Keys.Back)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        // Only the key code is compared here, so the hint appears with any modifier held. It is
        // suppressed while a menu is open, so a press that closes the menu does not also show it.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Reads the three keys from the ini file under the game's scripts folder, with the path
    /// relative to the working directory. Missing entries fall back to Keys.None.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");

            MALE_HWAYCOP_01_BLACK_FULL_01 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_HWAYCOP_01_BLACK_FULL_01", Keys.None);
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception e)
        {
            // A failure only shows its message as a notification. Every key then keeps Keys.None,
            // so the main hotkey matches only a key code of None.
            UI.Notify(e.Message);
        }
    }
}
