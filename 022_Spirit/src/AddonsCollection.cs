using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// The add-on libraries loaded into the main window: every *.dll in the AddOns folder beside the
    /// program, each handed an automation application object. The window's hooks are forwarded to
    /// all of them; where one answer is wanted, the first add-on that gives one wins.
    /// </summary>
    public class AddonsCollection
    {
        /// <summary>The dialog types passed to getDefaultDirectoryForPrime.</summary>
        private const int OpenDialogType = 0;
        private const int SaveDialogType = 1;

        private readonly SpiritMainWindow _window;
        private readonly List<Addon> _addons = new List<Addon>();

        public AddonsCollection(SpiritMainWindow window)
        {
            _window = window;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddOns");
            if (!Directory.Exists(folder))
                return;
            foreach (string path in Directory.GetFiles(folder, "*.dll"))
            {
                var addon = new Addon(Path.GetFileNameWithoutExtension(path));
                if (addon.LoadAddon(path, new Valbeza.MathcadPrime.Automation.Application(new CMathcadPrimeApplication())))
                    _addons.Add(addon);
                else
                    addon.UnloadAddon();
            }
        }

        /// <summary>The integration commands are enabled while an add-on reports itself active.</summary>
        public void UpdateRibbonMenuItems(object sender, RoutedEventArgs e)
        {
            IntegrationCommands.Instance.WcEnable = _addons.Any(a => a.CallAddonToCheckIsAddOnActive());
        }

        public string CallAddonsToGetResolvedFileNameForOpen(string documentPath)
        {
            return FirstAnswer(a => a.CallAddonToGetResolvedFileNameForOpenAlloc(documentPath)) ?? documentPath;
        }

        public string CallAddonsToGetResolvedFileNameForSave(string documentPath)
        {
            return FirstAnswer(a => a.CallAddonToGetResolvedFileNameForSaveAlloc(documentPath)) ?? documentPath;
        }

        public string GetDisplayNameForDocName(string filePath)
        {
            return FirstAnswer(a => a.CallAddonToGetDisplayNameAlloc(filePath));
        }

        /// <summary>The window title names the add-on's display name and the path it stands for.</summary>
        public string GetDisplayTitle(string filePath)
        {
            string displayName = GetDisplayNameForDocName(filePath);
            return String.IsNullOrEmpty(displayName) ? null : displayName + " (" + filePath + ")";
        }

        public void CallAddonsWhenDocumentOpened(IEngineeringDocument doc, string fileName)
        {
            _addons.ForEach(a => a.CallAddonWhenDocumentOpened(fileName));
        }

        public void CallAddonsWhenDocumentClosing(string fileName)
        {
            _addons.ForEach(a => a.CallAddonWhenDocumentClosing(fileName));
        }

        public void CallAddonsWhenDocumentSaving(string fileName)
        {
            _addons.ForEach(a => a.CallAddonWhenDocumentSaving(fileName));
        }

        public void CallAddonsWhenDocumentSaved(string fileName)
        {
            _addons.ForEach(a => a.CallAddonWhenDocumentSaved(fileName));
        }

        public void CallAddonsOnDocumentModified(string fileName)
        {
            _addons.ForEach(a => a.CallAddonToNotifyWhenDocumentModified(fileName));
        }

        public void CallAddonsToEnableValbezaPlaces(bool enable)
        {
            _addons.ForEach(a => a.CallAddonToEnableValbezaPlaces(enable));
        }

        public bool CallAddonsSaveToValbezaServer(string currentDocumentPath, string newDocumentPath)
        {
            return _addons.Any(a => a.CallAddonSaveToValbezaServer(currentDocumentPath, newDocumentPath));
        }

        /// <summary>
        /// A PDF whose name an add-on resolves elsewhere is written there and reported saved;
        /// otherwise the caller writes it itself.
        /// </summary>
        public bool CallAddonsToGeneratePdfFile(IEngineeringDocument doc, string pdfFileName)
        {
            string resolved = CallAddonsToGetResolvedFileNameForSave(pdfFileName);
            if (String.Equals(resolved, pdfFileName, StringComparison.OrdinalIgnoreCase) || !_window.SaveDocumentAsPDF(doc, resolved))
                return false;
            CallAddonsWhenDocumentSaved(resolved);
            return true;
        }

        /// <summary>A folder inside an add-on's Places location does not become the working folder.</summary>
        public bool CallAddonsToCheckIfCwdShouldBeUpdated(string directory)
        {
            return !_addons.Select(a => a.CallAddonToGetValbezaPlacesLocation())
                .Any(places => !String.IsNullOrEmpty(places) && !String.IsNullOrEmpty(directory)
                    && directory.StartsWith(places, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The shell extension that shows the add-ons' locations is registered while an open
        /// dialog is up; opening from the Places command starts there, else at the add-on's default folder.
        /// </summary>
        public void CallAddonsOnOpenDialogOpening(string cmdName, ref Microsoft.Win32.OpenFileDialog fileDialog)
        {
            fileDialog.InitialDirectory = OpenDialogDirectory(cmdName) ?? fileDialog.InitialDirectory;
        }

        public void CallAddonsOnOpenDialogOpening(string cmdName, ref System.Windows.Forms.OpenFileDialog fileDialog)
        {
            fileDialog.InitialDirectory = OpenDialogDirectory(cmdName) ?? fileDialog.InitialDirectory;
        }

        public void CallAddonsOnOpenDialogClosing()
        {
            _addons.ForEach(a => a.CallAddonToRegisterUnregisterShellExtension(false));
        }

        public void CallAddonsOnSaveDialogOpening(ref System.Windows.Forms.SaveFileDialog fileDialog)
        {
            fileDialog.InitialDirectory = FirstAnswer(a => a.CallAddonToGetDefaultDirectory(SaveDialogType)) ?? fileDialog.InitialDirectory;
        }

        /// <summary>Each add-on cleans up and is unloaded.</summary>
        public void CallAddonsAtQuit()
        {
            _addons.ForEach(a => a.UnloadAddon());
            _addons.Clear();
        }

        private string OpenDialogDirectory(string cmdName)
        {
            _addons.ForEach(a => a.CallAddonToRegisterUnregisterShellExtension(true));
            if (cmdName == IntegrationCommands.OpenFromWC.Name)
                return FirstAnswer(a => a.CallAddonToGetValbezaPlacesLocation());
            return FirstAnswer(a => a.CallAddonToGetDefaultDirectory(OpenDialogType));
        }

        private string FirstAnswer(Func<Addon, string> hook)
        {
            return _addons.Select(hook).FirstOrDefault(answer => !String.IsNullOrEmpty(answer));
        }
    }
}
