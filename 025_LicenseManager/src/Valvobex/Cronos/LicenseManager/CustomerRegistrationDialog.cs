/*
 * Collects customer registration details in a modal Windows Forms dialog and returns them through
 * properties once the dialog closes with OK. The caller may set the pipe-separated Cameras and
 * Applications lists before showing the form. The Load handler then fills the country, state,
 * camera and application lists. The user can add more entries through AddModelDialog. Register
 * checks the required fields and sets DialogResult to OK only when every check passes. Afterwards
 * the caller reads SelectedCameras and SelectedApplications, which join the checked items back
 * into pipe-separated strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Valvobex.Cronos.LicenseManager
{
    /// <summary>
    /// Registration form whose required group holds first name, last name, email, company and
    /// country, and whose optional group holds address, phone, newsletter, cameras and
    /// applications.
    /// </summary>
    internal class CustomerRegistrationDialog : Form
    {
        /// <summary>
        /// Email pattern used by IsValidEmail, built once per instance in the constructor.
        /// </summary>
        private string regexPattern;

        private TextBox textBoxEmail;
        private Label labelEmail;
        private Label labelFirstName;
        private Label labelCompany;
        private Button btnRegister;
        private GroupBox groupBoxRequired;
        private TextBox textBoxCompany;
        private Label labelLastName;
        private Label labelWelcome;
        private Label labelHeader1;
        private Label labelCountry;
        private TextBox textBoxFirstName;
        private TextBox textBoxLastName;
        private TextBox textBoxTitle;
        private ComboBox comboBoxCountry;
        private Label labelTitle;
        private GroupBox groupBoxOptional;
        private CheckBox checkBoxNewsletter1;
        private CheckedListBox checkedListBoxApplication;
        private CheckedListBox checkedListBoxCameras;
        private Button buttonAddApplication;
        private Label labelAddress;
        private Label labelState;
        private Label labelApplication;
        private Label label1PostalCode;
        private Label labelTelephone;
        private Label labelCity;
        private TextBox textBoxAddress;
        private TextBox textBoxPostalCode;
        private TextBox textBoxCity;
        private TextBox textBoxTelephone;
        private Panel panel1;

        private ComboBox comboBoxStates;
        private Label labelPrivacyPolicy;
        /// <summary>
        /// Five error providers, one per required field: 1 country, 2 first name, 3 last name, 4
        /// email, 5 company.
        /// </summary>
        private ErrorProvider errorProvider1;
        private ErrorProvider errorProvider2;
        private ErrorProvider errorProvider3;
        private ErrorProvider errorProvider4;
        private ErrorProvider errorProvider5;

        /// <summary>
        /// Pipe-separated state codes that the Load handler splits into comboBoxStates.
        /// </summary>
        private string allStates;
        /// <summary>
        /// Pipe-separated camera models set through Cameras; they are read only in the Load
        /// handler, so they must be assigned before the form first loads.
        /// </summary>
        private string cameras;
        public string PrivacyPolicyUrl;
        private Button buttonAddCamera;
        private Label labelSelectCamera;
        private PictureBox pictureBox1;
        private LinkLabel linkLabelPrivacyPolicy;
        private Button btnRemind;
        /// <summary>
        /// Pipe-separated application names set through Applications, with the same timing rule as
        /// cameras.
        /// </summary>
        public string applicationList;
        private System.ComponentModel.IContainer components;

        public CustomerRegistrationDialog()
        {
            // Stays false if anything before the end of the try throws, so the finally block
            // disposes the partly built form and the exception still propagates.
            bool initialized = false;
            try
            {
                this.regexPattern = @"^(([\w-]+\.)+[\w-]+|([a-zA-Z]{1}|[\w-]{2,}))@"
+ @"((([0-1]?[0-9]{1,2}|25[0-5]|2[0-4][0-9])\.([0-1]?"
+ @"[0-9]{1,2}|25[0-5]|2[0-4][0-9])\."
+ @"([0-1]?[0-9]{1,2}|25[0-5]|2[0-4][0-9])\.([0-1]?"
+ @"[0-9]{1,2}|25[0-5]|2[0-4][0-9])){1}|"
+ @"([a-zA-Z]+[\w-]+\.)+[a-zA-Z]{2,4})$";

                this.allStates = @"AL|AK|AZ|AR|CA|CO|CT|DC|DE|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|"
                +@"MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY";

                this.InitializeComponent();
                this.PrivacyPolicyUrl = "http://www.vendor.example/corporate/privacy.html";
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Runs once, before the first instance is built, so the visual style settings apply before
        /// any control of this form exists.
        /// </summary>
        static CustomerRegistrationDialog()
        {
            // Any exception is ignored, for example the InvalidOperationException that
            // SetCompatibleTextRenderingDefault throws once the application has already created a
            // window.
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
        /// Returns false for null, otherwise a full-string regex match against regexPattern; an
        /// empty string fails the pattern.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            bool valid;
            if (email != null)
            {
                valid = Regex.IsMatch(email, this.regexPattern);
            }
            else
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Builds every control, loads text and layout from the form's resources, nests the two
        /// group boxes inside panel1 and wires the event handlers; layout is suspended while
        /// children are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerRegistrationDialog));
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnRemind = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkLabelPrivacyPolicy = new System.Windows.Forms.LinkLabel();
            this.labelHeader1 = new System.Windows.Forms.Label();
            this.labelWelcome = new System.Windows.Forms.Label();
            this.groupBoxRequired = new System.Windows.Forms.GroupBox();
            this.textBoxCompany = new System.Windows.Forms.TextBox();
            this.labelFirstName = new System.Windows.Forms.Label();
            this.labelCompany = new System.Windows.Forms.Label();
            this.labelLastName = new System.Windows.Forms.Label();
            this.labelEmail = new System.Windows.Forms.Label();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.comboBoxCountry = new System.Windows.Forms.ComboBox();
            this.labelCountry = new System.Windows.Forms.Label();
            this.groupBoxOptional = new System.Windows.Forms.GroupBox();
            this.checkBoxNewsletter1 = new System.Windows.Forms.CheckBox();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.checkedListBoxApplication = new System.Windows.Forms.CheckedListBox();
            this.checkedListBoxCameras = new System.Windows.Forms.CheckedListBox();
            this.buttonAddApplication = new System.Windows.Forms.Button();
            this.buttonAddCamera = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelAddress = new System.Windows.Forms.Label();
            this.comboBoxStates = new System.Windows.Forms.ComboBox();
            this.labelApplication = new System.Windows.Forms.Label();
            this.label1PostalCode = new System.Windows.Forms.Label();
            this.labelTelephone = new System.Windows.Forms.Label();
            this.labelState = new System.Windows.Forms.Label();
            this.labelCity = new System.Windows.Forms.Label();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.labelSelectCamera = new System.Windows.Forms.Label();
            this.textBoxPostalCode = new System.Windows.Forms.TextBox();
            this.textBoxCity = new System.Windows.Forms.TextBox();
            this.textBoxTelephone = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelPrivacyPolicy = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider3 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider4 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider5 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxRequired.SuspendLayout();
            this.groupBoxOptional.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider5)).BeginInit();
            this.SuspendLayout();
            // 
            // btnRegister
            // 
            resources.ApplyResources(this.btnRegister, "btnRegister");
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.buttonRegister_Click);
            // 
            // btnRemind
            // 
            resources.ApplyResources(this.btnRemind, "btnRemind");
            this.btnRemind.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnRemind.Name = "btnRemind";
            this.btnRemind.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // linkLabelPrivacyPolicy
            // 
            resources.ApplyResources(this.linkLabelPrivacyPolicy, "linkLabelPrivacyPolicy");
            this.linkLabelPrivacyPolicy.Name = "linkLabelPrivacyPolicy";
            this.linkLabelPrivacyPolicy.TabStop = true;
            this.linkLabelPrivacyPolicy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // labelHeader1
            // 
            resources.ApplyResources(this.labelHeader1, "labelHeader1");
            this.labelHeader1.Name = "labelHeader1";
            // 
            // labelWelcome
            // 
            resources.ApplyResources(this.labelWelcome, "labelWelcome");
            this.labelWelcome.Name = "labelWelcome";
            // 
            // groupBoxRequired
            // 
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
            resources.ApplyResources(this.groupBoxRequired, "groupBoxRequired");
            this.groupBoxRequired.Name = "groupBoxRequired";
            this.groupBoxRequired.TabStop = false;
            // 
            // textBoxCompany
            // 
            resources.ApplyResources(this.textBoxCompany, "textBoxCompany");
            this.textBoxCompany.Name = "textBoxCompany";
            this.textBoxCompany.Enter += new System.EventHandler(this.textBoxCompany_Enter);
            // 
            // labelFirstName
            // 
            resources.ApplyResources(this.labelFirstName, "labelFirstName");
            this.labelFirstName.Name = "labelFirstName";
            // 
            // labelCompany
            // 
            resources.ApplyResources(this.labelCompany, "labelCompany");
            this.labelCompany.Name = "labelCompany";
            // 
            // labelLastName
            // 
            resources.ApplyResources(this.labelLastName, "labelLastName");
            this.labelLastName.Name = "labelLastName";
            // 
            // labelEmail
            // 
            resources.ApplyResources(this.labelEmail, "labelEmail");
            this.labelEmail.Name = "labelEmail";
            // 
            // textBoxFirstName
            // 
            resources.ApplyResources(this.textBoxFirstName, "textBoxFirstName");
            this.textBoxFirstName.Name = "textBoxFirstName";
            this.textBoxFirstName.Enter += new System.EventHandler(this.textBoxFirstname_Enter);
            // 
            // textBoxLastName
            // 
            resources.ApplyResources(this.textBoxLastName, "textBoxLastName");
            this.textBoxLastName.Name = "textBoxLastName";
            this.textBoxLastName.Enter += new System.EventHandler(this.textBoxLastname_Enter);
            // 
            // textBoxEmail
            // 
            resources.ApplyResources(this.textBoxEmail, "textBoxEmail");
            this.textBoxEmail.Name = "textBoxEmail";
            this.textBoxEmail.Enter += new System.EventHandler(this.textBoxEmail_Enter);
            // 
            // comboBoxCountry
            // 
            this.comboBoxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCountry.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCountry, "comboBoxCountry");
            this.comboBoxCountry.Name = "comboBoxCountry";
            this.comboBoxCountry.Sorted = true;
            this.comboBoxCountry.Enter += new System.EventHandler(this.comboBoxCountry_Enter);
            // 
            // labelCountry
            // 
            resources.ApplyResources(this.labelCountry, "labelCountry");
            this.labelCountry.Name = "labelCountry";
            // 
            // groupBoxOptional
            // 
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
            resources.ApplyResources(this.groupBoxOptional, "groupBoxOptional");
            this.groupBoxOptional.Name = "groupBoxOptional";
            this.groupBoxOptional.TabStop = false;
            // 
            // checkBoxNewsletter1
            // 
            resources.ApplyResources(this.checkBoxNewsletter1, "checkBoxNewsletter1");
            this.checkBoxNewsletter1.Name = "checkBoxNewsletter1";
            this.checkBoxNewsletter1.UseVisualStyleBackColor = true;
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            // 
            // checkedListBoxApplication
            // 
            this.checkedListBoxApplication.CheckOnClick = true;
            this.checkedListBoxApplication.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBoxApplication, "checkedListBoxApplication");
            this.checkedListBoxApplication.Name = "checkedListBoxApplication";
            // 
            // checkedListBoxCameras
            // 
            this.checkedListBoxCameras.CheckOnClick = true;
            this.checkedListBoxCameras.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBoxCameras, "checkedListBoxCameras");
            this.checkedListBoxCameras.Name = "checkedListBoxCameras";
            // 
            // buttonAddApplication
            // 
            resources.ApplyResources(this.buttonAddApplication, "buttonAddApplication");
            this.buttonAddApplication.Name = "buttonAddApplication";
            this.buttonAddApplication.TabStop = false;
            this.buttonAddApplication.UseVisualStyleBackColor = true;
            this.buttonAddApplication.Click += new System.EventHandler(this.buttonAddApplication_Click);
            // 
            // buttonAddCamera
            // 
            resources.ApplyResources(this.buttonAddCamera, "buttonAddCamera");
            this.buttonAddCamera.Name = "buttonAddCamera";
            this.buttonAddCamera.TabStop = false;
            this.buttonAddCamera.UseVisualStyleBackColor = true;
            this.buttonAddCamera.Click += new System.EventHandler(this.buttonAddCamera_Click);
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelAddress
            // 
            resources.ApplyResources(this.labelAddress, "labelAddress");
            this.labelAddress.Name = "labelAddress";
            // 
            // comboBoxStates
            // 
            this.comboBoxStates.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxStates, "comboBoxStates");
            this.comboBoxStates.Name = "comboBoxStates";
            this.comboBoxStates.Sorted = true;
            this.comboBoxStates.Enter += new System.EventHandler(this.comboBoxCountry_Enter);
            // 
            // labelApplication
            // 
            resources.ApplyResources(this.labelApplication, "labelApplication");
            this.labelApplication.Name = "labelApplication";
            // 
            // label1PostalCode
            // 
            resources.ApplyResources(this.label1PostalCode, "label1PostalCode");
            this.label1PostalCode.Name = "label1PostalCode";
            // 
            // labelTelephone
            // 
            resources.ApplyResources(this.labelTelephone, "labelTelephone");
            this.labelTelephone.Name = "labelTelephone";
            // 
            // labelState
            // 
            resources.ApplyResources(this.labelState, "labelState");
            this.labelState.Name = "labelState";
            // 
            // labelCity
            // 
            resources.ApplyResources(this.labelCity, "labelCity");
            this.labelCity.Name = "labelCity";
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.AcceptsReturn = true;
            resources.ApplyResources(this.textBoxAddress, "textBoxAddress");
            this.textBoxAddress.Name = "textBoxAddress";
            // 
            // labelSelectCamera
            // 
            resources.ApplyResources(this.labelSelectCamera, "labelSelectCamera");
            this.labelSelectCamera.Name = "labelSelectCamera";
            // 
            // textBoxPostalCode
            // 
            resources.ApplyResources(this.textBoxPostalCode, "textBoxPostalCode");
            this.textBoxPostalCode.Name = "textBoxPostalCode";
            // 
            // textBoxCity
            // 
            resources.ApplyResources(this.textBoxCity, "textBoxCity");
            this.textBoxCity.Name = "textBoxCity";
            // 
            // textBoxTelephone
            // 
            resources.ApplyResources(this.textBoxTelephone, "textBoxTelephone");
            this.textBoxTelephone.Name = "textBoxTelephone";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.groupBoxOptional);
            this.panel1.Controls.Add(this.groupBoxRequired);
            this.panel1.Controls.Add(this.labelWelcome);
            this.panel1.Controls.Add(this.labelHeader1);
            this.panel1.Name = "panel1";
            // 
            // labelPrivacyPolicy
            // 
            resources.ApplyResources(this.labelPrivacyPolicy, "labelPrivacyPolicy");
            this.labelPrivacyPolicy.Name = "labelPrivacyPolicy";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // errorProvider2
            // 
            this.errorProvider2.ContainerControl = this;
            // 
            // errorProvider3
            // 
            this.errorProvider3.ContainerControl = this;
            // 
            // errorProvider4
            // 
            this.errorProvider4.ContainerControl = this;
            // 
            // errorProvider5
            // 
            this.errorProvider5.ContainerControl = this;
            // 
            // CustomerRegistrationDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnRemind;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.linkLabelPrivacyPolicy);
            this.Controls.Add(this.btnRemind);
            this.Controls.Add(this.labelPrivacyPolicy);
            this.Controls.Add(this.pictureBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CustomerRegistrationDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.CustomerRegistrationDialog_Load);
            this.Shown += new System.EventHandler(this.CustomerRegistrationDialog_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxRequired.ResumeLayout(false);
            this.groupBoxRequired.PerformLayout();
            this.groupBoxOptional.ResumeLayout(false);
            this.groupBoxOptional.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public string Cameras
        {
            get
            {
                return this.cameras;
            }
            set
            {
                this.cameras = value;
            }
        }

        public string SelectedCameras
        {
            get
            {
                // Joins the checked camera items with '|', so checking A100 and B200 gives
                // "A100|B200"; with nothing checked it returns "".
                String result = null;
                System.Collections.IEnumerator en = null;
                bool first = true;
                string model = null;

                first = true;
                result = "";
                en = this.checkedListBoxCameras.CheckedItems.GetEnumerator();
                while (en.MoveNext())
                {
                    if (!first)
                    {
                        result += "|";
                    }
                    model = (string)en.Current;
                    result += model;
                    // Checked after each append, so the item that reaches 256 characters is kept
                    // whole and the result can end up longer than 256.
                    if (result.Length >= 256)
                    {
                        break;
                    }
                    first = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Same joining and 256-character stop as SelectedCameras, applied to the checked
        /// applications.
        /// </summary>
        public string SelectedApplications
        {
            get
            {
                String result = null;
                System.Collections.IEnumerator en = null;
                bool first = true;
                string application = null;

                first = true;
                result = "";
                en = this.checkedListBoxApplication.CheckedItems.GetEnumerator();
                while (en.MoveNext())
                {
                    if (!first)
                    {
                        result += "|";
                    }
                    application = (string)en.Current;
                    result += application;
                    if (result.Length >= 256)
                    {
                        break;
                    }
                    first = false;
                }
                return result;
            }
        }

        public string Applications
        {
            get
            {
                return this.applicationList;
            }
            set
            {
                this.applicationList = value;
            }
        }

        /// <summary>
        /// Runs once, when the form first loads, so Cameras and Applications set after that have no
        /// effect on the lists.
        /// </summary>
        private void CustomerRegistrationDialog_Load(System.Object sender, System.EventArgs e)
        {
            char[] splitters1 = null;
            char[] splitters2 = null;
            char[] splitters3 = null;
            string[] app = null;
            string[] cam = null;
            string[] states = null;
            string state = null;
            string camera = null;
            string app1 = null;
            List<string> countries = null;
            string country = null;

            countries = GetCountryList();
            // The newsletter box starts checked.
            this.checkBoxNewsletter1.Checked = true;

            foreach (string countryInLst in countries)
            {
                country = countryInLst;
                this.comboBoxCountry.Items.Add(country);
            }

            splitters1 = new char[1] {'|'};

            states = this.allStates.Split(splitters1);

            foreach (string stateInLst in states)
            {
                state = stateInLst;
                this.comboBoxStates.Items.Add(state);
            }

            // Guarded because splitting an empty string yields one empty element, which would add
            // a blank item.
            if (!string.IsNullOrEmpty(this.cameras))
            {
                splitters2 = new char[1] {'|'};
                cam = this.cameras.Split(splitters2);
                foreach (string model in cam)
                {
                    camera = model;
                    this.checkedListBoxCameras.Items.Add(camera);
                }
            }

            if (!string.IsNullOrEmpty(this.applicationList))
            {
                splitters3 = new char[1] {'|'};
                app = this.applicationList.Split(splitters3);
                foreach (string item in app)
                {
                    app1 = item;
                    this.checkedListBoxApplication.Items.Add(app1);
                }
            }
            return;
        }
        /// <summary>
        /// return a list of all country names
        /// 
        /// </summary>
        private static List<string> GetCountryList()
        {
            List<string> list = null;
            int index;
            System.Globalization.RegionInfo th;
            System.Globalization.CultureInfo[] cultures = null;
            System.Globalization.CultureInfo myCI = null;

            th = null;

            list = new List<string>();
            cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures | System.Globalization.CultureTypes.InstalledWin32Cultures);
            index = 0;
            while (index < cultures.Length)
            {
                try
                {
                    myCI = cultures[index];
                    th = new System.Globalization.RegionInfo(myCI.LCID);
                    if (!list.Contains(th.EnglishName))
                    {
                        list.Add(th.EnglishName);
                    }
                }
                catch (Exception)
                {
                }
                index++;
            }

            // sort
            list.Sort();

            return list;
        }

        /// <summary>
        /// Marks the clicked link as visited, then hands PrivacyPolicyUrl to Process.Start; any
        /// failure to open it is swallowed.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.linkLabelPrivacyPolicy.Links[this.linkLabelPrivacyPolicy.Links.IndexOf(e.Link)].Visited = true;
                Process.Start(this.PrivacyPolicyUrl);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks every required field even after an error has been found, so all missing fields
        /// get a "!" marker at once. An empty string clears a marker left by an earlier attempt.
        /// </summary>
        private void buttonRegister_Click(object sender, EventArgs e)
        {
            bool foundErrors = false;

            if (string.IsNullOrEmpty(this.textBoxFirstName.Text))
            {
                this.errorProvider2.SetError(this.textBoxFirstName, "!");
                foundErrors = true;
            }
            else
            {
                this.errorProvider2.SetError(this.textBoxFirstName, "");
            }
            if (string.IsNullOrEmpty(this.textBoxLastName.Text))
            {
                this.errorProvider3.SetError(this.textBoxLastName, "!");
                foundErrors = true;
            }
            else
            {
                this.errorProvider3.SetError(this.textBoxLastName, "");
            }
            if (!this.IsValidEmail(this.textBoxEmail.Text))
            {
                this.errorProvider4.SetError(this.textBoxEmail, "!");
                foundErrors = true;
            }
            else
            {
                this.errorProvider4.SetError(this.textBoxEmail, "");
            }
            if (string.IsNullOrEmpty(this.textBoxCompany.Text))
            {
                this.errorProvider5.SetError(this.textBoxCompany, "!");
                foundErrors = true;
            }
            else
            {
               this.errorProvider5.SetError(this.textBoxCompany, "");
            }
            if (this.comboBoxCountry.SelectedIndex < 0)
            {
                this.errorProvider1.SetError(this.comboBoxCountry, "!");
                foundErrors = true;
            }
            else
            {
                this.errorProvider1.SetError(this.comboBoxCountry, "");
            }
            // Setting DialogResult on a modal form closes it; on failure the dialog stays open,
            // while btnRemind, as CancelButton, still closes it with Cancel.
            if (!foundErrors)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// Resets the field to black text on white whenever it gets focus; the next three Enter
        /// handlers do the same for their own controls.
        /// </summary>
        private void textBoxFirstname_Enter(object sender, EventArgs e)
        {
            System.Drawing.Color color1 = System.Drawing.Color.White;
            this.textBoxFirstName.BackColor = color1;
            color1 = System.Drawing.Color.Black;
            this.textBoxFirstName.ForeColor = color1;
            return;
        }

        private void textBoxLastname_Enter(object sender, EventArgs e)
        {
            System.Drawing.Color color1 = System.Drawing.Color.White;
            this.textBoxLastName.BackColor = color1;

            color1 = System.Drawing.Color.Black;
            this.textBoxLastName.ForeColor = color1;
            return;
        }

        private void textBoxEmail_Enter(object sender, EventArgs e)
        {
            System.Drawing.Color color1 = System.Drawing.Color.White;
            this.textBoxEmail.BackColor = color1;

            color1 = System.Drawing.Color.Black;
            this.textBoxEmail.ForeColor = color1;
            return;
        }

        private void textBoxCompany_Enter(object sender, EventArgs e)
        {
            System.Drawing.Color color1 = System.Drawing.Color.White;
            this.textBoxCompany.BackColor = color1;

            color1 = System.Drawing.Color.Black;
            this.textBoxCompany.ForeColor = color1;
            return;
        }

        /// <summary>
        /// Opens AddModelDialog(true) and, on OK with a non-empty name, adds the name checked and
        /// selected; nothing prevents a duplicate entry.
        /// </summary>
        private void buttonAddCamera_Click(object sender, EventArgs e)
        {
            AddModelDialog startTest223 = null;
            int index;
            System.Windows.Forms.DialogResult result1;

            startTest223 = new AddModelDialog(true);

            result1 = startTest223.ShowDialog();
            if ((result1 == System.Windows.Forms.DialogResult.OK) && (startTest223.ModelName.Length > 0))
            {
                index = this.checkedListBoxCameras.Items.Add(startTest223.ModelName, true);
                this.checkedListBoxCameras.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Same as the camera handler but passes false and targets the application list.
        /// </summary>
        private void buttonAddApplication_Click(object sender, EventArgs e)
        {
            AddModelDialog startTest3 = null;
            int index;
            System.Windows.Forms.DialogResult result1;

            startTest3 = new AddModelDialog(false);

             result1 = startTest3.ShowDialog();
             if ((result1 == System.Windows.Forms.DialogResult.OK) && (startTest3.ModelName.Length > 0))
             {
                 index = this.checkedListBoxApplication.Items.Add(startTest3.ModelName, true);
                 this.checkedListBoxApplication.SelectedIndex = index;

             }
        }

        /// <summary>
        /// Also wired to comboBoxStates, but it only recolours comboBoxCountry.
        /// </summary>
        private void comboBoxCountry_Enter(object sender, EventArgs e)
        {
            System.Drawing.Color color1 = System.Drawing.Color.White;
            this.comboBoxCountry.BackColor = color1;

            color1 = System.Drawing.Color.Black;
            this.comboBoxCountry.ForeColor = color1;
            return;
        }

        /// <summary>
        /// Shown fires after the form is visible, which is when Focus can take effect.
        /// </summary>
        private void CustomerRegistrationDialog_Shown(object sender, EventArgs e)
        {
            this.textBoxFirstName.Focus();
        }
    }
}
