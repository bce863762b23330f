/*
 * Adds a police megaphone menu that makes the player's character speak a chosen megaphone line
 * while in a police vehicle. The constructor reads the hotkey and two modifier combinations from
 * an ini file, builds the NativeUI menu, and hooks the per-frame tick and key-down events. A key
 * press toggles the menu, either with time slowed to a quarter speed or at normal speed, and the
 * shared toggle flag records that the menu was opened by the hotkey. Selecting an item, Escape,
 * Backspace, leaving the vehicle or aiming each restore normal time, so the flag and the time
 * scale must be reset together on every closing path.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Windows.Forms;
using NativeUI;


public class S_M_Y_HWAYCOP_01_BLACK_FULL_02 : Script
{

    /// <summary>
    /// Main hotkey from the ini key MALE_HWAYCOP_01_BLACK_FULL_02; it is compared with e.KeyCode,
    /// which carries no modifier flags.
    /// </summary>
    private Keys MALE_HWAYCOP_01_BLACK_FULL_02;
    /// <summary>
    /// Modifier combination compared with e.Modifiers; for example Shift here plus F5 as the hotkey
    /// means Shift+F5 opens the menu in slow motion.
    /// </summary>
    private Keys OpenWithSlowmotion;
    /// <summary>
    /// Left as Keys.None, this matches the hotkey pressed with no modifier at all. If it equals
    /// OpenWithSlowmotion, the slow-motion branch is checked first and always wins.
    /// </summary>
    private Keys OpenWithoutSlowmotion;


    /// <summary>
    /// Must be processed every tick or the menu is neither drawn nor receives input.
    /// </summary>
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
    /// True from a hotkey opening until any closing path runs; while true the time scale may still
    /// be 0.25, so every path that clears it also sets the scale back to 1.
    /// </summary>
    Boolean toggle = false;

    public S_M_Y_HWAYCOP_01_BLACK_FULL_02()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");

        // Settings load before the menu is built and before the key handler is attached, so the
        // first key press already sees the configured keys.
        LoadSettings();
        Setup();

        Tick += onTick;
        KeyDown += onKeyDown;
    }

    void Setup()
    {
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

        // Called once all items are added so the menu's index covers every entry.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        // Resets the cursor on each opening, disables mouse edge turning, keeps the menu inside
        // the safe zone and hides the instructional buttons.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// All fourteen branches follow the same steps: speak the item's speech context with the fixed
    /// voice name, close the menu, reset its index and, if the flag is set, clear it and restore
    /// normal time.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            // Speech is played on the player's own character, so the line comes from the player's
            // position with the voice named in the third argument.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            // The menu is visible when an item is selected, so flipping Visible closes it.
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Clearing the flag means the next hotkey press opens the menu instead of trying to
            // close it.
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectLost)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaAggressive)
        {
            // The Aggressive clear-area item uses the PANIC speech context.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarWarning)
        {
            // For cars and generic vehicles, the Warning items use the plain contexts and the
            // Aggressive items use the contexts whose names contain WARNING.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopSuspectOnFoot)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == RandomPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotTyrePursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotsFiredPursuitYelp)
        {
            // The shots-fired item uses the SHOT_AT_HELI speech context.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == NoLoiteringAllowed)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
    }

    /// <summary>
    /// Runs every frame: first menu processing, then two checks that undo slow motion when the
    /// player's state no longer fits the menu.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        if (modMenuPool != null) { modMenuPool.ProcessMenus(); }
        // Leaving the vehicle while the menu is open from the hotkey closes it and restores time,
        // because the hotkey only works inside a police vehicle and could not close it otherwise.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        // Aiming ends slow motion but leaves the menu and the flag as they are.
        if (Game.Player.IsAiming)
        {
            if (toggle == true)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    void onKeyDown(object sender, KeyEventArgs e)
    {
        // Every hotkey combination is ignored outside a police vehicle; the on-foot hint at the
        // end of this handler covers that case.
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Example: with F5 and Shift configured, Shift+F5 toggles the menu here, while F5
            // alone falls to the next branch only if OpenWithoutSlowmotion is Keys.None.
            if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_02 && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press of the same combination closes the menu and brings time back to
                // normal.
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    // In this mode game controls are disabled and the mouse drives the menu while
                    // it is open.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // 0.25 runs the game at a quarter of normal speed; it stays in effect until
                    // one of the closing paths sets it back to 1.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            // Same toggle without slowing time; closing restores it in case the menu was opened in
            // slow motion. Game controls and mouse input stay as the game has them, so the player
            // can keep driving while choosing.
            else if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_02 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // Opening in this mode leaves the time scale unchanged.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }
        // Escape and Backspace count as leaving the menu; this handler only resets the flag and
        // time scale and leaves Visible alone.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (e.KeyCode == Keys.Back)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // Pressing the hotkey on foot with no menu open only shows a hint, whatever modifiers are
        // held.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_02 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    void LoadSettings()
    {
        try
        {
            // The path is relative to the game's working directory, so the ini must sit in
            // scripts\PoliceMegaphoneVariety.
            ScriptSettings config = ScriptSettings.Load(".\\scripts\\PoliceMegaphoneVariety\\PoliceMegaphoneVariety.ini");

            // A missing entry falls back to Keys.None. An unset hotkey matches no real key press,
            // so the menu can never be opened.
            MALE_HWAYCOP_01_BLACK_FULL_02 = config.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_HWAYCOP_01_BLACK_FULL_02", Keys.None);

            OpenWithSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }

        catch (Exception e)
        {
            // If loading fails, the error text is shown in-game and all three key fields stay at
            // their default Keys.None.
            UI.Notify(e.Message);
        }
    }
}
