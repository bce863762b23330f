/*
 * Shows a NativeUI menu of police megaphone lines while the player sits in a police vehicle, and
 * speaks the chosen line through the player character with a fixed highway-cop voice. The
 * constructor reads the hotkey and two modifier values from an ini file, builds the menu, and only
 * then hooks the tick and key handlers, so both handlers always find the menu built. The shared
 * toggle flag marks a menu opened by the hotkey, and the slow-motion hotkey also drops the time
 * scale to 0.25. The close paths that see the flag set clear it and put the time scale back to 1.
 * The tick handler draws the menu every frame and closes it when the player ends up on foot.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Native;
using NativeUI;

/// <summary>
/// All state lives in instance fields shared by the constructor, the menu-select handler, the tick
/// handler and the key handler, which all run through the same script instance.
/// </summary>
public class S_M_Y_HWAYCOP_01_BLACK_FULL_02_FALLBACK : Script
{
    #region Variables

    /// <summary>
    /// Main hotkey read from the ini file; it falls back to Keys.None when the entry is absent.
    /// Both open paths and the on-foot hint compare it against e.KeyCode.
    /// </summary>
    private Keys MALE_HWAYCOP_01_BLACK_FULL_02_FALLBACK;
    /// <summary>
    /// Holds a modifier combination, not a key; it must equal e.Modifiers exactly for the hotkey to
    /// open the menu with slow motion.
    /// </summary>
    private Keys OpenWithSlowmotion;
    /// <summary>
    /// Modifier combination for opening without slow motion; when it equals OpenWithSlowmotion, the
    /// slow-motion branch always wins because it is tested first.
    /// </summary>
    private Keys OpenWithoutSlowmotion;

    private MenuPool modMenuPool;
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
    /// True from a hotkey open until a close path clears it. It can differ from mainMenu.Visible:
    /// aiming leaves it set, and Escape or Back clear it without this code touching the menu's
    /// visibility.
    /// </summary>
    private bool toggle = false;
    #endregion

    #region Constructor

    public S_M_Y_HWAYCOP_01_BLACK_FULL_02_FALLBACK()
    {
        UI.Notify("PoliceMegaphoneVariety SUCCESSFULLY LOADED");
        // Settings are loaded before Setup and before the handlers are hooked, so the first key
        // press already compares against the configured keys.
        LoadSettings();
        Setup();

        // Hooked after Setup, so onTick and onKeyDown can use mainMenu without a null check.
        Tick += onTick;
        KeyDown += onKeyDown;
    }
    #endregion

    #region Setup and Main Functions

    /// <summary>
    /// Initializes instances, events and menus.
    /// </summary>
    private void Setup()
    {
        // Menus must be registered in the pool, because onTick draws and drives them only through
        // modMenuPool.ProcessMenus.
        modMenuPool = new MenuPool();
        mainMenu = new UIMenu("Police Megaphone", "CHOOSE A YELP");
        modMenuPool.Add(mainMenu);

        // Items are shown in the order they are added, fourteen in all. Each one keeps a field
        // because the select handler identifies the chosen item by reference.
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


        // Run after every item is added so the cursor starts on a valid entry.
        mainMenu.RefreshIndex();
        mainMenu.OnItemSelect += OnMainMenuItemSelect;
        // The cursor jumps back to the first line each time the menu opens, instead of staying on
        // the last chosen yelp.
        mainMenu.ResetCursorOnOpen = true;
        mainMenu.MouseEdgeEnabled = false;
        mainMenu.ScaleWithSafezone = true;
        mainMenu.DisableInstructionalButtons(true);
    }

    /// <summary>
    /// Manages the selection of UIMenuItems.
    /// </summary>
    private void OnMainMenuItemSelect(UIMenu sender, UIMenuItem item, int index)
    {
        // Each item has its own independent if block, and only the block whose field matches the
        // chosen item runs. A new menu entry needs a new field, an AddItem in Setup and a block
        // here.
        if (item == ArrivalAnnounce)
        {
            // Two speech natives both get the same line name. The second one also names the voice,
            // so the patrol officer's voice is used whatever the character model is.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "COP_ARRIVAL_ANNOUNCE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            // A selection only happens while the menu is open, so flipping Visible closes it after
            // the line is spoken.
            mainMenu.Visible = !mainMenu.Visible;

            mainMenu.RefreshIndex();

            // The time scale is reset only when the hotkey set the flag. A menu opened without
            // slow motion also sets the flag, and setting the scale to 1 there has no visible
            // effect.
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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SPOT_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "LOST_SUSPECT_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CLEAR_AREA_PANIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            // This Aggressive entry plays the line name ending in WARNING_MEGAPHONE, while the
            // Warning entry above plays the plain STOP_VEHICLE_CAR_MEGAPHONE name; the same
            // pattern repeats for the generic vehicle pair.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_CAR_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_VEHICLE_GENERIC_WARNING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "STOP_ON_FOOT_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            // Only the line name differs between blocks; the voice name and the speech parameter
            // string are the same in every one.
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "CHASE_VEHICLE_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_TYRE_CHOPPER_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "SHOT_AT_HELI_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

            mainMenu.Visible = !mainMenu.Visible;

            mainMenu.RefreshIndex();

            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                mainMenu.RefreshIndex();
            }
        }

        // Last block. If the chosen item matches none of the fields, nothing is spoken and the
        // menu stays open.
        if (item == NoLoiteringAllowed)
        {
            Function.Call(Hash._PLAY_AMBIENT_SPEECH1, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "SPEECH_PARAMS_FORCE_NORMAL", 0);
            Function.Call(Hash._PLAY_AMBIENT_SPEECH_WITH_VOICE, Game.Player.Character, "NO_LOITERING_MEGAPHONE", "S_M_Y_HWAYCOP_01_BLACK_FULL_02", "SPEECH_PARAMS_FORCE_NORMAL", 0);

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

    /// <summary>
    /// Close menu & disable slowing if on foot or aiming for vanilla behavior.
    /// </summary>
    private void onTick(object sender, EventArgs e)
    {
        // Must run every frame; without it the menu is never drawn and never reacts to input, and
        // OnItemSelect never fires.
        if (modMenuPool != null) modMenuPool.ProcessMenus();

        // Runs every frame, so leaving the vehicle closes a hotkey-opened menu on the first tick
        // after the player is on foot.
        if(Game.Player.Character.IsOnFoot)
        {
            if (toggle)
            {
                toggle = false;
                Function.Call(Hash.SET_TIME_SCALE, 1f);

                // Flipping Visible closes the menu here only because a set toggle is assumed to
                // mean the menu is open. If the menu is already hidden, this line would show it
                // again.
                mainMenu.Visible = !mainMenu.Visible;
            }
        }

        // Aiming restores normal speed but leaves the menu open and the flag set. A later hotkey
        // press then still closes it.
        if(Game.Player.IsAiming)
        {
            if (toggle)
            {
                // The flag is not cleared, so this call repeats every tick for as long as the
                // player keeps aiming.
                Function.Call(Hash.SET_TIME_SCALE, 1f);
            }
        }
    }

    /// <summary>
    /// All the input key base on the .ini file or default values.
    /// </summary>
    private void onKeyDown(object sender, KeyEventArgs e)
    {

        // The hotkey opens the menu only inside a police vehicle. Escape, Back and the on-foot
        // hint below are checked regardless of the vehicle.
        if(Game.Player.Character.IsInPoliceVehicle)
        {
            // Modifiers must match exactly, so Ctrl+Shift+key does not match a Ctrl setting. If
            // both modifier settings hold the same value, one press runs only this branch.
            if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_02_FALLBACK && e.Modifiers == OpenWithSlowmotion)
            {
                // A second press of the same combination closes the menu. Because the flag is
                // shared, a menu opened without slow motion can also be closed by the slow-motion
                // combination.
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // A value of 0.25 runs the game at a quarter of normal speed, so one real
                    // second advances game time by 0.25 seconds until a close path resets it to 1.
                    Function.Call(Hash.SET_TIME_SCALE, .25f);
                    // On this path NativeUI's control disabling and mouse controls are switched
                    // on; the no-slow-motion path below switches both off.
                    mainMenu.ControlDisablingEnabled = true;
                    mainMenu.MouseControlsEnabled = true;
                    mainMenu.RefreshIndex();
                }
            }

            // This path shares the toggle flag with the slow-motion path but never slows time.
            // Closing paths that reset the scale to 1, this one included, are therefore harmless
            // here.
            else if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_02_FALLBACK && e.Modifiers == OpenWithoutSlowmotion)
            {
                if (toggle)
                {
                    toggle = false;
                    mainMenu.Visible = !mainMenu.Visible;
                    Function.Call(Hash.SET_TIME_SCALE, 1f);

                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
                else if (!toggle)
                {
                    toggle = true;
                    mainMenu.Visible = !mainMenu.Visible;
                    // The time scale is left unchanged here, so the game keeps running at normal
                    // speed while this menu is open.
                    mainMenu.ControlDisablingEnabled = false;
                    mainMenu.MouseControlsEnabled = false;
                    mainMenu.RefreshIndex();
                }
            }
        }


        // Escape and Back only clear the flag and restore the time scale. They are guarded by the
        // flag, so pressing them while no hotkey menu is open does nothing.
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

        if(Game.Player.Character.IsOnFoot)
        {
            // The modifiers are not checked here, so the hotkey pressed with any modifier shows
            // the hint while the player is on foot and no menu in the pool is open.
            if (e.KeyCode == MALE_HWAYCOP_01_BLACK_FULL_02_FALLBACK && !modMenuPool.IsAnyMenuOpen())
            {
                UI.Notify("GET IN A POLICE VEHICLE TO USE THE MEGAPHONE");
            }
        }
    }
    #endregion

    /// <summary>
    /// Loads all settings from the main .ini file
    /// </summary>
    private void LoadSettings()
    {
        try
        {
            // The relative path resolves against the game's working directory. GetValue takes a
            // section name, a key name and a fallback that is used when the entry is missing.
            ScriptSettings settings = ScriptSettings.Load(@".\scripts\PoliceMegaphoneVariety\PoliceMegaphoneVariety.ini");

            MALE_HWAYCOP_01_BLACK_FULL_02_FALLBACK = settings.GetValue<Keys>("OpenPoliceMegaphoneMenu_WithCharacterVoice", "MALE_HWAYCOP_01_BLACK_FULL_02_FALLBACK", Keys.None);
            OpenWithSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithSlowmotion", Keys.None);
            OpenWithoutSlowmotion = settings.GetValue<Keys>("OpenWithModifierKey", "OpenWithoutSlowmotion", Keys.None);

        }
        catch (Exception e)
        {
            // If the load throws, the message is shown and the three key fields keep their default
            // Keys.None values.
            UI.Notify(e.Message);
        }

    }

}
