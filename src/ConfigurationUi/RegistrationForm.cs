/*
 * Shows a dialog that compares the typed key with the value passed to SetExpectedKey and records
 * the outcome in IsRegistered, or in trial mode closes without checking. The rest of the file
 * holds plain data holders and ServerResponse, which splits a colon-separated reply into a status
 * code, payload and success flag.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;

namespace ConfigurationUi
{
	/// <summary>
	/// Dialog asking for a registration key;
	/// </summary>
	public class RegistrationForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox KeyTextBox;
		string expectedKey;
		public bool IsTrialMode = false;
		public System.Windows.Forms.Button DoneButton;
		/// <summary>
		/// The new modifier hides Form.CancelButton, so code that sees this object as a Form still
		/// gets the base property rather than this field.
		/// </summary>
		public new System.Windows.Forms.Button CancelButton;
		public System.Windows.Forms.TextBox PromptTextBox;
		public bool IsRegistered = false;

		public RegistrationForm()
		{
			InitializeComponent();

			//icon
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// This replaces the icon that InitializeComponent set from resources.
			this.Icon = new Icon(assembly.GetManifestResourceStream("flashdt.dtlogo.ico"));
		}

		public void SetExpectedKey(string key)
		{
			expectedKey = key;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RegistrationForm)); 
			this.KeyTextBox = new System.Windows.Forms.TextBox(); 
			this.DoneButton = new System.Windows.Forms.Button(); 
			this.CancelButton = new System.Windows.Forms.Button(); 
			this.PromptTextBox = new System.Windows.Forms.TextBox(); 
			this.SuspendLayout(); 
			 
			// 
			// KeyTextBox
			// 
			this.KeyTextBox.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(255))); 
			this.KeyTextBox.Location = new System.Drawing.Point(64, 112); 
			this.KeyTextBox.Name = "keyTextBox"; 
			this.KeyTextBox.Size = new System.Drawing.Size(160, 20); 
			this.KeyTextBox.TabIndex = 5; 
			this.KeyTextBox.Text = ""; 
			 
			// 
			// DoneButton
			// 
			this.DoneButton.Location = new System.Drawing.Point(8, 152); 
			this.DoneButton.Name = "button1"; 
			this.DoneButton.TabIndex = 6; 
			this.DoneButton.Text = "Done"; 
			this.DoneButton.Click += new System.EventHandler(this.DoneButton_Click); 
			 
			// 
			// CancelButton
			// 
			this.CancelButton.Location = new System.Drawing.Point(208, 152); 
			this.CancelButton.Name = "button2"; 
			this.CancelButton.TabIndex = 7; 
			this.CancelButton.Text = "Cancel"; 
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click); 
			 
			// 
			// PromptTextBox
			// 
			this.PromptTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None; 
			this.PromptTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
			this.PromptTextBox.Location = new System.Drawing.Point(16, 8); 
			this.PromptTextBox.Multiline = true; 
			this.PromptTextBox.Name = "promptTextBox"; 
			this.PromptTextBox.ReadOnly = true; 
			this.PromptTextBox.Size = new System.Drawing.Size(264, 96); 
			this.PromptTextBox.TabIndex = 8; 
			this.PromptTextBox.TabStop = false; 
			this.PromptTextBox.Text = ""; 
			 
			// 
			// RegistrationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13); 
			this.ClientSize = new System.Drawing.Size(292, 180); 
			this.Controls.Add(this.PromptTextBox); 
			this.Controls.Add(this.CancelButton); 
			this.Controls.Add(this.DoneButton); 
			this.Controls.Add(this.KeyTextBox); 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle; 
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon"))); 
			this.MaximizeBox = false; 
			this.Name = "RegistrationForm"; 
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen; 
			this.Text = "Register"; 
			this.ResumeLayout(false); 
		}
		#endregion		

		private void RegistrationForm_Load(object sender, System.EventArgs e)
		{
			this.KeyTextBox.Focus(); 
		}

		private void DoneButton_Click(object sender, System.EventArgs e)
		{
			// In trial mode Done closes the dialog with IsRegistered false and no key check.
			if (IsTrialMode == true)
			{
				IsRegistered = false;
				this.Close();
			}
				
			else
			{
				// The match is exact and case-sensitive; if SetExpectedKey was never called,
				// expectedKey is null and no entry matches. A wrong key leaves the dialog open.
				if (KeyTextBox.Text.Equals(expectedKey))
				{
					System.Windows.Forms.MessageBox.Show("Congratulations, registration is successful", "Register", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information); 
					IsRegistered = true;
					this.Close();
				}
	
				else
					System.Windows.Forms.MessageBox.Show("Incorrect or invalid key.  Registration was not successful", "Register", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); 
			}
		}


		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

	}

	#region Classes
	public class ItemGroup
	{
		public string Name;

		public System.Collections.ArrayList Items;

		public string Location;

		public ItemGroup(string name, System.Collections.ArrayList items, string location)
		{
			Name = name;
			Items = items;
			Location = location;
		}
	}

	public class SizeInfo
	{
		public int Width;
		public int Height;
		public bool IsMarked;

		/// <summary>
		/// Width takes aTotal and Height takes aCurrent; IsMarked starts false.
		/// </summary>
		public SizeInfo(int aTotal, int aCurrent)
		{
			Width = aTotal;
			Height = aCurrent;
			IsMarked = false;
		}
	}
	public class NamedList
	{
		public string Title;
		public System.Collections.ArrayList Entries;
		public NamedList(string title)
		{
			Title = title;
			Entries = new System.Collections.ArrayList();
		}
	}
	public class SectionInfo
	{
		public string Name;
		public System.Collections.ArrayList Entries;
		public SectionInfo()
		{
			Entries = new System.Collections.ArrayList();
		}
	}
	public class ContainerNode
	{
		public string Name;
		public System.Collections.ArrayList Children;
		public ContainerNode()
		{
			Children = new System.Collections.ArrayList();
		}
	}

	public class HeaderStrings
	{
		public string Name;
		public string Category;
		public string Tag;
		public string Owner;
		public string Note;
		public string Reference;
		public HeaderStrings()
		{

		}
	}

	public class ChildGroup
	{
		public string Name;
		public string Kind;
		public System.Collections.ArrayList Members;
		public string Code;
		public ChildGroup()
		{
			Members = new System.Collections.ArrayList();
		}
	}

	/// <summary>
	/// Parses a response of the form 'resp:code:payload:flag'
	/// </summary>		
	public class ServerResponse
	{
		public string Payload = null;
		public int StatusCode = 0;
		public bool Succeeded = false;

		public ServerResponse(string response)
		{
			char[] separators = {':'};
			string[] parts = response.Split(separators);

			// For "resp:200:a:b:1", StatusCode is 200, Payload rejoins the middle parts as "a:b"
			// and Succeeded is true; a reply not starting with resp leaves the defaults, and a
			// non-numeric code throws from int.Parse.
			if (parts[0].Equals("resp"))
			{
				StatusCode = int.Parse(parts[1]);
				// With three parts, as in "resp:200:1", the count is 0 and Payload is empty; with
				// fewer than three parts the count goes negative and Join throws.
				Payload = String.Join(":", parts, 2, parts.Length - 3);
				Succeeded = (parts[parts.Length - 1].Equals("1")) ? true : false;
			}
		}
	}
	#endregion
}
