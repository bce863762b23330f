/*
 * Lets the player, while in a police vehicle, open a NativeUI menu of megaphone lines and play the
 * chosen one as ambient speech on the player's character. The constructor reads the hotkey and two
 * modifier settings from an INI file, builds the menu, then subscribes to Tick and KeyDown. The
 * shared `toggle` flag is set whenever the hotkey opens the menu and is cleared, with the time
 * scale put back to 1, on item selection, on foot, Escape or Backspace. Opening with the
 * slow-motion modifier also drops the time scale to 0.25 until one of those paths resets it.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using NativeUI;



public class S_F_Y_COP_01_WHITE_FULL_01 : Script
{


    // INI SETTINGS
    Keys FEMALE_COP_01_WHITE_FULL_01;
    /// <summary>
    /// Both modifier fields are compared for exact equality with KeyEventArgs.Modifiers, so
    /// Keys.None means the hotkey must be pressed with no Shift, Ctrl or Alt held.
    /// </summary>
    Keys OpenWithSlowmotion;
    Keys OpenWithoutSlowmotion;

    // NATIVEUI
    MenuPool modMenuPool;
    /// <summary>
    /// The only menu in the pool; every handler below reads or flips its Visible property directly.
    /// </summary>
    UIMenu mainMenu;
    UIMenuItem ClearAreaWarning, ClearAreaAggressive, StopCarWarning, StopCarAggressive, StopVehicleWarning, StopVehicleAggressive;
    UIMenuItem StopSuspectOnFoot, RandomPursuitYelp, NoLoiteringAllowed;

    // BOOLS
    bool toggle = false;

    // CONSTRUCTOR
    public S_F_Y_COP_01_WHITE_FULL_01()
    {
        // METHODS
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // The handlers use mainMenu without a null check, so Setup must finish before Tick and
        // KeyDown are subscribed.
        LoadSettings();
        Setup();

        // EVENTS
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    /// <summary>
    /// The menu shows items in the order of the AddItem calls, but the select handler matches items
    /// by reference, so reordering here only changes display order.
    /// </summary>
    private void Setup()
    {
        modMenuPool = new MenuPool();

        // MENU
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");       
        modMenuPool.Add(mainMenu);

        // MENU ITEMS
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

        NoLoiteringAllowed = new UIMenuItem("No Loitering Allowed");
        mainMenu.AddItem(NoLoiteringAllowed);

        // REFRESH
        mainMenu.RefreshIndex();

        // SELECT
        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // CUSTOM SETTINGS
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        // Set after the items are added; only display and input behaviour change here, not the
        // item list.
        mainMenu.DisableInstructionalButtons(true);
    }

    //MENU CLICK METHOD
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        // Every branch below follows the same pattern: play one line, flip Visible to close the
        // menu it was chosen from, then undo slow motion if the hotkey opened it. The ifs are
        // independent, but the items are distinct objects, so at most one matches per call.
        if (item == ClearAreaWarning)
        {
            // Only the speech name differs between branches; the voice name, speech parameter and
            // final argument are the same in all nine calls.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // The check comes after closing, so a line chosen from a slow-motion menu plays and
            // normal speed returns in the same call.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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

    // TICK METHOD
    private void onTick(object sender, EventArgs e)
    {
        // ProcessMenus has to run every frame for the menu to be drawn and take input; the null
        // check covers any tick before Setup has built the pool.
        if (modMenuPool != null)
        {
            modMenuPool.ProcessMenus();
        }

        // Leaving the vehicle while the flag is set hides the menu and restores speed. This relies
        // on the flag being true only while the menu is shown; if the two get out of step,
        // flipping Visible would open it instead.
        if (Game.Player.Character.IsOnFoot == true)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming restores normal speed but leaves the menu and toggle as they are.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                // This runs on every tick spent aiming, so speed stays at 1 even though the flag
                // and menu are unchanged.
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    // KEYDOWN METHOD
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        // The hotkey can open or close the menu only from inside a police vehicle; the Escape,
        // Backspace and on-foot checks below run regardless.
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // For example, with the hotkey set to M and OpenWithSlowmotion set to Shift, Shift+M
            // matches here, while a bare M falls to the next block only if OpenWithoutSlowmotion
            // is None.
            if (e.KeyCode == FEMALE_COP_01_WHITE_FULL_01 && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press of the same combination closes the menu, so the flag doubles as
                // the open or closed state for this hotkey.
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    // The slow-motion mode blocks game controls and enables mouse input while the
                    // menu is shown; the other mode turns both off.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // Time runs at a quarter of normal speed until a close path sets it back to 1.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // If the two modifier settings are equal, only the first block runs.
            else if (e.KeyCode == FEMALE_COP_01_WHITE_FULL_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
                // Opening here never changes the time scale; closing puts it back to normal speed
                // in case the menu was opened in slow motion.
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    // These are set to false on close as well as on open, so the last mode used
                    // decides the settings the menu keeps.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape and Backspace only clear the flag and restore speed; they never change Visible
        // themselves.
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

        // The hint shows only when the hotkey is pressed on foot and no menu in the pool is open.
        if (Game.Player.Character.IsOnFoot == true)
        {
            if (e.KeyCode == FEMALE_COP_01_WHITE_FULL_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    // LOAD SETTINGS
    void LoadSettings()
    {
        try
        {
            // The relative path is resolved against the process's current directory, not the
            // script file's location.
            ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // A missing key or section yields Keys.None, which leaves the hotkey unset.
            FEMALE_COP_01_WHITE_FULL_01 = settings.GetValue("OpenPoliceMegaphoneMenu", "FEMALE_COP_01_WHITE_FULL_01", Keys.None);
            OpenWithSlowmotion = settings.GetValue("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);

        }
        catch (Exception ex)
        {
            // On any load failure the error text is shown and the three key fields keep their
            // default of Keys.None.
            UI.Notify(ex.Message);
        }
    }
}
