/*
 * Loads one native add-on library per instance and forwards host events and queries to functions
 * that the library exports by name. LoadAddon stores the module handle and calls the initialize
 * export, passing it the application automation object. Every Call* method then looks up its
 * export through GetAddressOfFunction, wraps the address in a Cdecl delegate and invokes it.
 * Exports are optional and are looked up again on each call; a missing export, an unloaded module
 * or any exception makes the call a no-op that returns its default of false, null or empty.
 * UnloadAddon is meant to come last: it calls the cleanup export and then releases the library.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ProductInfo;

namespace Spirit
{
    public class Addon
    {
        /// <summary>
        /// Export names looked up in the loaded library; each string must match the exported symbol
        /// exactly, including its casing, so the string's own casing, not the constant's name, is
        /// what the lookup uses.
        /// </summary>
        private const string FnInitializeAddOnForPrime = "initializeAddOnForPrime";
        private const string FnCleanup = "cleanup";
        private const string FnOnIdleTime = "onIdleTime";
        private const string FnDocumentOpened = "documentOpened";
        private const string FnDocumentClosing = "documentClosing";
        private const string FnDocumentSaving = "documentSaving";
        private const string FnDocumentSaved = "documentSaved";
        private const string FnGetResolvedFileNameAlloc = "getResolvedFileNameAlloc";
        private const string FnGetDefaultDirectoryForPrime = "getDefaultDirectoryForPrime";
        private const string FnGetValbezaPlacesLocation = "getVALBEZAPlacesLocation";
        private const string FnRegisterUnregisterShellExtension = "registerUnregisterShellExtension";
        private const string FnEnableValbezaPlaces = "enableVALBEZAPlaces";
        private const string FnSaveToValbezaServerForPrime = "saveToVALBEZAServerForPrime";
        private const string FnOnCommand = "onCommand";
        private const string FnOnUpdateUIForPrime = "onUpdateUIForPrime";
        private const string FnIsAddOnActive = "isAddOnActive";
        private const string FnGetResolvedFileNameForSaveAlloc = "getResolvedFileNameForSaveAlloc";
        private const string FnGetDisplayNameAlloc = "getDisplayNameAlloc";
        private const string FnDocumentModifying = "documentModifying";

        /// <summary>
        /// Every delegate is Cdecl so that the managed caller and the native export agree on who
        /// cleans up the stack; a convention or signature that does not match the export corrupts
        /// the call rather than failing the lookup.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void Initialize([MarshalAs(UnmanagedType.Interface)] Valbeza.MathcadPrime.Automation.IMathcadPrimeApplication ptr);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void Cleanup();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void OnIdle();

        /// <summary>
        /// String parameters are marshaled as COM BSTRs for the duration of the call, so the export
        /// receives a length-prefixed wide string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DocumentOpened([MarshalAs(UnmanagedType.BStr)] string documentPath);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DocumentClosing([MarshalAs(UnmanagedType.BStr)] string documentPath);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DocumentSaving([MarshalAs(UnmanagedType.BStr)] string documentPath);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DocumentSaved([MarshalAs(UnmanagedType.BStr)] string documentPath);

        /// <summary>
        /// The IntPtr return is read as a string by the caller; the uint parameter always receives
        /// 0 from this class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GetResolvedFileNameAlloc([MarshalAs(UnmanagedType.U4)] uint i, [MarshalAs(UnmanagedType.BStr)] String documentPath);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GetDefaultDirectory([MarshalAs(UnmanagedType.I4)] int dlgType);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GetValbezaPlacesLocation();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RegisterUnregisterShellExtension([MarshalAs(UnmanagedType.Bool)] bool register);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void EnableValbezaPlaces([MarshalAs(UnmanagedType.Bool)] bool enable);

        /// <summary>
        /// Returns a native integer flag; the caller treats any nonzero value as success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint SaveToValbezaServer([MarshalAs(UnmanagedType.BStr)] String pathToOpenedDocument,
            [MarshalAs(UnmanagedType.BStr)] String pathToSavedDocument);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void OnCommand([MarshalAs(UnmanagedType.I4)] int cmdID);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint UpdateMenuItem([MarshalAs(UnmanagedType.I4)] int cmdID);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint IsAddOnActive();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GetResolvedFileNameForSaveAlloc([MarshalAs(UnmanagedType.U4)] uint i, [MarshalAs(UnmanagedType.BStr)] String documentPath);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GetDisplayNameAlloc([MarshalAs(UnmanagedType.U4)] uint i, [MarshalAs(UnmanagedType.BStr)] String fileCachePath);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DocumentModified([MarshalAs(UnmanagedType.BStr)] String documentPath);

        /// <summary>
        /// Handle of the loaded add-on library; IntPtr.Zero means not loaded, which makes
        /// GetAddressOfFunction, and so every Call* method, do nothing.
        /// </summary>
        private IntPtr _hModule = IntPtr.Zero;

        internal Addon(string addOnId)
        {
            AddOnId = addOnId;
        }

        /// <summary>
        /// Identifier given at construction; the class itself never reads it.
        /// </summary>
        public string AddOnId { get; private set; }

        /// <summary>
        /// Returns true only when the library loads and its initialize export is found and called
        /// without throwing; any exception is swallowed and yields false.
        /// </summary>
        public bool LoadAddon(string pathToAddonLoader, Valbeza.MathcadPrime.Automation.IMathcadPrimeApplication mathcadPrimeApplicationPtr)
        {
            bool wasLoaded = false;
            try
            {
                // A zero handle means the load failed and initialization is skipped; if the
                // library loads but initialization fails, the handle stays stored so that
                // UnloadAddon can still release it.
                _hModule = AddonsLoaderHelper.LoadLibrary(pathToAddonLoader);
                if (_hModule != IntPtr.Zero)
                    wasLoaded = CallAddonInitialize(mathcadPrimeApplicationPtr);
            }
            catch { }
            return wasLoaded;
        }

        /// <summary>
        /// Does nothing when no library is loaded, so calling it twice is harmless once the handle
        /// has been reset.
        /// </summary>
        public void UnloadAddon()
        {
            if (_hModule != IntPtr.Zero)
            {
                // Cleanup runs before the library is freed because the export's address is no
                // longer valid after FreeLibrary.
                CallAddonCleanup();
                try
                {
                    AddonsLoaderHelper.FreeLibrary(_hModule);
                    // The handle is cleared only after FreeLibrary returns without throwing;
                    // clearing it turns every later Call* method into a no-op.
                    _hModule = IntPtr.Zero;
                }
                catch { }
            }
        }

        /// <summary>
        /// The result reflects whether the export address was found and the call did not throw, not
        /// any value that initialization reports.
        /// </summary>
        private bool CallAddonInitialize(Valbeza.MathcadPrime.Automation.IMathcadPrimeApplication cMathcadPrimeApplicationPtr)
        {
            bool functionCalled = false;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnInitializeAddOnForPrime);
                if (pProcAddress != IntPtr.Zero)
                {
                    // Builds a callable delegate from the raw export address; the address is
                    // looked up again on every call rather than cached.
                    Initialize initialize = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(Initialize)) as Initialize;
                    if (initialize != null)
                        initialize(cMathcadPrimeApplicationPtr);
                    // Set even when the cast yields null, so a found export counts as called.
                    functionCalled = true;
                }
            }
            catch { }
            return functionCalled;
        }

        /// <summary>
        /// Errors are swallowed so that UnloadAddon still goes on to free the library.
        /// </summary>
        private void CallAddonCleanup()
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnCleanup);
                if (pProcAddress != IntPtr.Zero)
                {
                    Cleanup cleanup = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(Cleanup)) as Cleanup;
                    if (cleanup != null)
                        cleanup();
                }
            }
            catch { }
        }

        /// <summary>
        /// The export is looked up on each invocation, so an add-on that does not export it adds
        /// only the cost of a failed lookup.
        /// </summary>
        public void CallAddonOnIdle()
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnOnIdleTime);
                if (pProcAddress != IntPtr.Zero)
                {
                    OnIdle onIdle = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(OnIdle)) as OnIdle;
                    if (onIdle != null)
                        onIdle();
                }
            }
            catch { }
        }

        /// <summary>
        /// Notifies the add-on of a document event; the remaining document notifications follow the
        /// same lookup-and-invoke pattern with their own export names.
        /// </summary>
        public void CallAddonWhenDocumentOpened(string documentPath)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnDocumentOpened);
                if (pProcAddress != IntPtr.Zero)
                {
                    DocumentOpened documentOpened = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(DocumentOpened)) as DocumentOpened;
                    if (documentOpened != null)
                        documentOpened(documentPath);
                }
            }
            catch { }
        }

        public void CallAddonWhenDocumentClosing(string documentPath)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnDocumentClosing);
                if (pProcAddress != IntPtr.Zero)
                {
                    DocumentClosing documentClosing = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(DocumentClosing)) as DocumentClosing;
                    if (documentClosing != null)
                        documentClosing(documentPath);
                }
            }
            catch { }
        }

        public void CallAddonWhenDocumentSaving(string documentPath)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnDocumentSaving);
                if (pProcAddress != IntPtr.Zero)
                {
                    DocumentSaving documentSaving = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(DocumentSaving)) as DocumentSaving;
                    if (documentSaving != null)
                        documentSaving(documentPath);
                }
            }
            catch { }
        }

        public void CallAddonWhenDocumentSaved(string documentPath)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnDocumentSaved);
                if (pProcAddress != IntPtr.Zero)
                {
                    DocumentSaved documentSaved = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(DocumentSaved)) as DocumentSaved;
                    if (documentSaved != null)
                        documentSaved(documentPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns null when the export is missing, the call throws, or the export returns a null
        /// pointer, because PtrToStringAuto yields null for IntPtr.Zero.
        /// </summary>
        public string CallAddonToGetResolvedFileNameForOpenAlloc(string documentPath)
        {
            string resolvedDocumentPath = null;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnGetResolvedFileNameAlloc);
                if (pProcAddress != IntPtr.Zero)
                {
                    GetResolvedFileNameAlloc getResolvedFileNameAlloc = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(GetResolvedFileNameAlloc)) as GetResolvedFileNameAlloc;
                    if (getResolvedFileNameAlloc != null)
                    {
                        // The first argument is always passed as 0.
                        IntPtr pDocPath = getResolvedFileNameAlloc(0, documentPath);
                        // On Windows, PtrToStringAuto reads a null-terminated UTF-16 string from
                        // the returned pointer; the native memory behind it is not released here.
                        resolvedDocumentPath = Marshal.PtrToStringAuto(pDocPath);
                    }
                }
            }
            catch { }
            return resolvedDocumentPath;
        }

        /// <summary>
        /// Passes the dialog type straight through to the add-on and converts the returned pointer
        /// the same way as the resolved-file-name lookup, so the result is null on any failure.
        /// </summary>
        public string CallAddonToGetDefaultDirectory(int dlgType)
        {
            string pathToDefaultDirectory = null;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnGetDefaultDirectoryForPrime);
                if (pProcAddress != IntPtr.Zero)
                {
                    GetDefaultDirectory getDefaultDirectory = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(GetDefaultDirectory)) as GetDefaultDirectory;
                    if (getDefaultDirectory != null)
                    {
                        IntPtr pPathToDefaultDirectory = getDefaultDirectory(dlgType);
                        pathToDefaultDirectory = Marshal.PtrToStringAuto(pPathToDefaultDirectory);
                    }
                }
            }
            catch { }
            return pathToDefaultDirectory;
        }

        /// <summary>
        /// Takes no input; null means no export, a failed call or a null pointer from the add-on.
        /// </summary>
        public string CallAddonToGetValbezaPlacesLocation()
        {
            string pathToValbezaPlaces = null;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnGetValbezaPlacesLocation);
                if (pProcAddress != IntPtr.Zero)
                {
                    GetValbezaPlacesLocation getValbezaPlacesLocation = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(GetValbezaPlacesLocation)) as GetValbezaPlacesLocation;
                    if (getValbezaPlacesLocation != null)
                    {
                        IntPtr pPathToValbezaPlaces = getValbezaPlacesLocation();
                        pathToValbezaPlaces = Marshal.PtrToStringAuto(pPathToValbezaPlaces);
                    }
                }
            }
            catch { }
            return pathToValbezaPlaces;
        }

        /// <summary>
        /// The flag chooses between registering and unregistering in the add-on; no result is
        /// reported back to the caller.
        /// </summary>
        public void CallAddonToRegisterUnregisterShellExtension(bool register)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnRegisterUnregisterShellExtension);
                if (pProcAddress != IntPtr.Zero)
                {
                    RegisterUnregisterShellExtension registerUnregisterShellExtension = Marshal.GetDelegateForFunctionPointer(pProcAddress,
                        typeof(RegisterUnregisterShellExtension)) as RegisterUnregisterShellExtension;
                    if (registerUnregisterShellExtension != null)
                        registerUnregisterShellExtension(register);
                }
            }
            catch { }
        }

        public void CallAddonToEnableValbezaPlaces(bool enable)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnEnableValbezaPlaces);
                if (pProcAddress != IntPtr.Zero)
                {
                    EnableValbezaPlaces enableValbezaPlaces = Marshal.GetDelegateForFunctionPointer(pProcAddress,
                        typeof(EnableValbezaPlaces)) as EnableValbezaPlaces;
                    if (enableValbezaPlaces != null)
                        enableValbezaPlaces(enable);
                }
            }
            catch { }
        }

        /// <summary>
        /// Both paths are passed as BSTRs; the result is false when the export is missing or
        /// throws, otherwise it follows the returned flag.
        /// </summary>
        public bool CallAddonSaveToValbezaServer(string currentDocumentPath, string newDocumentPath)
        {
            bool isFileSaved = false;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnSaveToValbezaServerForPrime);
                if (pProcAddress != IntPtr.Zero)
                {
                    SaveToValbezaServer saveToValbezaServer = Marshal.GetDelegateForFunctionPointer(pProcAddress,
                        typeof(SaveToValbezaServer)) as SaveToValbezaServer;
                    if (saveToValbezaServer != null)
                    {
                        uint intIsFileSaved = saveToValbezaServer(currentDocumentPath, newDocumentPath);
                        // Any nonzero value counts as saved: a return of 1 gives true, and so does
                        // 2; only 0 gives false.
                        isFileSaved = (intIsFileSaved != 0);
                    }
                }
            }
            catch { }
            return isFileSaved;
        }

        /// <summary>
        /// Forwards a command ID to the add-on without checking whether the add-on handles that ID.
        /// </summary>
        public void CallAddonOnCommand(int cmdID)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnOnCommand);
                if (pProcAddress != IntPtr.Zero)
                {
                    OnCommand onCommand = Marshal.GetDelegateForFunctionPointer(pProcAddress,
                        typeof(OnCommand)) as OnCommand;
                    if (onCommand != null)
                        onCommand(cmdID);
                }
            }
            catch { }
        }

        /// <summary>
        /// Defaults to false, so a missing export makes the menu item show as disabled.
        /// </summary>
        public bool CallAddonUpdateMenuItem(int cmdID)
        {
            bool displayEnabled = false;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnOnUpdateUIForPrime);
                if (pProcAddress != IntPtr.Zero)
                {
                    UpdateMenuItem updateMenuItem = Marshal.GetDelegateForFunctionPointer(pProcAddress,
                        typeof(UpdateMenuItem)) as UpdateMenuItem;
                    if (updateMenuItem != null)
                    {
                        uint enabled = updateMenuItem(cmdID);
                        // For example, a return of 0 disables the item and a return of 1 enables
                        // it; any other nonzero value also enables it.
                        displayEnabled = (enabled != 0);
                    }
                }
            }
            catch { }
            return displayEnabled;
        }

        /// <summary>
        /// An add-on without this export is reported as inactive.
        /// </summary>
        public bool CallAddonToCheckIsAddOnActive()
        {
            bool isAddOnActive = false;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnIsAddOnActive);
                if (pProcAddress != IntPtr.Zero)
                {
                    IsAddOnActive isAddOnActiveMethod = Marshal.GetDelegateForFunctionPointer(pProcAddress,
                        typeof(IsAddOnActive)) as IsAddOnActive;
                    if (isAddOnActiveMethod != null)
                    {
                        uint intIsAddOnActive = isAddOnActiveMethod();
                        isAddOnActive = (intIsAddOnActive != 0);
                    }
                }
            }
            catch { }
            return isAddOnActive;
        }

        /// <summary>
        /// Mirrors the open-path lookup through a separate export; null means no export, a failed
        /// call or a null pointer.
        /// </summary>
        public string CallAddonToGetResolvedFileNameForSaveAlloc(string documentPath)
        {
            string resolvedDocumentPath = null;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnGetResolvedFileNameForSaveAlloc);
                if (pProcAddress != IntPtr.Zero)
                {
                    GetResolvedFileNameForSaveAlloc getResolvedFileNameForSaveAlloc = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(GetResolvedFileNameForSaveAlloc)) as GetResolvedFileNameForSaveAlloc;
                    if (getResolvedFileNameForSaveAlloc != null)
                    {
                        IntPtr pDocPath = getResolvedFileNameForSaveAlloc(0, documentPath);
                        resolvedDocumentPath = Marshal.PtrToStringAuto(pDocPath);
                    }
                }
            }
            catch { }
            return resolvedDocumentPath;
        }

        /// <summary>
        /// Unlike the other string queries, this one starts from string.Empty, so a missing export
        /// or a thrown exception gives an empty string.
        /// </summary>
        public string CallAddonToGetDisplayNameAlloc(string fileCachePath)
        {
            string displayFileCachePath = string.Empty;
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnGetDisplayNameAlloc);
                if (pProcAddress != IntPtr.Zero)
                {
                    GetDisplayNameAlloc getDisplayNameAlloc = Marshal.GetDelegateForFunctionPointer(pProcAddress, typeof(GetDisplayNameAlloc)) as GetDisplayNameAlloc;
                    if (getDisplayNameAlloc != null)
                    {
                        IntPtr pDisplayFileCachePath = getDisplayNameAlloc(0, fileCachePath);
                        // A null pointer from the export still replaces the empty default with
                        // null, so callers can see either value.
                        displayFileCachePath = Marshal.PtrToStringAuto(pDisplayFileCachePath);
                    }
                }
            }
            catch { }
            return displayFileCachePath;
        }

        /// <summary>
        /// Uses the export named by FnDocumentModifying even though the delegate type is
        /// DocumentModified.
        /// </summary>
        public void CallAddonToNotifyWhenDocumentModified(string documentPath)
        {
            try
            {
                IntPtr pProcAddress = GetAddressOfFunction(FnDocumentModifying);
                if (pProcAddress != IntPtr.Zero)
                {
                    DocumentModified documentModified = Marshal.GetDelegateForFunctionPointer(pProcAddress,
                        typeof(DocumentModified)) as DocumentModified;
                    if (documentModified != null)
                        documentModified(documentPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns IntPtr.Zero when no library is loaded or the name is not exported; every Call*
        /// method checks for zero before it builds a delegate.
        /// </summary>
        private IntPtr GetAddressOfFunction(string functionName)
        {
            if (_hModule == IntPtr.Zero)
                return IntPtr.Zero;
            return AddonsLoaderHelper.GetProcAddress(_hModule, functionName);
        }
    }
}
