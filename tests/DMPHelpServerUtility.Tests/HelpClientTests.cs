using System.Net;
using DMPHelpServer;
using DMPHelpServerUtility;
using Xunit;

// The client picks its port once per process, so both tests use the same one.
public class HelpClientTests
{
	// .NET Framework sets no connection limit for loopback; Mono sets 2, which the answers that the
	// client leaves unclosed would use up.
	static HelpClientTests() { ServicePointManager.DefaultConnectionLimit = int.MaxValue; }

	[Fact]
	public void TopicIsShownByTheHelpServerOnTheFreePort()
	{
		int port = HelpDMPUtility.xmlPortNum;
		Assert.InRange(port, 9000, 9999);
		Assert.True(HelpDMPUtility.IsPortFree(port));
		using (var server = new HelpServer(port))
		{
			Assert.False(HelpDMPUtility.IsPortFree(port));
			Assert.True(HelpDMPUtility.isDMPRunning(port));
			HelpDMPUtility.ShowTopicLocal("overview-1");
			Assert.Equal("overview-1", server.Topic);
			Assert.Equal(port, HelpDMPUtility.GetDMPnotXMLHelpPortNumber(port));
			HelpDMPUtility.KillDMPServer(port);
			Assert.True(server.WaitForExit(5000));
		}
	}

	[Fact]
	public void ServerThatIsNotRunningReadsAsStopped()
	{
		int port = HelpDMPUtility.xmlPortNum;
		Assert.False(HelpDMPUtility.isDMPRunning(port));
		Assert.Throws<WebException>(() => HelpDMPUtility.GetDMPnotXMLHelpPortNumber(port));
	}
}
