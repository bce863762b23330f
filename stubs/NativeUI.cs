// STAND-IN for the NativeUI menu library, with only the members the megaphone scripts call. It
// does the menu's work: a cursor over the items, Up/Down to move it, Enter to choose (raising
// OnItemSelect), Escape/Backspace to close, and ProcessMenus draws each visible menu as text.
// Keys are read from the frame, as the game's controls would be.
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;

namespace NativeUI
{
    public delegate void ItemSelectEvent(UIMenu sender, UIMenuItem selectedItem, int index);

    public class UIMenuItem
    {
        internal readonly string Text;

        public UIMenuItem(string text)
        {
            Text = text;
        }
    }

    public class UIMenu
    {
        private readonly List<UIMenuItem> items = new List<UIMenuItem>();
        private readonly string title;
        private readonly string subtitle;
        private bool visible;
        private int cursor;

        public event ItemSelectEvent OnItemSelect;

        public bool ResetCursorOnOpen { get; set; }
        public bool MouseEdgeEnabled { get; set; } = true;
        public bool ScaleWithSafezone { get; set; } = true;
        public bool ControlDisablingEnabled { get; set; } = true;
        public bool MouseControlsEnabled { get; set; } = true;

        public UIMenu(string title, string subtitle)
        {
            this.title = title;
            this.subtitle = subtitle;
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (value && !visible && ResetCursorOnOpen)
                {
                    cursor = 0;
                }
                visible = value;
            }
        }

        public void AddItem(UIMenuItem item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Puts the cursor back on the first item.
        /// </summary>
        public void RefreshIndex()
        {
            cursor = 0;
        }

        public void DisableInstructionalButtons(bool disable)
        {
        }

        internal void ProcessControl()
        {
            if (Game.IsKeyPressed(Keys.Escape) || Game.IsKeyPressed(Keys.Back))
            {
                Visible = false;
            }
            else if (items.Count == 0)
            {
                return;
            }
            else if (Game.IsKeyPressed(Keys.Up))
            {
                cursor = (cursor + items.Count - 1) % items.Count;
            }
            else if (Game.IsKeyPressed(Keys.Down))
            {
                cursor = (cursor + 1) % items.Count;
            }
            else if (Game.IsKeyPressed(Keys.Enter))
            {
                OnItemSelect?.Invoke(this, items[cursor], cursor);
            }
        }

        internal void Draw()
        {
            Game.Output.WriteLine("[menu] {0} - {1} (controls {2}, mouse {3})", title, subtitle, ControlDisablingEnabled ? "taken" : "live", MouseControlsEnabled ? "on" : "off");
            for (int i = 0; i < items.Count; i++)
            {
                Game.Output.WriteLine("[menu] {0} {1}", i == cursor ? ">" : " ", items[i].Text);
            }
        }
    }

    public class MenuPool
    {
        private readonly List<UIMenu> menus = new List<UIMenu>();

        public void Add(UIMenu menu)
        {
            menus.Add(menu);
        }

        public bool IsAnyMenuOpen()
        {
            return menus.Exists(m => m.Visible);
        }

        /// <summary>
        /// Called every frame: each visible menu reads the frame's key, then draws.
        /// </summary>
        public void ProcessMenus()
        {
            foreach (UIMenu menu in menus)
            {
                if (menu.Visible)
                {
                    menu.ProcessControl();
                }
                if (menu.Visible)
                {
                    menu.Draw();
                }
            }
        }
    }
}
