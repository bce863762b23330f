/*
 * Adds a menu that lets the player, while in a police vehicle, pick one of fourteen megaphone
 * lines for their own character to speak. The constructor reads a hotkey and two modifier settings
 * from an ini file, builds the menu, and then hooks the per-frame and key-down handlers. Pressing
 * the hotkey with one modifier opens the menu and slows game time to a quarter; with the other
 * modifier it opens the menu at the current speed. The shared toggle flag records that the hotkey
 * opened the menu. Picking an item, pressing the hotkey again, Escape, Backspace or being on foot
 * clears the flag and puts time back to normal speed.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using NativeUI;

/// <summary>
/// Script subclass run by the game's script host. All state lives in instance fields that only its
/// handlers touch: the constructor, the tick and key events, and the menu callback that
/// ProcessMenus raises.
/// </summary>
public class S_M_Y_COP_01_BLACK_MINI_04 : Script {

    /// <summary>
    /// Main hotkey read from the ini. It stays Keys.None when the setting is absent, because that
    /// is the default passed to GetValue.
    /// </summary>
    private System.Windows.Forms.Keys MALE_COP_01_BLACK_MINI_04;
    /// <summary>
    /// Modifier combination that must equal e.Modifiers exactly for the hotkey to open the menu
    /// with slow motion. It is checked before OpenWithoutSlowmotion, so if both settings hold the
    /// same value only the slow-motion branch ever runs.
    /// </summary>
    private System.Windows.Forms.Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier combination that opens the menu without touching the time scale.
    /// </summary>
    private System.Windows.Forms.Keys OpenWithoutSlowmotion;

    /// <summary>
    /// Pool that drives the menu each frame through ProcessMenus in onTick and answers
    /// IsAnyMenuOpen for the on-foot notice.
    /// </summary>
    private MenuPool modMenuPool;
    private UIMenu mainMenu;
    /// <summary>
    /// Each item below is matched by reference in OnMainMenuItemSelect to choose its speech line.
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
    /// True from the moment the hotkey opens the menu until a selection, a second hotkey press,
    /// Escape, Backspace or being on foot clears it. The open and close branches flip Visible
    /// rather than set it, so this flag is what keeps them in step with the menu.
    /// </summary>
    private bool toggle = false;

    /// <summary>
    /// Order matters here. LoadSettings fills the key fields and Setup creates mainMenu before the
    /// handlers are attached, and both handlers read those fields.
    /// </summary>
    public S_M_Y_COP_01_BLACK_MINI_04()
        {
            UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
            LoadSettings();
            Setup();
            Tick += onTick;
            KeyDown += onKeyDown;
        }


        private void Setup()
        {
            //==========MODMENU==========//
            modMenuPool = new MenuPool();

            //==========MAINMENU==========//
            mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
            // Registering with the pool lets ProcessMenus draw the menu and handle its input.
            modMenuPool.Add(mainMenu);

            //==========TOGGLES==========//
            ArrivalAnnounce = new UIMenuItem("Arrival Announce");
            // The select handler compares item references, not the index, so reordering these
            // AddItem calls changes only the on-screen order.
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

            //==========MODMENUSETTINGS==========//
            mainMenu.RefreshIndex();
            // The selection handler is attached once here and is raised from inside ProcessMenus
            // during onTick.
            mainMenu.OnItemSelect += OnMainMenuItemSelect;
            // ResetCursorOnOpen puts the highlight back on the first item each time the menu
            // opens. Instructional button hints are turned off below.
            mainMenu.ResetCursorOnOpen = true;
            mainMenu.MouseEdgeEnabled = false;
            mainMenu.ScaleWithSafezone = true;
            mainMenu.DisableInstructionalButtons(true);
        }


        /// <summary>
        /// Plays the chosen line through the native ambient-speech call on the player's own
        /// character, passing a speech name, a voice name and a parameter string. It then flips
        /// Visible, which closes the menu because selection only happens while it is shown. The
        /// blocks are separate ifs, but an item reference matches at most one of them.
        /// </summary>
        private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)

        {
            //########################### [ Arrival Announce ] ############################
            if  (item == ArrivalAnnounce)
            {
                // Arrival Announce and Shots Fired pass the S_M_Y_COP_01_BLACK_MINI_04 voice,
                // while the other twelve items pass S_M_Y_COP_01_BLACK_FULL_02.
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE","S_M_Y_COP_01_BLACK_MINI_04","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                // The time scale set by SET_TIME_SCALE persists, so without this reset a selection
                // made in slow-motion mode would leave the game at quarter speed after the menu
                // closes. In the normal-speed mode, setting 1 again changes nothing.
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Suspect Spotted ] ############################
            if  (item == SuspectSpotted)
            {
                // Same steps as the block above; between blocks only the speech name and voice
                // differ.
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Suspect Lost ] ############################
            if  (item == SuspectLost)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Clear Area Warning ] ############################
            if  (item == ClearAreaWarning)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Clear Area Aggressive ] ############################
            if  (item == ClearAreaAggressive)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Stop Car Warning ] ############################
            if  (item == StopCarWarning)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Stop Car Aggressive ] ############################
            if  (item == StopCarAggressive)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Stop Vehicle Warning ] ############################
            if  (item == StopVehicleWarning)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Stop Vehicle Aggressive ] ############################
            if  (item == StopVehicleAggressive)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Stop On Foot ] ############################
            if  (item == StopSuspectOnFoot)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Random Yelp ] ############################
            if  (item == RandomPursuitYelp)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Shot Tyre ] ############################
            if  (item == ShotTyrePursuitYelp)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ Shots Fired ] ############################
            if  (item == ShotsFiredPursuitYelp)
            {
                // Uses the MINI_04 voice, like Arrival Announce.
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE","S_M_Y_COP_01_BLACK_MINI_04","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
            //########################### [ No Loitering ] ############################
            if  (item == NoLoiteringAllowed)
            {
                Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE","S_M_Y_COP_01_BLACK_FULL_02","SPEECH_PARAMS_FORCE_NORMAL", 0);
                mainMenu.Visible = !mainMenu.Visible;
                mainMenu.RefreshIndex();
                if  (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.RefreshIndex();
                }
            }
        }
        //==============================================//
        //==========ON TICK/KEY==========//
        private void onTick(object sender, EventArgs e)
        {
            // Guards frames before Setup has created the pool. ProcessMenus draws the menu and
            // raises OnItemSelect.
            if  (modMenuPool != null)
            modMenuPool.ProcessMenus();
        //==========[ Close Menu On Foot ]==========//
            if (Game.Player.Character.IsOnFoot)
            {
                // Being on foot while the flag is set clears it, restores speed and flips Visible.
                // When toggle is already false this block does nothing, so a menu that a selection
                // or Escape has closed is not reopened.
                if (toggle)
                {
                    toggle = false;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.Visible = !mainMenu.Visible;
                }
            }
        //==========[ No Slowmotion While Aiming ]==========//
            // Aiming restores normal speed; the menu and toggle stay as they are.
            if (Game.Player.IsAiming)
            {
                // Because toggle stays true, the next hotkey press takes the closing branch
                // instead of reapplying slow motion. This block runs every frame while aiming.
                if (toggle)
                {
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                }
            }
        }


        /// <summary>
        /// Hotkey branches run only inside a police vehicle. Escape and Backspace reset the flag
        /// and speed whether the player is in a vehicle or on foot, and on foot the hotkey shows a
        /// notice instead of opening the menu.
        /// </summary>
        private void onKeyDown(object sender, KeyEventArgs e)
        {
            //########################### [ Only In Cop Vehicle ] ############################
            if  (Game.Player.Character.IsInPoliceVehicle)
            {
                //==========[ MODMENU PASSIVE ]==========//
                    if (e.KeyCode == MALE_COP_01_BLACK_MINI_04 && e.Modifiers == OpenWithSlowmotion)
                    {
                        // A second press with the same modifiers while toggle is true takes this
                        // branch, closing the menu and restoring normal speed.
                        if  (toggle)
                        {
                        toggle = false;
                        mainMenu.Visible = !mainMenu.Visible;
                        Function.Call(Hash.SET_TIME_SCALE, 1f);
                        // In this mode the menu blocks game controls and accepts the mouse, so the
                        // player steers the menu rather than the vehicle while time runs slowly.
                        mainMenu.ControlDisablingEnabled = true;
                        mainMenu.MouseControlsEnabled = true;
                        mainMenu.RefreshIndex();                        
                        }
                        else if (!toggle)
                        {
                        toggle = true;
                        mainMenu.Visible = !mainMenu.Visible;
                        // A scale of 0.25 makes one real second advance the game by a quarter of a
                        // second.
                        Function.Call(Hash.SET_TIME_SCALE, 0.25f);
                        mainMenu.ControlDisablingEnabled = true;
                        mainMenu.MouseControlsEnabled = true;
                        mainMenu.RefreshIndex();
                        }
               	    }
                //==========[ MODMENU AGGRESSIVE ]==========//
                    else if (e.KeyCode == MALE_COP_01_BLACK_MINI_04 && e.Modifiers == OpenWithoutSlowmotion)
                    {
                        // Same close path as the slow-motion branch. Pressing this combination
                        // while the slow-motion menu is open also lands here and closes it.
                        if  (toggle)
                        {
                        toggle = false;
                        mainMenu.Visible = !mainMenu.Visible;
                        Function.Call(Hash.SET_TIME_SCALE, 1f);

                        // This mode leaves game controls and mouse input alone, so the player can
                        // keep driving with the menu on screen.
                        mainMenu.ControlDisablingEnabled = false;
                        mainMenu.MouseControlsEnabled = false;
                        mainMenu.RefreshIndex();
                        }
                        else if (!toggle)
                        {
                        // There is no SET_TIME_SCALE call here, so the menu opens at whatever
                        // speed is current.
                        toggle = true;
                        mainMenu.Visible = !mainMenu.Visible;
                        mainMenu.ControlDisablingEnabled = false;
                        mainMenu.MouseControlsEnabled = false;
                        mainMenu.RefreshIndex();
                        }
               	    }
            }
            //==========[ Close Modmenu with Back/Escape ]==========//
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
				{
					// Escape and Backspace only clear the flag, restore speed and refresh the
					// index. They do not change Visible here.
					if (toggle)
					{
					toggle = false;
					Function.Call(Hash.SET_TIME_SCALE, 1f);
					mainMenu.RefreshIndex();
                    }
				}
			// Backspace gets the same handling as Escape.
			if (e.KeyCode == Keys.Back)
				{
					if (toggle)
					{
					toggle = false;
					Function.Call(Hash.SET_TIME_SCALE, 1f);
					mainMenu.RefreshIndex();
                    }
				}
			//########################### [ On Foot Notification ] ############################
			if (Game.Player.Character.IsOnFoot)
            {
			// Compares only the key code, so the hotkey with any modifier combination triggers the
			// notice.
			if (e.KeyCode == MALE_COP_01_BLACK_MINI_04)
					{
				// Skipped while any pooled menu is open, so the notice does not appear over a menu
				// that is still shown.
				if (!modMenuPool.IsAnyMenuOpen())
                    {
                    UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
                    }
			     }

            }
		}
		//==============================================//
		//===============LOAD SETTINGS==================//
		private void LoadSettings()
        {
            // Reads the three key settings from an ini path relative to the game's working
            // directory, and a missing entry yields Keys.None. Any exception is shown as an
            // on-screen notification and leaves the fields at their default of Keys.None.
            try
				{
					var settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
					// The hotkey is stored in the OpenPoliceMegaphoneMenu section, under an entry
					// named like the field.
					MALE_COP_01_BLACK_MINI_04 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_BLACK_MINI_04", Keys.None);
					// Both modifiers share the OpenWithModifierKey section. For example, a value
					// of Control here means Ctrl plus the hotkey opens the slow-motion menu, while
					// the hotkey alone does not, because e.Modifiers must equal it exactly.
					OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
					OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
                }
			catch (Exception e) { UI.Notify(e.Message); }
        }
} 
