// Stand-in for the SHDocVw COM interop of Internet Explorer, a Windows COM browser that is not served.
// It opens no window: it keeps the page it was sent to and whether it is shown, and raises OnQuit on Quit.
namespace SHDocVw
{
	public delegate void DWebBrowserEvents2_OnQuitEventHandler();

	public interface IWebBrowserApp
	{
		bool Visible { get; set; }
		void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
		void Quit();
	}

	public interface IWebBrowser2 : IWebBrowserApp
	{
	}

	public class InternetExplorer : IWebBrowser2
	{
		public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

		public bool Visible { get; set; }
		public string LocationURL { get; private set; }

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			LocationURL = URL;
		}

		public void Quit()
		{
			Visible = false;
			OnQuit?.Invoke();
		}
	}
}
