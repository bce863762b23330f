/*
 * Lets the player, while in a police vehicle, open a menu of thirteen megaphone lines and play the
 * chosen one as ambient speech from the player character with one fixed voice. The constructor
 * reads the hotkey and modifier settings from an ini file, builds the menu and only then attaches
 * the tick and key handlers. The shared toggle flag records that the menu was opened by a hotkey.
 * Each path that clears it also sets the game's time scale back to 1, which undoes the
 * quarter-speed slow motion one hotkey turns on. The tick handler draws the menu and handles its
 * input, and it also ends slow motion when the player is on foot or aiming.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using NativeUI;




public class S_M_Y_COP_01_BLACK_FULL_01 : Script
{
    /// <summary>
    /// The key that opens the menu, read from the ini. It defaults to Keys.None when the entry is
    /// missing, so then it only equals key events whose KeyCode is None.
    /// </summary>
    private Keys MALE_COP_01_BLACK_FULL_01;
    /// <summary>
    /// Modifiers that must be held with the open key for the slow-motion variant. They are compared
    /// with == against e.Modifiers, so a setting of Shift plus Control needs exactly those two
    /// held, not either one.
    /// </summary>
    private Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifiers for the variant that opens at normal speed and turns off the menu's control
    /// disabling and mouse controls.
    /// </summary>
    private Keys OpenWithoutSlowmotion;

    /// <summary>
    /// Holds the single menu. ProcessMenus is called on it every tick, and onKeyDown asks it
    /// whether any menu is open.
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
    private UIMenuItem NoLoiteringAllowed;

    /// <summary>
    /// Set when a hotkey opens the menu and cleared by every closing path. Because the hotkey
    /// branches decide open or close from this flag rather than from mainMenu.Visible, any path
    /// that hides the menu must also clear it, or the next press will hide instead of show.
    /// </summary>
    private bool toggle = false;

    /// <summary>
    /// Setup runs before the handlers are attached, so mainMenu and modMenuPool already exist when
    /// the first tick or key event arrives.
    /// </summary>
    public S_M_Y_COP_01_BLACK_FULL_01()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    /// <summary>
    /// Items are added in the order of their trailing numbers, so Arrival Announce gets menu index
    /// 0 and No Loitering Allowed index 12. The select handler matches items by reference, so
    /// reordering these calls changes only their display order.
    /// </summary>
    void Setup()
    {
        this.modMenuPool = new MenuPool();
        this.mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        this.modMenuPool.Add(this.mainMenu);

        this.ArrivalAnnounce = new UIMenuItem("Arrival Announce");//1
        this.mainMenu.AddItem(this.ArrivalAnnounce);
        this.SuspectSpotted = new UIMenuItem("Suspect Spotted");//2
        this.mainMenu.AddItem(this.SuspectSpotted);
        this.SuspectLost = new UIMenuItem("Suspect Lost");//3
        this.mainMenu.AddItem(this.SuspectLost);
        this.ClearAreaWarning = new UIMenuItem("Clear Area Warning");//4
        this.mainMenu.AddItem(this.ClearAreaWarning);
        this.ClearAreaAggressive = new UIMenuItem("Clear Area Aggressive");//5
        this.mainMenu.AddItem(this.ClearAreaAggressive);
        this.StopCarWarning = new UIMenuItem("Stop Car Warning");//6
        this.mainMenu.AddItem(this.StopCarWarning);
        this.StopCarAggressive = new UIMenuItem("Stop Car Aggressive");//7
        this.mainMenu.AddItem(this.StopCarAggressive);
        this.StopVehicleWarning = new UIMenuItem("Stop Vehicle Warning");//8
        this.mainMenu.AddItem(this.StopVehicleWarning);
        this.StopVehicleAggressive = new UIMenuItem("Stop Vehicle Aggressive");//9
        this.mainMenu.AddItem(this.StopVehicleAggressive);
        this.StopSuspectOnFoot = new UIMenuItem("Stop Suspect On Foot");//10
        this.mainMenu.AddItem(this.StopSuspectOnFoot);
        this.RandomPursuitYelp = new UIMenuItem("Random Pursuit Yelp");//11
        this.mainMenu.AddItem(this.RandomPursuitYelp);
        this.ShotTyrePursuitYelp = new UIMenuItem("Shot Tyre Pursuit Yelp");//12
        this.mainMenu.AddItem(this.ShotTyrePursuitYelp);
        this.NoLoiteringAllowed = new UIMenuItem("No Loitering Allowed");//13
        this.mainMenu.AddItem(this.NoLoiteringAllowed);

        this.mainMenu.RefreshIndex();
        // The handler is attached after all items are added. Selecting any item runs
        // OnMainMenuItemSelect with the chosen item.
        this.mainMenu.OnItemSelect += this.OnMainMenuItemSelect;

        // Customize menu
        this.mainMenu.ResetCursorOnOpen = true;
        this.mainMenu.MouseEdgeEnabled = false;
        this.mainMenu.ScaleWithSafezone = true;
        this.mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Each branch plays one speech context with the voice name S_M_Y_COP_01_BLACK_FULL_01 and
    /// SPEECH_PARAMS_FORCE_NORMAL. It then flips visibility to hide the open menu, and if toggle is
    /// set it clears it and restores time scale 1. The checks are separate ifs, but each compares
    /// against a distinct item object, so at most one runs. For example, Stop Car Aggressive plays
    /// STOP_VEHICLE_CAR_WARNING_MEGAPHONE. A new line needs a field, an AddItem call in Setup and a
    /// branch here.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == this.ArrivalAnnounce)
        {
            // The speech is requested before the menu is hidden, so the time scale is still 0.25
            // at that moment when the slow-motion hotkey opened the menu.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.SuspectSpotted)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.SuspectLost)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.ClearAreaWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.ClearAreaAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.StopCarWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.StopCarAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.StopVehicleWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.StopVehicleAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.StopSuspectOnFoot)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.RandomPursuitYelp)
        {
            // The label says random, but this branch always passes the same context,
            // CHASE_VEHICLE_MEGAPHONE.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.ShotTyrePursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == this.NoLoiteringAllowed)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

    }

    /// <summary>
    /// Runs every frame. The null-conditional call skips menu processing if the pool was never
    /// created.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        this.modMenuPool?.ProcessMenus();

        // Leaving the vehicle while a hotkey-opened menu is up hides it and restores speed. The
        // toggle guard makes this run once per opening. Without it, Visible would flip on every
        // frame the player is on foot.
        if (Game.Player.Character.IsOnFoot == true)
        {
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        // Aiming restores normal speed but leaves the menu visible and toggle set, so a later
        // hotkey press still takes the closing branch.
        if (Game.Player.IsAiming == true)
        {
            if (toggle == true)
            {
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    void onKeyDown(object sender, KeyEventArgs e)
    {
        // Both hotkeys only act inside a police vehicle. The Escape, Backspace and on-foot checks
        // below run whatever the player is in.
        if (Game.Player.Character.IsInPoliceVehicle == true)
        {
            // Both hotkeys share the same key and differ only by modifier. If the two modifier
            // settings are equal, only the first branch runs. With both settings left at
            // Keys.None, a bare key press matches the first branch only if no modifier is held.
            if (e.KeyCode == MALE_COP_01_BLACK_FULL_01 && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press of the slow-motion hotkey closes the menu. After Escape or
                // Backspace has cleared toggle, the next press opens it again.
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // Runs the game at a quarter of normal speed while a line is chosen. Every
                    // closing path sets it back to 1.
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 0.25f);
                    // This variant leaves the menu's control disabling and mouse controls on. The
                    // other hotkey sets both to false each time it opens or closes the menu.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            // The no-slowmotion path also sets toggle, so closing paths, this one included, reset
            // time scale to 1 even though it was never changed here. That call is harmless at
            // normal speed.
            else if (e.KeyCode == MALE_COP_01_BLACK_FULL_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // Toggle is set here even though time stays normal, so the next press of
                    // either hotkey takes its closing branch.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape only clears toggle and restores speed. It does not change mainMenu.Visible here.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        // Backspace is handled the same way as Escape, clearing toggle and restoring speed without
        // touching visibility.
        if (e.KeyCode == Keys.Back)
        {
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(GTA.Native.Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        // Shows a hint when the player is on foot, presses the open key and no menu is open. The
        // IsAnyMenuOpen check suppresses it while a menu is showing.
        if (Game.Player.Character.IsOnFoot == true)
        {
            if (e.KeyCode == MALE_COP_01_BLACK_FULL_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Reads the three keys from an ini under the relative scripts path. Each GetValue falls back
    /// to Keys.None when its entry is absent. On any exception the message is shown as a
    /// notification, and any field not yet assigned keeps its default value, Keys.None.
    /// </summary>
    void LoadSettings()
    {
        try
        {
            ScriptSettings MPVCsettings = ScriptSettings.Load(".\\scripts\\PoliceMegaphoneVariety\\PoliceMegaphoneVariety.ini");
            MALE_COP_01_BLACK_FULL_01 = MPVCsettings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_BLACK_FULL_01", Keys.None);
            OpenWithSlowmotion = MPVCsettings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = MPVCsettings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            UI.Notify(ex.Message);
        }
    }
}
