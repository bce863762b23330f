/*
 * Builds an in-game police megaphone menu and plays a chosen megaphone speech line on the player's
 * character. The constructor loads key bindings from an ini file, builds the NativeUI menu and
 * then hooks the per-frame Tick and KeyDown events. While the player is in a police vehicle, the
 * configured key plus a modifier opens the menu, either at quarter game speed or at normal speed.
 * Picking an item plays its line and closes the menu. The shared toggle flag marks a menu opened
 * by that key, and every closing path clears it and sets the time scale back to 1.
 */
using GTA;
using GTA.Native;
using NativeUI;
using System;
using System.Windows.Forms;

public class S_M_Y_COP_01_BLACK_MINI_01 : Script
{
    /// <summary>
    /// Main key that opens the menu, matched against KeyEventArgs.KeyCode. It is read from the ini
    /// file and is Keys.None when the entry is missing or loading fails.
    /// </summary>
    private Keys MALE_COP_01_BLACK_MINI_01;
    /// <summary>
    /// Modifier combination compared for exact equality with KeyEventArgs.Modifiers. With the
    /// default Keys.None, pressing the main key with no modifier held matches.
    /// </summary>
    private Keys OpenWithSlowmotion;
    /// <summary>
    /// Same exact-equality rule as OpenWithSlowmotion. For example, if this is Keys.Control,
    /// Ctrl+key matches but Ctrl+Shift+key does not.
    /// </summary>
    private Keys OpenWithoutSlowmotion;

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
    /// True only while the menu is open after the hotkey opened it. Each path that clears it also
    /// sets the time scale back to 1, so slow motion never outlives the menu session.
    /// </summary>
    private bool toggle = false;

    public S_M_Y_COP_01_BLACK_MINI_01()
    {
        GTA.UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // Order matters: settings are loaded before the menu is built, and both finish before Tick
        // and KeyDown are subscribed. The handlers use mainMenu, which Setup creates.
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    private void Setup()
    {
        // The pool drives drawing and input for the menus added to it. onTick passes it to
        // ProcessMenus on every frame.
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





        // Resets the selection cursor after all items have been added, so the first item is
        // highlighted.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // Each opening starts at the first item, and mouse-driven camera edge movement is turned
        // off while the menu shows.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Matches the selected item by reference against each item field. Items are distinct objects,
    /// so at most one of these independent ifs runs. Every branch plays a speech line, flips
    /// Visible, and ends any slow-motion session.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {

        if (item == ArrivalAnnounce)
        {
            // The native receives the ped, the speech line name, the voice name, a speech
            // parameter string and a final 0. The player's character speaks the line, not a nearby
            // cop.
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_BLACK_MINI_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            // An item can only be selected while the menu is shown, so flipping Visible here
            // closes the menu.
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Resetting the time scale is needed only if the hotkey opened the menu. If it was
            // opened without slow motion, setting scale 1 changes nothing visible.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotsFiredPursuitYelp)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_BLACK_MINI_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
    /// Runs every frame. ProcessMenus must run on each tick for the menu to draw and respond to
    /// input, and the null-conditional skips it until Setup has created the pool.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        modMenuPool?.ProcessMenus();

        // Leaving the vehicle while a hotkey session is active closes the menu and restores speed.
        // The toggle check makes this happen once, not on every frame the player stays on foot.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                // This relies on toggle being true only while the menu is open, so flipping
                // Visible hides it.
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        // Aiming restores normal time but leaves the menu open and toggle set, so the player does
        // not aim in slow motion and the menu still closes as usual.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    /// <summary>
    /// Handles opening and closing by hotkey, cleanup when Escape or Backspace is pressed, and a
    /// hint when the key is pressed on foot.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        // The menu can only be opened or closed by hotkey from inside a police vehicle. Outside
        // one, the key only triggers the hint further down.
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // The slow-motion binding is tested first. For example, with the key set to M and
            // OpenWithSlowmotion set to Shift, Shift+M enters this branch, and a second Shift+M
            // closes the menu.
            if (e.KeyCode == MALE_COP_01_BLACK_MINI_01 && e.Modifiers == OpenWithSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    // Game controls stay disabled and the mouse stays active for the menu in this
                    // branch, on both opening and closing.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // A scale of 0.25 runs the game at a quarter of normal speed while the player
                    // picks a line.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            // Checked with else after the slow-motion branch, so if both modifier settings hold
            // the same value only the slow-motion branch runs. Closing here also restores normal
            // speed, whichever branch opened the menu.
            else if (e.KeyCode == MALE_COP_01_BLACK_MINI_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    // Game controls stay enabled and menu mouse input is off, so the player can
                    // keep driving while the menu is open.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    // The time scale is left untouched here. Toggle is still set so that every
                    // closing path treats this as an active session.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }
        // Escape only clears the flag and resets the speed; this handler does not change Visible.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // Backspace gets the same cleanup as Escape: only the flag and speed are reset here.
        if (e.KeyCode == Keys.Back)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // On foot, the key with any modifiers shows a hint, but only while no menu in the pool is
        // open.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_COP_01_BLACK_MINI_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Reads the three bindings from the ini file relative to the game's working directory. Missing
    /// entries fall back to Keys.None.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // Section "OpenPoliceMegaphoneMenu", entry named MALE_COP_01_BLACK_MINI_01, the same
            // name as the field.
            MALE_COP_01_BLACK_MINI_01 = settings.GetValue("OpenPoliceMegaphoneMenu", "MALE_COP_01_BLACK_MINI_01", Keys.None);

            // Both modifier entries come from the "OpenWithModifierKey" section.
            OpenWithSlowmotion = settings.GetValue("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            // A load error is shown as an in-game notification. Script startup continues, and any
            // binding not yet read keeps its default of Keys.None.
            UI.Notify(ex.Message);

        }
    }
}
