/*
 * Shows an in-game menu, built with NativeUI, that makes the player character speak one of
 * fourteen megaphone speech lines while seated in a police vehicle, and can slow game time while
 * the menu is open. The constructor reads the open key and two modifier settings from an ini file,
 * builds the menu, then hooks the per-tick and key-down handlers. The shared toggle flag marks a
 * menu opened by this script's key. Key presses set it, while selecting an item, getting on foot,
 * Escape or Backspace clear it and put time scale back to 1. Each tick drives NativeUI's drawing
 * and input through the menu pool.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using NativeUI;

/// <summary>
/// The script host constructs this Script subclass and raises its Tick and KeyDown events, which
/// carry all of its behaviour after construction.
/// </summary>
public class S_M_Y_COP_01_WHITE_FULL_01_FALLBACK : Script
{

  /// <summary>
  /// Main key that opens and closes the menu, read in LoadSettings, which returns Keys.None when
  /// the entry is missing.
  /// </summary>
  Keys MALE_COP_01_WHITE_FULL_01_FALLBACK;
  /// <summary>
  /// Modifier set compared with e.Modifiers by equality, so it must match the held modifiers
  /// exactly: Shift matches Shift alone but not Shift+Control, and None matches a press with no
  /// modifier held.
  /// </summary>
  Keys OpenWithSlowmotion;
  /// <summary>
  /// Second modifier set, compared the same way, selecting the mode that opens the menu at normal
  /// speed with game controls left on.
  /// </summary>
  Keys OpenWithoutSlowmotion;
  /// <summary>
  /// Holds the single menu; onTick calls ProcessMenus on it, and onKeyDown asks it whether any menu
  /// is open before showing the on-foot hint.
  /// </summary>
  MenuPool modMenuPool;
  UIMenu mainMenu;
  /// <summary>
  /// Item fields are kept so OnMainMenuItemSelect can tell the chosen entry by reference comparison
  /// rather than by index.
  /// </summary>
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
  /// True while the menu counts as opened by this script's key, in either mode; in slow-motion mode
  /// it also means time scale was set to 0.25 and must be put back to 1 when the flag is cleared.
  /// </summary>
  Boolean toggle = false;

  public S_M_Y_COP_01_WHITE_FULL_01_FALLBACK()
  {
        GTA.UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // Settings load before the KeyDown hook, so the key fields are filled before the first key
        // event compares against them.
        LoadSettings();
        // Setup runs before Tick is hooked, so mainMenu and modMenuPool exist before onTick first
        // uses them.
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
  }

    /// <summary>
    /// Creates the pool and menu and adds the items; they appear in the order of the AddItem calls,
    /// so moving a call reorders the list.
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

        // RefreshIndex after all items are added resets the highlighted entry before the select
        // handler and display options are set.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        // ResetCursorOnOpen puts the highlight back on the first item at each opening; the other
        // lines turn off mouse-edge handling, place the menu inside the safe zone and hide the
        // instructional buttons.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Every branch follows one pattern: play the speech name on the player ped with its own voice,
    /// play it again with the voice S_M_Y_COP_01_WHITE_FULL_01, flip visibility to close the menu,
    /// then clear toggle and restore time scale. A new entry needs a field, an AddItem call in
    /// Setup and a branch here; a selected item with no branch does nothing.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            // Selection only fires while the menu is shown, so flipping Visible here hides it.
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Checked because toggle is true in both open modes; in the no-slow-motion mode the
            // time scale is already 1 and this call leaves it there.
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectLost)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character,"LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaWarning)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // The item labelled Aggressive plays the speech name ending in _WARNING_MEGAPHONE, while
        // StopCarWarning plays the name without it; StopVehicleAggressive and StopVehicleWarning
        // pair up the same way.
        if (item == StopCarAggressive)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // Same pattern as the branches above, using the speech name CHASE_VEHICLE_MEGAPHONE.
        if (item == RandomPursuitYelp)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotTyrePursuitYelp)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotsFiredPursuitYelp)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // Last of the fourteen branches; the ifs are independent, but only one can match because
        // every item is a distinct object.
        if (item == NoLoiteringAllowed)
        {
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            GTA.Native.Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
    /// Runs every frame; ProcessMenus has to be called each tick or the menu is neither drawn nor
    /// reacts to input.
    /// </summary>
    void onTick(object sender, EventArgs e)
    {
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();

        // Getting on foot with a key-opened menu clears toggle, restores speed and flips Visible
        // to close the menu. Because toggle is then false, the flip happens once and not on every
        // following frame.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        // Aiming cancels slow motion, but the menu's visibility and toggle are left unchanged
        // here.
        if (Game.Player.IsAiming)
        {
            // Toggle stays true, so this call repeats on each tick while aiming, and releasing aim
            // does not bring back the 0.25 scale.
            if (toggle == true)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    /// <summary>
    /// The open key works only inside a police vehicle. The Escape, Backspace and on-foot checks
    /// below run whether or not the player is in one.
    /// </summary>
    void onKeyDown(object sender, KeyEventArgs e)
    {
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Example: with the key set to F5 and OpenWithSlowmotion set to Shift, Shift+F5 opens
            // the menu at quarter speed with game controls disabled, and Shift+F5 again closes it
            // and restores speed.
            if (e.KeyCode == MALE_COP_01_WHITE_FULL_01_FALLBACK && e.Modifiers == OpenWithSlowmotion)
            {
                // Toggle decides the direction: true means the menu is open from a key press, so
                // this press closes it.
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // 0.25 slows the game to a quarter of normal speed while a line is chosen.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // Visible is flipped before the time scale change and the control settings,
                    // and RefreshIndex comes last in both branches.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            // With both modifier settings equal, only the branch above runs.
            else if(e.KeyCode == MALE_COP_01_WHITE_FULL_01_FALLBACK && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle == true)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    // Closing restores normal speed in case the menu was opened in slow motion.
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    // Controls stay enabled and the time scale is never lowered in this mode, so
                    // the player keeps driving at full speed with the menu open.

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (toggle == false)
                {
                    // Both control properties are set on opening too, since an earlier slow-motion
                    // opening left them enabled.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }
        // Escape resets toggle and time scale but does not touch mainMenu.Visible.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // Same reset as Escape; the two checks are separate, so either key alone restores normal
        // speed.
        if (e.KeyCode == Keys.Back)
        {
            if (toggle == true)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
        // The hint appears only on foot and only when no menu in the pool is open. In a vehicle
        // that is not a police vehicle, the key does nothing at all.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == MALE_COP_01_WHITE_FULL_01_FALLBACK && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// Reads three Keys values from an ini path relative to the game's working directory. If
    /// loading throws, the message is shown and the fields keep default(Keys), which is Keys.None.
    /// </summary>
    void LoadSettings()
    {
        try
        {
            ScriptSettings config = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // GetValue takes the section first and the key name second; the main key sits under
            // the section OpenPoliceMegaphoneMenu_WithCharacterVoice.
            MALE_COP_01_WHITE_FULL_01_FALLBACK = config.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "MALE_COP_01_WHITE_FULL_01_FALLBACK", Keys.None);
            // Both modifier entries share the OpenWithModifierKey section. If they hold the same
            // value, the slow-motion branch in onKeyDown always wins.
            OpenWithSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            GTA.UI.Notify(ex.Message);
        }
    }
}
