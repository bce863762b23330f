/*
 * Adds an in-vehicle megaphone menu that makes the player character speak police megaphone lines
 * in the S_M_Y_HWAYCOP_01_WHITE_FULL_01 voice. The constructor loads the hotkey settings, builds
 * the menu, then hooks the tick and key events. onKeyDown opens or closes the menu while the
 * player is in a police vehicle, either at quarter game speed or at normal speed, depending on
 * which modifier is held. The shared toggle field tracks whether the menu is open from a hotkey
 * press. Selecting a line, pressing Escape or Back, or leaving the vehicle each clear toggle and
 * restore normal speed.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Native;
using GTA.Math;

using NativeUI;



public class S_M_Y_HWAYCOP_01_WHITE_FULL_01 : Script
{

    //Settings
    private Keys MALE_HWAYCOP_01_WHITE_FULL_01;
    /// <summary>
    /// Modifier combination that must accompany the hotkey to open the menu in slow motion. It is
    /// compared with KeyEventArgs.Modifiers by exact equality.
    /// </summary>
    private Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier combination for opening the menu at normal speed.
    /// </summary>
    private Keys OpenWithoutSlowmotion;

    /// <summary>
    /// Processed every tick, and queried for IsAnyMenuOpen in onKeyDown.
    /// </summary>
    private MenuPool modMenuPool;
    private UIMenu mainMenu;

    /// <summary>
    /// Each item field keeps the instance that was added to mainMenu, because OnMainMenuItemSelect
    /// picks the speech line by reference equality with these fields.
    /// </summary>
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
    /// True while the menu is open from a hotkey press, in either mode. Every path that clears it
    /// also sets the time scale back to 1.0, so it doubles as the marker that speed may need
    /// restoring.
    /// </summary>
    private bool toggle = false;

    public S_M_Y_HWAYCOP_01_WHITE_FULL_01()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // Settings are read before the events are attached, so the first key press already sees
        // the configured hotkey.
        LoadSettings();
        Setup();

        Tick += onTick;
        KeyDown += onKeyDown;
    }


    /// <summary>
    /// Builds the single menu and registers it with the pool. Items appear in the order they are
    /// added here.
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





        // Called after every item is added, so the cursor starts at the first entry.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        // With ResetCursorOnOpen set, each opening starts at the top of the list instead of at the
        // last selection.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);


    }

    /// <summary>
    /// Plays the chosen line on the player character, then closes the menu. The menu is visible
    /// when an item is selected, so flipping Visible hides it. If toggle was set, it clears toggle
    /// and restores normal speed. The blocks are independent ifs, but only one can match, since
    /// each compares against a different item.
    /// </summary>
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {

        if (item == ArrivalAnnounce)
        {
            // The speech name is followed by the voice name, then a speech parameter that forces
            // normal playback. Every block uses the same voice and differs only in the speech
            // name.
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Toggle is true after either opening mode, so the speed reset also runs after a
            // normal-speed opening. It then sets the scale to 1.0, which is where it already was.
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }



        if (item == SuspectSpotted )
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == SuspectLost)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaWarning)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }


        if (item == ClearAreaAggressive)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }


        if (item == StopCarWarning)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        // This item plays the car-stop line with the warning wording.
        if (item == StopCarAggressive)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == StopVehicleWarning)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }


        if (item == StopVehicleAggressive)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }


        if (item == StopSuspectOnFoot)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == RandomPursuitYelp )
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotTyrePursuitYelp)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotsFiredPursuitYelp)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;

                Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                mainMenu.RefreshIndex();
            }
        }

        if (item == NoLoiteringAllowed)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
    /// Runs every frame. It drives the menu pool and closes the menu when the player is no longer
    /// in a position to use it.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {

        // ProcessMenus draws the open menu and handles its input. Without it, the menu would never
        // appear or react.
        if (modMenuPool != null) modMenuPool.ProcessMenus();

        // Covers leaving the vehicle while the menu is open. The menu is hidden and speed restored
        // only when toggle shows it was opened by the hotkey.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.Visible = !mainMenu.Visible;
            }


        }

        // Aiming restores normal speed but leaves the menu visible and the toggle set, so the
        // next hotkey press still closes it.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
            }


        }

    }


    /// <summary>
    /// Handles the hotkey and the keys that close the menu. Only the hotkey branches depend on
    /// being in a police vehicle.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {

        // Opening and closing with the hotkey needs a police vehicle. On foot, the hotkey falls
        // through to the notice at the end of this method.
        if (Game.Player.Character.IsInPoliceVehicle)
        {

            // The modifiers must match exactly. Both values default to Keys.None, so with an empty
            // settings file the hotkey alone satisfies this test, and the one below is skipped.
            if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_01 && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press with the same modifiers closes the menu. Closing here restores
                // speed and leaves control disabling on.
                if (toggle)
                {

                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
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
                    // While this menu is open, NativeUI blocks game controls and accepts mouse
                    // input.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }


            // This runs only when the slow-motion branch did not match, so if the two modifier
            // settings are equal, only that branch acts on a press. Closing here also restores
            // normal speed, whichever branch opened the menu.
            else if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
               if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                    // Control disabling and mouse input are switched off on closing, which matches
                    // how this branch opens the menu.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled= false;
                    mainMenu.RefreshIndex();
                }


                else if (!toggle)
                {
                    // Opens without changing the time scale. Because control disabling is off, the
                    // player keeps driving while the menu is shown.
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }

            }

        }



        // Only the toggle and the time scale are reset here. Visible and control settings are not
        // changed by this method.
        if (e.KeyCode == Keys.Escape )
        {

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }

        // Handles Backspace the same way as Escape.
        if (e.KeyCode == Keys.Back )
        {

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }





        // The IsAnyMenuOpen check suppresses the notice while a menu is still showing, for example
        // just after leaving the vehicle with it open. Modifiers are not checked here, so any
        // press of the hotkey while on foot triggers the notice.
        if (Game.Player.Character.IsOnFoot && e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_01 && !modMenuPool.IsAnyMenuOpen() )
        {
            UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
        }



    }

    /// <summary>
    /// Reads the hotkey and the two modifier settings. A missing entry falls back to Keys.None. If
    /// any exception occurs, its message is shown on screen, and the fields not yet assigned keep
    /// their default of Keys.None.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            // The path is relative to the current working directory.
            ScriptSettings SettingsFile = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");

            // The first argument is the section name and the second is the key name. The hotkey's
            // key name is the same as the field's name.
            MALE_HWAYCOP_01_WHITE_FULL_01 = SettingsFile.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_HWAYCOP_01_WHITE_FULL_01", Keys.None);
            OpenWithSlowmotion = SettingsFile.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = SettingsFile.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            UI.Notify(ex.Message);
        }
    }






}
