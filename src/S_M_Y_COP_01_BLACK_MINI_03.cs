/*
 * Builds a NativeUI menu of police megaphone lines and plays the chosen line through the player's
 * character. The constructor reads three keys from an ini file, builds the menu and hooks the tick
 * and key-down events. Inside a police vehicle, the configured key plus an exact modifier opens or
 * closes the menu, either at a time scale of 0.25 or at normal speed. The shared toggle field
 * marks that the menu was opened by key, and choosing a line, Escape, Backspace or being on foot
 * clears it and sets the time scale back to 1.0. onTick must keep calling ProcessMenus for the
 * menu to draw and take input.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;
using NativeUI;


public class S_M_Y_COP_01_BLACK_MINI_03 : Script
{
	//settings keys
	private Keys MALE_COP_01_BLACK_MINI_03;
	/// <summary>
	/// Modifier that must equal e.Modifiers exactly for the slow-motion open; Keys.None means no
	/// modifier held.
	/// </summary>
	private Keys OpenWithSlowmotion;
	/// <summary>
	/// Modifier for the normal-speed open, compared the same exact way as OpenWithSlowmotion.
	/// </summary>
	private Keys OpenWithoutSlowmotion;

	/// <summary>
	/// LoadSettings runs before the events are hooked, so the keys are set before onKeyDown can
	/// compare against them, and Setup runs before Tick so mainMenu exists when onTick uses it.
	/// </summary>
	public S_M_Y_COP_01_BLACK_MINI_03()
	{
		UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
	    LoadSettings();
		Setup();
		Tick += onTick;
        KeyDown += onKeyDown;
    }
    /// <summary>
    /// Pool that owns mainMenu; onTick calls ProcessMenus on it every frame and onKeyDown asks it
    /// whether any menu is open.
    /// </summary>
    private MenuPool modMenuPool;
    private UIMenu mainMenu;
	/// <summary>
	/// Adds the fourteen items in display order; OnMainMenuItemSelect matches items by reference,
	/// not by index, so reordering the AddItem calls changes only the on-screen order.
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
	    // Puts the selection back on the first item now that all items are in place.
	    mainMenu.RefreshIndex();
	    mainMenu.OnItemSelect += OnMainMenuItemSelect;
	    // Each open starts on the first item, and the mouse-edge camera turn and the instructional
	    // button bar are switched off.
	    mainMenu.ResetCursorOnOpen = true;
	    mainMenu.MouseEdgeEnabled = false;
	    mainMenu.ScaleWithSafezone = true;
	    mainMenu.DisableInstructionalButtons(true);
	}
	/// <summary>
	/// Finds the chosen item by comparing references with the fields, plays its speech, then flips
	/// Visible, which closes the menu because an item can only be chosen while it is open. If
	/// toggle is set, it clears it and restores a time scale of 1.0, which is harmless after a
	/// normal-speed open.
	/// </summary>
	private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
	{
	    if (item == ArrivalAnnounce)
	    {
	        // Arguments are the ped, the speech name, the voice name and the speech params;
	        // ArrivalAnnounce and ShotsFiredPursuitYelp pass the S_M_Y_COP_01_BLACK_MINI_03 voice
	        // and the other twelve pass S_M_Y_COP_01_BLACK_FULL_01.
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_COP_01_BLACK_MINI_03", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == SuspectSpotted)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == SuspectLost)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == ClearAreaWarning)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == ClearAreaAggressive)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == StopCarWarning)
	    {
	        // The Aggressive items for cars and vehicles pass the same speech names as their
	        // Warning items with _WARNING_ added.
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == StopCarAggressive)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == StopVehicleWarning)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == StopVehicleAggressive)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == StopSuspectOnFoot)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == RandomPursuitYelp)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == ShotTyrePursuitYelp)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == ShotsFiredPursuitYelp)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_COP_01_BLACK_MINI_03", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
	        mainMenu.RefreshIndex();
	        if (toggle)
	        {
	            toggle = false;
	            Function.Call(Hash.SET_TIME_SCALE, 1.0f);
	            mainMenu.RefreshIndex();
	        }
	    }
	    else if (item == NoLoiteringAllowed)
	    {
	        Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_COP_01_BLACK_FULL_01", "SPEECH_PARAMS_FORCE_NORMAL", 0); mainMenu.Visible = !mainMenu.Visible;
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
    /// Item references kept as fields so the select handler can tell which item was chosen.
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
	/// Set by either key open and cleared by every reset path; when it is false, the reset blocks
	/// in the handlers do nothing.
	/// </summary>
	bool toggle = false;
	/// <summary>
	/// Runs each frame: it draws and updates the menu, then undoes the key-opened state if the
	/// player is on foot.
	/// </summary>
	void onTick(object sender, EventArgs e)
	{
	    if (modMenuPool != null)
	        modMenuPool.ProcessMenus();
		// The menu opens only inside a police vehicle, so a key-opened menu followed by leaving
		// the vehicle is hidden here on the next tick and time goes back to normal; flipping
		// Visible assumes the menu is still open while toggle is true.
		if (Game.Player.Character.IsOnFoot)
		{
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1.0f);
				mainMenu.Visible = !mainMenu.Visible;
			}
		}
		// Aiming restores normal speed but leaves the menu and toggle as they are.
		if(Game.Player.IsAiming)
		{
			// Because toggle stays true, the next menu key press takes the closing branch.
			if (toggle)
			{
				Function.Call(Hash.SET_TIME_SCALE, 1.0f);
			}
		}
	}
	/// <summary>
	/// Key handling: open and close inside a police vehicle, Escape and Backspace resets anywhere,
	/// and an on-foot hint. For example, with the key set to F5, OpenWithSlowmotion to Shift and
	/// OpenWithoutSlowmotion to None, Shift+F5 opens in slow motion and F5 alone opens at normal
	/// speed.
	/// </summary>
	void onKeyDown(object sender, KeyEventArgs e)
	{
		if (Game.Player.Character.IsInPoliceVehicle)
		{
		    // The modifier must match exactly, so with both settings at Keys.None the bare key
		    // opens the menu in slow motion, and the check below is then skipped.
		    if (e.KeyCode == MALE_COP_01_BLACK_MINI_03 && e.Modifiers == OpenWithSlowmotion)
		    {
		        // A second press with the same modifier closes the menu and restores the time
		        // scale.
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
		            // 0.25 runs the game at a quarter of normal speed while the menu is open.
		            Function.Call(Hash.SET_TIME_SCALE, 0.25f);
		            // NativeUI blocks game controls and enables mouse use while the menu is shown,
		            // unlike the normal-speed path, which leaves both off so driving continues.
		            mainMenu.ControlDisablingEnabled = true;
		            mainMenu.MouseControlsEnabled = true;
		            mainMenu.RefreshIndex();
		        }
		    }
		    // With OpenWithoutSlowmotion, opening flips toggle but never slows time; closing here
		    // restores a time scale of 1.0 in case the menu was opened in slow motion.
		    else if (e.KeyCode == MALE_COP_01_BLACK_MINI_03 && e.Modifiers == OpenWithoutSlowmotion)
		    {
		        // Closes a menu opened by either path, since toggle does not record which modifier
		        // opened it.
		        if (toggle)
		        {
		            toggle = false;
		            mainMenu.Visible = !mainMenu.Visible;
		            Function.Call(Hash.SET_TIME_SCALE, 1.0f);

		            mainMenu.ControlDisablingEnabled = false;
		            mainMenu.MouseControlsEnabled = false;
		            mainMenu.RefreshIndex();
		        }
		        else if (!toggle)
		        {
		            // Opens the menu with game controls still active and leaves the current time
		            // scale as it is.
		            toggle = true;
		            mainMenu.Visible = !mainMenu.Visible;
		            mainMenu.ControlDisablingEnabled = false;
		            mainMenu.MouseControlsEnabled = false;
		            mainMenu.RefreshIndex();
		        }
		    }
        }
        // Escape does not change Visible here; it only clears toggle and the time scale, whatever
        // menu state NativeUI itself leaves.
        if (e.KeyCode == Keys.Escape)
		{
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1.0f);
				mainMenu.RefreshIndex();
			}
		}
        // Backspace gets the same reset as Escape.
        if (e.KeyCode == Keys.Back)
		{
			if (toggle)
			{
				toggle = false;
				Function.Call(Hash.SET_TIME_SCALE, 1.0f);
				mainMenu.RefreshIndex();
			}
		}
		// Modifiers are not checked here, so pressing the bare key on foot with no menu open shows
		// the hint.
		if (Game.Player.Character.IsOnFoot)
		{
			if (e.KeyCode == MALE_COP_01_BLACK_MINI_03 && !modMenuPool.IsAnyMenuOpen())
			{
				UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
			}
		}
    }
	/// <summary>
	/// Reads the three keys from the ini under the scripts folder; any exception is shown as a
	/// notification, and keys not yet read keep their default of Keys.None.
	/// </summary>
	void LoadSettings()
	{
		try
		{
		    ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
			// Section OpenPoliceMegaphoneMenu, entry MALE_COP_01_BLACK_MINI_03; both modifiers
			// come from the OpenWithModifierKey section.
			MALE_COP_01_BLACK_MINI_03 = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu", "MALE_COP_01_BLACK_MINI_03", Keys.None);
		    OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
		    OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
		}
		catch (Exception caught)
		{
		    UI.Notify(caught.Message);
		}
	}
}
