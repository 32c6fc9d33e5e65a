using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using app.platform;
using app.platform.Properties;
using solitaire.engine;
using solitaire.games;

namespace euchre.tests
{
	/// <summary>
	/// Runs a test against the real window under the X display, with the engine's clock driven
	/// by the test: each frame is one engine tick.
	/// </summary>
	static class host
	{
		static int clock = 6000;

		static System.Collections.Concurrent.BlockingCollection<Action> uiWork = new System.Collections.Concurrent.BlockingCollection<Action>();
		static Thread ui;

		/// <summary>Runs the body against a new window; all windows live on one STA thread.</summary>
		public static void run(Action<mainForm> body, bool keepPrefs = false)
		{
			if (ui == null)
			{
				ui = new Thread(() => { foreach (Action work in uiWork.GetConsumingEnumerable()) work(); });
				ui.IsBackground = true;
				ui.SetApartmentState(ApartmentState.STA);
				ui.Start();
			}
			Exception failure = null;
			ManualResetEventSlim done = new ManualResetEventSlim();
			uiWork.Add(() =>
			{
				try
				{
					if (!keepPrefs)
					{
						Settings.Default.values = null;
						Settings.Default.Save();
					}
					Settings.Default.Reload();
					mainForm form = new mainForm();
					form.Show();
					while (form.mainEngine == null)
						Application.DoEvents();
					((System.Windows.Forms.Timer)field(form, "mainTimer")).Stop();
					frames(form, 10);
					body(form);
					form.Close();
					form.Dispose();
				}
				catch (Exception e)
				{
					failure = e;
				}
				done.Set();
			});
			done.Wait();
			if (failure != null)
				throw new Exception("in the window: " + failure.Message, failure);
		}

		public static void frames(mainForm form, int count)
		{
			for (int i = 0; i < count; i++)
			{
				Application.DoEvents();
				form.mainGLControl.MakeCurrent();
				form.mainEngine.mainDrawScreen(clock += 100);
			}
		}

		/// <summary>Lets the given number of ticks pass in a few frames, as a slow machine would.</summary>
		public static void wait(mainForm form, int ticks)
		{
			for (; ticks > 0; ticks -= 20)
			{
				Application.DoEvents();
				form.mainGLControl.MakeCurrent();
				form.mainEngine.mainDrawScreen(clock += 2000);
			}
		}

		/// <summary>A click at a point of the GL control, as the window hands it on.</summary>
		public static void click(mainForm form, int x, int y)
		{
			form.mainEngine.mainClickDown(x, y, 1, false, false);
			frames(form, 2);
			form.mainEngine.mainClickUp(x, y, 1, false, false);
			frames(form, 2);
		}

		public static void command(mainForm form, int command)
		{
			form.mainEngine.mainCommandProcess(command);
			frames(form, 5);
		}

		public static object field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		public static void set(object owner, string name, object value)
		{
			owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
		}

		public static object call(object owner, string name, params object[] args)
		{
			return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
		}

		public static gameEngine game(mainForm form)
		{
			return (gameEngine)field(form.mainEngine, "mainGameInstance");
		}

		public static solitaire.games.euchre euchre(mainForm form)
		{
			return (solitaire.games.euchre)field(game(form), "gameEuchre");
		}

		public static T state<T>(mainForm form, string name)
		{
			return (T)field(form.mainEngine, name);
		}

		public static T euchreState<T>(mainForm form, string name)
		{
			return (T)field(euchre(form), name);
		}
	}
}
