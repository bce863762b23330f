/*
 * Adds an in-vehicle menu of police megaphone lines to the game. The constructor reads a hotkey
 * and two modifier combinations from an ini file, builds one NativeUI menu of fourteen items, and
 * hooks the per-frame tick and key-down events. Pressing the hotkey in a police vehicle opens or
 * closes the menu, and the held modifier combination decides whether the game slows to quarter
 * speed or stays at normal speed. Choosing an item makes the player character speak that line
 * twice, then closes the menu. The boolean toggle is the state all handlers share, and the paths
 * that close the menu clear it and restore time scale 1.
 */
using System;
using System.Windows.Forms;

using GTA;

using GTA.Native;

using NativeUI;

public class S_M_Y_HWAYCOP_01_BLACK_FULL_01_FALLBACK : Script
{
	// hotkeys
	
	private Keys MALE_HWAYCOP_01_BLACK_FULL_01_FALLBACK; // = S_M_Y_HWAYCOP_01_BLACK_FULL_01 Fallback
	/// <summary>
	/// Compared for exact equality with KeyEventArgs.Modifiers: a setting of Control matches only
	/// when Control alone is held, so with Control and Shift both held neither open branch runs.
	/// </summary>
	private Keys OpenWithSlowmotion;
	private Keys OpenWithoutSlowmotion;
	
	
	// menu
	
	private MenuPool modMenuPool;
	/// <summary>
	/// The only menu in the pool. Handlers flip its Visible rather than set it, so its visibility
	/// must stay in step with toggle or a later flip shows it when it should hide.
	/// </summary>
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
	/// True from a hotkey press that opened the menu until a selection, Escape, Back, a second
	/// hotkey press or leaving the vehicle on foot clears it; while true, slow motion may be
	/// active.
	/// </summary>
	private bool toggle = false;
	
	/// <summary>
	/// Steps run in order: the load notice, then settings, then the menu, and only then the event
	/// hooks, so neither handler can fire before the menu exists.
	/// </summary>
	public S_M_Y_HWAYCOP_01_BLACK_FULL_01_FALLBACK()
	{
		// Shown before LoadSettings, so it appears even when reading the ini file fails.
		UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
		LoadSettings();
		Setup();
		Tick += onTick;
		KeyDown += onKeyDown;
	}
	
	private void Setup()
	{
		// The pool drives drawing and input in onTick; the menu must be added to it or
		// ProcessMenus never shows it.
		modMenuPool = new MenuPool();
		mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
		modMenuPool.Add(mainMenu);
		
		// Items appear in the menu in the order they are added here. The handler matches them by
		// reference, not by the index it receives, so reordering these blocks is safe.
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
		
		mainMenu.RefreshIndex();
		// Subscribed once here; each selection reaches OnMainMenuItemSelect with the chosen item.
		mainMenu.OnItemSelect += OnMainMenuItemSelect;
		mainMenu.ResetCursorOnOpen = true;
		mainMenu.MouseEdgeEnabled = false;
		mainMenu.ScaleWithSafezone = true;
		mainMenu.DisableInstructionalButtons(true);
	}
	
		
	/// <summary>
	/// Compares the chosen item against each field in turn. The checks are separate ifs rather than
	/// else-ifs, but each field is a distinct object, so at most one branch runs per selection.
	/// Every branch follows the same pattern: play the line, flip the menu closed, and undo slow
	/// motion if the hotkey opened it.
	/// </summary>
	private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
	{
		if (item == ArrivalAnnounce)
		{
			// The first call speaks the line in the character's own voice and the second in the
			// named voice given as the third argument, so both play for one selection.
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			// A selection only comes from an open menu, so this flip hides it.
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			// Time scale returns to 1 only when toggle is set. A menu opened without slow motion
			// also has toggle set, and there the reset simply leaves the speed at 1.
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == SuspectSpotted)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == SuspectLost)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == ClearAreaWarning)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == ClearAreaAggressive)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == StopCarWarning)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == StopCarAggressive)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == StopVehicleWarning)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == StopVehicleAggressive)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == StopSuspectOnFoot)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == RandomPursuitYelp)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == ShotTyrePursuitYelp)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		if (item == ShotsFiredPursuitYelp)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		// Last item. It follows the same close-and-restore steps, so a new item needs its own
		// field, an AddItem in Setup and a branch like this one.
		if (item == NoLoiteringAllowed)
		{
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_NATIVE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle
			GTA.Native.Function.Call(Hash.PLAY_PED_AMBIENT_SPEECH_WITH_VOICE_NATIVE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); // Megaphone Emergency Vehicle / Police Group Player 01 GTA 5
			
			mainMenu.Visible = !mainMenu.Visible;
			mainMenu.RefreshIndex();
			
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
	}
	
	/// <summary>
	/// Runs every frame. It draws the menu, closes it when the player leaves the vehicle, and holds
	/// normal speed while the player aims.
	/// </summary>
	private void onTick(object sender, EventArgs e)
	{
		// ProcessMenus must run each frame for the menu to draw and react to input; a skipped call
		// leaves it invisible for that frame.
		if (modMenuPool != null)
			modMenuPool.ProcessMenus();
		
		// Leaving the vehicle while the hotkey menu is open clears toggle, restores speed and
		// flips the menu hidden, so it does not stay open on foot.
		if (Game.Player.Character.IsOnFoot)
		{
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function

				mainMenu.Visible = !mainMenu.Visible;
			}
		}
		
		// Aiming restores normal speed but leaves the menu visible and toggle set, so the next
		// hotkey press in the vehicle still takes the closing branch.
		if (Game.Player.IsAiming)
		{
			if (toggle)
			{
				// Runs on every tick while aiming, so normal speed holds for as long as the aim
				// lasts.
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
			}
		}
	}
	
	private void onKeyDown(object sender, KeyEventArgs e)
	{ 
		// Hotkey handling is limited to police vehicles; on foot the press falls through to the
		// notice at the end of this method.
		if (Game.Player.Character.IsInPoliceVehicle)
		{ 
			// The hotkey matches only when the held modifiers equal OpenWithSlowmotion exactly;
			// with both modifiers set to Keys.None, only this first branch runs.
			if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_01_FALLBACK && e.Modifiers == OpenWithSlowmotion)
			{
				// A second press with the same combination closes the menu. Control disabling and
				// mouse controls are set to true on both paths of this branch.
				if (toggle)
				{
					toggle = false;
					
					mainMenu.Visible = !mainMenu.Visible;

				    GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function

			        mainMenu.ControlDisablingEnabled = true;
			        mainMenu.MouseControlsEnabled = true;
					
					mainMenu.RefreshIndex();
				}
				
				else if (!toggle)
				{
					// Opening: toggle goes true first, so the tick handler and the close paths
					// know slow motion is active.
					toggle = true;

                    mainMenu.Visible = !mainMenu.Visible;
					
					// A time scale of 0.25 runs the game at a quarter of normal speed: one second
					// of game time takes four real seconds while the player chooses a line.
					GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 0.25f); // Slowmotion Function
					
			        mainMenu.ControlDisablingEnabled = true;
			        mainMenu.MouseControlsEnabled = true;
					
					mainMenu.RefreshIndex();
				}
			}
			
			// Runs only when the slow-motion branch did not match the same key press.
			else if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_01_FALLBACK && e.Modifiers == OpenWithoutSlowmotion)
			{
				// Closing is keyed on toggle, not on the combination that opened the menu. Opening
				// with OpenWithSlowmotion and then pressing this combination comes here, hides the
				// menu and restores speed 1, which ends that slow motion.
				if (toggle)
				{
					toggle = false;
					
					mainMenu.Visible = !mainMenu.Visible;
					
					GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
					

			        mainMenu.ControlDisablingEnabled = false;
			        mainMenu.MouseControlsEnabled = false;
					
					mainMenu.RefreshIndex();
				}
				
				else if (!toggle)
				{
					// Opens the menu without touching the time scale, and turns off control
					// disabling and mouse controls, so the game's own controls stay live while it
					// is shown.
					toggle = true;
					
					mainMenu.Visible = !mainMenu.Visible;
					
			        mainMenu.ControlDisablingEnabled = false;
			        mainMenu.MouseControlsEnabled = false;
					
					mainMenu.RefreshIndex();
				}
			}
		}
		
		// Escape and Back clear toggle and restore speed but leave Visible alone. toggle stays in
		// step with the menu only if the menu hides itself on these keys.
		if (e.KeyCode == Keys.Escape)
		{ 
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		// Same reset as Escape, for the Backspace key.
		if (e.KeyCode == Keys.Back)
		{ 
			if (toggle)
			{
				toggle = false;
				
				GTA.Native.Function.Call(Hash.SET_TIME_SCALE, 1f); // Slowmotion Function
				
				mainMenu.RefreshIndex();
			}
		}
		
		// The check uses the key code alone, ignoring modifiers. It is skipped while any menu in
		// the pool is open, so the notice does not pile up over an open menu.
		if (Game.Player.Character.IsOnFoot)
		{ 
			if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_01_FALLBACK && !modMenuPool.IsAnyMenuOpen())
			{
				GTA.UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
			}
		}
	}
	
	/// <summary>
	/// Reads the three key settings once, from the constructor. On any exception, the fields not
	/// yet assigned keep their default Keys.None.
	/// </summary>
	private void LoadSettings()
	{
		try
		{
			// The path is relative to the process's working directory, so the file is found only
			// when the game runs from the folder that holds scripts.
			ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
			
			// hotkeys
			
			MALE_HWAYCOP_01_BLACK_FULL_01_FALLBACK = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "MALE_HWAYCOP_01_BLACK_FULL_01_FALLBACK", Keys.None);
			// Keys.None is the default when the key is missing, which makes an unmodified press
			// match this combination.
			OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
			OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
		}
		
		catch(Exception ex)
		{
			// Errors surface only as an on-screen notice. Loading does not retry, and the
			// constructor continues to Setup either way.
			UI.Notify(ex.Message);
		}
	}
}
