/*
 * Runs inside the game's script host and gives the player a menu of police megaphone lines, each
 * spoken through the player's character with one fixed voice. The constructor loads three key
 * settings from an ini file, builds the menu, then hooks a per-frame handler and a key handler.
 * The key handler opens or closes the menu only while the player sits in a police vehicle, either
 * with the game slowed to quarter speed or at normal speed, depending on which modifier is held.
 * The shared toggle field records that the menu was opened by the hotkey. The select handler, the
 * tick handler and the Escape and Back checks each clear that field and set the time scale back to
 * 1.0.
 */
using System;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using System.Windows.Forms;
using NativeUI;

public class S_M_Y_COP_01_BLACK_FULL_02 : Script { //this is named after the ped variety
    /// <summary>
    /// The order matters. Both handlers dereference mainMenu, so Setup must finish before they are
    /// attached. LoadSettings catches its own exceptions, so a missing or broken ini does not stop
    /// the menu from being built or the handlers from being attached.
    /// </summary>
    public S_M_Y_COP_01_BLACK_FULL_02() { //Constructor
		UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }
    /// <summary>
    /// The first field is the main key. The other two are modifier sets compared with e.Modifiers.
    /// Each falls back to Keys.None, which as a modifier means no modifier held. Example: with
    /// OpenWithSlowmotion = Shift and OpenWithoutSlowmotion = None, Shift plus the main key opens
    /// in slow motion, and the bare main key opens at normal speed.
    /// </summary>
    private Keys MALE_COP_01_BLACK_FULL_02, OpenWithSlowmotion, OpenWithoutSlowmotion; //Custom keys setting

    //NativeUI Setup
    private MenuPool modMenuPool;
    /// <summary>
    /// This is the only menu, and it is registered in modMenuPool. onTick draws it through the
    /// pool, and the on-foot hint asks the pool whether any menu is open.
    /// </summary>
    private UIMenu mainMenu;

    //Created the different categories and the items for each one -> Self explanatory
    private UIMenuItem ArrivalAnnounce; //Script Related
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
    /// True from a hotkey open until any path clears it. It alone decides whether the next hotkey
    /// press opens or closes the menu, and it gates every time-scale restore.
    /// </summary>
    private bool toggle = false;

    private void Setup() {//Setup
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

        // Called after all items are added so the selection index covers the full list.
        // ResetCursorOnOpen puts the cursor back on the first item each time the menu is shown.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
        
    }

    //Now access each category to check their respective buttons used to create options
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index) {

        // Each branch follows the same steps. It plays one speech context with the fixed voice,
        // flips Visible, which hides the menu because selection only fires while it is shown, and
        // then clears toggle and restores normal speed. The checks are separate ifs rather than
        // else-ifs, but only one can match because every item is a distinct instance. To add a
        // line, create a field, add it in Setup, and add a branch here.
        if (item == ArrivalAnnounce) { //Sets and creates functionality to the button !! Needed for evey single option !!
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            //Remember to turn off the megaphone HUD, it stays open until you open the menu
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            //Checks if the slowmotion mode was activated and turns it off when the option is pressed to avoid bugs
            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted) { //All of these functions work just the same as the above.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectLost) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaWarning) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaAggressive) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarWarning) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        // Labels and contexts do not line up word for word. Stop Car Aggressive plays the
        // ..._WARNING_MEGAPHONE context, while Stop Car Warning plays the plain one. The generic
        // vehicle pair at the next two branches follows the same pattern.
        if (item == StopCarAggressive) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleWarning) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleAggressive) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == StopSuspectOnFoot) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == RandomPursuitYelp) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotTyrePursuitYelp) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == ShotsFiredPursuitYelp) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == NoLoiteringAllowed) {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();

            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
    }

    /// <summary>
    /// Runs every game frame. ProcessMenus has to be called each frame for NativeUI to draw the
    /// menu and read its input.
    /// </summary>
    private void onTick(object sender, EventArgs e) {
        if (modMenuPool != null) {
            modMenuPool.ProcessMenus();
        }

        // Leaving the vehicle while toggle is set hides the menu, clears toggle and restores
        // speed. Example: after opening with slow motion at 0.25, stepping out of the car gives a
        // scale of 1.0 and a hidden menu on the next tick. When toggle is false this block does
        // nothing, so Visible is not flipped.
        if (Game.Player.Character.IsOnFoot) {
            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming only restores the time scale. The menu stays visible and toggle stays set, so a
        // later key press still closes it.
        if (Game.Player.IsAiming) { //Checks if the player is aiming and turns off slowmo to avoid error
            // This runs on every tick while aiming, so the scale stays at 1.0 for the rest of that
            // open, even after aiming stops.
            if (toggle) {
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
            }
        }
    }

    /// <summary>
    /// Both open modes use the same main key and differ only in the held modifiers. The Escape,
    /// Back and on-foot checks below run whether or not the player is in a police vehicle.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e) {

        if (Game.Player.Character.IsInPoliceVehicle) { //Stops player from opening the menu unless it's inside a police vehicle

            // The key must match together with the exact modifier set: e.Modifiers is compared
            // with ==, so Ctrl+Shift will not match a setting of Shift alone. If both modifier
            // settings are equal, only this first block runs.
            if (e.KeyCode == MALE_COP_01_BLACK_FULL_02 && e.Modifiers == OpenWithSlowmotion) { //Opens the slowmo option
                // The first press opens the menu at 0.25 time scale (quarter speed) and disables
                // game controls and mouse while it shows. The second press hides it and returns to
                // 1.0. Because toggle is the only state checked, a menu opened in the other mode
                // is closed by this key combination as well.
                if (toggle) {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                } else if (toggle == false) {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // Opening without slow motion still sets toggle, so the paths that restore the time
            // scale, this close included, also run for this mode. Setting 1.0 when it is already
            // 1.0 does nothing visible.
            else if (e.KeyCode == MALE_COP_01_BLACK_FULL_02 && e.Modifiers == OpenWithoutSlowmotion) { //Opens without slowmo option
                if (toggle) {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                    // This mode leaves game controls and the mouse enabled so the player can keep
                    // driving with the menu on screen. The same settings are reapplied on close so
                    // the two branches stay consistent.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                } else if (toggle == false) {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape and Back only clear toggle and restore normal speed. Visible is not changed here.
        // After this, the next hotkey press takes the open branch, because toggle is false.
        if (e.KeyCode == Keys.Escape) {
            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }

        if (e.KeyCode == Keys.Back) {
            if (toggle) {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }

        // This shows the hint only when the main key is pressed with no menu open and the player
        // is on foot. Inside any vehicle IsOnFoot is false, so a press in a non-police car shows
        // nothing. The modifier keys are not checked here, so any modifier combination triggers
        // the hint.
        if (Game.Player.Character.IsOnFoot) {
            if (e.KeyCode == MALE_COP_01_BLACK_FULL_02 && !modMenuPool.IsAnyMenuOpen()) {//Notifies the player that he needs to be inside a police vehicle to access the menu
                GTA.UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// The path is relative to the game's working directory. On any exception the message is shown
    /// as a notification, and any key not yet read keeps its default value of Keys.None.
    /// </summary>
    private void LoadSettings() {
        try {
            ScriptSettings settings = ScriptSettings.Load(".\\scripts\\PoliceMegaphoneVariety\\PoliceMegaphoneVariety.ini"); //Backslashes MUST BE DOUBLED
            // Each GetValue reads a section name and a key name and falls back to Keys.None when
            // the entry is absent. Renaming a section or key in the ini without changing it here
            // silently leaves that binding at None.
            MALE_COP_01_BLACK_FULL_02 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_BLACK_FULL_02", Keys.None); //First key to open the menu
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None); //Second key to open the menu with slowmo
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None); //Second key to open the menu without slowmo

        } catch (Exception ex) {
            UI.Notify(ex.Message);
        }
    }
}
