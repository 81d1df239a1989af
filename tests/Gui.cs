using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
	// Runs test code on one long-lived Windows Forms thread (as Mavigator's UI thread), and answers the modal
	// dialogs the code opens: message boxes get OK/Yes and are recorded; other dialogs go to the handlers queued.
	public static class Gui
	{
		private static Control invoker;
		private static Queue handlers = new Queue();
		private static Hashtable handled = new Hashtable();
		public static ArrayList Messages = new ArrayList();

		public delegate void DialogHandler(Form dialog);

		private static void Start()
		{
			if (invoker != null)
				return;
			ManualResetEvent started = new ManualResetEvent(false);
			// Controls are bound to the thread that creates their handle, so every test action is
			// marshalled here.
			Thread thread = new Thread(delegate ()
			{
				invoker = new Control();
				// Forces the handle now; Invoke needs one.
				invoker.CreateControl();
				// A Forms timer ticks on this thread and keeps ticking inside modal loops, so it
				// can answer dialogs while a test call blocks on one.
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += new EventHandler(AnswerDialogs);
				timer.Start();
				// Start waits on this, so invoker is set before any Invoke.
				started.Set();
				Application.Run();
			});
			// Background, so the endless message loop does not keep the test process alive.
			thread.IsBackground = true;
			// Windows Forms, drag data and dialogs need a single-threaded apartment.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			started.WaitOne();
		}

		private static void AnswerDialogs(object sender, EventArgs e)
		{
			// a message under a visible wait box takes no input: it is recorded as such
			string behindWait = "";
			// Copied because answering a dialog can change OpenForms during the loop.
			foreach (Form form in new ArrayList(Application.OpenForms))
				if (form.Visible && form.GetType().Name == "ProgressWaitForm")
					behindWait = " (behind the wait box)";
			foreach (Form form in new ArrayList(Application.OpenForms))
			{
				if (!form.Visible || !form.Modal || form.GetType().Name == "ProgressWaitForm")
					continue;
				if (form.GetType().Name == "MessageBoxForm")
				{
					// answered once, on the next tick, when a wait box that was being shown with it is up
					if (!handled.Contains(form))
					{
						handled[form] = form;
						continue;
					}
					// A form mapped to "answered" is closing already and must not be recorded
					// twice.
					if (handled[form] != form)
						continue;
					handled[form] = "answered";
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					Messages.Add(form.Text + ": " + (text != null ? text.GetValue(form) : "") + behindWait);
					DialogResult result = form.Text == "Confirm" ? DialogResult.Yes : DialogResult.OK;
					// on the thread that shows the box: a message wakes its loop there
					Form box = form;
					box.BeginInvoke(new MethodInvoker(delegate { box.DialogResult = result; }));
				}
				else if (handlers.Count > 0 && !handled.Contains(form))
				{
					// the handler runs after this tick, so that dialogs it opens are answered too
					handled[form] = form;
					// Each queued handler serves exactly one dialog, in queue order.
					invoker.BeginInvoke((Delegate)handlers.Dequeue(), form);
				}
			}
		}

		// The next modal dialog (other than a message box) is given to handler, which should close it.
		public static void OnDialog(DialogHandler handler)
		{
			handlers.Enqueue(handler);
		}

		public static void Run(MethodInvoker action)
		{
			Start();
			Exception error = null;
			// Exceptions are caught on the GUI thread and rethrown here with the original as the
			// inner exception.
			invoker.Invoke(new MethodInvoker(delegate
			{
				try { action(); }
				catch (Exception e) { error = e; }
			}));
			if (error != null)
				throw new Exception("On the GUI thread: " + error.Message, error);
		}

		// Waits until a message box has been answered.
		public static void WaitForMessage()
		{
			// Gives up after 50 × 100 ms, about 5 seconds.
			for (int i = 0; i < 50 && Messages.Count == 0; i++)
				Pump(100);
		}

		// Lets the GUI thread handle its pending messages (timers, BeginInvokes).
		public static void Pump(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
				Run(delegate { Application.DoEvents(); });
		}

		public static object Field(object target, string name)
		{
			// A Type as target reads a static field.
			Type type = target is Type ? (Type)target : target.GetType();
			// GetField does not return private fields of base classes, so each base type is
			// searched in turn.
			for (; type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
				if (field != null)
					return field.GetValue(target is Type ? null : target);
			}
			throw new MissingFieldException(name);
		}

		public static void SetField(object target, string name, object value)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
				if (field != null)
				{
					field.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(name);
		}

		public static object Call(object target, string name, params object[] arguments)
		{
			Type type = target is Type ? (Type)target : target.GetType();
			for (; type != null; type = type.BaseType)
			{
				// DeclaredOnly makes the most derived declaration win; argument count and types
				// must match its parameters.
				MethodInfo method = type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
				if (method != null)
					return method.Invoke(target is Type ? null : target, arguments);
			}
			throw new MissingMethodException(name);
		}
	}
}
