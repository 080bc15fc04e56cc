using SHDocVw;

namespace DMPHelpServerUtility
{
	public static partial class HelpDMPUtility
	{
		/// <summary>
		/// Opens a new browser for remote help; when the user closes it the cached one is dropped.
		/// </summary>
		static void CreateNewIeInstanceAndWireEvents()
		{
			RemoteBrowser = new InternetExplorer();
			RemoteBrowser.OnQuit += RemoteBrowser_OnQuit;
		}
	}
}
