/*
 * Shows a NativeUI menu of police megaphone lines while the player sits in a police vehicle, and
 * plays the chosen line on the player character with a fixed cop voice. The constructor loads the
 * hotkey and two modifier settings from an ini file, builds the menu, then hooks the tick and key
 * events. onKeyDown opens or closes the menu, and one modifier also slows the game to quarter
 * speed. The toggle field records that a hotkey opened the menu. The close paths (selection,
 * hotkey, Escape, Back, going on foot) clear toggle and set the time scale back to 1, and onTick
 * runs the menu every frame.
 */
using GTA;
using GTA.Native;
using System;
using System.Windows.Forms;
using NativeUI;

public class S_M_Y_HWAYCOP_01_WHITE_FULL_02_FALLBACK : Script
{
	/// <summary>
	/// Settings and the menu are built before the handlers are attached, so no tick or key event
	/// can reach mainMenu or the key fields before they are set.
	/// </summary>
	public S_M_Y_HWAYCOP_01_WHITE_FULL_02_FALLBACK()
	{
		UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
		LoadSettings();
		Setup();
		Tick += onTick;
		KeyDown += onKeyDown;
	}

	/// <summary>
	/// The hotkey that opens and closes the menu. It keeps Keys.None if the ini entry is missing or
	/// loading fails.
	/// </summary>
	Keys MALE_HWAYCOP_01_WHITE_FULL_02_FALLBACK;
	/// <summary>
	/// Compared for exact equality with KeyEventArgs.Modifiers. A value of Keys.None therefore
	/// means the hotkey is pressed with no modifier held.
	/// </summary>
	Keys OpenWithSlowmotion;
	Keys OpenWithoutSlowmotion;

	MenuPool modMenuPool;
	UIMenu mainMenu;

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
	/// Set when a hotkey press opens the menu and cleared when any handler closes it. Handlers read
	/// it to decide whether a press opens or closes, and whether the time scale has to be set back
	/// to 1.
	/// </summary>
	bool toggle = false;

	void LoadSettings()
	{
		try
		{
			// The relative path is resolved from the game process's current directory, not from
			// this script's location.
			ScriptSettings Settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");

			// Each value is read by section and key. A missing entry falls back to Keys.None, so a
			// partial ini still loads.
			MALE_HWAYCOP_01_WHITE_FULL_02_FALLBACK = Settings.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "MALE_HWAYCOP_01_WHITE_FULL_02_FALLBACK", Keys.None);
			OpenWithSlowmotion = Settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
			OpenWithoutSlowmotion = Settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
		}
		catch (Exception ex)
		{
			// On any exception the message is shown in game and the remaining key fields stay at
			// their default, Keys.None.
			UI.Notify(ex.Message);
		}
	}

	void Setup()
	{
		modMenuPool = new MenuPool();
		// Items appear in the order they are added below, which is also the order of the index
		// passed to the select handler.
		mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
		modMenuPool.Add(mainMenu);
		// Set up main menu items
		ArrivalAnnounce = new UIMenuItem("Arrival Announce");
		mainMenu.AddItem(ArrivalAnnounce);

		SuspectSpotted = new UIMenuItem("Suspect Spotted");
		mainMenu.AddItem(SuspectSpotted);

		SuspectLost = new UIMenuItem("Suspect Lost");
		mainMenu.AddItem(SuspectLost);

		// ------------------------- //
		ClearAreaWarning = new UIMenuItem("Clear Area Warning");
		mainMenu.AddItem(ClearAreaWarning);

		ClearAreaAggressive = new UIMenuItem("Clear Area Aggressive");
		mainMenu.AddItem(ClearAreaAggressive);

		// ------------------------- //
		StopCarWarning = new UIMenuItem("Stop Car Warning");
		mainMenu.AddItem(StopCarWarning);

		StopCarAggressive = new UIMenuItem("Stop Car Aggressive");
		mainMenu.AddItem(StopCarAggressive);

		// ------------------------- //
		StopVehicleWarning = new UIMenuItem("Stop Vehicle Warning");
		mainMenu.AddItem(StopVehicleWarning);

		StopVehicleAggressive = new UIMenuItem("Stop Vehicle Aggressive");
		mainMenu.AddItem(StopVehicleAggressive);

		StopSuspectOnFoot = new UIMenuItem("Stop Suspect On Foot");
		mainMenu.AddItem(StopSuspectOnFoot);

		// ------------------------- //
		RandomPursuitYelp = new UIMenuItem("Random Pursuit Yelp");
		mainMenu.AddItem(RandomPursuitYelp);

		ShotTyrePursuitYelp = new UIMenuItem("Shot Tyre Pursuit Yelp");
		mainMenu.AddItem(ShotTyrePursuitYelp);

		ShotsFiredPursuitYelp = new UIMenuItem("Shots Fired Pursuit Yelp");
		mainMenu.AddItem(ShotsFiredPursuitYelp);

		// ------------------------- //
		NoLoiteringAllowed = new UIMenuItem("No Loitering Allowed");
		mainMenu.AddItem(NoLoiteringAllowed);

		// Refresh main menu index
		mainMenu.RefreshIndex();

		// Set up main menu events
		mainMenu.OnItemSelect += OnMainMenuItemSelect;

		// Each opening starts on the first item rather than on the last one selected.
		mainMenu.ResetCursorOnOpen = true;
		mainMenu.MouseEdgeEnabled = false;
		mainMenu.ScaleWithSafezone = true;

		mainMenu.DisableInstructionalButtons(true);
	}

	/// <summary>
	/// The selected item is matched by reference against the item fields, so only one branch runs.
	/// Every branch does the same things in turn: play the context in the ped's own voice, play it
	/// again with the named voice, flip Visible, then undo slow motion if toggle is set.
	/// </summary>
	void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
	{
		// Main menu item actions
		if (item == ArrivalAnnounce)
		{
			// Both speech calls are made on every selection. The first lets the game pick the
			// character's voice, and the second names the voice explicitly for the same context
			// and speech params.
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


			// A selection can only happen while the menu is visible, so flipping Visible here
			// closes it.
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();


			// The time scale is only touched when toggle shows that a hotkey opened the menu.
			// After that, the next hotkey press opens the menu again instead of trying to close
			// it.
			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		if (item == SuspectSpotted)
		{
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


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
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();


			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		// ------------------------- //
		if (item == ClearAreaWarning)
		{
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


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
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();


			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		// ------------------------- //
		if (item == StopCarWarning)
		{
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();


			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		if (item == StopCarAggressive)
		{
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();


			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		// ------------------------- //
		if (item == StopVehicleWarning)
		{
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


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
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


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
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();


			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		// ------------------------- //
		if (item == RandomPursuitYelp)
		{
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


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
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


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
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();


			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		// ------------------------- //
		if (item == NoLoiteringAllowed)
		{
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);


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

	void onTick(object sender, EventArgs e)
	{
		// ProcessMenus has to run every frame so the pool draws its menus and handles their input.
		// The null check covers ticks that arrive before Setup has assigned the pool.
		if (modMenuPool != null) modMenuPool.ProcessMenus();

		// Leaving the vehicle while toggle is set closes the menu and restores normal speed.
		// Because toggle is cleared right away, this happens on only one tick.
		if (Game.Player.Character.IsOnFoot)
		{
			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				// toggle being true means a hotkey opened the menu, so flipping Visible here hides
				// it.
				mainMenu.Visible = !mainMenu.Visible;
			}
		}

		// Aiming only restores normal speed; the menu stays visible and toggle stays set, so the
		// next hotkey press still closes the open menu.
		if (Game.Player.IsAiming)
		{
			if (toggle == true)
			{
				Function.Call(Hash.SET_TIME_SCALE, 1f);
			}
		}
	}



	/// <summary>
	/// Hotkey handling only happens in a police vehicle. Escape, Back and the on-foot hint are
	/// checked on every key press, wherever the player is.
	/// </summary>
	void onKeyDown(object sender, KeyEventArgs e)
	{
		if (Game.Player.Character.IsInPoliceVehicle)
		{
			// Opening needs the exact modifier set: e.Modifiers must equal the configured value,
			// so Ctrl+Shift never matches a Ctrl setting. If both modifier settings are equal,
			// only this branch runs on a press.
			if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_02_FALLBACK && e.Modifiers == OpenWithSlowmotion)
			{
				// The same key press both opens and closes the menu, and toggle decides which.
				// Example: the first press sets toggle, shows the menu and sets the time scale to
				// 0.25. The second press clears toggle, hides the menu and sets the time scale
				// back to 1.
				if (toggle == true)
				{
					toggle = false;
					mainMenu.Visible = !mainMenu.Visible;
					Function.Call(Hash.SET_TIME_SCALE, 1f);
					// In this slow-motion mode the menu is allowed to disable game controls and to
					// use the mouse while it is visible.
					mainMenu.ControlDisablingEnabled = true;
					mainMenu.MouseControlsEnabled = true;
					mainMenu.RefreshIndex();
				}
				else if (toggle == false)
				{
					toggle = true;
					mainMenu.Visible = !mainMenu.Visible;
					// 0.25 runs the game at a quarter of normal speed while a line is being
					// chosen.
					Function.Call(Hash.SET_TIME_SCALE, 0.25f);
					mainMenu.ControlDisablingEnabled = true;
					mainMenu.MouseControlsEnabled = true;
					mainMenu.RefreshIndex();
				}
			}

			// This path never lowers the time scale, yet it still sets toggle, so closes through
			// this hotkey, Escape, Back, selection or going on foot will reset the time scale to 1
			// even though it was never lowered.
			else if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_02_FALLBACK && e.Modifiers == OpenWithoutSlowmotion)
			{
				if (toggle == true)
				{
					toggle = false;
					mainMenu.Visible = !mainMenu.Visible;
					Function.Call(Hash.SET_TIME_SCALE, 1f);

					// The no-slow-motion mode turns off control disabling and mouse controls, so
					// the game keeps its normal input while the menu is open.
					mainMenu.ControlDisablingEnabled = false;
					mainMenu.MouseControlsEnabled = false;
					mainMenu.RefreshIndex();
				}
				else if (toggle == false)
				{
					toggle = true;
					mainMenu.Visible = !mainMenu.Visible;
					mainMenu.ControlDisablingEnabled = false;
					mainMenu.MouseControlsEnabled = false;
					mainMenu.RefreshIndex();
				}
			}
		}

		// Escape and Back do not change Visible here. They only clear toggle and restore the time
		// scale, whether or not the player is in a vehicle.
		if (e.KeyCode == Keys.Escape)
		{
			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		if (e.KeyCode == Keys.Back)
		{
			if (toggle == true)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		if (Game.Player.Character.IsOnFoot)
		{
			// The hint needs only the hotkey, whatever modifiers are held. It is skipped while any
			// menu in the pool is open, so pressing the key to close a menu after leaving the
			// vehicle shows nothing.
			if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_02_FALLBACK && !modMenuPool.IsAnyMenuOpen())
			{
				UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
			}
		}
	}
}
