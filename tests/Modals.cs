using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Pelriren.Tests
{
    /// <summary>
    /// Answers the modal windows (message boxes and dialogs) that the code under test opens, so that
    /// no test waits on one. Each modal window takes the next answer in turn: a DialogResult closes
    /// it with that result, an Action&lt;Form&gt; works it like a user. With no answer left a
    /// message box is closed with OK and any other dialog with Cancel. The text of every message
    /// box is kept in Messages.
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

        private void OnTick(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible || !form.Modal || !_seen.Add(form))
                {
                    continue;
                }

                // Mono's message box keeps its text in this field.
                var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string;
                if (text != null)
                {
                    Messages.Add(text);
                }

                var answer = _answers.Count > 0 ? _answers.Dequeue() : (text != null ? DialogResult.OK : DialogResult.Cancel);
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
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
