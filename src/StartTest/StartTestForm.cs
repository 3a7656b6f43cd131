/*
 * Collects the settings for starting a test: student name, key, time limit, test section and the
 * option check boxes. The constructor takes a resource manager and a culture, and uses them to
 * fill in the label and button texts. The Start button requires a key of at least three
 * characters, sets StartConfirmed and closes the form. The caller then reads the public controls
 * and fields. The Cancel button carries DialogResult.Cancel, so it closes a modal dialog without
 * setting StartConfirmed.
 */
namespace StartTest 
{
	using System;
	using System.Drawing;
	using System.Text;
	using System.Reflection;
	using System.Windows.Forms;
    using System.ComponentModel;
	using System.Security.Cryptography;

	/// <summary>
	/// Form that collects the settings for starting a test
	/// </summary>
	public class StartTestForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Receives the key text at the moment a Start press is accepted.
        /// </summary>
        private string enteredKey;

		// Form fields
		public System.Windows.Forms.TextBox KeyTextBox;
		private System.Windows.Forms.Label limitLabel;
		public System.Windows.Forms.ComboBox HoursComboBox;
		public System.Windows.Forms.ComboBox MinutesComboBox;
		public System.Windows.Forms.Button StartButton;
 		public System.Windows.Forms.CheckBox AllowAnswerChangeCheckBox;
		public System.Windows.Forms.CheckBox ShowPercentCheckBox;
		private System.Windows.Forms.Label sectionLabel;
		public System.Windows.Forms.ComboBox SectionComboBox;
		private System.Windows.Forms.Label studentLabel;
		public System.Windows.Forms.TextBox StudentTextBox;
		private System.Windows.Forms.Label keyLabel;
		/// <summary>
		/// Remains false unless a Start press passes the key-length check, so a Cancel press or
		/// closing the window leaves it false.
		/// </summary>
		public bool StartConfirmed = false;
		private System.Windows.Forms.GroupBox optionsGroupBox;
		private System.Windows.Forms.GroupBox detailsGroupBox;
		private  System.Windows.Forms.Button cancelButton;
		public bool RandomizeQuestions;
        private System.Resources.ResourceManager resourceManager;

        public System.Windows.Forms.CheckBox RandomizeCheckBox;

        System.Globalization.CultureInfo cultureInfo;

		/// <summary>
		/// Initializes the new test form
		/// </summary>
		public StartTestForm( System.Resources.ResourceManager resources, System.Globalization.CultureInfo culture )
		{
            // Kept in fields because StartButtonClick uses them later to look up its error
            // message.
            resourceManager = resources;
            cultureInfo = culture;

			// The controls must exist before the resource strings below are assigned to them.
			InitializeComponent();

            // Initialize strings from resources
            this.studentLabel.Text = resourceManager.GetString( "TESTLBL_STUDENT", cultureInfo);
            this.keyLabel.Text = resourceManager.GetString( "TESTLBL_KEY", cultureInfo);
            this.limitLabel.Text = resourceManager.GetString( "TESTLBL_LIMIT", cultureInfo);
			this.sectionLabel.Text = resourceManager.GetString( "TESTLBL_TESTNAME", cultureInfo);
            this.AllowAnswerChangeCheckBox.Text = resourceManager.GetString( "TESTCBOX_ALLOWCHG", cultureInfo);
            this.ShowPercentCheckBox.Text = resourceManager.GetString( "TESTCBOX_PERCENT", cultureInfo);
            // RandomizeCheckBox is not given a resource string here, so it keeps the text
            // "Randomize" set in InitializeComponent.
            this.StartButton.Text = resourceManager.GetString( "BUTTON_START", cultureInfo);
            this.cancelButton.Text = resourceManager.GetString( "BUTTON_CANCEL", cultureInfo);

            this.Icon = new Icon( Assembly.GetExecutingAssembly().GetManifestResourceStream("flashdt.dtlogo.ico"));

            // The time-limit and answer-change controls start disabled, and this form adds no
            // items to the hours or minutes combo boxes.
            this.AllowAnswerChangeCheckBox.Enabled = false;
            this.HoursComboBox.Enabled = false;
            this.MinutesComboBox.Enabled = false;
			this.limitLabel.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StartTestForm));
			this.KeyTextBox = new System.Windows.Forms.TextBox();
			this.keyLabel = new System.Windows.Forms.Label();
			this.limitLabel = new System.Windows.Forms.Label();
			this.HoursComboBox = new System.Windows.Forms.ComboBox();
			this.MinutesComboBox = new System.Windows.Forms.ComboBox();
			this.StartButton = new System.Windows.Forms.Button();
			this.AllowAnswerChangeCheckBox = new System.Windows.Forms.CheckBox();
			this.ShowPercentCheckBox = new System.Windows.Forms.CheckBox();
			this.sectionLabel = new System.Windows.Forms.Label();
			this.SectionComboBox = new System.Windows.Forms.ComboBox();
			this.studentLabel = new System.Windows.Forms.Label();
			this.StudentTextBox = new System.Windows.Forms.TextBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.optionsGroupBox = new System.Windows.Forms.GroupBox();
			this.detailsGroupBox = new System.Windows.Forms.GroupBox();
			this.RandomizeCheckBox = new System.Windows.Forms.CheckBox();
			this.optionsGroupBox.SuspendLayout();
			this.detailsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// keyTextBox
			// 
			this.KeyTextBox.Location = new System.Drawing.Point(152, 56);
			this.KeyTextBox.Name = "keyTextBox";
			this.KeyTextBox.Size = new System.Drawing.Size(120, 20);
			this.KeyTextBox.TabIndex = 2;
			this.KeyTextBox.Text = "";
			// 
			// label1
			// 
			this.keyLabel.Location = new System.Drawing.Point(8, 56);
			this.keyLabel.Name = "label1";
			this.keyLabel.Size = new System.Drawing.Size(136, 23);
			this.keyLabel.TabIndex = 11;
			// 
			// label2
			// 
			this.limitLabel.Location = new System.Drawing.Point(8, 88);
			this.limitLabel.Name = "label2";
			this.limitLabel.Size = new System.Drawing.Size(136, 23);
			this.limitLabel.TabIndex = 10;
			// 
			// hrComboBox
			// 
			this.HoursComboBox.Location = new System.Drawing.Point(152, 88);
			this.HoursComboBox.Name = "hrComboBox";
			this.HoursComboBox.Size = new System.Drawing.Size(56, 21);
			this.HoursComboBox.TabIndex = 3;
			// 
			// minComboBox
			// 
			this.MinutesComboBox.Location = new System.Drawing.Point(216, 88);
			this.MinutesComboBox.Name = "minComboBox";
			this.MinutesComboBox.Size = new System.Drawing.Size(56, 21);
			this.MinutesComboBox.TabIndex = 4;
			// 
			// startButton
			// 
			this.StartButton.Location = new System.Drawing.Point(8, 296);
			this.StartButton.Name = "startButton";
			this.StartButton.Size = new System.Drawing.Size(56, 23);
			this.StartButton.TabIndex = 10;
			this.StartButton.Click += new System.EventHandler(this.StartButtonClick);
			// 
			// ansChgCheckBox
			// 
			this.AllowAnswerChangeCheckBox.Location = new System.Drawing.Point(16, 16);
			this.AllowAnswerChangeCheckBox.Name = "ansChgCheckBox";
			this.AllowAnswerChangeCheckBox.Size = new System.Drawing.Size(256, 20);
			this.AllowAnswerChangeCheckBox.TabIndex = 7;
			// 
			// showPercentCheckBox
			// 
			this.ShowPercentCheckBox.Location = new System.Drawing.Point(16, 48);
			this.ShowPercentCheckBox.Name = "showPercentCheckBox";
			this.ShowPercentCheckBox.Size = new System.Drawing.Size(256, 20);
			this.ShowPercentCheckBox.TabIndex = 8;
			// 
			// label3
			// 
			this.sectionLabel.Location = new System.Drawing.Point(8, 120);
			this.sectionLabel.Name = "label3";
			this.sectionLabel.Size = new System.Drawing.Size(136, 23);
			this.sectionLabel.TabIndex = 3;
			// 
			// sectionComboBox
			// 
			this.SectionComboBox.Location = new System.Drawing.Point(152, 120);
			this.SectionComboBox.Name = "sectionComboBox";
			this.SectionComboBox.Size = new System.Drawing.Size(120, 21);
			this.SectionComboBox.TabIndex = 5;
			// 
			// label4
			// 
			this.studentLabel.Location = new System.Drawing.Point(8, 24);
			this.studentLabel.Name = "label4";
			this.studentLabel.Size = new System.Drawing.Size(136, 20);
			this.studentLabel.TabIndex = 1;
			// 
			// studenttextBox
			// 
			this.StudentTextBox.Location = new System.Drawing.Point(152, 24);
			this.StudentTextBox.Name = "studenttextBox";
			this.StudentTextBox.Size = new System.Drawing.Size(120, 20);
			this.StudentTextBox.TabIndex = 1;
			this.StudentTextBox.Text = "";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(232, 296);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(64, 23);
			this.cancelButton.TabIndex = 11;
			// 
			// groupBox1
			// 
			this.optionsGroupBox.Controls.Add(this.RandomizeCheckBox);
			this.optionsGroupBox.Controls.Add(this.ShowPercentCheckBox);
			this.optionsGroupBox.Controls.Add(this.AllowAnswerChangeCheckBox);
			this.optionsGroupBox.Location = new System.Drawing.Point(8, 168);
			this.optionsGroupBox.Name = "groupBox1";
			this.optionsGroupBox.Size = new System.Drawing.Size(288, 112);
			this.optionsGroupBox.TabIndex = 6;
			this.optionsGroupBox.TabStop = false;
			
			// 
			// groupBox2
			// 
			this.detailsGroupBox.Controls.Add(this.MinutesComboBox);
			this.detailsGroupBox.Controls.Add(this.HoursComboBox);
			this.detailsGroupBox.Controls.Add(this.limitLabel);
			this.detailsGroupBox.Controls.Add(this.keyLabel);
			this.detailsGroupBox.Controls.Add(this.KeyTextBox);
			this.detailsGroupBox.Controls.Add(this.StudentTextBox);
			this.detailsGroupBox.Controls.Add(this.studentLabel);
			this.detailsGroupBox.Controls.Add(this.SectionComboBox);
			this.detailsGroupBox.Controls.Add(this.sectionLabel);
			this.detailsGroupBox.Location = new System.Drawing.Point(8, 8);
			this.detailsGroupBox.Name = "groupBox2";
			this.detailsGroupBox.Size = new System.Drawing.Size(288, 152);
			this.detailsGroupBox.TabIndex = 0;
			this.detailsGroupBox.TabStop = false;
			
			// 
			// randomizeCheckbox
			// 
			this.RandomizeCheckBox.Location = new System.Drawing.Point(16, 80);
			this.RandomizeCheckBox.Name = "randomizeCheckBox";
			this.RandomizeCheckBox.Size = new System.Drawing.Size(256, 24);
			this.RandomizeCheckBox.TabIndex = 9;
			this.RandomizeCheckBox.Text = "Randomize";
			// 
			// StartTestForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(302, 324);
			this.Controls.Add(this.detailsGroupBox);
			this.Controls.Add(this.optionsGroupBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.StartButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TestForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Start Test";
			this.optionsGroupBox.ResumeLayout(false);
			this.detailsGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Validates and processes the start button press
		/// </summary>
		/// <param name="sender">object that sent this (unused)</param>
		/// <param name="e">arguments</param>
		private void StartButtonClick(object sender, System.EventArgs e)
		{ 
			// The key needs at least three characters, so "ab" shows the MSG_NEEDKEY message and
			// "abc" is accepted. The length has no upper limit and the characters are not checked.
			if ( this.KeyTextBox.Text.Length < 3 )
			{
				MessageBox.Show( this.resourceManager.GetString("MSG_NEEDKEY", cultureInfo), "Start Test", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop );
				return ;
			}
			this.enteredKey = this.KeyTextBox.Text;
			// Set before Close so that the caller sees it once the dialog returns.
			this.StartConfirmed = true;
			this.Close();
		}
	}
}
