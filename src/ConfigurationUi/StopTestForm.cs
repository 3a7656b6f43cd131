/*
 * Shows a dialog that asks for the key that was given when the test started before the test can be
 * stopped. The caller sets ExpectedKey before showing the form and reads KeyAccepted after the
 * form closes. Done compares the typed text with ExpectedKey and keeps the form open on a
 * mismatch. Cancel closes the form with KeyAccepted false.
 */
namespace ConfigurationUi {
	using System;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
    using System.ComponentModel;
	using System.Security.Cryptography;

	/// <summary>
	/// Summary description for StopTestForm.
	/// </summary>
	public class StopTestForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox KeyTextBox;
		private  System.Windows.Forms.TextBox messageTextBox;
		private  System.Windows.Forms.Button doneButton;
		private  System.Windows.Forms.Button cancelButton;
		private  System.Windows.Forms.GroupBox keyGroupBox;
		/// <summary>
		/// Must be set before Done is pressed; while it is null, every Done press is rejected.
		/// </summary>
		public string ExpectedKey;
		/// <summary>
		/// Only a matching Done press sets this to true; Cancel or closing the window leaves it
		/// false.
		/// </summary>
		public bool KeyAccepted = false;

		/// <summary>
		/// Initializes the stop test form
		/// </summary>
		public StopTestForm()
		{
			InitializeComponent();
		    // Replaces the icon that InitializeComponent loaded from the form's own resources.
		    this.Icon = new Icon( Assembly.GetExecutingAssembly().GetManifestResourceStream("flashdt.dtlogo.ico"));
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StopTestForm));
			this.KeyTextBox = new System.Windows.Forms.TextBox();
			this.messageTextBox = new System.Windows.Forms.TextBox();
			this.doneButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.keyGroupBox = new System.Windows.Forms.GroupBox();
			this.keyGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// keyTextBox
			// 
			this.KeyTextBox.Location = new System.Drawing.Point(24, 24);
			this.KeyTextBox.Name = "keyTextBox";
			this.KeyTextBox.Size = new System.Drawing.Size(176, 20);
			this.KeyTextBox.TabIndex = 0;
			this.KeyTextBox.Text = "";
			// 
			// textBox1
			// 
			this.messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.messageTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.messageTextBox.Location = new System.Drawing.Point(16, 16);
			this.messageTextBox.Multiline = true;
			this.messageTextBox.Name = "textBox1";
			this.messageTextBox.ReadOnly = true;
			this.messageTextBox.Size = new System.Drawing.Size(264, 72);
			this.messageTextBox.TabIndex = 2;
			this.messageTextBox.TabStop = false;
			this.messageTextBox.Text = "To stop this test, you must enter the key that you originally provided when you s" +
				"tarted the test";
			// 
			// doneButton
			// 
			this.doneButton.Location = new System.Drawing.Point(8, 184);
			this.doneButton.Name = "doneButton";
			this.doneButton.TabIndex = 3;
			this.doneButton.Text = "Done";
			this.doneButton.Click += new System.EventHandler(this.DoneButtonClick);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(208, 184);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            this.keyGroupBox.Controls.Add(this.KeyTextBox);
			this.keyGroupBox.Location = new System.Drawing.Point(32, 104);
			this.keyGroupBox.Name = "groupBox1";
			this.keyGroupBox.Size = new System.Drawing.Size(224, 56);
			this.keyGroupBox.TabIndex = 5;
			this.keyGroupBox.TabStop = false;
			this.keyGroupBox.Text = "Unlock Key";
			// 
			// StopTestForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 214);
			this.Controls.Add(this.keyGroupBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.doneButton);
			this.Controls.Add(this.messageTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "StopTestForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Stop Test";
			this.keyGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Processes done button press
		/// </summary>
		/// <param name="sender">object that sent this (unused)</param>
		/// <param name="e">arguments (unused)</param>
		private void DoneButtonClick(object sender, System.EventArgs e)
		{
			// Equals is an exact, case-sensitive comparison, so typing "abc" when the expected key
			// is "ABC" is rejected.
			if ( this.KeyTextBox.Text.Length == 0 || this.ExpectedKey == null || 
				! this.KeyTextBox.Text.Equals( this.ExpectedKey ) )
			{
				MessageBox.Show ( "The key you entered is invalid" , "Stop Test", 
					MessageBoxButtons.OK, MessageBoxIcon.Stop );
				// Returns without closing, so the user can retry.
				return;
			}
			// Set before Close so that a caller reading it after the dialog returns sees the
			// result.
			this.KeyAccepted = true;
			Close();
		}

		/// <summary>
		/// Processes cancel button press
		/// </summary>
		/// <param name="sender">object that sent this (unused)</param>
		/// <param name="e">arguments (unused)</param>
		private void CancelButtonClick(object sender, System.EventArgs e)
		{
			this.KeyAccepted = false;
			Close();
		}
	}
}
