using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Pelriren.Tests
{
    /// <summary>
    /// Answers the modal windows (message boxes and dialogs) that the code under test opens, so that
    /// no test waits on one. Each window takes the next answer in turn: a DialogResult closes a
    /// message box with that result, an Action&lt;Form&gt; works a dialog like a user. The text of
    /// every message box is kept in Messages.
    /// </summary>
    internal sealed class Modals : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        private readonly Queue<object> _answers;
        private readonly HashSet<Form> _seen = new HashSet<Form>();
        private readonly Timer _timer = new Timer { Interval = 50 };

        public Modals(params object[] answers)
        {
            _answers = new Queue<object>(answers);
            _timer.Tick += OnTick;
            _timer.Start();
        }

        /// <summary>
        /// Adds answers for the modal windows still to come.
        /// </summary>
        public void Answer(params object[] answers)
        {
            foreach (var answer in answers)
            {
                _answers.Enqueue(answer);
            }
        }

        /// <summary>
        /// Only the topmost modal window is answered, so a message box that a dialog shows while
        /// it loads is answered before the dialog itself. A message box takes a DialogResult and a
        /// dialog an Action; one of the other kind waits for the next window, and the window gets
        /// OK (message box) or Cancel (dialog).
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
            if (form == null || !_seen.Add(form))
            {
                return;
            }

            // Mono's message box keeps its text in this field.
            var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string;
            if (text != null)
            {
                Messages.Add(text);
            }

            object answer = text != null ? DialogResult.OK : DialogResult.Cancel;
            if (_answers.Count > 0 && (_answers.Peek() is Action<Form>) == (text == null))
            {
                answer = _answers.Dequeue();
            }

            // Posted, so that a dialog the answer opens runs outside this tick. An answer that
            // fails closes the window and leaves its error among the messages.
            form.BeginInvoke((Action)(() =>
            {
                try
                {
                    if (answer is Action<Form> act)
                    {
                        act(form);
                    }
                    else
                    {
                        form.DialogResult = (DialogResult)answer;
                    }
                }
                catch (Exception ex)
                {
                    Messages.Add("Answer failed: " + ex);
                    form.DialogResult = DialogResult.Cancel;
                }
            }));
        }

        public void Dispose()
        {
            _timer.Dispose();
            // The programs leave some closed dialogs undisposed. Left to the finalizer at the
            // runner's exit, Mono's drawing library is gone by then and the process crashes.
            foreach (var form in _seen)
            {
                form.Dispose();
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
