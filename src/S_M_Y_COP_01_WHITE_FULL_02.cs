/*
 * Gives the player a Script Hook V .NET mod: a NativeUI menu of megaphone speech lines, opened
 * with a hotkey while in a police vehicle. The constructor reads the hotkey and two modifier
 * settings from an INI file, builds the menu, and then hooks the tick and key handlers. One
 * modifier opens the menu with the game slowed to quarter speed and game controls blocked; the
 * other opens it at normal speed with controls left alone. Choosing an item makes the player's ped
 * speak that line in a fixed voice and hides the menu. The toggle field records whether the hotkey
 * opened the menu, and every close path clears it and restores normal time scale.
 */
using System;
using GTA;
using GTA.Native;
using System.Windows.Forms;
using NativeUI;

/// <summary>
/// Input reaches this script only through the Tick and KeyDown events wired in the constructor;
/// NativeUI menu selection calls back into OnMainMenuItemSelect.
/// </summary>
public class S_M_Y_COP_01_WHITE_FULL_02 : Script
{
	// key section
	Keys MALE_COP_01_WHITE_FULL_02;
	/// <summary>
	/// Compared with == against e.Modifiers, so it must match the held modifiers exactly: set to
	/// Keys.Shift, it matches Shift alone but not Shift+Control.
	/// </summary>
	Keys OpenWithSlowmotion;
	Keys OpenWithoutSlowmotion;
	// Menu
	MenuPool modMenuPool;
    UIMenu mainMenu;
	// Items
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
  /// True from a hotkey open in either mode until a hotkey close, an item selection, Escape,
  /// Backspace or leaving the vehicle on foot; it decides whether the next hotkey press opens or
  /// closes.
  /// </summary>
  private bool toggle = false;
    public S_M_Y_COP_01_WHITE_FULL_02()
    {
		 UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
         // Settings load before Setup and before the event hooks, so the keys are set before any
         // key press is compared against them.
         LoadSettings();
         Setup();
         // Handlers are attached after Setup because onTick and onKeyDown use mainMenu without a
         // null check.
         Tick += onTick;
         KeyDown += onKeyDown;
    }
	private void Setup()
    {
        // ==================
        // PoliceMegaphone
        // ==================
        modMenuPool = new MenuPool();
        // Items appear in the order they are added below, which also fixes each item's index
        // passed to OnItemSelect.
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        modMenuPool.Add(mainMenu);
		// Arrival Announce
        ArrivalAnnounce = new UIMenuItem("Arrival Announce");
        mainMenu.AddItem(ArrivalAnnounce);
		// Spot Suspect
        SuspectSpotted = new UIMenuItem("Suspect Spotted");
        mainMenu.AddItem(SuspectSpotted);
		// Lost Suspect
        SuspectLost = new UIMenuItem("Suspect Lost");
        mainMenu.AddItem(SuspectLost);
		// Command Everyone Away
        ClearAreaWarning = new UIMenuItem("Clear Area Warning");
        mainMenu.AddItem(ClearAreaWarning);
		// Command Everyone Away 001
        ClearAreaAggressive = new UIMenuItem("Clear Area Aggressive");
        mainMenu.AddItem(ClearAreaAggressive);
		// Stop Car
        StopCarWarning = new UIMenuItem("Stop Car Warning");
        mainMenu.AddItem(StopCarWarning);
		// Stop Car
        StopCarAggressive = new UIMenuItem("Stop Car Aggressive");
        mainMenu.AddItem(StopCarAggressive);
		// Stop Vehicle
        StopVehicleWarning = new UIMenuItem("Stop Vehicle Warning");
        mainMenu.AddItem(StopVehicleWarning);
		// Stop Vehicle Aggressive
        StopVehicleAggressive = new UIMenuItem("Stop Vehicle Aggressive");
        mainMenu.AddItem(StopVehicleAggressive);
		// Stop On Foot
        StopSuspectOnFoot = new UIMenuItem("Stop Suspect On Foot");
        mainMenu.AddItem(StopSuspectOnFoot);
		// Random Pursuit Yelp
        RandomPursuitYelp = new UIMenuItem("Random Pursuit Yelp");
        mainMenu.AddItem(RandomPursuitYelp);
		// Shot Pursuit Yelp
        ShotTyrePursuitYelp = new UIMenuItem("Shot Tyre Pursuit Yelp");
        mainMenu.AddItem(ShotTyrePursuitYelp);
		// Shots XX AT Pursuit Yelp
        ShotsFiredPursuitYelp = new UIMenuItem("Shots Fired Puruit Yelp");
        mainMenu.AddItem(ShotsFiredPursuitYelp);
		// No Loitering
        NoLoiteringAllowed = new UIMenuItem("No Loitering Allowed");
        mainMenu.AddItem(NoLoiteringAllowed);
        // Run after the last item is added, so the cursor starts on the first entry.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
		
		// initial menu state 
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }
	
	// ================
	// actions
	// ================
    void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        // Each branch repeats one pattern: speak the line, hide the menu, then undo slow motion if
        // toggle is set. The branches are separate ifs, but only one can match because each item
        // is a distinct object. A new line needs an item added in Setup and a matching branch
        // here.
        if (item == ArrivalAnnounce )
        {
        // Speaks the named line on the player's ped in the voice given as the third argument, not
        // the ped's own voice.
        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
		  // The menu is open whenever an item is selected, so flipping Visible hides it.
		  mainMenu.Visible = !mainMenu.Visible;
          mainMenu.RefreshIndex();
        // After a non-slow-motion open, toggle is also true; setting time scale to 1.00 then
        // changes nothing, because that mode never slowed the game.
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectSpotted )
        {
        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == SuspectLost )
        {
        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaWarning )
        {
         Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == ClearAreaAggressive )
        {
          Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarWarning )
        {
        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == StopCarAggressive )
        {
          Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleWarning )
        {
         Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == StopVehicleAggressive )
        {
          Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == StopSuspectOnFoot )
        {
          Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == RandomPursuitYelp )
        {
         Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == ShotTyrePursuitYelp )
        {
        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == ShotsFiredPursuitYelp )
        {
         Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
        if (item == NoLoiteringAllowed )
        {
        	Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE,Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL",0);
        	
			mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
        if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.RefreshIndex();
            }
        }
		
    }
	// ================
	// toggle
	// ================
    void onTick(object sender, EventArgs e) {
    if (modMenuPool != null) {
                // Must run every frame: it draws the menu and processes its input, and without it
                // the menu never shows or raises OnItemSelect.
                modMenuPool.ProcessMenus();
                
	}
         
         // Checked every frame, so leaving the vehicle with a hotkey-opened menu closes it and
         // restores speed on the next tick.
         if (Game.Player.Character.IsOnFoot) {
            if ( (toggle) ) {
         toggle = false;
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
         mainMenu.Visible = !mainMenu.Visible;
             }
         }
         // Aiming restores normal speed but leaves the menu visible and toggle set. A later
         // hotkey press then still sees toggle as true and takes the close branch.
         if (Game.Player.IsAiming) {
            if ( (toggle) ) {
         Function.Call(Hash.SET_TIME_SCALE, 1.00);
             }
         }
		 
    }
	// ================
	// keydown
	// ================
    void onKeyDown(object sender, KeyEventArgs e) {
		// Only the two open/close branches are gated on being in a police vehicle; the Escape,
		// Backspace and on-foot checks below run anywhere.
		if (Game.Player.Character.IsInPoliceVehicle) {
        // SLOMO MODE
		if ( (e.KeyCode == MALE_COP_01_WHITE_FULL_02 ) && (e.Modifiers == OpenWithSlowmotion )  ) {
		  // A second press of the same combination while toggle is set closes the menu; the else
		  // stops the open branch from reopening it in the same key press.
		  if ( (toggle) ) {
			 toggle = false;
			 mainMenu.Visible = !mainMenu.Visible;
			 Function.Call(Hash.SET_TIME_SCALE, 1.00);
			 // These flags are set to true even on close; that has no effect until the next open,
			 // which sets them again.
			 mainMenu.ControlDisablingEnabled = true;
         	 mainMenu.MouseControlsEnabled = true;
			 mainMenu.RefreshIndex();
			    }
				 else
         if ( !(toggle) ) {
			 toggle = true;
			 mainMenu.Visible = !mainMenu.Visible;
			 // 0.25 runs the game at a quarter of normal speed while the menu is open.
			 Function.Call(Hash.SET_TIME_SCALE, 0.25);
			 mainMenu.ControlDisablingEnabled = true;
         	 mainMenu.MouseControlsEnabled = true;
			 mainMenu.RefreshIndex();
			    }
        }
		 // NON SLOMO MODE
		else if ( (e.KeyCode == MALE_COP_01_WHITE_FULL_02 ) &&  (e.Modifiers == OpenWithoutSlowmotion )  ) {
		  if ( (toggle) ) {
			 toggle = false;
			 mainMenu.Visible = !mainMenu.Visible;
			 Function.Call(Hash.SET_TIME_SCALE, 1.00);

			 // Normal-speed mode leaves game controls and mouse input alone.
			 mainMenu.ControlDisablingEnabled = false;
         	 mainMenu.MouseControlsEnabled = false;
			 mainMenu.RefreshIndex();
			    }
				 else
         if ( !(toggle) ) {
			 toggle = true;
			 mainMenu.Visible = !mainMenu.Visible;
			 // Time scale is not touched here, so the game keeps running at full speed.
			 mainMenu.ControlDisablingEnabled = false;
         	 mainMenu.MouseControlsEnabled = false;
			 mainMenu.RefreshIndex();
			    }
        }
		}
		// CLOSE MENU
		 if (e.KeyCode == Keys.Escape) {
		  // This handler only clears toggle and restores speed; it never changes mainMenu.Visible.
		  if ( (toggle) ) {
			 toggle = false;
			 Function.Call(Hash.SET_TIME_SCALE, 1.00);
			 mainMenu.RefreshIndex();
		}
		}
		 // Backspace gets the same reset as Escape.
		 if (e.KeyCode == Keys.Back) {
		  if ( (toggle) ) {
			 toggle = false;
			 Function.Call(Hash.SET_TIME_SCALE, 1.00);
			 mainMenu.RefreshIndex();
		}
		}
		
		// warn player notification
         if (Game.Player.Character.IsOnFoot) {
        // The hint appears only when no menu is open, so a hotkey press on foot while the menu is
        // showing gives no notification.
        if ( (e.KeyCode == MALE_COP_01_WHITE_FULL_02 ) && (!modMenuPool.IsAnyMenuOpen()) ) {
		UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");

            }
		}
    }
    #region Settings
    void LoadSettings()
    {
        try
        {
			// The path is relative to the game's working directory; a failed load is caught below.
			var settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
			// [OpenPoliceMegaphoneMenu]
			MALE_COP_01_WHITE_FULL_02 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_WHITE_FULL_02", Keys.None);
			// [OpenWithModifierKey ]
            OpenWithSlowmotion =	 settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion =	 settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);

        }
        catch (Exception ex)
        {
            // On failure the message is shown in-game, and any key not yet assigned keeps its
            // default of Keys.None.
            UI.Notify(ex.Message);
        }
    }
    #endregion
}
