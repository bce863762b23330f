/*
 * Gives the player a menu of police megaphone lines that can be opened from a police vehicle by a
 * configurable hotkey and modifier pair. The constructor reads the keys from an ini file, builds
 * the menu and then hooks the tick and key handlers. The shared flag toggle tracks whether the
 * menu was opened by the hotkey. The slow-motion modifier also drops the game to quarter speed.
 * Choosing a line, leaving the vehicle, pressing Escape or Backspace, or pressing the hotkey again
 * clears the flag and restores normal time. Aiming restores normal time but leaves the flag set.
 */
using GTA;
using GTA.Native;
using NativeUI;
using System;
using System.Windows.Forms;

public class S_M_Y_COP_01_WHITE_MINI_03 : Script
{
    /// <summary>
    /// Main hotkey read from the ini file; both open paths and the on-foot notice match on it.
    /// </summary>
    Keys MALE_COP_01_WHITE_MINI_03;
    /// <summary>
    /// Modifier set that must equal e.Modifiers exactly for the slow-motion open; Keys.None means
    /// the bare hotkey with no modifiers held.
    /// </summary>
    Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier set for opening at normal speed, compared the same exact way as OpenWithSlowmotion.
    /// </summary>
    Keys OpenWithoutSlowmotion;

    // UiMenuPool
    private MenuPool modMenuPool;

    // Regular UiMenu
    private UIMenu mainMenu;

    // Carried Main Menu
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

    // Booleans
    bool toggle = false;

    /// <summary>
    /// Settings load first so the key fields are set before any key event. Setup runs before the
    /// handlers are attached, because onTick and onKeyDown both use mainMenu and modMenuPool.
    /// </summary>
    public S_M_Y_COP_01_WHITE_MINI_03()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");

        LoadSettings();

        Setup();

        Tick += onTick;

        KeyDown += onKeyDown;
    }

    private void Setup()
    {
        // UIMenuPool
        modMenuPool = new MenuPool();

        // Regular UIMenu
        // Main Menu Title
        // Main Menu Sub-Title
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");

        // Add Regular UIMenu to the modMenuPool
        modMenuPool.Add(mainMenu);

        // Carried Main Menu
        ArrivalAnnounce = new UIMenuItem("Arrival Announce");
        // Items appear in the order they are added; the select handler tells them apart by
        // reference, not by position.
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

        // RefreshIndex on Main UIMenu
        mainMenu.RefreshIndex();

        // Event for Main UIMenu
        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // Reset Cursor on Menu Open, to always make the cursor appear on the same item.
        mainMenu.ResetCursorOnOpen = true;

        // Disable Mouse for the menu
        mainMenu.MouseEdgeEnabled = false;

        // Enable/Disable Scaling
        mainMenu.ScaleWithSafezone = true;

        // Hide the instructional buttons
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Each branch plays one speech line through the player character, flips the menu's visibility
    /// to hide the menu the choice came from, and, if the hotkey had opened it, clears toggle and
    /// restores time scale 1. For example, after choosing from a slow-motion menu, toggle is false,
    /// so the next slow-motion hotkey press takes the opening branch and sets quarter speed again.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        // The index argument is not used; items are matched by identity, so reordering the AddItem
        // calls does not change which line plays.
        if (item == ArrivalAnnounce)
        {
            // The line is forced through the named voice, whatever the player model is, with the
            // given speech context.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_MINI_03", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            // Without this reset, the game would stay at quarter speed after a choice, and the
            // next hotkey press would take the closing branch instead of reopening the menu.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == SuspectSpotted)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            // This item and ArrivalAnnounce use the MINI_03 voice; the other items use the FULL_01
            // voice.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_MINI_03", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
    /// Runs every frame. The menu pool must be processed here for the menu to draw and take input
    /// at all.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        // MenuPool Processing
        if (modMenuPool != null) modMenuPool.ProcessMenus();

        // Leaving the vehicle while the menu is open through the hotkey closes it and restores
        // normal time, so slow motion does not carry over to play on foot.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                // Visibility is flipped rather than set false, so this relies on the menu being
                // visible whenever toggle is true.
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming restores normal time but leaves the menu visible and toggle set, so the player
        // can aim at full speed without the menu closing.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                // Only the time scale is reset; toggle stays true, so the next hotkey press still
                // takes the closing branch.
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    /// <summary>
    /// Hotkeys only open or close the menu while the player is in a police vehicle. Escape and
    /// Backspace clear the slow-motion state anywhere, and on foot the hotkey shows a notice
    /// instead.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Both key and modifiers must match exactly. For example, with OpenWithSlowmotion set
            // to Shift, Shift plus the hotkey matches, but Ctrl plus Shift plus the hotkey does
            // not.
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_03 && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press while toggle is true closes the menu and restores normal time.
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
                    // Opening sets toggle first, so later closing paths know to restore the time
                    // scale.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // 0.25 runs the game at a quarter of normal speed while the player picks a
                    // line.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    // In slow-motion mode the menu blocks game controls and accepts mouse input,
                    // unlike the normal-speed mode below.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // When OpenWithSlowmotion and OpenWithoutSlowmotion are set to the same modifiers,
            // only the block above runs, so the two settings should differ.
            else if (e.KeyCode == MALE_COP_01_WHITE_MINI_03 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    // Time scale is set back to 1 even though this mode did not change it, which
                    // also clears any slow motion left from the other mode.
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    // Game controls stay active in this mode, so the player can keep driving while
                    // the menu is open.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    // Opening at normal speed leaves the time scale untouched; toggle is still set
                    // so the same key press closes the menu next time.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape resets toggle and time scale but does not touch visibility here, so a later
        // hotkey press starts from the opening branch.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        // Backspace gets the same reset as Escape, keeping the slow-motion state in step when the
        // menu is left this way.
        if (e.KeyCode == Keys.Back)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        // On foot, pressing the hotkey shows a notice instead of opening the menu. The modifiers
        // are not checked here, and the IsAnyMenuOpen test keeps the notice from appearing while a
        // menu is showing.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_03 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Reads the hotkey and both modifier sets from the ini file, falling back to Keys.None for any
    /// missing entry.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            // The path is relative to the process's current directory, so the file is found only
            // when the game runs from its install folder.
            ScriptSettings readSettings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            MALE_COP_01_WHITE_MINI_03 = readSettings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_WHITE_MINI_03", Keys.None);
            OpenWithSlowmotion = readSettings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = readSettings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            // On any load failure, the message is shown and each key field keeps its default
            // Keys.None, so the bare no-modifier check may still match.
            UI.Notify(ex.Message);
        }
    }
}
