/*
 * Modal WinForms form that collects a customer's registration details and hands the chosen cameras
 * and applications back to its caller. The caller may preload pipe-separated camera and
 * application names through Cameras and Applications. The Load handler then fills the country list
 * from installed cultures, a fixed list of US state codes and those preloaded names. Register
 * checks the required fields with ErrorProviders and sets DialogResult.OK only when all pass,
 * while btnRemind closes with Cancel. After OK, SelectedCameras and SelectedApplications join the
 * checked entries back into pipe-separated strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace Valvobex.LicenseManager
{
	internal class CustomerRegistrationDialog : Form
	{
		public string linkTargetPrivacyPolicy;
		private Label labelHeader1;
		private Label labelWelcome;
		private Button buttonAddApplication;
		private GroupBox groupBoxRequired;
		private TextBox textBoxCompany;
		private Label labelFirstName;
		private Label labelCompany;
		private Label labelLastName;
		private Label labelEmail;
		private TextBox textBoxFirstName;
		private TextBox textBoxLastName;
		private TextBox textBoxEmail;
		private ComboBox comboBoxCountry;
		private Label labelCountry;
		private GroupBox groupBoxOptional;
		private CheckBox checkBoxNewsletter1;
		private TextBox textBoxTitle;
		private CheckedListBox checkedListBoxApplication;
		private CheckedListBox checkedListBoxCameras;
		private Button buttonAddCamera;
		private Label labelTitle;
		private Label labelAddress;
		private Label labelApplication;
		private Label label1PostalCode;
		private Label labelTelephone;
		private Label labelState;
		private Label labelCity;
		private TextBox textBoxAddress;
		private Label labelSelectCamera;
		private TextBox textBoxPostalCode;
		private TextBox textBoxCity;
		private TextBox textBoxTelephone;
		private Panel panel1;
		private string MatchEmailPattern;
		private ComboBox comboBoxStates;
		private Label labelPrivacyPolicy;
		private ErrorProvider countryErrorProvider;
		private ErrorProvider firstNameErrorProvider;
		private ErrorProvider lastNameErrorProvider;
		private ErrorProvider emailErrorProvider;
		private ErrorProvider companyErrorProvider;
		private string StatesInTheUSA;
		private string m_Cameras;
		public string m_Applications;
		private Button btnRegister;
		private PictureBox pictureBox1;
		private LinkLabel linkLabelPrivacyPolicy;
		private Button btnRemind;
		private IContainer components;

		public CustomerRegistrationDialog()
		{
			this.MatchEmailPattern = "^(([\\w-]+\\.)+[\\w-]+|([a-zA-Z]{1}|[\\w-]{2,}))@"
				+ "((([0-1]?[0-9]{1,2}|25[0-5]|2[0-4][0-9])\\.([0-1]?[0-9]{1,2}|25[0-5]|2[0-4][0-9])\\."
				+ "([0-1]?[0-9]{1,2}|25[0-5]|2[0-4][0-9])\\.([0-1]?[0-9]{1,2}|25[0-5]|2[0-4][0-9])){1}|"
				+ "([a-zA-Z]+[\\w-]+\\.)+[a-zA-Z]{2,4})$";
			// Two-letter codes joined by '|'; the Load handler splits them into comboBoxStates.
			this.StatesInTheUSA = "AL|AK|AZ|AR|CA|CO|CT|DC|DE|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|"
				+ "MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY";
			this.InitializeComponent();
			// Set after InitializeComponent; the field is public, so a caller can replace the
			// target before the link is clicked.
			this.linkTargetPrivacyPolicy = "http://www.vendor.example/corporate/privacy.html";
		}

		private bool IsEmail(string email)
		{
			return email != null && Regex.IsMatch(email, this.MatchEmailPattern);
		}

		/// <summary>
		/// Only the Load handler reads the backing field, so a value assigned after the form has
		/// loaded adds no list items.
		/// </summary>
		public string Cameras
		{
			get
			{
				return this.m_Cameras;
			}
			set
			{
				this.m_Cameras = value;
			}
		}

		public string SelectedCameras
		{
			get
			{
				// Checked items are joined with '|', and the loop stops once the running string
				// reaches 256 characters. The test runs after an item is appended, so the result
				// can pass 256. For example, 250 characters plus "|" plus an 8-character name
				// gives 259 and ends the loop. The result is empty when nothing is checked.
				string selected = "";
				bool first = true;
				foreach (object item in this.checkedListBoxCameras.CheckedItems)
				{
					if (!first)
					{
						selected += "|";
					}
					selected += (string)item;
					if (selected.Length >= 256)
					{
						break;
					}
					first = false;
				}
				return selected;
			}
		}

		public string SelectedApplications
		{
			get
			{
				// Same joining and 256-character stop as SelectedCameras, applied to the
				// application list.
				string selected = "";
				bool first = true;
				foreach (object item in this.checkedListBoxApplication.CheckedItems)
				{
					if (!first)
					{
						selected += "|";
					}
					selected += (string)item;
					if (selected.Length >= 256)
					{
						break;
					}
					first = false;
				}
				return selected;
			}
		}

		public string Applications
		{
			get
			{
				return this.m_Applications;
			}
			set
			{
				this.m_Applications = value;
			}
		}

		private void ReleaseResources()
		{
		}

		/// <summary>
		/// Runs once before the first instance is created. SetCompatibleTextRenderingDefault throws
		/// if a window already exists, and the empty catch ignores that.
		/// </summary>
		static CustomerRegistrationDialog()
		{
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Layout and text come from the form's resources through ApplyResources. btnRemind carries
		/// DialogResult.Cancel and is the CancelButton, so it closes the form directly. btnRegister
		/// has no DialogResult and closes the form only through its click handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(CustomerRegistrationDialog));
			this.btnRegister = new Button();
			this.btnRemind = new Button();
			this.pictureBox1 = new PictureBox();
			this.linkLabelPrivacyPolicy = new LinkLabel();
			this.labelHeader1 = new Label();
			this.labelWelcome = new Label();
			this.groupBoxRequired = new GroupBox();
			this.textBoxCompany = new TextBox();
			this.labelFirstName = new Label();
			this.labelCompany = new Label();
			this.labelLastName = new Label();
			this.labelEmail = new Label();
			this.textBoxFirstName = new TextBox();
			this.textBoxLastName = new TextBox();
			this.textBoxEmail = new TextBox();
			this.comboBoxCountry = new ComboBox();
			this.labelCountry = new Label();
			this.groupBoxOptional = new GroupBox();
			this.checkBoxNewsletter1 = new CheckBox();
			this.textBoxTitle = new TextBox();
			this.checkedListBoxApplication = new CheckedListBox();
			this.checkedListBoxCameras = new CheckedListBox();
			this.buttonAddApplication = new Button();
			this.buttonAddCamera = new Button();
			this.labelTitle = new Label();
			this.labelAddress = new Label();
			this.comboBoxStates = new ComboBox();
			this.labelApplication = new Label();
			this.label1PostalCode = new Label();
			this.labelTelephone = new Label();
			this.labelState = new Label();
			this.labelCity = new Label();
			this.textBoxAddress = new TextBox();
			this.labelSelectCamera = new Label();
			this.textBoxPostalCode = new TextBox();
			this.textBoxCity = new TextBox();
			this.textBoxTelephone = new TextBox();
			this.panel1 = new Panel();
			this.labelPrivacyPolicy = new Label();
			this.countryErrorProvider = new ErrorProvider(this.components);
			this.firstNameErrorProvider = new ErrorProvider(this.components);
			this.lastNameErrorProvider = new ErrorProvider(this.components);
			this.emailErrorProvider = new ErrorProvider(this.components);
			this.companyErrorProvider = new ErrorProvider(this.components);
			((ISupportInitialize)this.pictureBox1).BeginInit();
			this.groupBoxRequired.SuspendLayout();
			this.groupBoxOptional.SuspendLayout();
			this.panel1.SuspendLayout();
			((ISupportInitialize)this.countryErrorProvider).BeginInit();
			((ISupportInitialize)this.firstNameErrorProvider).BeginInit();
			((ISupportInitialize)this.lastNameErrorProvider).BeginInit();
			((ISupportInitialize)this.emailErrorProvider).BeginInit();
			((ISupportInitialize)this.companyErrorProvider).BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.btnRegister, "btnRegister");
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.UseVisualStyleBackColor = true;
			this.btnRegister.Click += new EventHandler(this.btnRegister_Click_1);
			componentResourceManager.ApplyResources(this.btnRemind, "btnRemind");
			this.btnRemind.DialogResult = DialogResult.Cancel;
			this.btnRemind.Name = "btnRemind";
			this.btnRemind.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			componentResourceManager.ApplyResources(this.linkLabelPrivacyPolicy, "linkLabelPrivacyPolicy");
			this.linkLabelPrivacyPolicy.Name = "linkLabelPrivacyPolicy";
			this.linkLabelPrivacyPolicy.TabStop = true;
			this.linkLabelPrivacyPolicy.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelPrivacyPolicy_LinkClicked);
			componentResourceManager.ApplyResources(this.labelHeader1, "labelHeader1");
			this.labelHeader1.Name = "labelHeader1";
			componentResourceManager.ApplyResources(this.labelWelcome, "labelWelcome");
			this.labelWelcome.Name = "labelWelcome";
			this.groupBoxRequired.Controls.Add(this.textBoxCompany);
			this.groupBoxRequired.Controls.Add(this.labelFirstName);
			this.groupBoxRequired.Controls.Add(this.labelCompany);
			this.groupBoxRequired.Controls.Add(this.labelLastName);
			this.groupBoxRequired.Controls.Add(this.labelEmail);
			this.groupBoxRequired.Controls.Add(this.textBoxFirstName);
			this.groupBoxRequired.Controls.Add(this.textBoxLastName);
			this.groupBoxRequired.Controls.Add(this.textBoxEmail);
			this.groupBoxRequired.Controls.Add(this.comboBoxCountry);
			this.groupBoxRequired.Controls.Add(this.labelCountry);
			componentResourceManager.ApplyResources(this.groupBoxRequired, "groupBoxRequired");
			this.groupBoxRequired.Name = "groupBoxRequired";
			this.groupBoxRequired.TabStop = false;
			componentResourceManager.ApplyResources(this.textBoxCompany, "textBoxCompany");
			this.textBoxCompany.Name = "textBoxCompany";
			this.textBoxCompany.Enter += new EventHandler(this.textBoxCompany_Enter);
			componentResourceManager.ApplyResources(this.labelFirstName, "labelFirstName");
			this.labelFirstName.Name = "labelFirstName";
			componentResourceManager.ApplyResources(this.labelCompany, "labelCompany");
			this.labelCompany.Name = "labelCompany";
			componentResourceManager.ApplyResources(this.labelLastName, "labelLastName");
			this.labelLastName.Name = "labelLastName";
			componentResourceManager.ApplyResources(this.labelEmail, "labelEmail");
			this.labelEmail.Name = "labelEmail";
			componentResourceManager.ApplyResources(this.textBoxFirstName, "textBoxFirstName");
			this.textBoxFirstName.Name = "textBoxFirstName";
			this.textBoxFirstName.Enter += new EventHandler(this.textBoxFirstName_Enter);
			componentResourceManager.ApplyResources(this.textBoxLastName, "textBoxLastName");
			this.textBoxLastName.Name = "textBoxLastName";
			this.textBoxLastName.Enter += new EventHandler(this.textBoxLastName_Enter);
			componentResourceManager.ApplyResources(this.textBoxEmail, "textBoxEmail");
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Enter += new EventHandler(this.textBoxEmail_Enter);
			this.comboBoxCountry.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxCountry.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.comboBoxCountry, "comboBoxCountry");
			this.comboBoxCountry.Name = "comboBoxCountry";
			this.comboBoxCountry.Sorted = true;
			this.comboBoxCountry.Enter += new EventHandler(this.comboBoxCountry_Enter);
			componentResourceManager.ApplyResources(this.labelCountry, "labelCountry");
			this.labelCountry.Name = "labelCountry";
			this.groupBoxOptional.Controls.Add(this.checkBoxNewsletter1);
			this.groupBoxOptional.Controls.Add(this.textBoxTitle);
			this.groupBoxOptional.Controls.Add(this.checkedListBoxApplication);
			this.groupBoxOptional.Controls.Add(this.checkedListBoxCameras);
			this.groupBoxOptional.Controls.Add(this.buttonAddApplication);
			this.groupBoxOptional.Controls.Add(this.buttonAddCamera);
			this.groupBoxOptional.Controls.Add(this.labelTitle);
			this.groupBoxOptional.Controls.Add(this.labelAddress);
			this.groupBoxOptional.Controls.Add(this.comboBoxStates);
			this.groupBoxOptional.Controls.Add(this.labelApplication);
			this.groupBoxOptional.Controls.Add(this.label1PostalCode);
			this.groupBoxOptional.Controls.Add(this.labelTelephone);
			this.groupBoxOptional.Controls.Add(this.labelState);
			this.groupBoxOptional.Controls.Add(this.labelCity);
			this.groupBoxOptional.Controls.Add(this.textBoxAddress);
			this.groupBoxOptional.Controls.Add(this.labelSelectCamera);
			this.groupBoxOptional.Controls.Add(this.textBoxPostalCode);
			this.groupBoxOptional.Controls.Add(this.textBoxCity);
			this.groupBoxOptional.Controls.Add(this.textBoxTelephone);
			componentResourceManager.ApplyResources(this.groupBoxOptional, "groupBoxOptional");
			this.groupBoxOptional.Name = "groupBoxOptional";
			this.groupBoxOptional.TabStop = false;
			componentResourceManager.ApplyResources(this.checkBoxNewsletter1, "checkBoxNewsletter1");
			this.checkBoxNewsletter1.Name = "checkBoxNewsletter1";
			this.checkBoxNewsletter1.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			this.checkedListBoxApplication.CheckOnClick = true;
			this.checkedListBoxApplication.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.checkedListBoxApplication, "checkedListBoxApplication");
			this.checkedListBoxApplication.Name = "checkedListBoxApplication";
			this.checkedListBoxCameras.CheckOnClick = true;
			this.checkedListBoxCameras.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.checkedListBoxCameras, "checkedListBoxCameras");
			this.checkedListBoxCameras.Name = "checkedListBoxCameras";
			componentResourceManager.ApplyResources(this.buttonAddApplication, "buttonAddApplication");
			this.buttonAddApplication.Name = "buttonAddApplication";
			this.buttonAddApplication.TabStop = false;
			this.buttonAddApplication.UseVisualStyleBackColor = true;
			this.buttonAddApplication.Click += new EventHandler(this.buttonAddApplication_Click);
			componentResourceManager.ApplyResources(this.buttonAddCamera, "buttonAddCamera");
			this.buttonAddCamera.Name = "buttonAddCamera";
			this.buttonAddCamera.TabStop = false;
			this.buttonAddCamera.UseVisualStyleBackColor = true;
			this.buttonAddCamera.Click += new EventHandler(this.buttonAddCamera_Click);
			componentResourceManager.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			componentResourceManager.ApplyResources(this.labelAddress, "labelAddress");
			this.labelAddress.Name = "labelAddress";
			this.comboBoxStates.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.comboBoxStates, "comboBoxStates");
			this.comboBoxStates.Name = "comboBoxStates";
			this.comboBoxStates.Sorted = true;
			this.comboBoxStates.Enter += new EventHandler(this.comboBoxCountry_Enter);
			componentResourceManager.ApplyResources(this.labelApplication, "labelApplication");
			this.labelApplication.Name = "labelApplication";
			componentResourceManager.ApplyResources(this.label1PostalCode, "label1PostalCode");
			this.label1PostalCode.Name = "label1PostalCode";
			componentResourceManager.ApplyResources(this.labelTelephone, "labelTelephone");
			this.labelTelephone.Name = "labelTelephone";
			componentResourceManager.ApplyResources(this.labelState, "labelState");
			this.labelState.Name = "labelState";
			componentResourceManager.ApplyResources(this.labelCity, "labelCity");
			this.labelCity.Name = "labelCity";
			this.textBoxAddress.AcceptsReturn = true;
			componentResourceManager.ApplyResources(this.textBoxAddress, "textBoxAddress");
			this.textBoxAddress.Name = "textBoxAddress";
			componentResourceManager.ApplyResources(this.labelSelectCamera, "labelSelectCamera");
			this.labelSelectCamera.Name = "labelSelectCamera";
			componentResourceManager.ApplyResources(this.textBoxPostalCode, "textBoxPostalCode");
			this.textBoxPostalCode.Name = "textBoxPostalCode";
			componentResourceManager.ApplyResources(this.textBoxCity, "textBoxCity");
			this.textBoxCity.Name = "textBoxCity";
			componentResourceManager.ApplyResources(this.textBoxTelephone, "textBoxTelephone");
			this.textBoxTelephone.Name = "textBoxTelephone";
			componentResourceManager.ApplyResources(this.panel1, "panel1");
			Color c = Color.White;
			this.panel1.BackColor = c;
			this.panel1.Controls.Add(this.groupBoxOptional);
			this.panel1.Controls.Add(this.groupBoxRequired);
			this.panel1.Controls.Add(this.labelWelcome);
			this.panel1.Controls.Add(this.labelHeader1);
			this.panel1.Name = "panel1";
			componentResourceManager.ApplyResources(this.labelPrivacyPolicy, "labelPrivacyPolicy");
			this.labelPrivacyPolicy.Name = "labelPrivacyPolicy";
			this.countryErrorProvider.ContainerControl = this;
			this.firstNameErrorProvider.ContainerControl = this;
			this.lastNameErrorProvider.ContainerControl = this;
			this.emailErrorProvider.ContainerControl = this;
			this.companyErrorProvider.ContainerControl = this;
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.btnRemind;
			base.Controls.Add(this.panel1);
			base.Controls.Add(this.btnRegister);
			base.Controls.Add(this.linkLabelPrivacyPolicy);
			base.Controls.Add(this.btnRemind);
			base.Controls.Add(this.labelPrivacyPolicy);
			base.Controls.Add(this.pictureBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "CustomerRegistrationDialog";
			this.SizeGripStyle = SizeGripStyle.Hide;
			base.Load += new EventHandler(this.CustomerRegistrationDialog_Load);
			base.Shown += new EventHandler(this.CustomerRegistrationDialog_Shown);
			((ISupportInitialize)this.pictureBox1).EndInit();
			this.groupBoxRequired.ResumeLayout(false);
			this.groupBoxRequired.PerformLayout();
			this.groupBoxOptional.ResumeLayout(false);
			this.groupBoxOptional.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((ISupportInitialize)this.countryErrorProvider).EndInit();
			((ISupportInitialize)this.firstNameErrorProvider).EndInit();
			((ISupportInitialize)this.lastNameErrorProvider).EndInit();
			((ISupportInitialize)this.emailErrorProvider).EndInit();
			((ISupportInitialize)this.companyErrorProvider).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private static List<string> GetCountryList()
		{
			List<string> list = new List<string>();
			// Several cultures map to the same region, so a name is added only if it is not
			// already present. Cultures whose LCID cannot build a RegionInfo throw, and the empty
			// catch skips them.
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures);
			int num = 0;
			while (num < cultures.Length)
			{
				try
				{
					RegionInfo regionInfo = new RegionInfo(cultures[num].LCID);
					if (!list.Contains(regionInfo.EnglishName))
					{
						list.Add(regionInfo.EnglishName);
					}
				}
				catch (Exception)
				{
				}
				num++;
			}
			list.Sort();
			return list;
		}

		private void CustomerRegistrationDialog_Load(object sender, EventArgs e)
		{
			List<string> countryList = CustomerRegistrationDialog.GetCountryList();
			// The newsletter box starts checked on every load.
			this.checkBoxNewsletter1.Checked = true;
			int num = 0;
			if (0 < countryList.Count)
			{
				do
				{
					string text = countryList[num];
					this.comboBoxCountry.Items.Add(text);
					num++;
				}
				while (num < countryList.Count);
			}
			char[] separator = new char[]
			{
				'|'
			};
			string[] array = this.StatesInTheUSA.Split(separator);
			int num2 = 0;
			if (0 < array.Length)
			{
				do
				{
					string text2 = array[num2];
					this.comboBoxStates.Items.Add(text2);
					num2++;
				}
				while (num2 < array.Length);
			}
			if (!string.IsNullOrEmpty(this.m_Cameras))
			{
				char[] separator2 = new char[]
				{
					'|'
				};
				// Split keeps empty entries, so "A||B" adds a blank item between A and B.
				string[] array2 = this.m_Cameras.Split(separator2);
				int num3 = 0;
				if (0 < array2.Length)
				{
					do
					{
						string text3 = array2[num3];
						this.checkedListBoxCameras.Items.Add(text3);
						num3++;
					}
					while (num3 < array2.Length);
				}
			}
			if (!string.IsNullOrEmpty(this.m_Applications))
			{
				char[] separator3 = new char[]
				{
					'|'
				};
				string[] array3 = this.m_Applications.Split(separator3);
				int num4 = 0;
				if (0 < array3.Length)
				{
					do
					{
						string text4 = array3[num4];
						this.checkedListBoxApplication.Items.Add(text4);
						num4++;
					}
					while (num4 < array3.Length);
				}
			}
		}

		private void linkLabelPrivacyPolicy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The link is marked visited before the launch is tried. A failure to start the
				// target is then swallowed, and no message is shown.
				this.linkLabelPrivacyPolicy.Links[this.linkLabelPrivacyPolicy.Links.IndexOf(e.Link)].Visited = true;
				Process.Start(this.linkTargetPrivacyPolicy);
			}
			catch (Exception)
			{
			}
		}

		private void btnRegister_Click_1(object sender, EventArgs e)
		{
			// Every field is checked on each click, so all errors show at once, and fields that
			// now pass have their marker cleared. IsNullOrEmpty accepts whitespace-only names.
			bool flag = false;
			if (string.IsNullOrEmpty(this.textBoxFirstName.Text))
			{
				this.firstNameErrorProvider.SetError(this.textBoxFirstName, "!");
				flag = true;
			}
			else
			{
				this.firstNameErrorProvider.SetError(this.textBoxFirstName, "");
			}
			if (string.IsNullOrEmpty(this.textBoxLastName.Text))
			{
				this.lastNameErrorProvider.SetError(this.textBoxLastName, "!");
				flag = true;
			}
			else
			{
				this.lastNameErrorProvider.SetError(this.textBoxLastName, "");
			}
			if (!this.IsEmail(this.textBoxEmail.Text))
			{
				this.emailErrorProvider.SetError(this.textBoxEmail, "!");
				flag = true;
			}
			else
			{
				this.emailErrorProvider.SetError(this.textBoxEmail, "");
			}
			if (string.IsNullOrEmpty(this.textBoxCompany.Text))
			{
				this.companyErrorProvider.SetError(this.textBoxCompany, "!");
				flag = true;
			}
			else
			{
				this.companyErrorProvider.SetError(this.textBoxCompany, "");
			}
			if (this.comboBoxCountry.SelectedIndex < 0)
			{
				this.countryErrorProvider.SetError(this.comboBoxCountry, "!");
				// An unselected country returns early, but the other markers are already set by
				// this point; OK needs a country and a false flag.
				return;
			}
			this.countryErrorProvider.SetError(this.comboBoxCountry, "");
			if (!flag)
			{
				// Setting DialogResult on a modal form closes it, and the caller then reads the
				// Selected properties.
				this.DialogResult = DialogResult.OK;
			}
		}

		private void textBoxFirstName_Enter(object sender, EventArgs e)
		{
			// Resets the box to white background and black text when it gains focus; the next
			// three handlers do the same for their own boxes.
			Color white = Color.White;
			this.textBoxFirstName.BackColor = white;
			Color black = Color.Black;
			this.textBoxFirstName.ForeColor = black;
		}

		private void textBoxLastName_Enter(object sender, EventArgs e)
		{
			Color white = Color.White;
			this.textBoxLastName.BackColor = white;
			Color black = Color.Black;
			this.textBoxLastName.ForeColor = black;
		}

		private void textBoxEmail_Enter(object sender, EventArgs e)
		{
			Color white = Color.White;
			this.textBoxEmail.BackColor = white;
			Color black = Color.Black;
			this.textBoxEmail.ForeColor = black;
		}

		private void textBoxCompany_Enter(object sender, EventArgs e)
		{
			Color white = Color.White;
			this.textBoxCompany.BackColor = white;
			Color black = Color.Black;
			this.textBoxCompany.ForeColor = black;
		}

		private void buttonAddCamera_Click(object sender, EventArgs e)
		{
			// The name is added only on OK with a non-empty name. It goes in checked and selected,
			// using the index that Add returns, and duplicates are not filtered.
			AddModelDialog addModelDialog = new AddModelDialog(true);
			if (addModelDialog.ShowDialog() == DialogResult.OK && addModelDialog.ModelName.Length > 0)
			{
				this.checkedListBoxCameras.SelectedIndex = this.checkedListBoxCameras.Items.Add(addModelDialog.ModelName, true);
			}
		}

		private void buttonAddApplication_Click(object sender, EventArgs e)
		{
			// Same flow as the camera button; only the constructor flag and the target list
			// differ.
			AddModelDialog addModelDialog = new AddModelDialog(false);
			if (addModelDialog.ShowDialog() == DialogResult.OK && addModelDialog.ModelName.Length > 0)
			{
				this.checkedListBoxApplication.SelectedIndex = this.checkedListBoxApplication.Items.Add(addModelDialog.ModelName, true);
			}
		}

		/// <summary>
		/// comboBoxStates' Enter event is also wired here, but this handler recolours only
		/// comboBoxCountry.
		/// </summary>
		private void comboBoxCountry_Enter(object sender, EventArgs e)
		{
			Color white = Color.White;
			this.comboBoxCountry.BackColor = white;
			Color black = Color.Black;
			this.comboBoxCountry.ForeColor = black;
		}

		private void CustomerRegistrationDialog_Shown(object sender, EventArgs e)
		{
			// Focus is set here rather than in Load because a control that is not yet visible
			// cannot take focus.
			this.textBoxFirstName.Focus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseResources();
				}
				finally
				{
					// The finally block makes sure the base form is disposed even if
					// ReleaseResources throws.
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
