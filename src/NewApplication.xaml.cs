namespace HotKeys_Manager
{
    using System;
    using System.Windows;
    using Lorvator.Languages;
    using System.Windows.Forms;

    /// <summary>
    /// Interaction logic for NewApplication.xaml
    /// </summary>
    public partial class NewApplication : Window, ILocalizable
    {
        /// <summary>Gets or sets the application friendly name mapping to the hot-key manager</summary>
        public string AppFriendlyName { get; set; }
        /// <summary>Gets or sets the template manager object used to create the new application mapping</summary>
        public TemplateManager TemplateManager { get; set; }

        #region Constructor

        public NewApplication()
        {
            InitializeComponent();
            // Localize must run after InitializeComponent, because it writes to named controls
            // that only exist once the XAML is loaded.
            Localize();
        }

		#endregion

        #region Localization methods

        public void Localize()
        {
            // The title is replaced only for non-English languages; English keeps the XAML title.
            if (!Lorvator.Languages.ReadCsv.IsEnglish)
				this.Title = Lorvator.Languages.ReadCsv.SharedLocalizer.GetStringID(952);
			// A colon is appended so the localized labels match the XAML ones.
			this.labelAppName.Content = Lorvator.Languages.ReadCsv.SharedLocalizer.GetStringID(954) + ":";
			this.labelProcessName.Content = Lorvator.Languages.ReadCsv.SharedLocalizer.GetStringID(955) + ":";
			this.btnBrowse.Content =  Lorvator.Languages.ReadCsv.SharedLocalizer[Lorvator.Languages.Strings.Action.Browse];
			this.btnOkay.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Lorvator.Languages.Strings.Action.OK];
			this.btnCancel.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Lorvator.Languages.Strings.Action.CANCEL];
        }
        #endregion

        #region Event handlers
        /// <summary>Invoked when the cancel button is clicked</summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="e">event data</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // With DialogResult left null, ShowDialog returns false to the caller.
            this.DialogResult = null;
            this.Close();
        }

        /// <summary>Invoked when the okay button is clicked.</summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="e">event data</param>
        private void btnOkay_Click(object sender, RoutedEventArgs e)
        {
            // Only null or empty text is rejected here, and the dialog stays open so the user can
            // correct the fields.
            if (String.IsNullOrEmpty(this.txtFriendlyName.Text) || String.IsNullOrEmpty(this.txtProcessName.Text))
            {
                System.Windows.MessageBox.Show("Display name and process name are required fields", "Missing required fields", MessageBoxButton.OK);
                return;
            }

            // The mapping is created before DialogResult is set, so if this call throws, the
            // dialog stays open and no name is returned.
            this.TemplateManager.CreateNewApplicationMapping(this.txtFriendlyName.Text, this.txtProcessName.Text);

            // AppFriendlyName is set only on success, so callers should read it only after
            // ShowDialog returns true.
            this.AppFriendlyName = this.txtFriendlyName.Text;
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>Invoked when the browse button is clicked</summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="e">event data</param>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The filter limits browsing to .exe files, but the user can still type any text
                // into the field.
                dialog.Filter = "Program (*.exe)|*.exe";
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // The full path of the chosen file goes into the field, not just the file
                    // name.
                    this.txtProcessName.Text = dialog.FileName;
                }
            }
        }

        #endregion
    }
}
