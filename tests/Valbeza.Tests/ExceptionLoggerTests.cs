/*
 * Registers an exception logger as a service, hooks in a list of open files, and logs two
 * exceptions to a file whose path LogExceptions returns. The assertions read that file. It must
 * name each exception by type and message, include the inner exception and the entries of the
 * exception's Data, and list each open file, with an empty path shown as not saved.
 */
using System;
using System.IO;
using Valbeza.Services;
using Xunit;

public class ExceptionLoggerTests
{
	[Fact]
	public void LogListsTheExceptionsTheirInnerOnesAndTheOpenDocuments()
	{
		// As 022 joins it: registered at start, the open files hooked in by the main window, then asked for.
		AppServiceRegistry.AddService<IPrimeExceptionLogger>(new PrimeExceptionLogger { LogFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) });
		// The getter is set on the registered instance, and the logger retrieved next is that same
		// instance.
		AppServiceRegistry.GetService<IPrimeExceptionLogger>().OpenFilesListGetter = () => new[] { "/w/a.mcdx", "" };
		IExceptionLogger logger = AppServiceRegistry.GetService<IPrimeExceptionLogger>();
		var failure = new InvalidOperationException("outer", new IOException("disk"));
		// Data entries are expected in the log as "key = value".
		failure.Data.Add("File being opened", "b.mcdx");

		var log = File.ReadAllText(logger.LogExceptions(new Exception[] { failure, new ArgumentException("second") }));

		Assert.Contains("/w/a.mcdx", log);
		Assert.Contains("(not saved)", log);
		Assert.Contains("System.InvalidOperationException: outer", log);
		Assert.Contains("System.IO.IOException: disk", log);
		Assert.Contains("File being opened = b.mcdx", log);
		Assert.Contains("System.ArgumentException: second", log);
	}
}
