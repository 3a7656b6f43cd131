using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CardTestLibrary.Tests
{
    /// <summary>
    /// Drives the dialogs as a user would under Mono: finds controls by their text, and answers
    /// the modal boxes that an action opens from a timer on the same UI thread.
    /// </summary>
    static class Ui
    {
        public static readonly ResourceManager Strings =
            new ResourceManager("ConfigurationUi.Strings", typeof(ConfigurationUi.ConfigurationForm).Assembly);
        public static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        public static string Text(string key) { return Strings.GetString(key, Culture); }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in All(child))
                    yield return inner;
            }
        }

        public static void AssertShowsStrings(Control form, params string[] keys)
        {
            var texts = All(form).Select(c => c.Text).ToList();
            foreach (string key in keys)
                Assert.Contains(Text(key), texts);
        }

        public static void Show(Form form)
        {
            form.Show();
            Application.DoEvents();
        }

        public static void Click(Form form, string buttonText)
        {
            All(form).OfType<Button>().Single(b => b.Text == buttonText).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the action while a timer closes each message box that it shows, and returns their
        /// messages. A save dialog gets savePath typed into its file name and Save pressed, or Cancel when it is null.
        /// </summary>
        public static List<string> Answering(Action action, string savePath = null)
        {
            var messages = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    Button save = All(open).OfType<Button>().FirstOrDefault(b => b.Text == "Save");
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(open));
                        open.Close();
                    }
                    else if (save != null && savePath != null)
                    {
                        All(open).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = savePath;
                        save.PerformClick();
                    }
                    else if (save != null)
                        All(open).OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return messages;
        }
    }
}
