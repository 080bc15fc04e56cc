/*
 * A dialog for the template settings held by the main window it is given. Two routed commands let
 * the user pick a new default template file or browse for the personal or shared templates folder.
 * Three click handlers put those paths back to the main window's defaults. Settings are saved when
 * the window closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using System.Windows.Forms;
namespace Spirit
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow
    {
        private readonly SpiritMainWindow _spiritMainWindow;

        /// <summary>
        /// Both commands are bound in the constructor. BrowseForTemplatesFolder expects a string
        /// parameter naming which folder to change.
        /// </summary>
        public static readonly RoutedUICommand BrowseForTemplatesFolder = new RoutedUICommand();
        public static readonly RoutedUICommand ChooseNewDefaultTemplate = new RoutedUICommand();

        /// <summary>
        /// Each member's integer becomes the tab control's SelectedIndex, so member order must
        /// match tab order: AboutTab selects 0, OptionsTab selects 2.
        /// </summary>
        public enum DialogTabIndex
        {
            AboutTab,
            LicenseStatusTab,
            OptionsTab
        }

        public OptionsWindow(SpiritMainWindow spiritMainWindow)
        {
            _spiritMainWindow = spiritMainWindow;

            // The bindings are added before InitializeComponent, so the commands have handlers as
            // soon as the markup's controls exist.
            CommandBindings.Add(new CommandBinding(BrowseForTemplatesFolder, HandleBrowseForTemplatesFolder));
            CommandBindings.Add(new CommandBinding(ChooseNewDefaultTemplate, HandleChooseNewDefaultTemplate));

            InitializeComponent();
        }

        private void HandleChooseNewDefaultTemplate(object sender, ExecutedRoutedEventArgs e)
        {
            // The file dialog starts in the folder of the current default template.
            var dname = System.IO.Path.GetDirectoryName(_spiritMainWindow.GetPathToDefaultTemplateForNewDocument());
            var dTitle = this.TryFindResource("Application.DefaultTemplateFileOpenTitle") as string;
            var name = _spiritMainWindow.LaunchOpenFileDialogAndGetFileNameForTemplates(dname, false, dTitle);
           
            // A null or empty name means the dialog gave no file, so the current default is kept.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            _spiritMainWindow.SetPathToDefaultTemplateForNewDocument(name);
        }

        private void HandleBrowseForTemplatesFolder(object sender, ExecutedRoutedEventArgs e)
        {
            var param = e.Parameter as string;

            // Without a folder key there is no way to choose between the two locations, so the
            // command does nothing.
            if (string.IsNullOrEmpty(param))
            {
                return;
            }
    
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // Any key that IsGivenKeyMyTemplatesKey rejects is treated as the shared-templates
                // key, both here and when the result is stored.
                dialog.SelectedPath = _spiritMainWindow.IsGivenKeyMyTemplatesKey(param) ? _spiritMainWindow.GetMyTemplatesLocation() : _spiritMainWindow.GetSharedTemplatesLocation();
                dialog.ShowNewFolderButton = true;
                var result = dialog.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    if (_spiritMainWindow.IsGivenKeyMyTemplatesKey(param))
                    {
                        _spiritMainWindow.SetMyTemplatesLocation(dialog.SelectedPath);
                    }
                    else
                    {
                        _spiritMainWindow.SetSharedTemplatesLocation(dialog.SelectedPath);
                    }
                }

            }
        }

        public string EngineVersion
        {
            get
            {
                // Returns an empty string when no main window was supplied.
                return _spiritMainWindow != null ? _spiritMainWindow.GetEngineVersion() : string.Empty;
            }
        }

        public bool? ShowDialog(DialogTabIndex tab, Window owner)
        {
            Owner = owner;
            dialogTabControl.SelectedIndex = (int) tab;
            return ShowDialog();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Settings are saved on every close, whatever the dialog result.
            Spirit.Properties.Settings.Default.Save();
            base.OnClosed(e);
        }

        private void RestPathToDefaultTemplateForNewDocument(object sender, RoutedEventArgs e)
        {
            _spiritMainWindow.SetPathToDefaultTemplateForNewDocument(_spiritMainWindow.DefaultPathToDefaultTemplateForNewDocument);
            e.Handled = true;
        }

        private void ResetCustomSharedTemplatesLocation(object sender, RoutedEventArgs e)
        {
            _spiritMainWindow.SetSharedTemplatesLocation(_spiritMainWindow.DefaultSharedTemplatesLocation);
            e.Handled = true;
        }

        private void RestCustomMyTemplatesLocation(object sender, RoutedEventArgs e)
        {
            _spiritMainWindow.SetMyTemplatesLocation(_spiritMainWindow.DefaultMyTemplatesLocation);
            e.Handled = true;
        }
    }
}
