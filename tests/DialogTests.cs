/*
 * Drives each dialog through the Ui helpers: show it, fill its text boxes, click buttons by their
 * labels and collect the texts of the message boxes that appear. Checks the strings each dialog
 * shows, which input closes it, and the flags it leaves set after it is disposed. The last test
 * also checks the CSV line that ResultsForm appends. StartedTest returns a start form that has
 * already been confirmed with a student, a key and the second section selected, for the stop and
 * results tests to use.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ConfigurationUi;
using StartTest;
using Xunit;

namespace CardTestLibrary.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ConfigurationFormShowsTheStringsAndDoneConfirms()
        {
            var form = new ConfigurationForm(Ui.Strings, Ui.Culture);
            Ui.Show(form);
            Ui.AssertShowsStrings(form, "GRPTITLE_TRANS", "GRPTITLE_AUTO", "CFGLABEL_Q2Q", "CFGLABEL_Q2A",
                "CFGLABEL_QTIME", "CFGLABEL_ATIME", "CFGLABEL_LANG", "BUTTON_DONE", "BUTTON_CANCEL");
            // The language list starts with the default entry alone, and that entry is selected.
            Assert.Equal(new object[] { Ui.Text("LANG_DEFAULT") }, form.LanguageComboBox.Items.Cast<object>());
            Assert.Equal(0, form.LanguageComboBox.SelectedIndex);
            // The group titled GRPTITLE_AUTO starts out disabled.
            Assert.False(Ui.All(form).OfType<GroupBox>().Single(g => g.Text == Ui.Text("GRPTITLE_AUTO")).Enabled);

            // Done sets the confirmed flag and disposes the form, and the flag can still be read
            // afterwards.
            Ui.Click(form, Ui.Text("BUTTON_DONE"));
            Assert.True(form.DialogConfirmed);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ConfigurationFormCancelLeavesItUnconfirmed()
        {
            var form = new ConfigurationForm(Ui.Strings, Ui.Culture);
            Ui.Show(form);
            Ui.Click(form, Ui.Text("BUTTON_CANCEL"));
            Assert.False(form.DialogConfirmed);
            Assert.True(form.IsDisposed);
        }
    
        [Fact]
        public void RegistrationFormRefusesAKeyAndClosesUnregisteredInTrialMode()
        {
            var form = new RegistrationForm();
            Ui.Show(form);
            form.KeyTextBox.Text = "ABCD-1234-EFGH";
            // A key the form does not accept shows a message and leaves the form open and
            // unregistered.
            Assert.Equal(new[] { "Incorrect or invalid key.  Registration was not successful" },
                Ui.Answering(() => Ui.Click(form, "Done")));
            Assert.True(form.Visible);
            Assert.False(form.IsRegistered);

            // In trial mode Done closes the form with no message, but it still does not register.
            form.IsTrialMode = true;
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "Done")));
            Assert.True(form.IsDisposed);
            Assert.False(form.IsRegistered);

            form = new RegistrationForm();
            Ui.Show(form);
            Ui.Click(form, "Cancel");
            Assert.True(form.IsDisposed);
            Assert.False(form.IsRegistered);
        }

        StartTestForm StartedTest(string student, string key)
        {
            var start = new StartTestForm(Ui.Strings, Ui.Culture);
            start.SectionComboBox.Items.AddRange(new object[] { "Capitals", "Rivers" });
            // Index 1 picks "Rivers", which later appears as the section field in the saved CSV
            // lines.
            start.SectionComboBox.SelectedIndex = 1;
            Ui.Show(start);
            start.StudentTextBox.Text = student;
            start.KeyTextBox.Text = key;
            Ui.Click(start, Ui.Text("BUTTON_START"));
            return start;
        }

        [Fact]
        public void StartTestFormNeedsAKeyOfThreeCharacters()
        {
            var form = new StartTestForm(Ui.Strings, Ui.Culture);
            Ui.Show(form);
            Ui.AssertShowsStrings(form, "TESTLBL_STUDENT", "TESTLBL_KEY", "TESTLBL_LIMIT", "TESTLBL_TESTNAME",
                "TESTCBOX_ALLOWCHG", "TESTCBOX_PERCENT", "BUTTON_START", "BUTTON_CANCEL");

            // A two-character key is refused with the MSG_NEEDKEY message and the form stays open.
            // A three-character key starts the test and disposes the form.
            form.KeyTextBox.Text = "ab";
            Assert.Equal(new[] { Ui.Text("MSG_NEEDKEY") }, Ui.Answering(() => Ui.Click(form, Ui.Text("BUTTON_START"))));
            Assert.True(form.Visible);
            Assert.False(form.StartConfirmed);

            form.KeyTextBox.Text = "abc";
            Assert.Empty(Ui.Answering(() => Ui.Click(form, Ui.Text("BUTTON_START"))));
            Assert.True(form.StartConfirmed);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void StopTestFormIsUnlockedOnlyByTheKeyGivenAtTheStart()
        {
            StartTestForm start = StartedTest("Ann", "k3y");
            var stop = new StopTestForm { ExpectedKey = start.KeyTextBox.Text };
            Ui.Show(stop);
            // Both an empty key and the same key in other letter case are refused, so the
            // comparison takes case into account.
            foreach (string wrong in new[] { "", "K3Y" })
            {
                stop.KeyTextBox.Text = wrong;
                Assert.Equal(new[] { "The key you entered is invalid" }, Ui.Answering(() => Ui.Click(stop, "Done")));
                Assert.True(stop.Visible);
                Assert.False(stop.KeyAccepted);
            }

            stop.KeyTextBox.Text = "k3y";
            Ui.Click(stop, "Done");
            Assert.True(stop.KeyAccepted);
            Assert.True(stop.IsDisposed);

            // Cancel closes the form without accepting, even when the key typed is correct.
            stop = new StopTestForm { ExpectedKey = "k3y" };
            Ui.Show(stop);
            stop.KeyTextBox.Text = "k3y";
            Ui.Click(stop, "Cancel");
            Assert.False(stop.KeyAccepted);
            Assert.True(stop.IsDisposed);
        }

        [Fact]
        public void TitleInfoFormHidesOnCloseAndShowsAgain()
        {
            var form = new TitleInfoForm();
            form.TitleNameTextBox.Text = "World Capitals";
            form.AuthorNameTextBox.Text = "A. Teacher";
            form.LongDescriptionTextBox.Text = "Capitals of the world's countries.";
            Ui.Show(form);
            // Close hides the form instead of disposing it, so the same instance can be shown
            // again with its texts intact.
            Ui.Click(form, "Close");
            Assert.False(form.Visible);
            Assert.False(form.IsDisposed);

            Ui.Show(form);
            Assert.True(form.Visible);
            var texts = Ui.All(form).Select(c => c.Text).ToList();
            Assert.Contains("World Capitals", texts);
            Assert.Contains("A. Teacher", texts);
            Assert.Contains("Capitals of the world's countries.", texts);
            form.Close();
        }

        [Fact]
        public void ResultsFormListsTheAnswersAndAppendsALineASave()
        {
            StartTestForm start = StartedTest("Ann", "abc");
            var results = new ResultsForm();
            // The number passed here is written into each saved line right after the section.
            results.SetContext(new ContainerNode(), start, 7);
            // The null entry is skipped, so only two rows appear, each holding the question, the
            // accepted answers joined with ", " and the given answer.
            results.PopulateAnswers(new[] {
                new ItemGroup("Capital of Peru", new ArrayList { "Lima" }, "Quito"),
                null,
                new ItemGroup("Capital of Bolivia", new ArrayList { "Sucre", "La Paz" }, "La Paz") });
            Ui.Show(results);
            Assert.Equal(new[] { "Capital of Peru|Lima|Quito", "Capital of Bolivia|Sucre, La Paz|La Paz" },
                results.AnswersList.Items.Cast<ListViewItem>().Select(
                    i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));

            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            try
            {
                // Typing the path into the save dialog appends one line and shows a confirmation
                // message.
                Assert.Equal(new[] { "Test Results Saved" }, Ui.Answering(() => Ui.Click(results, "Append to File"), file));
                // Clearing the student name makes the next saved line begin with "unknown"
                // instead.
                start.StudentTextBox.Text = "";
                Ui.Answering(() => Ui.Click(results, "Append to File"), file);
                // Cancelling the save dialog shows no message and adds nothing, so the file still
                // holds two lines.
                Assert.Empty(Ui.Answering(() => Ui.Click(results, "Append to File")));

                // Each answer field is quoted and holds the question, the accepted answers in
                // braces joined with " | ", and the given answer, separated by " / ". The line
                // ends with a trailing comma.
                string answers = ",7,\"Capital of Peru / {Lima} / Quito\",\"Capital of Bolivia / {Sucre | La Paz} / La Paz\",";
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                Assert.Equal(new[] { "Ann," + date + ",Rivers" + answers, "unknown," + date + ",Rivers" + answers },
                    File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
                results.Close();
            }
        }
    }
}
