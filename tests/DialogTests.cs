using System.Linq;
using System.Windows.Forms;
using ConfigurationUi;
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
            var texts = Ui.All(form).Select(c => c.Text).ToList();
            foreach (string key in new[] { "GRPTITLE_TRANS", "GRPTITLE_AUTO", "CFGLABEL_Q2Q", "CFGLABEL_Q2A",
                "CFGLABEL_QTIME", "CFGLABEL_ATIME", "CFGLABEL_LANG", "BUTTON_DONE", "BUTTON_CANCEL" })
                Assert.Contains(Ui.Text(key), texts);
            Assert.Equal(new object[] { Ui.Text("LANG_DEFAULT") }, form.LanguageComboBox.Items.Cast<object>());
            Assert.Equal(0, form.LanguageComboBox.SelectedIndex);
            Assert.False(Ui.All(form).OfType<GroupBox>().Single(g => g.Text == Ui.Text("GRPTITLE_AUTO")).Enabled);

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
    }
}
