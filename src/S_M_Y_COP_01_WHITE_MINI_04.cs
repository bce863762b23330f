/*
 * Shows a NativeUI menu of police megaphone lines while the player sits in a police vehicle, and
 * makes the player's character speak the chosen line in a named voice. The constructor loads the
 * hotkey and two modifier sets from an ini file, builds the menu, then attaches the per-frame and
 * key handlers. onKeyDown opens or closes the menu, either at quarter game speed or at normal
 * speed, depending on which modifier set is held. The shared flag toggle marks a menu opened by
 * the hotkey. The select handler, the tick handler and the Escape and Backspace checks each clear
 * that flag and put the time scale back to 1.0.
 */
using GTA; //Core Script Code
using GTA.Math;
using GTA.Native;
using System.Windows.Forms; //allows you to Keys use
using System;
using NativeUI; //allows you to make menus
using System.Collections.Generic; //Generic

public class S_M_Y_COP_01_WHITE_MINI_04 : GTA.Script
{
    //Keys
    Keys MALE_COP_01_WHITE_MINI_04;
    /// <summary>
    /// Compared with KeyEventArgs.Modifiers, so it holds modifier flags such as Shift or Control,
    /// not an ordinary key. Pressing the hotkey with exactly this set opens the menu in slow
    /// motion.
    /// </summary>
    Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier set that opens the menu at normal speed, with the menu's control disabling and
    /// mouse controls switched off.
    /// </summary>
    Keys OpenWithoutSlowmotion;
    //Menu && Menu Pool
    MenuPool modMenuPool;
    UIMenu mainMenu;
    /// <summary>
    /// Each item is kept in a field so OnMainMenuItemSelect can identify the selected entry by
    /// reference. Entries appear in the order Setup adds them.
    /// </summary>
    UIMenuItem ArrivalAnnounce;
    UIMenuItem SuspectSpotted;
    UIMenuItem SuspectLost;
    UIMenuItem ClearAreaWarning;
    UIMenuItem ClearAreaAggressive;
    UIMenuItem StopCarWarning;
    UIMenuItem StopCarAggressive;
    UIMenuItem StopVehicleWarning;
    UIMenuItem StopVehicleAggressive;
    UIMenuItem StopSuspectOnFoot;
    UIMenuItem RandomPursuitYelp;
    UIMenuItem ShotTyrePursuitYelp;
    UIMenuItem ShotsFiredPursuitYelp;
    UIMenuItem NoLoiteringAllowed;
    //booleans
    bool toggle = false;
    //InstanceConstructor
    public S_M_Y_COP_01_WHITE_MINI_04()
    {
        GTA.UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // Settings are read before the handlers are attached, so the key fields are filled before
        // the first key event arrives.
        LoadSettings();
        Setup();
        // Setup has already run at this point, which matters because onTick uses mainMenu without
        // checking it for null.
        Tick += onTick; //Each frame event
        KeyDown += onKeyDown; //When a key on the keyboard pressed
    }
    void Setup()
    {
        modMenuPool = new MenuPool();
        //Main Menu
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        // Only menus in the pool are handled by ProcessMenus, so a menu created but not added here
        // would never be shown.
        modMenuPool.Add(mainMenu);
        //Items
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
        //Refresh the menu
        mainMenu.RefreshIndex();
        //Main Menu Selection
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        //Settings
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }
    /// <summary>
    /// Each branch plays a speech context on the player's character through
    /// _PLAY_AMBIENT_SPEECH_WITH_VOICE, with a voice name and parameters that force normal
    /// delivery. It then flips Visible, which hides the menu because a selection can only happen
    /// while it is open. If the hotkey had opened it, the branch also clears toggle and restores
    /// time scale 1.0. For example, choosing Suspect Lost from a slow-motion menu plays the line,
    /// hides the menu and returns the game from 0.25 to 1.0 speed.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        //Arrival Announce
        if (item == ArrivalAnnounce)
        {
            // The voice name argument differs between branches; this one and Shots Fired pass a
            // different voice from the rest. Check both the context and the voice strings when
            // adding or editing an entry.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_MINI_04", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Suspect Spotted
        if (item == SuspectSpotted)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Suspect Lost
        if (item == SuspectLost)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Clear Area Warning
        if (item == ClearAreaWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Clear Area Aggressive
        if (item == ClearAreaAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Stop Car Warning
        if (item == StopCarWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Stop Car Aggressive
        if (item == StopCarAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Stop Vehicle Warning
        if (item == StopVehicleWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Stop Vehicle Aggressive
        if (item == StopVehicleAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Stop Suspect On Foot
        if (item == StopSuspectOnFoot)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Random Pursuit Yelp
        if (item == RandomPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Shot Tyre Pursuit Yelp
        if (item == ShotTyrePursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Shots Fired Pursuit Yelp
        if (item == ShotsFiredPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_MINI_04", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //No Loitering Allowed
        if (item == NoLoiteringAllowed)
        {
            // Last branch. Each item is a distinct object, so at most one branch matches, and an
            // item that matches no field does nothing.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
    }
    /// <summary>
    /// Runs every frame. It lets the pool draw and update the menu, then handles leaving the
    /// vehicle and aiming, the two situations that should end slow motion.
    /// </summary>
    void onTick(Object sender, EventArgs e)
    {
        // Guards only the pool; mainMenu is used unchecked below and relies on Setup having run in
        // the constructor.
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();
        //Close Menu Whne Player Is On Foot
        if (Game.Player.Character.IsOnFoot == true)
        {
            // Getting out while a hotkey-opened menu is showing clears toggle, restores normal
            // speed and flips Visible to hide the menu. Because this checks toggle first, it runs
            // once, not on every frame spent on foot.
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        //Restore Normal Time When Player Is Aiming; the menu and toggle stay as they are
        if (Game.Player.IsAiming == true)
        {
            if (toggle == true)
            {
                // Example: while a slow-motion menu is open and the player aims, time scale is set
                // to 1.0 on every aiming frame. toggle remains true, so the next hotkey press
                // takes the closing path.
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
            }
        }
    }
    /// <summary>
    /// Handles the hotkey only inside a police vehicle, where each press alternates between opening
    /// and closing according to toggle. Escape, Backspace and the on-foot hint are checked whatever
    /// vehicle state the player is in.
    /// </summary>
    void onKeyDown(Object sender, KeyEventArgs e)
    {
        // The hotkey is ignored in any other vehicle; the on-foot case gets its own message
        // further down.
        if (Game.Player.Character.IsInPoliceVehicle == true)
        {
            // e.Modifiers is compared for exact equality, so the configured modifier must be the
            // whole modifier set held (None means no modifier at all). The two modifier settings
            // should differ. If they match, only the first block runs.
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_04 && e.Modifiers == OpenWithSlowmotion)
            {
                // Closing path. Flipping Visible hides the menu, and the time scale goes back to
                // 1.0 even if the menu was opened in the other mode.
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // 0.25 makes the game run at a quarter of normal speed, so one second of game
                    // time takes four real seconds while the player picks a line.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    // The slow-motion branch turns the menu's control disabling and mouse controls
                    // on, and the normal-speed branch turns them off. Whichever mode last opened
                    // or closed the menu decides these settings.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            else if (e.KeyCode == MALE_COP_01_WHITE_MINI_04 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    // This mode never lowers the time scale. Resets to 1.0 when toggle clears
                    // therefore only matter for a menu opened in slow motion.
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // Opening at normal speed leaves the time scale untouched.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }
        //Escape To Close
        if (e.KeyCode == Keys.Escape)
        {
            // Escape resets toggle and the time scale but does not change Visible, so closing the
            // menu itself is left to the menu library's own input handling.
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //Backspace To Close
        if (e.KeyCode == Keys.Back)
        {
            // Backspace is treated the same way as Escape: the flag and the time scale are reset
            // here, and the menu's visibility is left alone.
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        //If Player Not In Vehicle
        if (Game.Player.Character.IsOnFoot == true)
        {
            // Only the key code is compared here, so any press of the hotkey while on foot shows
            // the hint, whatever modifiers are held, as long as no menu is open.
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_04)
            {
                if (!modMenuPool.IsAnyMenuOpen())
                {
                    GTA.UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
                }
            }
        }
    }
    void LoadSettings()
    {
        try
        {
            // The relative path is resolved against the game's working directory, under the
            // scripts folder.
            ScriptSettings Settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // Missing entries fall back to Keys.None. With both modifier entries missing, a hotkey
            // press without modifiers opens the slow-motion mode.
            MALE_COP_01_WHITE_MINI_04 = Settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_WHITE_MINI_04", Keys.None);
            OpenWithSlowmotion = Settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = Settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            // If loading fails, the exception message is shown as a notification and the three key
            // fields keep their default value, Keys.None. The script still builds the menu and
            // attaches its handlers.
            GTA.UI.Notify(ex.Message);
        }
    }
}
