/*
 * Shows an in-game menu of police megaphone lines and, when one is picked, makes the player's
 * character speak that line with a fixed voice. A hotkey and two modifier values are read from an
 * ini file; pressing the hotkey with one modifier or the other while in a police vehicle opens or
 * closes the menu, either slowing game time to a quarter or leaving it unchanged. The shared
 * toggle flag records that the hotkey opened the menu. Picking a line, pressing Escape or
 * Backspace, being on foot or aiming all put time back to normal speed.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Native;

using NativeUI;

public class S_M_Y_SHERIFF_01_WHITE_FULL_01 : Script
{
    #region Variables
    /// <summary>
    /// Hotkey from the ini file; stays Keys.None when the entry is missing or loading fails.
    /// </summary>
    Keys MALE_SHERIFF_01_WHITE_FULL_01;
    /// <summary>
    /// Compared with the pressed modifiers for exact equality, so the default Keys.None matches a
    /// press with no modifier held.
    /// </summary>
    Keys OpenWithSlowmotion;
    Keys OpenWithoutSlowmotion;

    MenuPool modMenuPool;
    UIMenu mainMenu;
    UIMenuItem ClearAreaWarning;
    UIMenuItem ClearAreaAggressive;
    UIMenuItem StopCarWarning;
    UIMenuItem StopCarAggressive;
    UIMenuItem StopVehicleWarning;
    UIMenuItem StopVehicleAggressive;
    UIMenuItem StopSuspectOnFoot;
    UIMenuItem RandomPursuitYelp;
    UIMenuItem NoLoiteringAllowed;

    /// <summary>
    /// Set whenever the hotkey opens the menu, in either mode, and cleared when the menu is closed
    /// by any route. The handlers use it to decide whether the next hotkey press closes or opens
    /// the menu and whether time must be reset.
    /// </summary>
    bool toggle = false;
    #endregion

    public S_M_Y_SHERIFF_01_WHITE_FULL_01()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // Settings and menu are built before the handlers are attached, because both handlers read
        // the key fields and mainMenu.
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    void Setup()
    {
        modMenuPool = new MenuPool();
        // The pool owns the menu so the single ProcessMenus call in onTick can draw it and route
        // input to it.
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        modMenuPool.Add(mainMenu);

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

        // Resets the selection to the first item now that all nine items exist.
        mainMenu.RefreshIndex();

        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // Each opening starts at the first line instead of the one used last.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;

        // Hides the button hints that NativeUI would otherwise draw below the menu.
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Each branch compares item references, so at most one branch matches. Every branch follows
    /// the same steps: speak the line, flip Visible (which closes the menu, since it is open during
    /// selection), then clear toggle and restore time scale 1 when the hotkey had opened it.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ClearAreaWarning)
        {
            // Arguments are the speaking ped, the speech context name, the voice name, the speech
            // parameters and a trailing 0. Only the context name changes between branches.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // Same steps as above, using the vehicle chase context.
        if (item == RandomPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_SHERIFF_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
    /// Runs every frame; ProcessMenus has to be called each tick or the menu is neither drawn nor
    /// given input.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        if (modMenuPool != null) modMenuPool.ProcessMenus();
        // Getting out of the vehicle while the hotkey-opened menu is up closes it and restores
        // normal speed. The flip of Visible here assumes the menu is still shown while toggle is
        // set.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        // Aiming restores normal speed but leaves the menu visible and toggle set.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    /// <summary>
    /// Handles the hotkey in a police vehicle, Escape and Backspace, and an on-foot hint. Its
    /// checks run one after another, so a single press can match more than one.
    /// </summary>
    void onKeyDown(object sender, KeyEventArgs e)
    {
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // The same key serves both modes; only the held modifier (from the settings file)
            // decides whether slow motion is applied. If both modifier settings are equal, only
            // the first block runs on a press.
            if (e.KeyCode == MALE_SHERIFF_01_WHITE_FULL_01 && e.Modifiers == OpenWithSlowmotion)
            {
                // Visible is flipped, not set, so opening and closing rely on Visible agreeing
                // with toggle. Example: toggle false and menu hidden, a press sets toggle true and
                // shows the menu; the next press hides it again.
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
                    // Game time runs at a quarter of normal speed while the menu is open in this
                    // mode.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    // Game controls are disabled and mouse input is taken by the menu in this
                    // mode. The other mode sets both to false, so game controls stay active while
                    // the menu is shown.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            else if (e.KeyCode == MALE_SHERIFF_01_WHITE_FULL_01 && e.Modifiers == OpenWithoutSlowmotion)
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
                    // Time scale is not changed when opening in this mode, but toggle is still
                    // set. As a result, closing the menu later writes time scale 1, which is
                    // already the current speed.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }
        // Only toggle and time scale are reset here; the menu's Visible property is not changed in
        // this handler.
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
        // Only the key code is checked, so the hint appears for any modifier, but only while no
        // menu in the pool is open.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_SHERIFF_01_WHITE_FULL_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// The path is relative to the process's working directory. Any exception while loading is
    /// shown as a notification, and any fields not yet assigned keep their default of Keys.None.
    /// </summary>
    void LoadSettings()
    {
        try
        {
            ScriptSettings config = ScriptSettings.Load(".\\scripts\\PoliceMegaphoneVariety\\PoliceMegaphoneVariety.ini");
            // The arguments are section, key and the default used when the entry is absent.
            MALE_SHERIFF_01_WHITE_FULL_01 = config.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_SHERIFF_01_WHITE_FULL_01", Keys.None);
            OpenWithSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception e)
        {
            UI.Notify(e.Message);
        }
    }
}
