/*
 * Adds a hotkey menu that, while the player sits in a police vehicle, lets them pick a megaphone
 * line for the player character to speak. Game time can optionally run at a quarter speed while
 * the menu is open. The constructor loads the hotkey and two modifier keys from an ini file,
 * builds the menu, then hooks the tick and key handlers. onKeyDown opens or closes the menu and
 * sets the time scale, onTick draws the menu and closes it when the player is on foot, and
 * OnMainMenuItemSelect plays the chosen line and closes the menu. The shared toggle field records
 * a hotkey open, and every place that clears it also writes time scale 1.0.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using NativeUI;

public class S_M_Y_COP_01_WHITE_FULL_02_FALLBACK : Script
{
    /// <summary>
    /// Main hotkey read from the ini. The same key opens and closes the menu in both modes, and on
    /// foot it shows a notice instead.
    /// </summary>
    Keys MALE_COP_01_WHITE_FULL_02_FALLBACK;
    /// <summary>
    /// Compared for exact equality with e.Modifiers, so a combination such as Shift+Control must be
    /// stored as both flags. Keys.None matches only when no modifier is held.
    /// </summary>
    Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier for opening without slow motion. It is only checked when the slow-motion modifier
    /// did not match, so if both settings hold the same value this branch is never reached.
    /// </summary>
    Keys OpenWithoutSlowmotion;

    /// <summary>
    /// Owns mainMenu; onTick calls ProcessMenus on it every frame, which draws the menu and handles
    /// its input.
    /// </summary>
    MenuPool modMenuPool;
    UIMenu mainMenu;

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

    /// <summary>
    /// True from a hotkey open until one of the handlers below clears it. It decides whether the
    /// hotkey opens or closes the menu and whether the time scale needs restoring. It starts false,
    /// so the first hotkey press opens the menu.
    /// </summary>
    private bool toggle = false;
    /// <summary>
    /// LoadSettings runs before Setup, and both run before the event hooks, so the keys and
    /// mainMenu are set before onTick or onKeyDown can fire.
    /// </summary>
    public S_M_Y_COP_01_WHITE_FULL_02_FALLBACK()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        LoadSettings();
        Setup();

        Tick += onTick;
        KeyDown += onKeyDown;
    }

    /// <summary>
    /// Builds one menu with fourteen items, shown in the order of the AddItem calls. Each item is
    /// kept in a field so OnMainMenuItemSelect can match the selected item by reference.
    /// </summary>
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


        // Runs once the list is complete. The single select handler attached here serves all
        // fourteen items.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Compares the selected item against each field in turn. Each item is a separate object, so at
    /// most one branch runs. Every branch has the same shape: speak, flip Visible to close the
    /// menu, then undo slow motion if the hotkey opened it.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            // The line is played twice with the same speech name and parameter string. The first
            // call uses the character's own voice, the second the named voice
            // S_M_Y_COP_01_WHITE_FULL_02.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
		    
            // Items can only be selected while the menu is shown, so flipping Visible here closes
            // it.
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Example: opened with the slow-motion modifier, time scale is 0.25 and toggle is
            // true, so this resets it to 1.0 and clears toggle. Opened without slow motion, it
            // writes 1.0 over a scale the menu never changed.
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }

        }

        // Same pattern as above with a different speech name. A new item needs its own field, an
        // AddItem call in Setup and a branch like this one.
        if (item == SuspectSpotted)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == SuspectLost)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == ClearAreaWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == ClearAreaAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == StopCarWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        // Stop Car Aggressive uses the speech name with WARNING in it and Stop Car Warning uses
        // the plain one. The Stop Vehicle pair below follows the same pairing.
        if (item == StopCarAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == StopVehicleWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == StopVehicleAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == StopSuspectOnFoot)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == RandomPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == ShotTyrePursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

        if (item == ShotsFiredPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
		    
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == NoLoiteringAllowed)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
    /// Runs every frame. ProcessMenus has to be called each frame for the menu to be drawn and to
    /// react to input while Visible is true.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();

        // If the player leaves the vehicle with a hotkey-opened menu, this restores normal speed
        // and flips Visible to close it. Clearing toggle makes this fire on the first on-foot tick
        // only, not every frame.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming cancels slow motion but leaves the menu on screen and toggle set, so the next
        // hotkey press still takes the "close" branch.
        if (Game.Player.IsAiming)
        {
            if (toggle == true)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
            }
        }
    }

    /// <summary>
    /// Hotkey presses inside a police vehicle open or close the menu. Escape and Backspace cancel
    /// the hotkey state anywhere, and on foot the hotkey only shows a notice.
    /// </summary>
    void onKeyDown(object sender, KeyEventArgs e)
    {
        // Hotkey handling is limited to police vehicles. The Escape, Backspace and on-foot checks
        // below run whatever the player is in.
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Modifiers must equal this key exactly, so with both modifier settings at Keys.None
            // (the default) the bare hotkey matches here and the next branch is skipped.
            if (e.KeyCode == MALE_COP_01_WHITE_FULL_02_FALLBACK && e.Modifiers == OpenWithSlowmotion)
            {
                // Second press of the hotkey closes the menu and restores normal speed.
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
                    // First press opens the menu and slows time to a quarter of normal. While
                    // open, the menu disables game controls and accepts mouse input.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);

                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;

                    mainMenu.RefreshIndex();

                }
            }

            // Same hotkey as the slow-motion branch but opens without slowing time. It still sets
            // toggle, so its own close and the on-foot, aiming, Escape and Backspace handlers will
            // also write time scale 1.0 when closing this menu.
            else if (e.KeyCode == MALE_COP_01_WHITE_FULL_02_FALLBACK && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                    // In this mode the menu leaves game controls enabled and ignores the mouse,
                    // both when opening and when closing.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape and Backspace clear toggle and restore normal speed but do not set Visible here.
        // With toggle cleared, the next hotkey press takes the open branch.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }

        if (e.KeyCode == Keys.Back)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }

        // On foot the hotkey only shows a notice, and only when no menu in the pool is open. The
        // modifiers are not checked here.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_COP_01_WHITE_FULL_02_FALLBACK && !modMenuPool.IsAnyMenuOpen())
            {
                GTA.UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Reads all three keys from PoliceMegaphoneVariety.ini under the scripts folder. Each key
    /// falls back to Keys.None when its entry is absent.
    /// </summary>
    void LoadSettings()
    {
        try
        {
            ScriptSettings settings = ScriptSettings.Load(".\\scripts\\PoliceMegaphoneVariety\\PoliceMegaphoneVariety.ini");

            MALE_COP_01_WHITE_FULL_02_FALLBACK = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "MALE_COP_01_WHITE_FULL_02_FALLBACK", Keys.None);
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }

        catch (Exception e)
        {
            // On any load failure the exception message is shown as a notification, and the three
            // key fields keep their default value of Keys.None.
            GTA.UI.Notify(e.Message);
        }
    }
}
