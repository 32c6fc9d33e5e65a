/*
 * Hosts the engine in one window: a menu bar of engine commands over a GL control it draws into.
 * The engine exists only between the control's Load and closing, so each handler checks for null.
 * Mouse, key, wheel, resize and menu events become engine calls, and Paint and a 15 ms timer
 * redraw. Each GL step first makes this control's context current. The engine calls back through
 * the engineCallbacks methods, and closing flushes the prefs to settings.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using solitaire.engine;
using tools.common;
using tools.platform;

namespace app.platform
{
    /// <summary>
    /// The one window: a GLControl that the engine draws everything into, and a menu bar of the
    /// engine's commands. It is also the host the engine calls back.
    /// </summary>
    class mainForm : Form, engine.engineCallbacks
    {
        public GLControl mainGLControl;
        public MenuStrip mainMenuBar;
        /// <summary>
        /// Null until the GL control's Load runs mainStart, and null again after closing; handlers
        /// use ?. or a null check for that.
        /// </summary>
        public engine mainEngine;
        public myPrefs mainPrefs;

        /// <summary>
        /// Started at the end of mainStart and stopped first on closing; each tick redraws.
        /// </summary>
        private Timer mainTimer = new Timer();
        private Stopwatch mainClock = Stopwatch.StartNew();
        private Random mainRandom = new Random();
        /// <summary>
        /// Six slots the engine writes through procSetValue and reads through procGetValue; an
        /// index outside 0 to 5 is ignored on write and reads as 0.
        /// </summary>
        private int[] mainValues = new int[6];
        /// <summary>
        /// Starts true, so until the mouse first enters the control the engine is told the window
        /// is in the background.
        /// </summary>
        private bool mainMouseOutside = true;
        /// <summary>
        /// Set on each enter and cleared by the first VALUE_MINIMIZED read after it, so the engine
        /// sees each return once.
        /// </summary>
        private bool mainMouseEntered;
        /// <summary>
        /// Cursor.Show and Hide keep a display count, so procSetCursor calls them only when this
        /// flag changes, which keeps the count balanced.
        /// </summary>
        private bool mainCursorVisible = true;
        private bool mainFullScreen;
        private Rectangle mainWindowedBounds;
        private ToolStripMenuItem mainGamesMenu;

        public mainForm()
        {
            Text = "Euchre";
            ClientSize = new Size(800, 600);

            mainGLControl = new GLControl(GraphicsMode.Default);
            mainGLControl.Dock = DockStyle.Fill;
            mainMenuBar = new MenuStrip();
            mainMenuBar.Dock = DockStyle.Top;
            // The menu bar is added after the fill control, so docking gives it the top strip
            // first and the GL control fills what is left below it.
            Controls.Add(mainGLControl);
            Controls.Add(mainMenuBar);
            MainMenuStrip = mainMenuBar;
            // Menus are built before the minimum size is set. SizeFromClientSize adds the frame,
            // and the menu bar's height is added so the GL control itself keeps at least 480 by
            // 480.
            mainBuildMenus();
            // below 480 the engine lays out for small screens, which have no register page
            MinimumSize = SizeFromClientSize(new Size(480, 480 + mainMenuBar.PreferredSize.Height));

            // The engine needs a GL context, so it is made here rather than in the constructor.
            mainGLControl.Load += (sender, e) => mainStart();
            mainGLControl.Resize += (sender, e) => mainSetBounds();
            mainGLControl.Paint += (sender, e) => mainDraw();
            // The two flags tell the engine whether any modifier key is held and whether the right
            // button was used.
            mainGLControl.MouseDown += (sender, e) =>
                mainEngine?.mainClickDown(e.X, e.Y, e.Clicks, ModifierKeys != Keys.None, e.Button == MouseButtons.Right);
            mainGLControl.MouseUp += (sender, e) =>
                mainEngine?.mainClickUp(e.X, e.Y, e.Clicks, ModifierKeys != Keys.None, e.Button == MouseButtons.Right);
            mainGLControl.MouseMove += (sender, e) => mainEngine?.mainMouseMoved(e.X, e.Y);
            // Delta comes in units of MouseWheelScrollDelta, so the engine gets whole notches: a
            // delta of -240 with the usual 120 becomes -2.
            mainGLControl.MouseWheel += (sender, e) =>
                mainEngine?.mainWheelMoved(e.Delta / SystemInformation.MouseWheelScrollDelta, e.X, e.Y, ModifierKeys != Keys.None);
            mainGLControl.MouseEnter += (sender, e) => { mainMouseOutside = false; mainMouseEntered = true; };
            mainGLControl.MouseLeave += (sender, e) => mainMouseOutside = true;
            // Marking every key as an input key keeps arrows, Tab and similar keys from moving
            // focus away, so they reach KeyDown.
            mainGLControl.PreviewKeyDown += (sender, e) => e.IsInputKey = true;
            mainGLControl.KeyDown += mainKeyDown;
            mainGLControl.KeyUp += mainKeyUp;
            mainGLControl.KeyPress += mainKeyPress;

            mainTimer.Interval = 15;
            mainTimer.Tick += (sender, e) => mainDraw();
        }

        private void mainStart()
        {
            // The context is made current before the GL wrapper, renderer and engine are built, so
            // any GL work they do goes to this control.
            mainGLControl.MakeCurrent();
            myGL openGL = new myGL(Properties.Resources.ResourceManager);
            render renderEngine = new render(openGL);
            appDef app = new appDef(appHeader.version, appHeader.app, appDef.PLAT_WIN, false, false);
            mainPrefs = new myPrefs();
            // The form passes itself as the callback host, so the engine's procGetValue and
            // similar calls land in the methods below.
            mainEngine = new engine(app, mainPrefs, this, renderEngine);
            // Resize events before this point returned early, so the first bounds are sent here.
            mainSetBounds();

            gameList games = mainEngine.procGetTheGames();
            for (int i = 0; i < games.listGetNumberOfGames(); i++)
            {
                // Each game's command is CMD_GAMES_LIST plus its index, so the third game sends
                // CMD_GAMES_LIST + 2.
                mainGamesMenu.DropDownItems.Add(mainMenuItem(games.listGetName(i, false, false), appDef.CMD_GAMES_LIST + i));
            }
            mainTimer.Start();
        }

        private void mainSetBounds()
        {
            if (mainEngine == null)
                return;
            mainGLControl.MakeCurrent();
            mainEngine.mainSetScreenBounds(0, 0, mainGLControl.ClientSize.Height, mainGLControl.ClientSize.Width, false);
        }

        /// <summary>
        /// Called by both Paint and the timer; does nothing before mainStart or after closing.
        /// </summary>
        private void mainDraw()
        {
            if (mainEngine == null)
                return;
            // After 2.5 seconds the stopwatch reads 2500 ms, and times 6 the engine gets 15000
            // units, which is 150 ticks.
            mainGLControl.MakeCurrent();
            // The engine counts 6000 units a second and 100 to a tick.
            mainEngine.mainDrawScreen((int)(mainClock.ElapsedMilliseconds * 6));
            mainGLControl.SwapBuffers();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The timer stops first so no tick draws while the engine is being shut down.
            mainTimer.Stop();
            if (mainEngine != null)
            {
                // Made current so any GL work in the engine's exit and dispose goes to this
                // control's context.
                mainGLControl.MakeCurrent();
                mainEngine.mainExit();
                mainEngine.dispose();
                mainEngine = null;
                // Flushed after exit and dispose, so any pref written during them is saved as
                // well.
                mainPrefs.flush();
            }
            base.OnFormClosing(e);
        }

        //************************************************
        // keys, as the engine's SYSTEM_KEY_* codes
        //************************************************
        private static int mainKeyCode(Keys key)
        {
            // Only these special keys map to codes. Everything else gives SYSTEM_KEY_NONE, which
            // the key handlers drop, and printable characters arrive through mainKeyPress instead.
            switch (key)
            {
                case Keys.Home: return engine.SYSTEM_KEY_HOME;
                case Keys.End: return engine.SYSTEM_KEY_END;
                case Keys.F1: return engine.SYSTEM_KEY_HELP;
                case Keys.Back: return engine.SYSTEM_KEY_BACK;
                case Keys.Tab: return engine.SYSTEM_KEY_TAB;
                case Keys.PageUp: return engine.SYSTEM_KEY_PAGE_UP;
                case Keys.PageDown: return engine.SYSTEM_KEY_PAGE_DOWN;
                case Keys.Return: return engine.SYSTEM_KEY_RETURN;
                case Keys.Escape: return engine.SYSTEM_KEY_ESCAPE;
                case Keys.Left: return engine.SYSTEM_KEY_LEFT;
                case Keys.Right: return engine.SYSTEM_KEY_RIGHT;
                case Keys.Up: return engine.SYSTEM_KEY_UP;
                case Keys.Down: return engine.SYSTEM_KEY_DOWN;
                case Keys.Delete: return engine.SYSTEM_KEY_DELETE;
            }
            return engine.SYSTEM_KEY_NONE;
        }

        private void mainKeyDown(object sender, KeyEventArgs e)
        {
            int code = mainKeyCode(e.KeyCode);
            if (mainEngine != null && code != engine.SYSTEM_KEY_NONE)
                mainEngine.mainKeyDown(code, '\0', e.Modifiers != Keys.None);
        }

        private void mainKeyUp(object sender, KeyEventArgs e)
        {
            int code = mainKeyCode(e.KeyCode);
            if (mainEngine != null && code != engine.SYSTEM_KEY_NONE)
                mainEngine.mainKeyUp(code, '\0', e.Modifiers != Keys.None);
        }

        /// <summary>
        /// Characters get only a key-down; releases reach the engine only for the special keys,
        /// through mainKeyUp.
        /// </summary>
        private void mainKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Printable characters have the same numbers as the SYSTEM_KEY_* codes.
            if (mainEngine != null && e.KeyChar >= ' ' && e.KeyChar < (char)engine.SYSTEM_KEY_DELETE)
                mainEngine.mainKeyDown(e.KeyChar, e.KeyChar, ModifierKeys != Keys.None);
        }

        //************************************************
        // menu bar
        //************************************************
        private ToolStripMenuItem mainMenuItem(string text, int command)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Tag = command;
            item.Click += (sender, e) =>
            {
                // Focus goes back to the GL control so keys pressed after a menu click reach the
                // engine.
                mainGLControl.Focus();
                mainEngine?.mainCommandProcess(command);
            };
            return item;
        }

        private ToolStripMenuItem mainMenu(string text, params ToolStripItem[] items)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            // Check marks and enabled states are refreshed from the engine each time this menu
            // opens.
            menu.DropDownOpening += (sender, e) => mainShowStatus(menu);
            mainMenuBar.Items.Add(menu);
            return menu;
        }

        private void mainShowStatus(ToolStripMenuItem menu)
        {
            if (mainEngine == null)
                return;
            foreach (ToolStripItem item in menu.DropDownItems)
            {
                ToolStripMenuItem commandItem = item as ToolStripMenuItem;
                if (commandItem == null || !(commandItem.Tag is int))
                    continue;
                int status = mainEngine.mainCommandStatus((int)commandItem.Tag);
                // Status is a bit set: with STATE_ACTIVE set and STATE_DISABLED clear, the item
                // shows checked and enabled.
                commandItem.Checked = (status & appDef.STATE_ACTIVE) != 0;
                commandItem.Enabled = (status & appDef.STATE_DISABLED) == 0;
            }
        }

        private void mainBuildMenus()
        {
            mainMenu("Game",
                mainMenuItem("New Game", appDef.CMD_FILE_NEW),
                mainMenuItem("Abort Game", appDef.CMD_FILE_ABORT),
                new ToolStripSeparator(),
                mainMenuItem("Choose Game", appDef.CMD_VIEW_CHOOSE_GAME),
                mainMenuItem("Clear Statistics", appDef.CMD_EDIT_CLEAR));
            mainGamesMenu = mainMenu("Games");
            mainMenu("Edit",
                mainMenuItem("Undo", appDef.CMD_EDIT_UNDO),
                mainMenuItem("Undo All", appDef.CMD_EDIT_UNDO_ALL),
                mainMenuItem("Redo", appDef.CMD_EDIT_REDO),
                mainMenuItem("Redo All", appDef.CMD_EDIT_REDO_ALL));
            mainMenu("Options",
                mainMenuItem("Options and Statistics...", appDef.CMD_VIEW_OPTIONS),
                mainMenuItem("Card Backs...", appDef.CMD_VIEW_CARD_BACK),
                new ToolStripSeparator(),
                mainMenuItem("Relaxed Rules", appDef.CMD_OPT_RELAX_RULES),
                mainMenuItem("Play From Foundation", appDef.CMD_OPT_PLAY_FROM_FOUN),
                mainMenuItem("Auto Play", appDef.CMD_OPT_AUTO_PLAY),
                mainMenuItem("Auto Flip", appDef.CMD_OPT_AUTO_FLIP),
                mainMenuItem("Show All Moves", appDef.CMD_OPT_SHOW_ALL_MOVES),
                mainMenuItem("Frame Cards", appDef.CMD_OPT_FRAME_CARDS),
                mainMenuItem("Flip Animation", appDef.CMD_OPT_FLIP_ANIMATION),
                mainMenuItem("Two Step", appDef.CMD_OPT_TWO_STEP),
                mainMenuItem("Touch Interface", appDef.CMD_OPT_TOUCH_UI),
                mainMenuItem("Mute Audio", appDef.CMD_OPT_MUTE_AUDIO),
                new ToolStripSeparator(),
                mainMenuItem("Animate Background", appDef.CMD_OPT_ANIMATE_BACKGROUND),
                mainMenuItem("Animate Card Back", appDef.CMD_OPT_ANIMATE_CARD_BACK),
                mainMenuItem("Animate Foundation", appDef.CMD_OPT_ANIMATE_FOUNDATION),
                mainMenuItem("Animate Fireflies", appDef.CMD_OPT_ANIMATE_FIRE_FLIES));
            mainMenu("View",
                mainMenuItem("Full Screen", appDef.CMD_VIEW_FULL_SCREEN_MODE),
                mainMenuItem("Screen...", appDef.CMD_VIEW_FULL_SCREEN));
            mainMenu("Help",
                mainMenuItem("Help", appDef.CMD_VIEW_HELP),
                mainMenuItem("Rules", appDef.CMD_VIEW_HELP_TEXT),
                mainMenuItem("Screen", appDef.CMD_VIEW_HELP_VIEW),
                mainMenuItem("Keys", appDef.CMD_VIEW_HELP_INFO),
                new ToolStripSeparator(),
                mainMenuItem("Register...", appDef.CMD_VIEW_REGISTER),
                mainMenuItem("About", appDef.CMD_FILE_ABOUT));
        }

        //************************************************
        // engine.engineCallbacks
        //************************************************
        public int procGetValue(int whatValue)
        {
            // A minimized window counts as in the background whatever the mouse state.
            if (whatValue == engine.VALUE_IN_BACKGROUND)
            {
                // the engine reads this as the mouse being away from the window
                return (mainMouseOutside || WindowState == FormWindowState.Minimized) ? 1 : 0;
            }
            if (whatValue == engine.VALUE_MINIMIZED)
            {
                // the engine reads this as the mouse having just come back
                bool entered = mainMouseEntered;
                mainMouseEntered = false;
                return entered ? 1 : 0;
            }
            if (whatValue == engine.VALUE_RANDOM_SEED)
            {
                mainValues[whatValue] = mainRandom.Next();
                return mainValues[whatValue];
            }
            if (whatValue == engine.VALUE_DATE)
            {
                return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            // Any other index gives what procSetValue stored there, or 0 if nothing was;
            // out-of-range indices give 0.
            if (whatValue >= 0 && whatValue < mainValues.Length)
                return mainValues[whatValue];
            return 0;
        }

        public void procSetValue(int whatValue, int theValue)
        {
            if (whatValue >= 0 && whatValue < mainValues.Length)
                mainValues[whatValue] = theValue;
        }

        public float procRandom()
        {
            return (float)mainRandom.NextDouble();
        }

        public myFile newFileFromResource(string pathName, string fileName)
        {
            // The resource is found by the file name without its extension, so "rules.txt" looks
            // up "rules".
            object data = Properties.Resources.ResourceManager.GetObject(Path.GetFileNameWithoutExtension(fileName));
            // String resources become text files and byte arrays become streams; anything else, or
            // a missing name, gives null.
            if (data is string)
                return new myFile((string)data);
            if (data is byte[])
                return new myFile(new MemoryStream((byte[])data));
            return null;
        }

        public mySound newSoundFromResource(string pathName, string fileName)
        {
            // GetStream gives null when no resource has that name, and then no sound is made.
            Stream data = Properties.Resources.ResourceManager.GetStream(Path.GetFileNameWithoutExtension(fileName));
            return (data == null) ? null : new mySound(data);
        }

        public bool procFullScreen(int action)
        {
            // 0 asks, 1 leaves full screen, 2 enters it, 3 switches it over
            bool full = (action == 2) || (action == 3 && !mainFullScreen) || (action == 0 && mainFullScreen);
            // Trace: when windowed, action 3 gives full true, which differs, so the window goes
            // full screen. Action 0 changes nothing and returns the current state.
            if (action != 0 && full != mainFullScreen)
            {
                mainFullScreen = full;
                if (full)
                {
                    // the window goes borderless over the whole screen, where no window manager maximises it
                    mainWindowedBounds = Bounds;
                    // Screen.FromControl picks the monitor holding most of the window, so full
                    // screen covers that one.
                    Bounds = Screen.FromControl(this).Bounds;
                    FormBorderStyle = FormBorderStyle.None;
                }
                else
                {
                    Bounds = mainWindowedBounds;
                    FormBorderStyle = FormBorderStyle.Sizable;
                }
            }
            return mainFullScreen;
        }

        public void procSetCursor(bool visible)
        {
            if (visible != mainCursorVisible)
            {
                mainCursorVisible = visible;
                if (visible)
                    Cursor.Show();
                else
                    Cursor.Hide();
            }
        }

        public bool procLaunchURL(string url)
        {
            try
            {
                Process.Start(url);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
