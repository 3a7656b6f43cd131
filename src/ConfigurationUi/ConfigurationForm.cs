/*
 * Shows a fixed-size settings dialog whose label and button texts come from the ResourceManager
 * and CultureInfo passed to the constructor. The constructor builds the controls through
 * InitializeComponent, then sets their texts. It also seeds the language list with a single
 * default entry and disables the automatic-timing group. After the form closes, callers read the
 * public combo boxes and DialogConfirmed: Done sets the flag true, Cancel sets it false, and each
 * closes the form.
 */
namespace ConfigurationUi
{
    using System;
    using System.Reflection;
    using System.Globalization;
    using System.Resources;

    public class ConfigurationForm : System.Windows.Forms.Form
    {
        public System.Windows.Forms.ComboBox QuestionTimeComboBox;
        private System.Windows.Forms.Label questionTimeLabel;
        private System.Windows.Forms.Label questionToAnswerLabel;
        public System.Windows.Forms.ComboBox QuestionToAnswerComboBox;
        private System.Windows.Forms.Label questionToQuestionLabel;
        public System.Windows.Forms.ComboBox AnswerTimeComboBox;
        private System.Windows.Forms.Label answerTimeLabel;
        private System.Windows.Forms.GroupBox translationGroupBox;
        private System.Windows.Forms.GroupBox autoGroupBox;
        private System.Windows.Forms.Button doneButton;
        public System.Windows.Forms.ComboBox QuestionToQuestionComboBox;
        private System.Resources.ResourceManager resourceManager;
        private System.Windows.Forms.Label languageLabel;
        public System.Windows.Forms.ComboBox LanguageComboBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Globalization.CultureInfo culture;

        /// <summary>
        /// Starts false, so on a fresh form, closing through the title bar instead of a button
        /// leaves it false.
        /// </summary>
        public bool DialogConfirmed = false;

        public ConfigurationForm(ResourceManager mgr, CultureInfo info)
        {
            resourceManager = mgr;
            culture = info;
            // Creates every control, so it must run before any of the Text assignments below,
            // which would otherwise dereference null fields.
            InitializeComponent();

            // Set control's default text
            translationGroupBox.Text = resourceManager.GetString(
                    "GRPTITLE_TRANS", culture);
            autoGroupBox.Text = resourceManager.GetString(
                    "GRPTITLE_AUTO", culture);
            questionToQuestionLabel.Text = resourceManager.GetString(
                    "CFGLABEL_Q2Q", culture);
            languageLabel.Text = resourceManager.GetString(
                    "CFGLABEL_LANG", culture);
            questionToAnswerLabel.Text  = resourceManager.GetString(
                    "CFGLABEL_Q2A", culture);
            questionTimeLabel.Text = resourceManager.GetString(
                    "CFGLABEL_QTIME", culture);
            answerTimeLabel.Text = resourceManager.GetString(
                    "CFGLABEL_ATIME", culture);
            doneButton.Text = resourceManager.GetString(
                    "BUTTON_DONE", culture);
            cancelButton.Text = resourceManager.GetString(
                    "BUTTON_CANCEL", culture);

            LanguageComboBox.Items.Add(resourceManager.GetString(
                        "LANG_DEFAULT", culture));

            // The resource name must match a stream embedded in the running assembly.
            Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().
                GetManifestResourceStream("flashdt.dtlogo.ico"));

            // The timing group, its labels and its boxes all start disabled; the group box is
            // private and nothing in this class enables it again.
            answerTimeLabel.Enabled = false;
            questionTimeLabel.Enabled = false;
            QuestionTimeComboBox.Enabled = false;
            AnswerTimeComboBox.Enabled = false;
            autoGroupBox.Enabled = false;

            // Index 0 is the default-language entry added just above; setting it before that Add
            // would throw because the list would still be empty.
            LanguageComboBox.SelectedIndex = 0;
        }

        protected override void Dispose(
                bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new 
                System.Resources.ResourceManager(typeof(ConfigurationForm)); 
            this.QuestionTimeComboBox = new System.Windows.Forms.ComboBox();
            this.questionTimeLabel = new System.Windows.Forms.Label();
            this.questionToAnswerLabel = new System.Windows.Forms.Label();
            this.QuestionToAnswerComboBox = new System.Windows.Forms.ComboBox();
            this.questionToQuestionLabel = new System.Windows.Forms.Label();
            this.QuestionToQuestionComboBox = new System.Windows.Forms.ComboBox();
            this.doneButton = new System.Windows.Forms.Button();
            this.AnswerTimeComboBox = new System.Windows.Forms.ComboBox();
            this.answerTimeLabel = new System.Windows.Forms.Label();
            this.translationGroupBox = new System.Windows.Forms.GroupBox();
            this.autoGroupBox = new System.Windows.Forms.GroupBox();
            this.languageLabel = new System.Windows.Forms.Label();
            this.LanguageComboBox = new System.Windows.Forms.ComboBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.translationGroupBox.SuspendLayout();
            this.autoGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // displayTimeComboBox
            // 
            this.QuestionTimeComboBox.Location = new System.Drawing.Point(224, 24);
            this.QuestionTimeComboBox.Name = "displayTimeComboBox";
            this.QuestionTimeComboBox.Size = new System.Drawing.Size(88, 21);
            this.QuestionTimeComboBox.TabIndex = 4;
            // 
            // label5
            // 
            this.questionTimeLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.questionTimeLabel.Location = new System.Drawing.Point(8, 24);
            this.questionTimeLabel.Name = "label5";
            this.questionTimeLabel.Size = new System.Drawing.Size(200, 20);
            this.questionTimeLabel.TabIndex = 4;

            // 
            // label3
            // 
            this.questionToAnswerLabel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.questionToAnswerLabel.Location = new System.Drawing.Point(8, 56);
            this.questionToAnswerLabel.Name = "label3";
            this.questionToAnswerLabel.Size = new System.Drawing.Size(160, 20);
            this.questionToAnswerLabel.TabIndex = 5;
            // 
            // q2aComboBox
            // 
            this.QuestionToAnswerComboBox.Location = new System.Drawing.Point(176, 56);
            this.QuestionToAnswerComboBox.Name = "q2aComboBox";
            this.QuestionToAnswerComboBox.Size = new System.Drawing.Size(136, 21);
            this.QuestionToAnswerComboBox.TabIndex = 2;
            // 
            // label1
            // 
            this.questionToQuestionLabel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.questionToQuestionLabel.Location = new System.Drawing.Point(8, 24);
            this.questionToQuestionLabel.Name = "label1";
            this.questionToQuestionLabel.Size = new System.Drawing.Size(160, 20);
            this.questionToQuestionLabel.TabIndex = 7;
            // 
            // q2qComboBox
            // 
            this.QuestionToQuestionComboBox.Location = new System.Drawing.Point(176, 24);
            this.QuestionToQuestionComboBox.Name = "q2qComboBox";
            this.QuestionToQuestionComboBox.Size = new System.Drawing.Size(136, 21);
            this.QuestionToQuestionComboBox.TabIndex = 1;
            // 
            // closeButton
            // 
            this.doneButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.doneButton.Location = new System.Drawing.Point(8, 256);
            this.doneButton.Name = "closeButton";
            this.doneButton.Size = new System.Drawing.Size(56, 23);
            this.doneButton.TabIndex = 8;
            this.doneButton.Click += new System.EventHandler(this.DoneButtonClick);
            // 
            // displayAnswerComboBox
            // 
            this.AnswerTimeComboBox.Location = new System.Drawing.Point(224, 56);
            this.AnswerTimeComboBox.Name = "displayAnswerComboBox";
            this.AnswerTimeComboBox.Size = new System.Drawing.Size(88, 21);
            this.AnswerTimeComboBox.TabIndex = 5;
            // 
            // label4
            // 
            this.answerTimeLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.answerTimeLabel.Location = new System.Drawing.Point(8, 56);
            this.answerTimeLabel.Name = "label4";
            this.answerTimeLabel.Size = new System.Drawing.Size(200, 20);
            this.answerTimeLabel.TabIndex = 11;

            // 
            // groupBoxTranslation
            // 
            this.translationGroupBox.Controls.Add(this.questionToAnswerLabel);
            this.translationGroupBox.Controls.Add(this.QuestionToAnswerComboBox);
            this.translationGroupBox.Controls.Add(this.QuestionToQuestionComboBox);
            this.translationGroupBox.Controls.Add(this.questionToQuestionLabel);
            this.translationGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.translationGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.translationGroupBox.Location = new System.Drawing.Point(8, 8);
            this.translationGroupBox.Name = "groupBox1";
            this.translationGroupBox.Size = new System.Drawing.Size(320, 96);
            this.translationGroupBox.TabIndex = 0;
            this.translationGroupBox.TabStop = false;
            // 
            // groupBoxAuto
            // 
            this.autoGroupBox.Controls.Add(this.QuestionTimeComboBox);
            this.autoGroupBox.Controls.Add(this.AnswerTimeComboBox);
            this.autoGroupBox.Controls.Add(this.answerTimeLabel);
            this.autoGroupBox.Controls.Add(this.questionTimeLabel);
            this.autoGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.autoGroupBox.Location = new System.Drawing.Point(8, 112);
            this.autoGroupBox.Name = "groupBox2";
            this.autoGroupBox.Size = new System.Drawing.Size(320, 88);
            this.autoGroupBox.TabIndex = 3;
            this.autoGroupBox.TabStop = false;
            // 
            // label2
            // 
            this.languageLabel.Location = new System.Drawing.Point(16, 216);
            this.languageLabel.Name = "label2";
            this.languageLabel.Size = new System.Drawing.Size(152, 23);
            this.languageLabel.TabIndex = 15;
            // 
            // languageComboBox
            // 
            this.LanguageComboBox.Location = new System.Drawing.Point(176, 216);
            this.LanguageComboBox.Name = "languageComboBox";
            this.LanguageComboBox.Size = new System.Drawing.Size(152, 21);
            this.LanguageComboBox.TabIndex = 7;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(264, 256);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(64, 23);
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // ConfigForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(338, 288);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.LanguageComboBox);
            this.Controls.Add(this.languageLabel);
            this.Controls.Add(this.autoGroupBox);
            this.Controls.Add(this.translationGroupBox);
            this.Controls.Add(this.doneButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configure";
            this.translationGroupBox.ResumeLayout(false);
            this.autoGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The cancel button has no DialogResult of its own, so callers tell the two buttons apart
        /// by this flag.
        /// </summary>
        private void CancelButtonClick(
                object sender, System.EventArgs e)
        {
            DialogConfirmed = false;
            this.Close();
        }

        /// <summary>
        /// Because doneButton.DialogResult is OK, a modal ShowDialog also returns OK after this
        /// click, in addition to the flag.
        /// </summary>
        private void DoneButtonClick(
                object sender, System.EventArgs e)
        {
            DialogConfirmed = true;
            this.Close();
        }
    }
}
