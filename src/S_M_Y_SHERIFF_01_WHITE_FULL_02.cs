/*
 * A Grand Theft Auto V script that adds a NativeUI menu for making the player character speak
 * megaphone lines in one fixed voice while sitting in a police vehicle. The constructor reads the
 * hotkey and modifier settings from an ini file, builds the menu, and then hooks the tick and key
 * handlers. onKeyDown opens or closes the menu, optionally slowing time to quarter speed. Choosing
 * an item plays its line, closes the menu and restores normal speed. onTick draws the menu each
 * frame and restores normal speed when the player is on foot or aiming. A single flag, toggle, is
 * shared by all these paths to record that the hotkey has opened the menu.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using NativeUI;

public class S_M_Y_SHERIFF_01_WHITE_FULL_02 : GTA.Script
{
    /// <summary>
    /// Main hotkey, read from the ini file. It stays Keys.None if the setting is missing or loading
    /// throws.
    /// </summary>
    private Keys MALE_SHERIFF_01_WHITE_FULL_02;

    /// <summary>
    /// Modifier combination that e.Modifiers must equal exactly to open with slow motion. For
    /// example, Keys.Shift means Shift plus the hotkey, while Keys.None means the bare hotkey. If
    /// both modifier settings hold the same value, this one always matches first.
    /// </summary>
    private Keys OpenWithSlowmotion;

    private Keys OpenWithoutSlowmotion;

    // Menu
    private MenuPool modMenuPool;

    // Main Menus
    private UIMenu mainMenu;

    // Main Menu Options
    private UIMenuItem ClearAreaWarning;
    private UIMenuItem ClearAreaAggressive;
    private UIMenuItem StopCarWarning;
    private UIMenuItem StopCarAggressive;
    private UIMenuItem StopVehicleWarning;
    private UIMenuItem StopVehicleAggressive;
    private UIMenuItem StopSuspectOnFoot;
    private UIMenuItem RandomPursuitYelp;
    private UIMenuItem NoLoiteringAllowed;

    /// <summary>
    /// True from the moment either hotkey branch opens the menu until a close path clears it. While
    /// it is set, any close path also resets the time scale to 1.0, even when the menu was opened
    /// without slow motion.
    /// </summary>
    bool toggle = false;

    /// <summary>
    /// The handlers are attached only after LoadSettings and Setup, so key presses are never
    /// compared against unloaded keys and never reach a menu that has not been built.
    /// </summary>
    public S_M_Y_SHERIFF_01_WHITE_FULL_02()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    private void Setup()
    {
        // Menu
        modMenuPool = new MenuPool();

        // Main Menu
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        // The menu must be in the pool, because onTick only draws and handles menus through
        // modMenuPool.ProcessMenus.
        modMenuPool.Add(mainMenu);

        // Main menu Options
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

        // Refresh Menu
        mainMenu.RefreshIndex();

        // Item Select Event
        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // System Options
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        // Hides NativeUI's on-screen button hints for this menu.
        mainMenu.DisableInstructionalButtons(true);
    }

    #region Main Menu
    /// <summary>
    /// Compares the selected item by reference against each field, so only the matching branch
    /// runs. Every branch follows the same three steps: play a speech context on the player's ped
    /// with the fixed voice name, flip Visible, then, if toggle is set, clear it and restore the
    /// time scale to 1.0.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ClearAreaWarning)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                // A selection only arrives while the menu is shown, so flipping Visible here
                // closes it.
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                // Clearing toggle keeps it in step with the now hidden menu, so the next hotkey
                // press takes the opening branch again and does not try to close it.
                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == ClearAreaAggressive)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == StopCarWarning)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == StopCarAggressive)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == StopVehicleWarning)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == StopVehicleAggressive)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == StopSuspectOnFoot)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == RandomPursuitYelp)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

        if (item == NoLoiteringAllowed)
            {
                Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();

                if(toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

    }
    #endregion

    /// <summary>
    /// Runs every frame. ProcessMenus draws the pool's menus and feeds them input, which is also
    /// what raises OnItemSelect.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();

        // Closes the menu and restores normal speed once the player is on foot. Because this check
        // runs every frame, leaving the vehicle with the menu open shuts it on the next tick.
        if(Game.Player.Character.IsOnFoot)
        {
            if(toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming only restores normal speed and leaves the menu visible and toggle set, so the
        // next hotkey press still takes the closing branch.
        if(Game.Player.IsAiming)
        {
            if(toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
            }
        }

    }

    /// <summary>
    /// Hotkey presses are honoured only inside a police vehicle. Escape and Backspace reset the
    /// state wherever the player is, and a hotkey press on foot only shows a hint.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {

        if (Game.Player.Character.IsInPoliceVehicle)
        {

            // Both hotkey checks share toggle. The slow-motion branch runs first, and the other
            // only when it did not match.
            if (e.KeyCode == MALE_SHERIFF_01_WHITE_FULL_02 && e.Modifiers == OpenWithSlowmotion)
            {

                // A second press of the same combination closes the menu. toggle is cleared before
                // Visible is flipped, so the flag and visibility change together.
                if (toggle)
                 {

                     toggle = false;
                     mainMenu.Visible = !mainMenu.Visible;

                     Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                     // With ControlDisablingEnabled on, NativeUI blocks gameplay controls while
                     // the menu is shown, so the player cannot drive during slow motion.
                     mainMenu.ControlDisablingEnabled = true;
                     mainMenu.MouseControlsEnabled = true;
                     mainMenu.RefreshIndex();
                 }

                 else if (!toggle)
                 {

                     toggle = true;
                     mainMenu.Visible = !mainMenu.Visible;

                     // 0.25 runs the game at a quarter of normal speed until one of the close
                     // paths sets it back to 1.0.
                     Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                     mainMenu.ControlDisablingEnabled = true;
                     mainMenu.MouseControlsEnabled = true;
                     mainMenu.RefreshIndex();

                 }
            }

            // This branch never slows time, though closing here restores it for a menu opened in
            // slow motion. It also turns off control disabling and mouse controls, so the player
            // keeps driving while the menu is open.
            else if (e.KeyCode == MALE_SHERIFF_01_WHITE_FULL_02 && e.Modifiers == OpenWithoutSlowmotion)
            {

                // Closes in the same way as the slow-motion branch, resetting the time scale to
                // 1.0 and leaving driving controls enabled.
                if (toggle)
                {

                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;

                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);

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

        // Escape and Backspace only clear toggle and restore the time scale. Visible is not
        // changed here, so hiding the menu is left to the menu's own input handling.
        if (e.KeyCode == Keys.Escape)
        {

            if (toggle)
            {

                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }

        }

        // Backspace gets the same reset as Escape, so both keys leave toggle and the time scale in
        // the same state.
        if (e.KeyCode == Keys.Back)
        {

            if (toggle)
            {

                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }

        }

        // This check runs after the vehicle block, so the hint can only appear when the player is
        // not seated in a vehicle.
        if (Game.Player.Character.IsOnFoot)
        {

        // Only the key code is compared here, so the hotkey with any modifier triggers the hint.
        // The hint is suppressed while any menu in the pool is open.
        if (e.KeyCode == MALE_SHERIFF_01_WHITE_FULL_02 && !modMenuPool.IsAnyMenuOpen())
        {
            UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
        }

        }

    }

    /// <summary>
    /// Loads settings from a path relative to the game's working directory. A missing section or
    /// key falls back to Keys.None.
    /// </summary>
    void LoadSettings()
	{
	    try
		{
		    var settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            MALE_SHERIFF_01_WHITE_FULL_02 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_SHERIFF_01_WHITE_FULL_02", Keys.None);
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
	    catch (Exception exc)
	    {
	        // If loading throws, the message is shown as an in-game notification and the remaining
	        // key fields keep their default of Keys.None.
	        UI.Notify(exc.Message);
	    }
	}
}
