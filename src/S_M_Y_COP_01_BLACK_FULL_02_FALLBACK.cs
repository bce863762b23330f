/*
 * Adds an in-vehicle police megaphone menu that makes the player's character speak one of fourteen
 * megaphone lines through the game's ambient speech natives. The constructor reads the hotkey and
 * two modifier keys from an ini file, builds the NativeUI menu, then hooks the per-frame tick and
 * key handlers. Key presses open and close the menu, and optionally drop the game to quarter speed
 * while it is open. Item selection, Escape, Backspace, leaving the vehicle on foot and aiming all
 * go through the shared toggle flag to put the time scale back to 1.0.
 */
using GTA;
using GTA.Native;
using System;
using System.Windows.Forms;
using System.Data;
using NativeUI;

public class S_M_Y_COP_01_BLACK_FULL_02_FALLBACK : Script
    {
    /// <summary>
    /// True while the menu is treated as opened by a hotkey. Every path that clears it also writes
    /// a 1.0 time scale, so it is the only record that slow motion may need undoing.
    /// </summary>
    bool toggle = false;
    /// <summary>
    /// Main hotkey read from the ini; both open modes share it and are told apart only by the
    /// modifier fields below.
    /// </summary>
    Keys MALE_COP_01_BLACK_FULL_02_FALLBACK;
    /// <summary>
    /// Modifier combinations compared exactly against KeyEventArgs.Modifiers; Keys.None means the
    /// bare hotkey with no Shift, Ctrl or Alt held.
    /// </summary>
    Keys OpenWithSlowmotion;
    Keys OpenWithoutSlowmotion;
    /// <summary>
    /// Pool that owns the single menu; it must be processed every tick or the menu is neither drawn
    /// nor given input.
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
    /// Settings load and menu construction run before the handlers are attached, so onTick and
    /// onKeyDown never see mainMenu unset.
    /// </summary>
    public S_M_Y_COP_01_BLACK_FULL_02_FALLBACK()
    {
            UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }
    void Setup()
    {
        // Initialize Pool
        modMenuPool = new MenuPool();
        // Title and subtitle shown in the menu banner; item order below is the on-screen order.
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        modMenuPool.Add(mainMenu);
        {
            // Declare Items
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
        }

        // Called once after all items exist so the menu's selection index matches the final item
        // list.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        // The cursor returns to the first item on every open, mouse edge-turning of the camera is
        // off, the menu stays inside the safe zone and the button hints strip is hidden.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Runs when an item is confirmed, which only happens while the menu is open. Every branch
    /// follows the same pattern: speak the line, close the menu, then undo slow motion if the
    /// toggle flag is set. Adding an item means adding a field, an AddItem call in Setup and a
    /// matching branch here.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
        {
        if (item == this.ArrivalAnnounce)
           {
            // The first call speaks the context in the character's own voice. The second forces
            // the named cop voice, so a character model without that line still gets audio.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            // Flipping Visible here always closes the menu, because selection is only possible
            // while it is shown.
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Restores normal speed only when a hotkey set the flag. For example, after opening
            // with the slow-motion modifier the scale goes from 0.25 back to 1.0 as the line
            // plays.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               // The checks are separate ifs rather than else-ifs, but item references are
               // distinct, so at most one branch matches per selection.
               if (item == this.SuspectSpotted)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.SuspectLost)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.ClearAreaWarning)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.ClearAreaAggressive)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.StopCarWarning)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               // The Aggressive car and vehicle items use the contexts ending in
               // _WARNING_MEGAPHONE, while the Warning items use the plain ones.
               if (item == this.StopCarAggressive)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.StopVehicleWarning)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.StopVehicleAggressive)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.StopSuspectOnFoot)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               // Speech contexts like this one may have several recorded variants, so repeated
               // selections can sound different.
               if (item == this.RandomPursuitYelp)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.ShotTyrePursuitYelp)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.ShotsFiredPursuitYelp)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
               if (item == this.NoLoiteringAllowed)
           {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
           }


    /// <summary>
    /// Runs every frame; the menu pool has to be processed here for the menu to render and react to
    /// controller and keyboard input.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        if (modMenuPool != null)  modMenuPool.ProcessMenus();
        // Stepping out onto foot while the flag is set closes the menu and restores normal speed
        // in one step, so slow motion cannot outlast the vehicle.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                // Flipping assumes the menu is visible whenever the flag is true; if it was
                // already closed some other way, this would reopen it.
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming restores normal speed but leaves the menu visible and the flag set, so the next
        // hotkey press still closes it.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
            }
        }
    }
    /// <summary>
    /// Opening is limited to police vehicles, while Escape, Backspace and the on-foot notice are
    /// checked on every key press regardless of vehicle.
    /// </summary>
    void onKeyDown(object sender, KeyEventArgs e)
    {
         // In any non-police vehicle the hotkey does nothing at all: this branch is skipped, and
         // the on-foot notice below does not fire either.
         if (Game.Player.Character.IsInPoliceVehicle)
             {
            // Both the slow-motion and plain hotkeys share this key and differ only by modifier,
            // so they should be set to different modifiers; if both are equal, only this branch
            // runs.
            if (e.KeyCode == MALE_COP_01_BLACK_FULL_02_FALLBACK && e.Modifiers == OpenWithSlowmotion)
                {
                if (toggle)
                   {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    // Slow-motion mode keeps game control disabling and mouse controls on, so
                    // inputs go to the menu while time is slowed.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {               
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // At 0.25 the game runs at a quarter of normal speed, so the menu stays open
                    // four times longer in game time per real second.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // This path never slows time, but the toggle flag is still set, so its own close and a
            // later Escape, Backspace, aim or item select write a 1.0 time scale, which also ends
            // slow motion when the menu was opened with the other hotkey.
            else if (e.KeyCode == MALE_COP_01_BLACK_FULL_02_FALLBACK && e.Modifiers == OpenWithoutSlowmotion)
                {
                if (toggle)
                {
                toggle = false;
                mainMenu.Visible = !mainMenu.Visible;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                // Plain mode turns off control disabling and mouse input, letting the player keep
                // driving while the menu is shown.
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
         // Escape and Backspace only clear the flag and restore speed; they do not touch Visible,
         // so closing the menu on these keys is left to the menu's own input handling.
         if (e.KeyCode == Keys.Escape)
             {
                if (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }
          if (e.KeyCode == Keys.Back)
             {
                if (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.RefreshIndex();
                }
            }

            if (Game.Player.Character.IsOnFoot)
            {
            // The hotkey test ignores modifiers here, so any combination with the main key shows
            // the hint, but only when no menu is already open.
            if (e.KeyCode == MALE_COP_01_BLACK_FULL_02_FALLBACK && !modMenuPool.IsAnyMenuOpen())
               {
            UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
                    }
                }
            }

    /// <summary>
    /// Reads the three keys from the ini beside the script; the open-menu key uses its own section
    /// and both modifiers share a section.
    /// </summary>
    void LoadSettings()
    {
            try
            {
            ScriptSettings Settings = GTA.ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // Keys.None is the fallback for a missing entry, so an absent modifier line means the
            // bare hotkey opens in that mode.
            MALE_COP_01_BLACK_FULL_02_FALLBACK = Settings.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "MALE_COP_01_BLACK_FULL_02_FALLBACK", Keys.None);
            OpenWithSlowmotion = Settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = Settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
              catch (Exception ex)
         {
            // On a failed load the message is shown in-game and every key field keeps its default
            // of Keys.None; setup and the handlers still run afterwards.
            GTA.UI.Notify(ex.Message);
        }
    }
}
