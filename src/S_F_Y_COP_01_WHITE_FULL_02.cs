    /*
     * Adds a megaphone menu for the player while seated in a police vehicle: a configured key
     * opens a NativeUI menu, optionally slowing game time, and picking an entry makes the player
     * character speak one megaphone line in a fixed voice. The constructor reads the keys from an
     * ini file, builds the menu, then hooks the tick and key handlers. The shared toggle flag
     * marks a menu opened from the key handler. Selection, Escape, Backspace and getting out on
     * foot clear it and restore normal time, while aiming only restores normal time. Each tick
     * drives NativeUI so the menu draws and takes input.
     */
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Media;
    using GTA;
	using GTA.Math;
	using GTA.Native;
    using NativeUI;

    public class S_F_Y_COP_01_WHITE_FULL_02 : Script
	{
		/// <summary>
		/// The menu key plus the two modifier values that pick which open mode applies. All three
		/// default to Keys.None when the ini lacks them or loading throws.
		/// </summary>
		private Keys FEMALE_COP_01_WHITE_FULL_02, OpenWithSlowmotion, OpenWithoutSlowmotion;

		//MOD MENU;
		//-----------------------
		private MenuPool modMenuPool;
        private UIMenu mainMenu;
        
		private UIMenuItem ClearAreaWarning, ClearAreaAggressive, StopCarWarning, StopCarAggressive, StopVehicleWarning, StopVehicleAggressive,
						   StopSuspectOnFoot, RandomPursuitYelp, NoLoiteringAllowed;
						
						
		/// <summary>
		/// True from the key press that opens the menu until a selection, Escape, Backspace,
		/// getting out on foot or the open key again clears it. The handlers test it before
		/// resetting time scale or flipping visibility.
		/// </summary>
		private bool toggle = false;
		//-----------------------
		
		public S_F_Y_COP_01_WHITE_FULL_02()
		{
			GTA.UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
			// Settings load before the key handler is attached, so the key fields already hold
			// their configured values when the first key event arrives.
			LoadSettings();
			Setup();
			Tick += onTick;
			KeyDown += onKeyDown;
		}
		
		private void Setup()
		{
			modMenuPool = new MenuPool();
			mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
			modMenuPool.Add(mainMenu);
			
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
			
			NoLoiteringAllowed = new UIMenuItem("No Loitering Allowed");
			mainMenu.AddItem(NoLoiteringAllowed);

			
			// Resets the highlighted entry once all nine items are added, then attaches the
			// selection handler so picks reach OnMainMenuItemSelect.
			mainMenu.RefreshIndex();
			mainMenu.OnItemSelect += OnMainMenuItemSelect;

			mainMenu.ResetCursorOnOpen = true;
			mainMenu.MouseEdgeEnabled = false;
			mainMenu.ScaleWithSafezone = true;
			mainMenu.DisableInstructionalButtons(true);
		}
        
		/// <summary>
		/// Matches the chosen item by reference and plays that entry's speech context on the player
		/// character with the fixed voice name. The branch then flips visibility, which closes the
		/// open menu. If toggle is set, it also clears toggle and sets time scale back to 1. The
		/// tests are separate ifs, but only one can match because each item is a distinct object.
		/// </summary>
		private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
		{
			if(item==ClearAreaWarning)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}

			if(item==ClearAreaAggressive)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}

			if(item==StopCarWarning)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}
			
			if(item==StopCarAggressive)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}

			if(item==StopVehicleWarning)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}
			
			if(item==StopVehicleAggressive)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}
			
			if(item==StopSuspectOnFoot)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}

			if(item==RandomPursuitYelp)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}
			
			if(item==NoLoiteringAllowed)
			{
				Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, GTA.Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_F_Y_COP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);
				mainMenu.Visible = !mainMenu.Visible;
				mainMenu.RefreshIndex();
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}

		}			
        
		/// <summary>
		/// ProcessMenus has to run every frame for the pool's menus to draw and react to input.
		/// </summary>
		private void onTick(object sender, EventArgs e)
		{
			if (modMenuPool != null)
            modMenuPool.ProcessMenus();
			
			// Getting out on foot with toggle set restores normal time and flips visibility,
			// closing the menu that was opened in the vehicle.
			if (GTA.Game.Player.Character.IsOnFoot)
			{
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.Visible = !mainMenu.Visible;
				}
			}
			
			// Aiming cancels slow motion but leaves the menu on screen and toggle set, so the
			// next open key press still closes it.
			if (GTA.Game.Player.IsAiming)
			{
				if(toggle)
				{
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				}
			}
		}
		
		/// <summary>
		/// Opening only works while the player is in a police vehicle. Escape, Backspace and the
		/// on-foot hint are checked regardless of the vehicle.
		/// </summary>
		private void onKeyDown(object sender, KeyEventArgs e)
		{
			if (GTA.Game.Player.Character.IsInPoliceVehicle)
			{
				// Keys.Modifiers must equal the configured modifier exactly; with both modifiers
				// left at Keys.None only this first branch runs.
				if (e.KeyCode == FEMALE_COP_01_WHITE_FULL_02 && e.Modifiers == OpenWithSlowmotion)
				{
					if(toggle)
					{
						toggle=false;
						mainMenu.Visible = !mainMenu.Visible;
						Function.Call(Hash.SET_TIME_SCALE, 1F);
						mainMenu.ControlDisablingEnabled = true;
						mainMenu.MouseControlsEnabled = true;
						mainMenu.RefreshIndex(); 
					}
					else if (!toggle)
					{
						toggle=true;
						mainMenu.Visible = !mainMenu.Visible;
						// At 0.25 the game runs at a quarter speed while the menu is open, so one
						// second of game time takes four real seconds.
						Function.Call(Hash.SET_TIME_SCALE, 0.25F);  
						// In slow-motion mode the menu takes over game controls and the mouse
						// while it is shown.
						mainMenu.ControlDisablingEnabled = true;
						mainMenu.MouseControlsEnabled = true;
						mainMenu.RefreshIndex();
					}
				}
				
				else if (e.KeyCode == FEMALE_COP_01_WHITE_FULL_02 && e.Modifiers == OpenWithoutSlowmotion)
				{
					if(toggle)
					{
						toggle=false;
						mainMenu.Visible = !mainMenu.Visible;
						Function.Call(Hash.SET_TIME_SCALE, 1F);

						mainMenu.ControlDisablingEnabled = false;
						mainMenu.MouseControlsEnabled = false;
						mainMenu.RefreshIndex(); 
					}
					else if (!toggle)
					{
						// This mode leaves the time scale alone, yet still sets toggle, so later
						// closes and exits treat this opening like the slow-motion one and set
						// time scale to 1.
						toggle=true;
						mainMenu.Visible = !mainMenu.Visible;
						// Without slow motion, game controls and the mouse stay with the game
						// rather than the menu.
						mainMenu.ControlDisablingEnabled = false;
						mainMenu.MouseControlsEnabled = false;
						mainMenu.RefreshIndex();
					}
				}
			}
			
			// Escape and Backspace only clear toggle and restore time scale; this handler leaves
			// the menu's visibility untouched.
			if (e.KeyCode == Keys.Escape)
			{
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}
		
			if (e.KeyCode == Keys.Back)
			{
				if(toggle)
				{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1F);
				mainMenu.RefreshIndex();
				}
			}
			
			// On foot, the menu key only shows a hint, and only when no menu in the pool is open.
			if (GTA.Game.Player.Character.IsOnFoot)
			{
				if (e.KeyCode == FEMALE_COP_01_WHITE_FULL_02 && !modMenuPool.IsAnyMenuOpen())
				{
					UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
				}
			}			
		}
		
		/// <summary>
		/// Reads the menu key from section OpenPoliceMegaphoneMenu and both modifiers from section
		/// OpenWithModifierKey. Any exception is shown as a notification and leaves the remaining
		/// fields at their default, Keys.None.
		/// </summary>
		private void LoadSettings()
		{
			try
			{
				ScriptSettings config = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
				FEMALE_COP_01_WHITE_FULL_02 = config.GetValue<Keys>("OpenPoliceMegaphoneMenu", "FEMALE_COP_01_WHITE_FULL_02", Keys.None);
				OpenWithSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
				OpenWithoutSlowmotion = config.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
			}
			catch(Exception ex)
			{
				UI.Notify(ex.Message);
			}
		}
	}
