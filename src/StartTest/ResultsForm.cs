/*
 * Shows the results of a finished test and can append them as one CSV line to a file the user
 * picks. Callers hand in the start form and score through SetContext, then the answer groups
 * through PopulateAnswers. The save handler reads all three, so both calls must come before the
 * user saves. Each non-null group becomes one list row and one quoted CSV field, and CsvText
 * escapes the text that goes into each line.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace StartTest
{
	/// <summary>
	/// Summary description for ResultsForm.
	/// </summary>
	public class ResultsForm : System.Windows.Forms.Form
	{
		// Data Variables
		ConfigurationUi.ContainerNode container;
		/// <summary>
		/// The save handler reads the student text box and the selected section from this form, so
		/// it must be set before saving.
		/// </summary>
		StartTestForm startForm;
		int score;
		ConfigurationUi.ItemGroup[] answers;

		public System.Windows.Forms.ListView AnswersList;
		public Label ScoreLabel;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.GroupBox scoreGroupBox;
		private System.Windows.Forms.ColumnHeader questionColumn;
		private System.Windows.Forms.ColumnHeader correctColumn;
		private System.Windows.Forms.ColumnHeader givenColumn;
		private System.Windows.Forms.GroupBox studentGroupBox;
		public Label StudentLabel;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Panel listPanel;
		private System.Windows.Forms.Panel buttonPanel;

		public ResultsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This runs after InitializeComponent, so it replaces the icon the designer loaded
			// from resources.
			this.Icon = new System.Drawing.Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("flashdt.dtlogo.ico"));
			// Saving stays off until PopulateAnswers has stored the answers the save handler loops
			// over.
			saveButton.Enabled = false;

		}

		/// <summary>
		/// Only stores the values; nothing on screen changes here, and the score is written to the
		/// CSV unchanged.
		/// </summary>
		public void SetContext(ConfigurationUi.ContainerNode containerNode, StartTestForm testForm, int testScore)
		{
			container = containerNode;
			startForm = testForm;
			score = testScore;
		}

		/// <summary>
		/// Clearing the list first means a repeated call replaces the rows instead of adding to
		/// them; null entries get no row.
		/// </summary>
		public void PopulateAnswers(ConfigurationUi.ItemGroup[] groups)
		{
			answers = groups;
			saveButton.Enabled = true;
			AnswersList.Items.Clear();
			for(int i=0;i<groups.Length;i++)
				if(groups[i] != null)
				{
					ListViewItem lvItem = new ListViewItem(groups[i].Name);
					string ansString = "";

					foreach(string ss in groups[i].Items)
						ansString += ss + ", ";
					// Drops the trailing ", " so items "a" and "b" give "a, b, " and then "a, b".
					ansString = ansString.Substring(0,ansString.Length-2);

					lvItem.SubItems.Add(ansString);
					lvItem.SubItems.Add(groups[i].Location);
					AnswersList.Items.Add(lvItem);
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ResultsForm));
			this.AnswersList = new System.Windows.Forms.ListView();
			this.questionColumn = new System.Windows.Forms.ColumnHeader();
			this.correctColumn = new System.Windows.Forms.ColumnHeader();
			this.givenColumn = new System.Windows.Forms.ColumnHeader();
			this.ScoreLabel = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.saveButton = new System.Windows.Forms.Button();
			this.scoreGroupBox = new System.Windows.Forms.GroupBox();
			this.studentGroupBox = new System.Windows.Forms.GroupBox();
			this.StudentLabel = new System.Windows.Forms.Label();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.topPanel = new System.Windows.Forms.Panel();
			this.listPanel = new System.Windows.Forms.Panel();
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.scoreGroupBox.SuspendLayout();
			this.studentGroupBox.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.listPanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// AnswersList
			// 
			this.AnswersList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.questionColumn,
																						 this.correctColumn,
																						 this.givenColumn});
			this.AnswersList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.AnswersList.FullRowSelect = true;
			this.AnswersList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.AnswersList.Location = new System.Drawing.Point(0, 10);
			this.AnswersList.Name = "badAnsListView";
			this.AnswersList.Size = new System.Drawing.Size(356, 177);
			this.AnswersList.TabIndex = 1;
			this.AnswersList.View = System.Windows.Forms.View.Details;
			// 
			// questionColumn
			// 
			this.questionColumn.Text = "Question";
			this.questionColumn.Width = 115;
			// 
			// correctColumn
			// 
			this.correctColumn.Text = "Correct Answer(s)";
			this.correctColumn.Width = 118;
			// 
			// givenColumn
			// 
			this.givenColumn.Text = "Answer Given";
			this.givenColumn.Width = 115;
			// 
			// ScoreLabel
			// 
			this.ScoreLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ScoreLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ScoreLabel.ForeColor = System.Drawing.Color.Blue;
			this.ScoreLabel.Location = new System.Drawing.Point(3, 16);
			this.ScoreLabel.Name = "scoreLabel";
			this.ScoreLabel.Size = new System.Drawing.Size(350, 37);
			this.ScoreLabel.TabIndex = 0;
			this.ScoreLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(0, 16);
			this.closeButton.Name = "closeButton";
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(88, 16);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(112, 23);
			this.saveButton.TabIndex = 3;
			this.saveButton.Text = "Append to File";
			this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// scoreGroupBox
			// 
			this.scoreGroupBox.Controls.Add(this.ScoreLabel);
			this.scoreGroupBox.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.scoreGroupBox.Location = new System.Drawing.Point(0, 64);
			this.scoreGroupBox.Name = "groupBox1";
			this.scoreGroupBox.Size = new System.Drawing.Size(356, 56);
			this.scoreGroupBox.TabIndex = 4;
			this.scoreGroupBox.TabStop = false;
			this.scoreGroupBox.Text = "Score";
			// 
			// studentGroupBox
			// 
			this.studentGroupBox.Controls.Add(this.StudentLabel);
			this.studentGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.studentGroupBox.Location = new System.Drawing.Point(0, 0);
			this.studentGroupBox.Name = "groupBox2";
			this.studentGroupBox.Size = new System.Drawing.Size(356, 56);
			this.studentGroupBox.TabIndex = 5;
			this.studentGroupBox.TabStop = false;
			this.studentGroupBox.Text = "Test Taken By";
			// 
			// StudentLabel
			// 
			this.StudentLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.StudentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.StudentLabel.ForeColor = System.Drawing.Color.Blue;
			this.StudentLabel.Location = new System.Drawing.Point(3, 16);
			this.StudentLabel.Name = "studentLabel";
			this.StudentLabel.Size = new System.Drawing.Size(350, 37);
			this.StudentLabel.TabIndex = 0;
			this.StudentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.studentGroupBox);
			this.topPanel.Controls.Add(this.scoreGroupBox);
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.topPanel.Location = new System.Drawing.Point(10, 10);
			this.topPanel.Name = "panel1";
			this.topPanel.Size = new System.Drawing.Size(356, 120);
			this.topPanel.TabIndex = 6;
			// 
			// listPanel
			// 
			this.listPanel.Controls.Add(this.AnswersList);
			this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listPanel.DockPadding.Bottom = 5;
			this.listPanel.DockPadding.Top = 10;
			this.listPanel.Location = new System.Drawing.Point(10, 130);
			this.listPanel.Name = "panel2";
			this.listPanel.Size = new System.Drawing.Size(356, 192);
			this.listPanel.TabIndex = 7;
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.closeButton);
			this.buttonPanel.Controls.Add(this.saveButton);
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPanel.Location = new System.Drawing.Point(10, 282);
			this.buttonPanel.Name = "panel4";
			this.buttonPanel.Size = new System.Drawing.Size(356, 40);
			this.buttonPanel.TabIndex = 8;
			// 
			// TestResult
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 332);
			this.Controls.Add(this.buttonPanel);
			this.Controls.Add(this.listPanel);
			this.Controls.Add(this.topPanel);
			this.DockPadding.All = 10;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "TestResult";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Test Results";
			this.scoreGroupBox.ResumeLayout(false);
			this.studentGroupBox.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.listPanel.ResumeLayout(false);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			// Append to a file
			System.IO.StreamWriter writer = null;
			bool confirmed=false;

			saveFileDialog.Title = "Append Test Results";
			saveFileDialog.Filter = "Comma Separated Value files (*.csv)|*.csv|All files (*.*)|*.*";
			saveFileDialog.AddExtension = true;
			saveFileDialog.DefaultExt = ".csv";
			// No overwrite prompt is needed because the chosen file is opened for appending, not
			// replaced.
			saveFileDialog.OverwritePrompt = false;
			saveFileDialog.CreatePrompt = false;

			DialogResult result = saveFileDialog.ShowDialog();

			// A result other than OK or Cancel leaves confirmed false, so nothing is written.
			if(result.Equals(DialogResult.OK))
				confirmed = true;
			else if(result.Equals(DialogResult.Cancel))
				return;
 
			if(confirmed)
				try{
					// The second argument appends, and a missing file is created.
					writer = new StreamWriter(saveFileDialog.FileName,true);

					// Student Name
					if(startForm.StudentTextBox.Text==null || startForm.StudentTextBox.Text.Length==0)
						writer.Write("unknown,");
					else
						writer.Write(CsvText(startForm.StudentTextBox.Text, false) + ",");

					// Date
					string dateText = System.DateTime.Now.Year + "-";
					// Pads month and day to two digits, so month 3 is written as "03".
					if(System.DateTime.Now.Month < 10) dateText += "0";
					dateText += System.DateTime.Now.Month + "-";
					if(System.DateTime.Now.Day < 10) dateText += "0";
					dateText += System.DateTime.Now.Day;
					writer.Write(dateText + ",");

					// Test Name
					writer.Write(CsvText((string)startForm.SectionComboBox.SelectedItem, false)+",");

					// Score
					writer.Write(score+",");

					int index;
					string answerText;
					// Each non-null group becomes one quoted field of the form Name / {items} /
					// Location.
					for(index = 0; index<answers.Length; index++)
					{
						if(answers[index] != null)
						{
							// Question without new line
							writer.Write("\"" + CsvText(answers[index].Name, true) + " / ");
				
							// Correct answers and given answer are separated by "/"
							answerText = "";
							foreach(string ss in answers[index].Items)
								answerText += ss + " | ";

							answerText = answerText.Substring(0,answerText.Length-3);

							writer.Write("{" + CsvText(answerText, true) + "}"+ " / ");
							

							// Append Incorrect answer, and close quotes
							writer.Write(CsvText(answers[index].Location, true) + "\",");
						}
					}
					// Now add in a carriage return
					writer.WriteLine();
					// Close
					writer.Close();
				
					MessageBox.Show("Test Results Saved","Test Results",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
				catch(Exception)
				{
					// Any failure while writing ends up here with one generic message, so the
					// message does not say what went wrong. The file is released all the same.
					if(writer != null)
						writer.Close();
					MessageBox.Show("Error saving test information","Test Results",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
		}

		/// <summary>
		/// Doubles the quotes of a text written into the CSV line; a text holding a comma or a
		/// quote is quoted too, unless it already stands inside a quoted field.
		/// </summary>
		static string CsvText(string text, bool inQuotes)
		{
			// A text without comma or quote comes back unchanged, and so does null.
			if(text == null || text.IndexOfAny(new char[] {',', '"'}) < 0)
				return text;
			text = text.Replace("\"", "\"\"");
			// With inQuotes true only the quotes are doubled, because the caller already wraps the
			// whole field in quotes. With false, a,b becomes "a,b" in quotes.
			return inQuotes ? text : "\"" + text + "\"";
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

	}
}
