/*
 * Shows a NativeUI menu of police megaphone lines while the player sits in a police vehicle, and
 * makes the player character speak the chosen line through the ambient speech native. The
 * constructor reads the hotkey and two modifier settings, builds the menu, then hooks the tick and
 * key handlers. The bool toggle is the state all handlers share: a hotkey press opens the menu and
 * sets it, with the game slowed to 0.25 if the slow-motion modifier was held. Picking an item,
 * Escape, Backspace or leaving the vehicle clears it and sets the time scale back to 1.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using NativeUI;
using System.Windows.Forms;
public class S_M_Y_COP_01_BLACK_MINI_02 : GTA.Script
{
    /// <summary>
    /// Menu hotkey read from the ini file. It stays Keys.None if the entry is missing or loading
    /// throws.
    /// </summary>
    Keys MALE_COP_01_BLACK_MINI_02;
    /// <summary>
    /// Whole modifier value that e.Modifiers must equal for the hotkey to open the menu with the
    /// game slowed.
    /// </summary>
    Keys OpenWithSlowmotion;
    /// <summary>
    /// Whole modifier value that e.Modifiers must equal for the hotkey to open the menu at normal
    /// speed.
    /// </summary>
    Keys OpenWithoutSlowmotion;
    /// <summary>
    /// Holds the one menu, and onTick must process it every frame for the menu to draw and read
    /// input.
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
    /// True from a hotkey open until a close path clears it. Every path that clears it also sets
    /// the time scale to 1, whichever modifier opened the menu.
    /// </summary>
    bool toggle = false;
    /// <summary>
    /// Settings load before Setup, and Setup runs before the handlers are attached, because
    /// onKeyDown uses mainMenu without a null check.
    /// </summary>
    public S_M_Y_COP_01_BLACK_MINI_02()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }
    /// <summary>
    /// Items show in the order they are added. The select handler matches item references, not
    /// indexes, so reordering the AddItem calls does not change which line plays.
    /// </summary>
    private void Setup()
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
        // Called after all items are added so the cursor starts on the first item.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        // Hides the button-hint bar that NativeUI would otherwise draw under the menu.
        mainMenu.DisableInstructionalButtons(true);
    }
    /// <summary>
    /// Separate ifs, not else-ifs, but each item is a distinct reference, so at most one branch
    /// runs. Each branch passes a speech name and a voice name to the native. Two branches use the
    /// MINI_02 voice and the rest use FULL_02.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_BLACK_MINI_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            // The menu is open whenever an item is selected, so flipping Visible closes it.
            // RefreshIndex then puts the cursor back on the first item for the next open.
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Ends any slow motion along with the menu. If toggle is already false, the time scale
            // is left as it is.
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectLost)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaWarning)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaAggressive)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarWarning)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarAggressive)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleWarning)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleAggressive)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopSuspectOnFoot)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == RandomPursuitYelp)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotTyrePursuitYelp)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotsFiredPursuitYelp)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_BLACK_MINI_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == NoLoiteringAllowed)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
    }
    /// <summary>
    /// Runs every frame. It drives the menu, then closes the menu and restores speed once the
    /// player is on foot.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        // Skips menu processing if Setup has not yet created the pool.
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();
        // Example: the player opens the menu at 0.25 speed, then leaves the car. On the next tick
        // the time scale returns to 1, toggle becomes false and the menu closes.
        if (Game.Player.Character.IsOnFoot && toggle == true)
        {
            toggle = false;
            GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
            mainMenu.Visible = !mainMenu.Visible;
        }
        // Aiming restores normal speed but leaves the menu visible and toggle set. A later hotkey
        // press then still takes the toggle == true branch, which closes the menu.
        if (Game.Player.IsAiming && toggle == true)
        {
            GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
        }
    }
    /// <summary>
    /// The hotkey opens or closes the menu only inside a police vehicle. Escape and Backspace end
    /// slow motion anywhere, and an on-foot press shows a hint instead.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        if (Game.Player.Character.IsInPoliceVehicle == true)
        {
            // e.Modifiers is compared to a whole Keys value. A setting of Keys.None matches the
            // bare key with no modifier held. If both modifier settings are equal, only the first
            // block runs.
            if (e.KeyCode == MALE_COP_01_BLACK_MINI_02 && e.Modifiers == OpenWithSlowmotion)
            {
                // A press while open closes the menu. Because toggle is shared, this branch also
                // closes a menu opened without slow motion. In that case it leaves control
                // disabling and mouse controls switched on for later opens.
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // Opens the menu at quarter game speed with game controls and the mouse handed
                    // to the menu, so the player can pick a line while time barely moves.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            else if (e.KeyCode == MALE_COP_01_BLACK_MINI_02 && e.Modifiers == OpenWithoutSlowmotion)
            {
                // Closes the menu and sets the time scale to 1, even if this modifier's open never
                // changed it.
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // Opens the menu at normal speed with control disabling off, so driving input
                    // still reaches the game while the menu is shown.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }
        // Escape and Backspace are checked outside the vehicle test. They clear toggle and restore
        // speed, but this handler does not change mainMenu.Visible.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (e.KeyCode == Keys.Back)
        {
            if (toggle == true)
            {
                toggle = false;
                GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // Only on foot, and only while no menu is open, does the hotkey show the hint. Modifiers
        // are not checked here, so any press of the hotkey counts.
        if (Game.Player.Character.IsOnFoot == true)
        {
            if (e.KeyCode == MALE_COP_01_BLACK_MINI_02 && modMenuPool.IsAnyMenuOpen() == false)
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }
    /// <summary>
    /// The path is relative to the game's working directory. Each GetValue falls back to Keys.None
    /// when its entry is absent.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            // If loading throws, the message is shown as a notification and every key field keeps
            // its default, Keys.None.
            ScriptSettings config = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            MALE_COP_01_BLACK_MINI_02 = config.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_BLACK_MINI_02", Keys.None);
            OpenWithSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception e)
        {
            UI.Notify(e.Message);
        }
    }
}
