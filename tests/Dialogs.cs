using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests drive forms and their modal dialogs on one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SOLRAVIK.Tests
{
    // Answers the modal dialogs that an action opens: a WinForms Timer ticks inside their modal loop,
    // records each dialog's text and clicks the button named by the next answer (else OK).
    static class Dialogs
    {
        public static List<string> Answer(Action action, params string[] answers)
        {
            List<string> texts = new List<string>();
            Queue<string> queue = new Queue<string>(answers);
            List<Form> answered = new List<Form>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    Form[] forms = new Form[Application.OpenForms.Count];
                    ((ICollection)Application.OpenForms).CopyTo(forms, 0);
                    foreach (Form form in forms)
                    {
                        if (!form.Modal || answered.Contains(form))
                            continue;
                        answered.Add(form);
                        FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        texts.Add(message != null ? (string)message.GetValue(form) : form.Text);
                        string answer = queue.Count > 0 ? queue.Dequeue() : "OK";
                        foreach (Control control in form.Controls)
                            if (control is Button && control.Text == answer)
                                ((Button)control).PerformClick();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }
}
