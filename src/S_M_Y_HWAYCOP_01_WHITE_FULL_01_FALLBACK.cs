/*
 * Adds a police megaphone menu to the game. While the player sits in a police vehicle, a
 * configured hotkey opens a NativeUI menu of fourteen yelps, and choosing one makes the player
 * character speak that megaphone line. The constructor reads the hotkey and two modifier settings
 * from an ini file before it builds the menu and attaches the Tick and KeyDown handlers. The
 * modifier that was held decides whether the menu opens with time slowed to a quarter. A shared
 * toggle flag records that a hotkey opened the menu, and each close path clears it and sets the
 * time scale back to 1.
 */
using System;
using System.Windows.Forms;

using NativeUI;

using GTA;
using GTA.Math;
using GTA.Native;

/// <summary>
/// Runs as a script-host Script, so its work happens only in the Tick and KeyDown handlers that the
/// constructor attaches.
/// </summary>
public class S_M_Y_HWAYCOP_01_WHITE_FULL_01_FALLBACK : Script
{
	/// <summary>
	/// The main key that opens the menu, read from the ini file; Keys.None if the entry is missing.
	/// </summary>
	Keys MALE_HWAYCOP_01_WHITE_FULL_01_FALLBACK;
	/// <summary>
	/// Compared for exact equality with e.Modifiers. A value of None therefore matches only when no
	/// modifier is held, and Shift+key does not match None.
	/// </summary>
	Keys OpenWithSlowmotion;
	/// <summary>
	/// When both modifier settings are equal, the slow-motion branch wins, because it is tested
	/// first and this one sits in its else.
	/// </summary>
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
	/// True from a hotkey open until some close path clears it. The slow-motion open has the game
	/// at 0.25 speed while this flag is set, and the plain open leaves it at 1.
	/// </summary>
	bool toggle = false;

	public S_M_Y_HWAYCOP_01_WHITE_FULL_01_FALLBACK()
	{
		UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
		// Settings load first so the key fields are filled before any key handler can compare
		// against them. Setup runs before Tick is attached, because onTick uses mainMenu.
		LoadSettings();
		Setup();
		Tick += onTick;
		KeyDown += onKeyDown;
	}

	/// <summary>
	/// Builds one menu in the pool. Items appear in the order they are added, and that order is the
	/// index passed to the select handler.
	/// </summary>
	void Setup()
	{
		modMenuPool = new MenuPool();

		mainMenu = new UIMenu("Police Megaphone" , "CHOOSE A YELP");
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


		// Called after all items are added so the cursor starts on the first item.
		// ResetCursorOnOpen repeats this reset on each later open.
		mainMenu.RefreshIndex();
		mainMenu.OnItemSelect += OnMainMenuItemSelect;
		mainMenu.ResetCursorOnOpen = true;
		mainMenu.MouseEdgeEnabled = false;
		mainMenu.ScaleWithSafezone = true;
		mainMenu.DisableInstructionalButtons(true);

	}
	/// <summary>
	/// Matches the selected item by reference against the fields. Each if is independent, but the
	/// items are distinct objects, so only one block runs per selection.
	/// </summary>
	void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
	{
		if (item == ArrivalAnnounce) {
			// Plays the line twice: first with the character's own voice, then with the named
			// voice passed in explicitly. A ped whose own voice lacks the line still gets it.
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			// Flipping the flag rather than setting it closes the menu, because a selection can
			// only come from an open menu.
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			// Undoes a slow-motion open, so choosing a yelp also returns the game to normal speed.
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		// Same pattern as above with a different line name; only the speech line differs between
		// blocks.
		if (item == SuspectSpotted) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == SuspectLost) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == ClearAreaWarning) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == ClearAreaAggressive) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == StopCarWarning) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == StopCarAggressive) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == StopVehicleWarning) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == StopVehicleAggressive) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == StopSuspectOnFoot) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == RandomPursuitYelp) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == ShotTyrePursuitYelp) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == ShotsFiredPursuitYelp) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
		if (item == NoLoiteringAllowed) {
			Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_HWAYCOP_01_WHITE_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0);
			mainMenu.Visible =!mainMenu.Visible;
			mainMenu.RefreshIndex();
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}
	}
	/// <summary>
	/// Runs every frame. ProcessMenus draws the menu and handles its input, so without this call
	/// the menu would never show or respond.
	/// </summary>
	void onTick(object sender, EventArgs e)
	{
		if (modMenuPool != null)
			modMenuPool.ProcessMenus();

		// Getting out of the vehicle with a hotkey-opened menu flips Visible to close it and
		// resets speed. This assumes Visible is still true whenever toggle is set.
		if (Game.Player.Character.IsOnFoot) {
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.Visible = !mainMenu.Visible;
			}
		}
		// Aiming restores normal speed but leaves the menu visible and toggle set, so the next
		// hotkey press still takes the close branch.
		if (Game.Player.IsAiming) {
			if (toggle)
			{
				Function.Call(Hash.SET_TIME_SCALE, 1f);
			}
		} 
	}

	/// <summary>
	/// Handles hotkey open and close, then the Escape and Back resets, then the on-foot hint. Each
	/// section is checked against the same press in that order.
	/// </summary>
	void onKeyDown(object sender, KeyEventArgs e)
	{	

		// The else below binds to the inner if, not this one. When the player is not in a police
		// vehicle, neither hotkey branch runs.
		if (Game.Player.Character.IsInPoliceVehicle)
		if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_01_FALLBACK && e.Modifiers == OpenWithSlowmotion) {
			// The same key and modifier open and close the menu, and toggle chooses which. Visible
			// is flipped rather than set, so the two must stay in step.
			if (toggle)
			{
				toggle = false;
				mainMenu.Visible = !mainMenu.Visible;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				// Lets the menu block game controls and accept mouse input while it is shown.
				mainMenu.ControlDisablingEnabled = true;
				mainMenu.MouseControlsEnabled = true;
				mainMenu.RefreshIndex();
			}
			else if (!toggle)
			{
				toggle = true;
				mainMenu.Visible = !mainMenu.Visible;
				// 0.25 runs the game at a quarter of normal speed until a close path writes 1
				// again.
				Function.Call(Hash.SET_TIME_SCALE, 0.25f);
				mainMenu.ControlDisablingEnabled = true;
				mainMenu.MouseControlsEnabled = true;
				mainMenu.RefreshIndex();
			}
		}
		// Checked only when the slow-motion combination did not match the same press.
		else if (Game.Player.Character.IsInPoliceVehicle)
		if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_01_FALLBACK && e.Modifiers == OpenWithoutSlowmotion) {
			// This branch never slows time, but it still sets toggle. Resets, this close included,
			// then write a time scale of 1, which has no effect on a game already at normal speed.
			if (toggle)
			{
				toggle = false;
				mainMenu.Visible = !mainMenu.Visible;
				Function.Call(Hash.SET_TIME_SCALE, 1f);

				// With control disabling and mouse controls off, the game keeps receiving its
				// controls while this menu is on screen.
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
		// Escape and Back only clear the flag and restore speed. These lines leave Visible alone.
		if (e.KeyCode == Keys.Escape) {
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		if (e.KeyCode == Keys.Back) {
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1f);
				mainMenu.RefreshIndex();
			}
		}

		// The modifier is not checked here, so the main key alone triggers the hint while on foot
		// with no menu open.
		if (Game.Player.Character.IsOnFoot)
			if (e.KeyCode == MALE_HWAYCOP_01_WHITE_FULL_01_FALLBACK && !modMenuPool.IsAnyMenuOpen()) {
				GTA.UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
			}
	}
	
	/// <summary>
	/// A failed load shows the exception message as a notification. Any key fields not yet read
	/// stay at their default of Keys.None.
	/// </summary>
	private void LoadSettings() {
		try {
			// The path is relative, so it resolves against the game process's working directory.
			ScriptSettings Config = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");

			// Arguments are section, key, then the default returned when the entry is absent.
			this.MALE_HWAYCOP_01_WHITE_FULL_01_FALLBACK = Config.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "MALE_HWAYCOP_01_WHITE_FULL_01_FALLBACK", Keys.None);
			this.OpenWithSlowmotion = Config.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
	        this.OpenWithoutSlowmotion = Config.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);

		} catch (Exception e) {
			GTA.UI.Notify(e.Message);
		}
	}
}
