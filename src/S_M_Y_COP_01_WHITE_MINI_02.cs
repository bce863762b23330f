/*
 * Adds an in-game megaphone menu for the player. While the player sits in a police vehicle, a
 * hotkey read from an ini file opens a NativeUI menu of fourteen lines, and picking an entry makes
 * the player character speak that line with a voice name fixed per entry. The constructor loads
 * the keys, builds the menu and then hooks the tick and key handlers. One modifier setting opens
 * the menu with time slowed to a quarter, and the other opens it at normal speed. The shared
 * toggle field records a hotkey open; the closing paths (selection, hotkey again, Escape, Back,
 * getting out on foot) clear it and set the time scale back to 1.
 */
using System;
using GTA;
using GTA.Native;
using NativeUI;
using System.Windows.Forms;

/// <summary>
/// Runs as a script, so after the constructor all behaviour is driven by the Tick and KeyDown
/// events attached there.
/// </summary>
public class S_M_Y_COP_01_WHITE_MINI_02 : Script
{
    // DEFINE KEYBOARD CONTROLS
    Keys MALE_COP_01_WHITE_MINI_02;
    /// <summary>
    /// Modifier combination compared for exact equality with KeyEventArgs.Modifiers to choose the
    /// slow-motion path; Keys.None means no modifier is held.
    /// </summary>
    Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier combination for the normal-speed path, compared the same way.
    /// </summary>
    Keys OpenWithoutSlowmotion;

    // DEFINE MENU VARIABLES, LISTS, ETC
    private MenuPool modMenuPool;
    /// <summary>
    /// The only menu in the pool; the hotkey, tick and selection handlers all act on this one
    /// instance.
    /// </summary>
    private UIMenu mainMenu;
    
    /// <summary>
    /// One field per menu entry; OnMainMenuItemSelect finds the chosen entry by comparing the
    /// selected item against these references, so each must keep the instance added in Setup.
    /// </summary>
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
    /// Starts false, so the first matching hotkey press takes the opening branch.
    /// </summary>
    private Boolean toggle = false;

    /// <summary>
    /// Setup has to run before the handlers are attached, because onKeyDown reads mainMenu and
    /// modMenuPool without a null check.
    /// </summary>
    public S_M_Y_COP_01_WHITE_MINI_02()
    {
        // DISPLAY SCRIPT ACTIVATION MESSAGE
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // INITIALIZE SCRIPT WITH SETTINGS AND TICK INTERVALS
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    /// <summary>
    /// Builds the pool and the menu, then adds the items in the order they are shown.
    /// </summary>
    private void Setup()
    {
        // DEFINE MOD MENU
        modMenuPool = new MenuPool();
        // DEFINE MAIN MENU UI
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        // The menu must be in the pool, because onTick only processes menus through the pool.
        modMenuPool.Add(mainMenu);
        // DEFINE MAIN MENU ITEMS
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

        // CONFIGURE MENU
        mainMenu.RefreshIndex();
        // Selection is handled in one method for all items rather than by per-item events.
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        // Each open starts at the first item, so the cursor does not stay on the last yelp played.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    // DEFINE BEHAVIOR RESULTING FROM USER INPUT IN MENU ITEMS
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        // Each branch follows one pattern: speak the line through the player's ped, flip Visible
        // (which hides the menu, since a selection only comes from a shown menu), reset the
        // cursor, and, if the hotkey opened it, clear toggle and return time to normal. Only the
        // speech and voice names differ, so adding a yelp needs a field, an AddItem in Setup and a
        // branch here.
        if (item == ArrivalAnnounce)
        {
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_MINI_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Without this reset, picking a line from the slow-motion menu would leave the game at
            // quarter speed after the menu closes.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted)
        {
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // This branch and the first one pass the MINI_02 voice name; the other branches pass
        // FULL_02.
        if (item == ShotsFiredPursuitYelp)
        {
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_MINI_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // PLAY YELP
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

    // DEFINE BEHAVIOR ON EVERY TICK
    private void onTick(object sender, EventArgs e)
    {
        // Processing the pool on each tick is what draws the menu and feeds it input.
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();
        
        // Getting out on foot while a hotkey-opened menu is up restores normal time and flips
        // Visible to hide it. Because toggle is cleared here, this runs once per exit rather than
        // on every tick. Since toggle is shared, the normal-speed menu is closed the same way.
        if(Game.Player.Character.IsOnFoot)
        {
            // DISABLE SLOWMOTION WHEN ON FOOT
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        
        // Aiming restores normal speed but leaves the menu visible and toggle set, so the next
        // hotkey press still runs the closing branch.
        if(Game.Player.IsAiming)
        {
            // DISABLE SLOWMOTION WHEN AIMING
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    // DEFINE SCRIPT BEHAVIOR BASED ON USER INPUT (KEYBOARD)
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        // The hotkey acts only inside a police vehicle; on foot the press falls through to the
        // hint at the end.
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // The hotkey opens the slow-motion menu only when the held modifiers exactly equal
            // OpenWithSlowmotion; e.g. Ctrl+Shift with the key set to Control will not match. If
            // both modifier settings hold the same value, only this branch runs.
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_02 && e.Modifiers == OpenWithSlowmotion)
            {
                // Second press: hides the menu and undoes the slow motion in the same step.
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
                    // First press: shows the menu and sets the time scale to 0.25, so one real
                    // second advances the game by a quarter second until a close path sets it back
                    // to 1.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    // The slow-motion path turns the menu's control disabling and mouse controls
                    // on, and the normal-speed path turns both off.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // This path shares toggle with the slow-motion path, so toggle means "menu was opened
            // by a hotkey", not "time is slowed". Closing through here resets the time scale too,
            // since the menu may have been opened in slow motion.
            else if (e.KeyCode == MALE_COP_01_WHITE_MINI_02 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    // Opening at normal speed leaves the time scale as it is.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape and Back only clear toggle and restore normal time; Visible is not changed on
        // either key here. Both checks run whether or not the player is in a vehicle.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (e.KeyCode == Keys.Back)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        
        // Shows a hint when the hotkey is pressed outside a vehicle. Modifier state is ignored
        // here, and the open-menu check keeps the message from showing while a menu is still up.
        if(Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_COP_01_WHITE_MINI_02 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Reads the three keys from the ini at a path relative to the working directory. On any
    /// exception the message is shown, and keys not yet read stay at default(Keys), which is
    /// Keys.None.
    /// </summary>
    private void LoadSettings()
    {
        // KEY SETTINGS IN "PoliceMegaphoneVariety.ini" ARE ASSIGNED TO THE KEYS IMPORTED BELOW FROM THE SCRIPTSETTINGS
        try
        {
            ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // GetValue takes the section, then the key, then the default. With both modifier
            // entries missing, both are Keys.None, so pressing the hotkey with no modifier takes
            // the slow-motion path.
            MALE_COP_01_WHITE_MINI_02 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_WHITE_MINI_02", Keys.None);
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            UI.Notify(ex.Message);
        }
    }
}
