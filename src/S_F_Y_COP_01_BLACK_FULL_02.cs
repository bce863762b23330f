/*
 * Shows a megaphone menu for the player character. On load it reads key bindings from an ini file,
 * builds one NativeUI menu of yelp items and hooks a per-frame handler and a key-down handler. The
 * key handler opens or closes the menu only while the player sits in a police vehicle, and one
 * binding also slows game time to a quarter. Picking an item makes the player character speak one
 * ambient megaphone line in a fixed voice and closes the menu. Wherever the shared toggle flag is
 * cleared, time scale is set back to 1, so the flag and slowed time are meant to change together.
 */
using GTA;
using GTA.Native;
using NativeUI;
using System;
using System.Windows.Forms;

public class S_F_Y_COP_01_BLACK_FULL_02 : Script
{
    /// <summary>
    /// Main hotkey from the ini. It falls back to Keys.None when the entry is missing or loading
    /// fails.
    /// </summary>
    private Keys FEMALE_COP_01_BLACK_FULL_02;
    /// <summary>
    /// Modifier states (for example Keys.Shift) are compared against e.Modifiers by exact equality,
    /// so Keys.None means no modifier may be held.
    /// </summary>
    private Keys OpenWithSlowmotion;
    private Keys OpenWithoutSlowmotion;
    private MenuPool modMenuPool;
    private UIMenu mainMenu;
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
    /// True while the menu is open through the hotkey. When it was opened with the slow-motion
    /// binding, time also runs at 0.25 until the flag is cleared.
    /// </summary>
    private bool toggle = false;

    /// <summary>
    /// The handlers are attached after Setup because onKeyDown reads mainMenu and modMenuPool
    /// without null checks.
    /// </summary>
    public S_F_Y_COP_01_BLACK_FULL_02()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");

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

        // Resets the menu's selection index once all nine items are added, so the cursor starts on
        // the first entry.
        mainMenu.RefreshIndex();
        // Every selection is routed to OnMainMenuItemSelect, which matches the item by reference.
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Each branch compares the selected item to a stored field by reference, so at most one branch
    /// runs. Visibility is flipped rather than set, which closes the menu because selection only
    /// happens while it is shown. The flag is cleared and time scale restored to 1 even when the
    /// menu was opened without slow motion.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ClearAreaWarning)
        {
            // The speech context names which line to say. The voice name is fixed, so every item
            // speaks in the same voice whatever the player's model is.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            // The "Aggressive" car and vehicle items play the _WARNING_ speech contexts, while the
            // "Warning" items play the plain ones.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
    /// Runs every frame. ProcessMenus must be called here or the menu is neither drawn nor given
    /// input.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        // For proper rendering of the pools
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();

        // Leaving the vehicle while the flag is set closes the menu and restores normal time, so
        // slow motion cannot outlast the police-vehicle condition.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming cancels slow motion but leaves the menu and the flag as they are, so the menu
        // still closes as usual.
        if (Game.Player.IsAiming)
        {
            // Only time scale is restored here. The flag stays true, so the next hotkey press
            // takes the closing branch.
            if (toggle == true)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    /// <summary>
    /// Opening is gated on IsInPoliceVehicle. Escape and Backspace are checked in any state, and
    /// the on-foot hint is checked last.
    /// </summary>
    void onKeyDown(object sender, KeyEventArgs e)
    {
        #region MEGAPHONE MENU KEYDOWN

        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Example: with the hotkey F5 and OpenWithSlowmotion set to Shift, Shift+F5 opens the
            // menu at time scale 0.25, and pressing Shift+F5 again closes it and sets the scale
            // back to 1.
            if (e.KeyCode == FEMALE_COP_01_BLACK_FULL_02 && e.Modifiers == OpenWithSlowmotion)
            {
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    // The slow-motion binding turns on control disabling and mouse controls, so
                    // game input is blocked while the menu is shown.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // Both branches test the same key and differ only in the configured modifier
            // state; if both modifiers are equal, only the branch above runs.
            else if (e.KeyCode == FEMALE_COP_01_BLACK_FULL_02 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    // The plain binding turns off control disabling and mouse controls, so the
                    // player keeps driving control while the menu is open.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // Time scale is left unchanged here. The closing branch still sets it to 1,
                    // which has no effect when time was already normal.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape and Backspace only clear the flag and restore time. This handler does not change
        // menu visibility.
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

        // The modifiers are not checked here, so the hotkey pressed with any modifier while on
        // foot shows the hint. The hint is skipped when a menu is already open.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == FEMALE_COP_01_BLACK_FULL_02 && (modMenuPool.IsAnyMenuOpen()) == false)
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }

        #endregion
    }

    /// <summary>
    /// The path is relative to the process's working directory. On any exception the message is
    /// shown as a notification, and the key fields keep their default of Keys.None.
    /// </summary>
    void LoadSettings()
    {
        try
        {
            var settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // Section names come first and key names second. The key field shares its name with
            // its ini key, so renaming one means updating the ini as well.
            FEMALE_COP_01_BLACK_FULL_02 = settings.GetValue("OpenPoliceMegaphoneMenu", "FEMALE_COP_01_BLACK_FULL_02", Keys.None);
            OpenWithSlowmotion = settings.GetValue("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception e)
        {
            UI.Notify(e.Message);
        }
    }
}
