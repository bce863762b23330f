/*
 * Lets the player, while in a police vehicle, pick a megaphone line from a NativeUI menu and have
 * their own character speak it with a fixed voice. The constructor loads the hotkey and two
 * modifier settings from an ini file, builds the menu, and only then hooks the tick and key
 * handlers, which both use the menu and the key fields. The bool toggle is the shared state: the
 * hotkey sets it on opening, and the close paths in the select, tick and key handlers clear it and
 * put the time scale back to 1. That reset matters because opening in slow motion sets the time
 * scale to 0.25.
 */
using GTA;
using GTA.Native;
using System;
using System.Windows.Forms;
using NativeUI;

public class S_F_Y_COP_01_BLACK_FULL_01 : Script
{
    /// <summary>
    /// Main hotkey from the ini, compared against KeyCode only; modifiers are checked separately
    /// through the next two fields.
    /// </summary>
    Keys FEMALE_COP_01_BLACK_FULL_01;
    /// <summary>
    /// Modifier combination that, with the hotkey, opens the menu at quarter speed; it is compared
    /// by exact equality with Modifiers, so Keys.None means the bare hotkey.
    /// </summary>
    Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier combination that, with the hotkey, opens the menu at normal speed; the same
    /// exact-equality rule applies.
    /// </summary>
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
    /// True while the menu counts as opened by the hotkey; it decides whether the next hotkey press
    /// opens or closes, and whether a close path restores the time scale.
    /// </summary>
    bool toggle = false;

    public S_F_Y_COP_01_BLACK_FULL_01()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // Settings load before the handlers are attached, so the key fields are filled before the
        // first key press; if loading throws, they keep their default of Keys.None.
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    /// <summary>
    /// Builds one menu with nine fixed items; the item fields are kept so the select handler can
    /// tell items apart by reference.
    /// </summary>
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

        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);

    }

    /// <summary>
    /// Each branch plays one speech context on the player's character with the same voice name and
    /// params. It then flips Visible, which closes the menu since selection comes from an open
    /// menu, and if toggle is set it clears it and restores normal speed. At most one branch
    /// matches because each item is a distinct object.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ClearAreaWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character , "CLEAR_AREA_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Time scale is restored only when toggle was set, so a menu that was not opened by
            // the hotkey leaves the time scale alone.
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopSuspectOnFoot)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == RandomPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        
        if (item == NoLoiteringAllowed)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_F_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
    }

    /// <summary>
    /// ProcessMenus runs on every tick to draw the pool's menus and handle their input; the
    /// null-conditional skips it if the pool is null.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        modMenuPool?.ProcessMenus();

        // The hotkey only opens the menu in a police vehicle, so being on foot with toggle set
        // means the player left the vehicle with the menu open. This closes the menu and restores
        // speed once, because toggle is cleared here.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming restores speed but leaves the menu visible and the flag set, so a later hotkey
        // press or leaving the vehicle still closes it.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                // Runs on every tick while aiming. Nothing here sets 0.25 again, so releasing aim
                // does not bring slow motion back.
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }      
    }

    /// <summary>
    /// Blocks run in order: the hotkey inside a police vehicle, then Escape, then Back, then the
    /// on-foot hint. In a vehicle that is not a police vehicle, the hotkey does nothing and shows
    /// no hint.
    /// </summary>
    void onKeyDown(object sender, KeyEventArgs e)
    {
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Only an exact modifier match opens the menu: the key plus another modifier, or a
            // different modifier than configured, does nothing. If both modifier settings are
            // equal, only this branch runs.
            if (e.KeyCode == FEMALE_COP_01_BLACK_FULL_01 && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press closes the menu. For example, the first press sets toggle true,
                // shows the menu and sets the time scale to 0.25; the next press sets toggle
                // false, hides the menu and sets the scale to 1.
                if (toggle)
                {
                    toggle = !toggle;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if(!toggle)
                {                  
                    toggle = !toggle;
                    mainMenu.Visible = !mainMenu.Visible;
                    // Game time runs at a quarter of normal speed while the menu is open in this
                    // mode.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    // While the menu is shown in this mode, game controls are disabled and the
                    // mouse can drive the menu.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            // Opening this way leaves game controls and mouse enabled and never changes time
            // scale; closing this way restores speed in case the menu was opened in slow motion.
            else if (e.KeyCode == FEMALE_COP_01_BLACK_FULL_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle)
                {
                    toggle = !toggle;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {                    
                    toggle = !toggle;
                    mainMenu.Visible = !mainMenu.Visible;
                    
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape and Back clear toggle and restore speed but do not change Visible here; the next
        // hotkey press then takes the opening branch again.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (e.KeyCode == Keys.Back)
        {
            if (toggle)
            {
                toggle = !toggle;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // The hint appears only on foot and only when no menu in the pool is open, so pressing the
        // hotkey to dismiss nothing does not repeat the message over an open menu.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == FEMALE_COP_01_BLACK_FULL_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }           
        }
    }

    /// <summary>
    /// Reads the hotkey from the OpenPoliceMegaphoneMenu section and both modifier combinations
    /// from OpenWithModifierKey, using a relative path under scripts; a missing entry yields
    /// Keys.None. Any exception is shown as a notification, and fields not yet read stay at
    /// Keys.None.
    /// </summary>
    void LoadSettings()
    {
        try
        {
            ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            FEMALE_COP_01_BLACK_FULL_01 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "FEMALE_COP_01_BLACK_FULL_01", Keys.None);
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            UI.Notify(ex.Message);
        }
    }
}
