/*
 * Checks the attribute-driven command-line parser on an options class. Fields marked with Argument
 * take /name:value, their short names, -name switches, and a trailing "-" that turns a bool off;
 * the DefaultArgument field collects bare arguments in order. Errors go to the callback, and
 * ParseArgumentsWithUsage returns false when any occurs.
 */
using System.Collections.Generic;
using Valbeza.ThirdParty;
using Xunit;

public class ParserTests
{
	// Shaped like the option classes of 022, 024 and 027.
	class Options
	{
		/// <summary>
		/// Each option has a short and a long name; DefaultValue fills the field when the option is
		/// absent.
		/// </summary>
		[Argument(ArgumentType.AtMostOnce, ShortName = "c", LongName = "culture", HelpText = "Culture.")]
		public string Culture;
		[Argument(ArgumentType.AtMostOnce, ShortName = "l", LongName = "licenseType", DefaultValue = "purchased")]
		public string LicenseType;
		[Argument(ArgumentType.AtMostOnce, ShortName = "e", LongName = "Embedding")]
		public bool Embedding;
		[Argument(ArgumentType.AtMostOnce, ShortName = "t", LongName = "includeTrial", DefaultValue = true)]
		public bool IncludeTrial;
		/// <summary>
		/// Bare arguments may stand anywhere on the line, here both before and after the options.
		/// </summary>
		[DefaultArgument(ArgumentType.Multiple, HelpText = "Optional file to open")]
		public string[] SourcePaths;
	}

	static bool Parse(Options options, List<string> errors, params string[] args)
	{
		// errors.Add serves as the error callback, so every message lands in the list.
		return Parser.ParseArgumentsWithUsage(args, options, errors.Add);
	}

	[Fact]
	public void ShortLongAndDefaultArgumentsFillTheOptions()
	{
		var options = new Options();
		var errors = new List<string>();
		// "--includeTrial-" turns off a default of true, and "-Embedding" turns the switch on.
		Assert.True(Parse(options, errors, "a.mcdx", "/c:de-DE", "-Embedding", "--includeTrial-", "b.mcdx"));
		Assert.Empty(errors);
		Assert.Equal("de-DE", options.Culture);
		Assert.Equal("purchased", options.LicenseType);
		Assert.True(options.Embedding);
		Assert.False(options.IncludeTrial);
		Assert.Equal(new[] { "a.mcdx", "b.mcdx" }, options.SourcePaths);
	}

	[Fact]
	public void UnknownOptionIsReportedWithTheUsage()
	{
		var errors = new List<string>();
		Assert.False(Parse(new Options(), errors, "/x:1"));
		// The first error quotes the bad argument, and the usage follows with the long name, short
		// name and help text of each option.
		Assert.Contains("'/x:1'", errors[0]);
		Assert.Contains("/culture:<value> (/c)  Culture.", errors[1]);
	}

	[Fact]
	public void OptionGivenTwiceOrWithoutItsValueFails()
	{
		// For AtMostOnce, the short and long names count as the same option, so giving both fails.
		Assert.False(Parse(new Options(), new List<string>(), "/c:de", "/culture:fr"));
		// A string option given without a value fails.
		Assert.False(Parse(new Options(), new List<string>(), "/l"));
	}
}
