/*
 * Runs the library's dialogs in order, as a host program would. The configuration dialog comes
 * first, then the start dialog with a section list the host fills in, then the stop dialog
 * unlocked by the key typed at the start, then the results. Each stage after the start dialog runs
 * only when the one before it was confirmed, and an early return ends the run. One resource
 * manager and one culture are built here and handed to every dialog that takes them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using ConfigurationUi;
using StartTest;

namespace CardTestExample
{
    /// <summary>
    /// Plays the host program's part for the library's dialogs, once: configuration, the start of
    /// a test, its stop with the key given at the start, and the results.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The strings are looked up in the assembly that holds ConfigurationForm, so this
            // works from outside that assembly.
            ResourceManager strings = new ResourceManager("ConfigurationUi.Strings", typeof(ConfigurationForm).Assembly);
            CultureInfo culture = CultureInfo.CurrentUICulture;

            new ConfigurationForm(strings, culture).ShowDialog();

            StartTestForm start = new StartTestForm(strings, culture);
            // The items are added and the first one selected before the dialog opens, so a section
            // is already chosen when the start dialog appears.
            start.SectionComboBox.Items.AddRange(new object[] { "Capitals", "Rivers" });
            start.SectionComboBox.SelectedIndex = 0;
            start.ShowDialog();
            if (!start.StartConfirmed)
                return;

            StopTestForm stop = new StopTestForm();
            // The start form has closed by now, but its key box still holds the typed text, and
            // that text becomes the only key the stop dialog accepts.
            stop.ExpectedKey = start.KeyTextBox.Text;
            stop.ShowDialog();
            if (!stop.KeyAccepted)
                return;

            ItemGroup[] answers = {
                new ItemGroup("Capital of France", new ArrayList { "Paris" }, "Paris"),
                new ItemGroup("Capital of Australia", new ArrayList { "Canberra" }, "Sydney"),
                new ItemGroup("Capital of Bolivia", new ArrayList { "Sucre", "La Paz" }, "La Paz")
            };
            ResultsForm results = new ResultsForm();
            // The start form is passed in so the results can read the student and section entered
            // there.
            results.SetContext(new ContainerNode(), start, 2);
            results.StudentLabel.Text = start.StudentTextBox.Text;
            // The score is set by hand and matches the answers below: the second question's given
            // answer is not among its accepted ones, while the other two are.
            results.ScoreLabel.Text = "2 of 3";
            results.PopulateAnswers(answers);
            results.ShowDialog();
        }
    }
}
