/*
 * Shows a menu of police megaphone lines that the player opens with a configured hotkey while in a
 * police vehicle, and plays the chosen line as ambient speech on the player's character. The
 * constructor loads the keys from an ini file, builds the menu and then subscribes the tick and
 * key handlers. Each tick drives the menu through the pool. Key presses open or close it, in slow
 * motion or at normal speed depending on the modifier held. The shared toggle flag marks a
 * hotkey-opened menu, and each close path (item choice, Escape, Backspace, getting on foot) clears
 * it and sets the time scale back to 1.
 */
using GTA;
using GTA.Native;
using static GTA.UI;
using System;
using System.Windows.Forms;
using NativeUI;

public class USE_NO_FALLBACK : Script
{
    /// <summary>
    /// Main hotkey, read from the ini file; it stays Keys.None if the entry is missing or loading
    /// fails.
    /// </summary>
    Keys USE_NO_VOICE_FALLBACK;
    /// <summary>
    /// Compared for exact equality with the pressed modifiers, so a value of Keys.None means the
    /// hotkey must be pressed with no Shift, Control or Alt held.
    /// </summary>
    Keys OpenWithSlowmotion, OpenWithoutSlowmotion;

    private MenuPool modMenuPool;
    private UIMenu mainMenu;
    private UIMenuItem 
        ArrivalAnnounce, 
        SuspectSpotted, 
        SuspectLost,
        ClearAreaWarning,
        ClearAreaAggressive,
        StopCarWarning,
        StopCarAggressive,
        StopVehicleWarning,
        StopVehicleAggressive,
        StopSuspectOnFoot,
        RandomPursuitYelp,
        ShotTyrePursuitYelp,
        ShotsFiredPursuitYelp,
        NoLoiteringAllowed;
    /// <summary>
    /// True from a hotkey open until the next close path. While it is true after the slow-motion
    /// open, the game runs at 0.25 time scale, so every close path checks it before resetting the
    /// scale to 1.
    /// </summary>
    bool toggle = false;

    public USE_NO_FALLBACK()
    {
        Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");

        // Runs before the handlers are subscribed, so the keys are set before the first KeyDown
        // event is compared against them.
        LoadSettings();

        Setup();

        Tick += onTick;
        KeyDown += onKeyDown;
    }

    void Setup()
    {
        // The pool is what onTick processes each frame; a menu not added to it would never be
        // drawn or take input.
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

        // Called after all items are added so the selection starts on the first entry.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;

        // Each open starts at the top of the list, and the menu is kept inside the screen safe
        // zone.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Each branch matches the chosen item by reference against one field, so exactly one branch
    /// runs per selection. Selection only happens while the menu is shown, so flipping Visible
    /// closes it. Adding a new line takes a field, an item added in Setup and a matching branch
    /// here.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        if (item == ArrivalAnnounce)
        {
            // The speech name picks the voice line spoken by the player's own character; the
            // params string and trailing 0 are passed the same way in every branch.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            // Only a hotkey-opened menu needs the reset; after the no-slow-motion open the scale
            // is already 1, so setting it again changes nothing.
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == SuspectSpotted)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == SuspectLost)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == ClearAreaAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopCarWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopCarAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopVehicleWarning)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopVehicleAggressive)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == StopSuspectOnFoot)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == RandomPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotTyrePursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == ShotsFiredPursuitYelp)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (item == NoLoiteringAllowed)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;
            mainMenu.RefreshIndex();
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }
    }

    void onTick(object sender, EventArgs e)
    {
        // Draws the menu and handles its navigation each frame; without this call the menu never
        // appears even when Visible is true.
        if (modMenuPool != null) modMenuPool.ProcessMenus();
        // Leaving the vehicle while the menu is open closes it and restores normal speed, because
        // the open hotkey only works inside a police vehicle.
        if (Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.Visible = !mainMenu.Visible;
            }
        }
        // Aiming only restores normal speed; the menu stays visible and the flag set, so a later
        // hotkey press still runs the closing branch.
        if (Game.Player.IsAiming)
        {
            if (toggle)
            {
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    void onKeyDown(object sender, KeyEventArgs e)
    {

        // Only the open and close hotkey needs a police vehicle; the Escape, Backspace and on-foot
        // checks below run wherever the player is.
        if (Game.Player.Character.IsInPoliceVehicle)
        {

            // Both open branches match on the same key and differ only by exact modifier; if both
            // modifier settings hold the same value, only the first branch runs on a press.
            if (e.KeyCode == USE_NO_VOICE_FALLBACK && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press of the same combination closes the menu and brings the game back
                // to normal speed.
                if (toggle)
                {
                    toggle = false;

                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    // Game controls are blocked and mouse input is on while the menu is open in
                    // this mode; they are set again here because the other hotkey branch turns
                    // them off.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;

                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;

                    mainMenu.Visible = !mainMenu.Visible;
                    // A scale of 0.25 makes the game run at a quarter of normal speed until one of
                    // the close paths resets it.
                    Function.Call(Hash.SET_TIME_SCALE, 0.25f);

                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;

                    mainMenu.RefreshIndex();
                }
            }

            else if (e.KeyCode == USE_NO_VOICE_FALLBACK && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;

                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);


                    // With control disabling off, the game keeps receiving the player's driving
                    // input while the menu is shown.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;

                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    // The flag is set even though the time scale stays at 1, so the next press of
                    // this combination takes the closing branch above.
                    toggle = true;

                    mainMenu.Visible = !mainMenu.Visible;

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;

                    mainMenu.RefreshIndex();
                }
            }
        }

        // Escape and Backspace only clear the flag and restore the time scale; this handler does
        // not change the menu's visibility for these keys.
        if (e.KeyCode == Keys.Escape)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        if (e.KeyCode == Keys.Back)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);
                mainMenu.RefreshIndex();
            }
        }

        // An on-foot press of the hotkey with no menu open shows a hint instead of opening
        // anything.
        if (Game.Player.Character.IsOnFoot)
        {
            if (e.KeyCode == USE_NO_VOICE_FALLBACK && !modMenuPool.IsAnyMenuOpen())
            {
                Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }

    /// <summary>
    /// The ini path is relative to the game's working directory. Any exception is shown as a
    /// notification, and the keys keep their default of Keys.None.
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");
            // Section and key names must match the ini entries exactly; a missing entry yields
            // Keys.None instead of an error.
            USE_NO_VOICE_FALLBACK = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "USE_NO_VOICE_FALLBACK", Keys.None);
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);
        }
        catch (Exception e)
        {
            Notify(e.Message);
        }
    }
}
