using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader.Tests
{
    /// <summary>
    /// Plays the user inside a scenario process: a timer on the UI thread answers each form that the program opens
    /// (by its type name) and closes each message box, keeping its text.
    /// </summary>
    public static class FormDriver
    {
        public static readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Answers for one type name are used in the order given, so the second form of a type gets
        /// the second answer.
        /// </summary>
        static readonly Dictionary<string, Queue<Action<Form>>> handlers = new Dictionary<string, Queue<Action<Form>>>();
        /// <summary>
        /// Each form is answered once. The timer fires every 150 ms, so a form still open on a
        /// later tick would otherwise be answered again and take the next queued answer of its
        /// type.
        /// </summary>
        static readonly HashSet<Form> seen = new HashSet<Form>();
        static Timer timer;

        /// <summary>
        /// Answers the next form of that type name (MessageBoxForm, frmDBConfig, ..., FileDialog for Mono's file dialog).
        /// </summary>
        public static void On(string formType, Action<Form> answer)
        {
            if (!handlers.ContainsKey(formType)) handlers[formType] = new Queue<Action<Form>>();
            handlers[formType].Enqueue(answer);
        }

        /// <summary>
        /// Starts answering, on the scenario's thread.
        /// </summary>
        public static void Start()
        {
            timer = new Timer { Interval = 150 };
            timer.Tick += Tick;
            timer.Start();
        }

        static void Tick(object sender, EventArgs e)
        {
            // only the window on top: the one a user could use now
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            if (form == null || seen.Contains(form)) return;
            seen.Add(form);
            // Mono's file dialog is a DialogForm; scenarios register its answers under
            // "FileDialog".
            string type = form.GetType().Name == "DialogForm" ? "FileDialog" : form.GetType().Name;
            if (type == "MessageBoxForm")
                Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
            Action<Form> answer = handlers.ContainsKey(type) && handlers[type].Count > 0 ? handlers[type].Dequeue() : null;
            // A message box with no queued answer is closed so the scenario goes on. Any other
            // form with no answer stays open.
            if (answer == null && type == "MessageBoxForm") answer = f => f.Close();
            // Posted, so the answer runs after Tick has returned rather than inside it.
            if (answer != null) form.BeginInvoke(new Action(() => Answer(answer, form)));
        }

        /// <summary>
        /// The first failure of an answer: it closes every window, and the scenario fails with it.
        /// </summary>
        public static Exception Failure;

        static void Answer(Action<Form> answer, Form form)
        {
            try
            {
                answer(form);
            }
            catch (Exception ex)
            {
                // Only the first failure is kept. Closing every window ends the running message
                // loops, so the scenario returns instead of waiting on a window.
                if (Failure == null) Failure = ex;
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList()) open.Close();
            }
        }

        /// <summary>
        /// Searches depth first and returns the first match, or null when none matches. Click and
        /// ClickText then throw, and Answer records that as the failure.
        /// </summary>
        public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && match((T)c)) return (T)c;
                T found = Find(c, match);
                if (found != null) return found;
            }
            return null;
        }

        public static T Named<T>(Control parent, string name) where T : Control
        {
            return Find<T>(parent, c => c.Name == name);
        }

        public static void Click(Control parent, string name)
        {
            Named<Button>(parent, name).PerformClick();
        }

        public static void ClickText(Control parent, string text)
        {
            Find<Button>(parent, b => b.Text == text).PerformClick();
        }

        /// <summary>
        /// Picks a file in Mono's open-file dialog.
        /// </summary>
        public static void ChooseFile(Form dialog, string path)
        {
            // The path is typed into every editable combo box, because the dialog's file-name box
            // has no known name.
            foreach (ComboBox box in AllOf<ComboBox>(dialog).Where(c => c.DropDownStyle == ComboBoxStyle.DropDown))
                box.Text = path;
            ClickText(dialog, "Open");
        }

        static IEnumerable<T> AllOf<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T) yield return (T)c;
                foreach (T inner in AllOf<T>(c)) yield return inner;
            }
        }
    }
}
