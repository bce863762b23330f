/*
 * Adds a megaphone menu for the player's character. A configurable hotkey, pressed with one of two
 * configured modifiers while in a police vehicle, opens a NativeUI menu, and each of its items
 * plays one ambient megaphone speech line in a fixed cop voice. The constructor reads the key
 * bindings from an INI file, builds the menu, then subscribes the tick and key handlers, which
 * depend on both. The toggle field is shared by all handlers: it marks a menu opened by the
 * hotkey, and each path that clears it also sets the time scale back to 1.0, undoing the
 * quarter-speed slow motion that one of the modifiers turns on.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using NativeUI;

public class S_M_Y_COP_01_WHITE_FULL_01 : Script
{
    /// <summary>
    /// Main hotkey read from the INI, or Keys.None when the setting is absent or loading throws. It
    /// is compared against KeyCode only, so modifier keys are matched separately.
    /// </summary>
    private Keys MALE_COP_01_WHITE_FULL_01;
    /// <summary>
    /// Modifier combination that must equal e.Modifiers exactly to open the menu at quarter speed.
    /// Keys.None means the hotkey is pressed with no modifier held.
    /// </summary>
    private Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier combination for opening at normal speed. It is checked only when the slow-motion
    /// modifier does not match.
    /// </summary>
    private Keys OpenWithoutSlowmotion;
    private MenuPool modMenuPool;
    private UIMenu mainMenu;
    /// <summary>
    /// Items are matched by reference in OnMainMenuItemSelect, so each field must keep the same
    /// instance that was added to mainMenu.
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
    /// True while a menu opened by the hotkey counts as open. Every path that clears it also calls
    /// SET_TIME_SCALE 1.0, so it also marks that slow motion may be active.
    /// </summary>
    private bool toggle = false;

    public S_M_Y_COP_01_WHITE_FULL_01()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");

        // Settings load first so the key fields are set before KeyDown can fire. Setup runs before
        // the handlers are attached because onTick and onKeyDown dereference mainMenu and
        // modMenuPool.
        LoadSettings();
        Setup();
        Tick += onTick;
        KeyDown += onKeyDown;
    }

    private void Setup()
    {
        // Create menuPool
        modMenuPool = new MenuPool();

        // Setup mainMenu
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        // Registering the menu with the pool lets ProcessMenus in onTick draw it and pass it
        // input.
        modMenuPool.Add(mainMenu);

	    //Arrival Announce
        ArrivalAnnounce = new UIMenuItem("Arrival Announce");
        mainMenu.AddItem(ArrivalAnnounce);
        //Suspect Spotted
        SuspectSpotted = new UIMenuItem("Suspect Spotted");
        mainMenu.AddItem(SuspectSpotted);
        //Suspect Lost
        SuspectLost = new UIMenuItem("Suspect Lost");
        mainMenu.AddItem(SuspectLost);
        //Clear Area Warning
        ClearAreaWarning = new UIMenuItem("Clear Area Warning");
        mainMenu.AddItem(ClearAreaWarning);
        //Clear Area Aggressive
        ClearAreaAggressive = new UIMenuItem("Clear Area Aggressive");
        mainMenu.AddItem(ClearAreaAggressive);
		//Stop Car Warning
        StopCarWarning = new UIMenuItem("Stop Car Warning");
        mainMenu.AddItem(StopCarWarning);
        //Stop Car Aggressive
        StopCarAggressive = new UIMenuItem("Stop Car Aggressive");
        mainMenu.AddItem(StopCarAggressive);
		//Stop Vehicle Warning
        StopVehicleWarning = new UIMenuItem("Stop Vehicle Warning");
        mainMenu.AddItem(StopVehicleWarning);
        //Stop Vehicle Aggressive
        StopVehicleAggressive = new UIMenuItem("Stop Vehicle Aggressive");
        mainMenu.AddItem(StopVehicleAggressive);
		//Stop Suspect On Foot
        StopSuspectOnFoot = new UIMenuItem("Stop Suspect On Foot");
        mainMenu.AddItem(StopSuspectOnFoot);		
		//Random Pursuit Yelp
        RandomPursuitYelp = new UIMenuItem("Random Pursuit Yelp");
        mainMenu.AddItem(RandomPursuitYelp);
		//Shot Tyre Pursuit Yelp
        ShotTyrePursuitYelp = new UIMenuItem("Shot Tyre Pursuit Yelp");
        mainMenu.AddItem(ShotTyrePursuitYelp);
        //Shots Fired Pursuit Yelp
        ShotsFiredPursuitYelp = new UIMenuItem("Shots Fired Pursuit Yelp");
        mainMenu.AddItem(ShotsFiredPursuitYelp);
		//No Loitering Allowed
        NoLoiteringAllowed = new UIMenuItem("No Loitering Allowed");
        mainMenu.AddItem(NoLoiteringAllowed);
		
		
        // Called after all items are added so the selection index starts from the populated list.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;

        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Every branch follows the same pattern: play the item's speech line on the player's
    /// character, flip Visible (the menu is open when an item is selected, so this closes it),
    /// then, if the hotkey opened it, clear toggle and restore normal time. The branches are
    /// separate ifs, but an item can equal at most one field, so at most one branch runs for each
    /// selection.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            // Only the speech name changes between branches; the voice name and params string are
            // the same throughout. A new item therefore needs its own field, an AddItem call in
            // Setup and a copy of this branch with a new speech name.
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Without this reset, a menu opened in slow motion would close while the game stays at
            // 0.25 speed.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }

        // The Aggressive items use the speech names containing WARNING, while the Warning items
        // use the names without it; labels and speech lines are paired only by these branches.
        if (item == StopCarAggressive)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.RefreshIndex();
            }
        }
		
	if (item == RandomPursuitYelp)
        {
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
            Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, GTA.Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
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
    /// Runs every frame. ProcessMenus must be called each tick for the pool's menus to draw and
    /// respond. The null check guards only the pool, and the branches below still use mainMenu
    /// directly.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        // Process menus...
        if (modMenuPool != null)
            modMenuPool.ProcessMenus();

        // Close when player is on foot
        if (Game.Player.Character.IsOnFoot)
        {
            // Getting out of the vehicle leaves the player on foot, so a menu opened by the hotkey
            // is closed here. Toggle being true means the menu was shown, so flipping Visible
            // hides it. A menu whose toggle is already false is left untouched.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        // Reset time scale when player is aiming
        if (GTA.Game.Player.IsAiming)
        {
            // Aiming restores normal speed but leaves the menu visible and toggle set, so a later
            // hotkey press or leaving the vehicle still closes it.
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1.0f);
            }
        }
    }

    /// <summary>
    /// The hotkey opens or closes the menu only while the player is in a police vehicle. Escape and
    /// Backspace are checked in any state, and the on-foot check at the end only shows a hint.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {
        if (Game.Player.Character.IsInPoliceVehicle)
        {
            // Modifiers must match exactly. If OpenWithSlowmotion is Shift, Shift plus the hotkey
            // matches but Shift plus Ctrl plus the hotkey does not. The first press sets toggle,
            // sets time to 0.25 and shows the menu; the second press clears toggle, restores 1.0
            // and hides it.
            if (e.KeyCode == MALE_COP_01_WHITE_FULL_01 && e.Modifiers == OpenWithSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;

                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);
                    // This branch turns the menu's control disabling and mouse input on for both
                    // open and close.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;

                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }
            // This branch also sets toggle, so the resets to 1.0 are harmless here because the
            // time scale was never changed; its own close resets it too, for a menu opened in slow
            // motion. With both modifiers equal only the branch above runs.
            else if (e.KeyCode == MALE_COP_01_WHITE_FULL_01 && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1.0f);

                    // Both are switched off in this branch, so the menu does not take over game
                    // controls or the mouse. A later slow-motion open switches them back on.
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
        // Escape and Backspace only clear the flag and restore normal time; menu visibility is not
        // changed here.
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
        // The hint is skipped while any menu in the pool is open. Pressing the hotkey in a vehicle
        // that is not a police vehicle shows nothing.
        if (Game.Player.Character.IsOnFoot)
        {          
            if (e.KeyCode == MALE_COP_01_WHITE_FULL_01 && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }			
        }			
    }
	
    /// <summary>
    /// Reads the three bindings from an INI path relative to the game's working directory. A
    /// missing setting yields Keys.None. If loading throws, the exception message appears as a
    /// notification and all three fields keep their default value.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            ScriptSettings config = ScriptSettings.Load(".\\scripts\\PoliceMegaphoneVariety\\PoliceMegaphoneVariety.ini");
            // The hotkey comes from the OpenPoliceMegaphoneMenu section. The two modifiers share
            // the OpenWithModifierKey section and are told apart by key name.
            MALE_COP_01_WHITE_FULL_01 = config.GetValue("OpenPoliceMegaphoneMenu", "MALE_COP_01_WHITE_FULL_01", Keys.None);
            OpenWithSlowmotion = config.GetValue("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = config.GetValue("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception ex)
        {
            UI.Notify(ex.Message);
        }
    }
}
