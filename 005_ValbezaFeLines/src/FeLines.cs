/*
 * Exposes a scripting-facing toolbox over an application host: it creates API objects through the
 * host, reads and switches the culture, lists enums, constants, methods and properties of types by
 * reflection, and compares RTF output against expected files. The listing methods share the
 * private GetMethodInfos and GetPropertyInfos filters and print through a writer captured at
 * construction, though some paths print straight to Console. The RTF path starts at
 * CompareClipboardRtfToFile or CompareRtfFiles, which asks the RequestCurrentCustomerTestDelegate
 * subscriber for the running test. It then either seeds expected files or calls
 * CompareRtfFilesInternal, which processes both files before a line-by-line comparison.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.SpiritAutomation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
    public class FeLines : IFeLines
    {
        /// <summary>
        /// Inserted before the extension of processed copies, so "a.rtf" becomes
        /// "a_imageRemoved.rtf".
        /// </summary>
        private const string FileWithRemovedImagesSuffix = "_imageRemoved";
        /// <summary>
        /// Must appear in the expected file's name for the assertion in CompareRtfFiles, and also
        /// names the per-test subfolder holding expected-side outputs.
        /// </summary>
        private const string ExpectedKey = "expected";
        /// <summary>
        /// Names the per-test subfolder holding actual-side outputs.
        /// </summary>
        private const string ActualKey = "actual";
        private const string RtfExtension = ".rtf";
        private const string DiffSuffix = "_diff.txt";
        private const string ClipboardPostfix = "clipboard";
        /// <summary>
        /// Subscribers return the running test; CompareRtfFiles uses its file name to place outputs
        /// and its status to decide whether to seed expected files. With no subscriber or a null
        /// test, outputs go beside the input files.
        /// </summary>
        public event Func<ICustomerTest> RequestCurrentCustomerTestDelegate;

        public Type[] TypesWithConstantsToConvert
        {
            // Falls back to an empty array so callers can loop without a null check.
            get { return _typesWithContantsToConvert ?? new Type[0]; }
        }

        public Type[] EnumsToConvert
        {
            get { return _enumsToConvert; }
        }

        public Type[] StaticClassesToConvert { get; private set; }

        public string CurrentCulture
        {
            // The name comes from the first available source: the host's own culture, then the
            // culture of the host's UI dispatcher thread, then the calling thread's culture.
            get
            {
                if (_appHost.CurrentCulture != null)
                {
                    return _appHost.CurrentCulture.Name;
                }
                if (_appHost.UiDispatcher != null)
                {
                    return _appHost.UiDispatcher.Thread.CurrentCulture.Name;
                }
                return System.Globalization.CultureInfo.CurrentCulture.Name;
            }
        }

        public void ListConstantsAndEnums(string typeName)
        {
            // A null or empty name lists every enum and constant. Any other name is looked up only
            // among enum types, by exact simple name, so a constants type name is reported as
            // unknown.
            if (String.IsNullOrEmpty(typeName))
            {
                ListAllEnumsAndConstants();
            }
            else
            {
                var enumType = GetEnumTypeFromName(typeName);
                if (enumType == null)
                {
                    Console.WriteLine("Unknown constant {0}", typeName);
                    return;
                }
                foreach (var enumName in Enum.GetNames(enumType))
                {
                    // Members print qualified by the name as given, in the order Enum.GetNames
                    // returns them, which is ascending by underlying value.
                    Console.WriteLine("{0}::{1}", typeName, enumName);
                }
            }
       }

        /// <summary>
        /// Enum types offered for conversion and listing. Lookup by name takes the first type whose
        /// simple Name matches, so two types sharing a simple name would shadow each other.
        /// </summary>
        private readonly Type[] _enumsToConvert = new Type[] { 
            typeof(Controls.Core.Direction), 
            typeof(Controls.Plots.Presenter.LineStyle), 
            typeof(Controls.Plots.Presenter.TraceSymbol), 
            typeof(Controls.Plots.Presenter.Positions), 
            typeof(Valbeza.TestFramework.Status), 
            typeof(Controls.Plots.Presenter.PlotType), 
            typeof(Valbeza.Calculation.Core.SynchronizationStatus), 
            typeof(Valbeza.Calculation.Core.CalculatingStatus), 
            typeof(Controls.Plots.Presenter.TraceType), 
            typeof(Valbeza.SpiritAutomation.NumberStyles), 
            typeof(Valbeza.SpiritAutomation.ExponentStyles), 
            typeof(Valbeza.SpiritAutomation.ComplexStyles), 
            typeof(Valbeza.Calculation.Core.UnitSystems), 
            typeof(Controls.Core.FindOptions), 
            typeof(Controls.Core.FindStatus), 
            typeof(Controls.Core.IdLabels),  
            typeof(SpiritAutomation.FontStyles),  
            typeof(SpiritAutomation.FontWeights),
            typeof(SpiritAutomation.TextDecorations),
            typeof(Controls.Plots.Presenter.AxisScaling),  
            typeof(Controls.SolveBlockEquationTypes),
            typeof(Controls.ExcelComponent.Model.ExcelComponentEquationType),
            typeof(Controls.Core.EquationTypes),  
            typeof(SpiritAutomation.CaretSizes),
            typeof(Valbeza.License.LicenseType),
            typeof(Controls.Core.PageLayoutMode),
            typeof(Controls.Core.PageOrientation),
            typeof(Controls.Core.PageSize),
            typeof(Controls.Core.PageMarginType),
            typeof(Controls.Core.GridSize),     
            typeof(Controls.Core.BackgroundTypeE),
            typeof(WorkSheetConverterControl.ConverterStatus),
            typeof(Controls.Plots.Contour.ColorScheme),
            typeof(Dimension),
            typeof(Controls.Plots.Plot3D.Model.TraceType3D),
            typeof(Controls.Plots.Plot3D.ViewModel.CameraControlState),
            typeof(EnumFunctionalityKey),
            typeof(TextMarkerStyle),
            typeof(System.Windows.TextAlignment),
            typeof(SpiritAutomation.TraceRendererType),
            typeof(GetInputValueTypes),
            typeof(GetOutputValueTypes),
            typeof(SpiritAutomation.SpiritApplicationEventNames),
            typeof(IOManagerErrorCode),
            typeof(OSVersions),
            typeof(MathcadPrime.Automation.ValueResultTypes),
        };

        /// <summary>
        /// Types whose constants are listed; GetMembers takes their const fields, or every public
        /// static field when the type is a static class.
        /// </summary>
        private readonly Type[] _typesWithContantsToConvert = new Type[] { typeof(Valbeza.Controls.Core.NumberFormat), typeof(Valbeza.SpiritAutomation.ProgIds) };

        public FeLines(IApplicationHost appHost)
        {
            // Console.Out is captured once here, so a later Console.SetOut does not redirect what
            // this instance writes through _outputWriter.
            _outputWriter = Console.Out;
            _appHost = appHost;
            StaticClassesToConvert = new[] { typeof(Valbeza.SpiritAutomation.RegionType) };
        }

        public void SetCurrentCulture(string culture)
        {
            // The comparison is by culture name, so requesting the current culture does not reach
            // the host at all.
            if (CurrentCulture == culture)
            {
                return;
            }
            // CultureInfo throws for a name it does not recognise, before the host is asked to
            // switch.
            var cultureInfo = new System.Globalization.CultureInfo(culture);
            _appHost.SwitchCurrentCulture(cultureInfo);
        }

        /// <summary>
        /// Each New* method returns the object the host creates; this class keeps no reference to
        /// it.
        /// </summary>
        public EquationControlApi NewEquation()
        {
            return _appHost.NewEquationControlApi();
        }

        public SpiritApplicationApi NewApp()
        {
            return _appHost.NewSpiritApplicationApi();
        }

        public SpecTableControlApi NewSpecTable()
        {
            return _appHost.NewSpecTableControlApi();
        }

        public WorksheetControlApi NewWorksheet()
        {
            return _appHost.NewWorksheetControlApi();
        }

        public WorksheetConverterControlApi NewConverter()
        {
            return _appHost.NewWorksheetConverterApi();
        }

        public void ReportMemoryUsage(string operationName)
        {
            _appHost.ReportMemoryUsage(operationName);
        }

        public void ListCommands(object obj, string filter = null)
        {
            // Accepts either a Type or an instance whose runtime type is inspected; a null
            // argument prints nothing.
            if (obj == null)
            {
                return;
            }

            var infos = new List<MethodInfo>();
            var type = obj is Type ? obj as Type : obj.GetType();
            var namespacePrefix = type.Namespace;
            // Only public instance methods declared in the inspected type's own namespace pass, so
            // members inherited from System.Object or other namespaces are left out.
            GetMethodInfos(type, infos, namespacePrefix, filter);
            infos.Sort((info1, info2) => info1.Name.CompareTo(info2.Name));
            foreach (var methodInfo in infos)
            {
                var returnTypeName = methodInfo.ReturnType.Name;
                var parameters = "";
                var paramInfos = methodInfo.GetParameters();
                if (paramInfos.Length > 0)
                {
                    var paramName = new StringBuilder();
                    foreach (var paramInfo in paramInfos)
                    {
                        paramName.AppendFormat("{0} {1}, ", paramInfo.ParameterType.Name, paramInfo.Name);
                    }
                    // Parameters are joined as "Type name, " and the last two characters are cut,
                    // so Foo(int a, string b) lists as "Foo(Int32 a, String b)"; a method without
                    // parameters shows its bare name.
                    parameters = string.Format("({0})", paramName.Remove(paramName.Length - 2, 2));
                }
                var name = methodInfo.Name + parameters;
                if (!string.IsNullOrEmpty(returnTypeName))
                {
                    // The return type name is padded to 25 characters to align the method column,
                    // e.g. "Void" followed by 21 spaces and then the name.
                    name = string.Format("{0} {1}", returnTypeName.PadRight(25), name);
                }
                _outputWriter.WriteLine(name);    
            }
        }

        public void ListProperties(object obj, string filter = null)
        {
            if (obj == null)
            {
                return;
            }

            var infos = new List<PropertyInfo>();
            var type = obj is Type ? obj as Type : obj.GetType();
            // Properties pass the same case-insensitive substring filter as methods but have no
            // namespace check, so inherited public properties are listed too.
            GetPropertyInfos(type, infos, filter);
            infos.Sort((info1, info2) => info1.Name.CompareTo(info2.Name));
            foreach (var propertyInfo in infos)
            {
                // Each line uses the public static PropertyFormatString and PropertyNamePadding,
                // so changing them changes every later listing.
                _outputWriter.WriteLine(string.Format(PropertyFormatString, propertyInfo.Name.PadRight(PropertyNamePadding), propertyInfo.PropertyType.Name));
            }
        }

        public FieldInfo[] GetMembers(Type typeContainingConstants)
        {
            var members = new ArrayList();
            // FlattenHierarchy adds public static fields of base types as well; every field
            // fetched here is static.
            var fields = typeContainingConstants.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            foreach (var info in fields)
            {
                //simple constant, public and can't be changed. Add it
                if (info.IsLiteral && !info.IsInitOnly)
                {
                    members.Add(info);
                }
                //static class, abstract and sealed. Add it
                else if (info.IsStatic && typeContainingConstants.IsAbstract && typeContainingConstants.IsSealed)
                {
                    // Because every fetched field is static, this branch takes any remaining
                    // public static field, readonly ones included, whenever the type is a static
                    // class, which is abstract and sealed in metadata.
                    members.Add(info);
                }
            }

            // A type with no matching fields yields an empty array.
            return (FieldInfo[])members.ToArray(typeof(FieldInfo));
        }

        public MemberInfo[] GetMethodsAndProperties(object caller, PropertyInfo extensionObjectInfo)
        {
            // The property's getter is invoked on caller to get the object whose members are
            // listed; a null result is treated as a programming error and throws.
            var extentionObject = extensionObjectInfo.GetGetMethod().Invoke(caller, new object[] { });
            if (extentionObject == null)
            {
                throw new InvalidProgramException(string.Format("Bad Programmer: You forgot to instantiate the property {0}.{1} for {2}", extensionObjectInfo.DeclaringType.Name, extensionObjectInfo.Name, caller.GetType().FullName));
            }

            List<MemberInfo> infos = new List<MemberInfo>();
            var type = extentionObject.GetType();

            var methodInfo = type.GetMethods(BindingFlags.Instance | BindingFlags.Public);
            foreach (var minfo in methodInfo)
            {
                if (minfo is MethodInfo)
                {
                    var info = minfo as MethodInfo;
                    // IsSpecialName drops property accessors, operators and event accessors; the
                    // namespace test keeps only methods declared in the caller's namespace, not
                    // the extension object's.
                    if (!info.IsSpecialName && info.DeclaringType.Namespace == caller.GetType().Namespace)
                    {
                        infos.Add(minfo);
                    }
                }
            }

            var propertyInfo = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var info in propertyInfo)
            {
                // Properties are added without any filter and after all methods, so the result
                // lists methods first.
                infos.Add(info);
            }

            return infos.ToArray();
        }

        public IList<MemberInfo> GetSerializableMembers(Type apiType)
        {
            var memberInfos = new List<MemberInfo>();

            // Types not implementing IPrimeApi give an empty list rather than an error.
            if(!typeof(IPrimeApi).IsAssignableFrom(apiType))
            {
                return memberInfos;
            }

            Type attrType = typeof(SerializableMemberAttribute);
            // Properties are ordered by metadata token and come before methods; the attribute
            // check also finds attributes inherited from base members.
            memberInfos.AddRange(apiType.GetProperties().OrderBy(propertyInfo => propertyInfo.MetadataToken).Where(prop => Attribute.IsDefined(prop, attrType, true)));
            memberInfos.AddRange(apiType.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(method => Attribute.IsDefined(method, attrType, true)));
            return memberInfos;
        }

        private void ListAllEnumsAndConstants()
        {
            // Enum names print first, sorted on a copy so _enumsToConvert keeps its own order.
            List<Type> list = new List<Type>(_enumsToConvert);
            list.Sort((enum1, enum2) => enum1.Name.CompareTo(enum2.Name));
            foreach (var enumType in list)
            {
                System.Console.WriteLine(enumType.Name);
            }

            List<string> constants = new List<string>();
            foreach (var type in TypesWithConstantsToConvert)
            {
                if (type.IsEnum)
                {
                    // Enum types in this list print their name at once, unsorted and ahead of all
                    // constants.
                    System.Console.WriteLine(type.Name);
                }
                else
                {
                    var members = GetMembers(type);
                    foreach (var info in members)
                    {
                        // Each field of a non-enum type becomes "<TypeName>Constants::<field>", so
                        // NumberFormat yields "NumberFormatConstants::" plus the field name; all
                        // such strings are sorted together before printing.
                        constants.Add(String.Format("{0}Constants::{1}", type.Name, info.Name));
                    }
                }
            }

            constants.Sort((string1, string2) => string1.CompareTo(string2));
            foreach (var constant in constants)
            {
                _outputWriter.WriteLine(constant);
            }
        }

        private Type GetEnumTypeFromName(string name)
        {
            // Returns null when no enum has that exact, case-sensitive simple name.
            return _enumsToConvert.FirstOrDefault(enumType => enumType.Name == name);
        }

        private static void GetMethodInfos(Type methodType, ICollection<MethodInfo> infos, string namespaceToMatch, string filter)
        {
            var methodInfo = methodType.GetMethods(BindingFlags.Instance | BindingFlags.Public);
            foreach (var minfo in methodInfo)
            {
                if (!minfo.IsSpecialName && minfo.DeclaringType.Namespace == namespaceToMatch)
                {
                    // A null or empty filter passes every method; otherwise the name must contain
                    // the filter ignoring case, so "get" matches both "GetValue" and "ForgetAll".
                    if (filter.IsNullOrEmpty() || minfo.Name.ToLower().Contains(filter.ToLower()))
                    {
                        // Methods marked with IgnoreWhenListingAttribute never appear in listings.
                        if(!Attribute.IsDefined(minfo, typeof(Valbeza.SpiritAutomation.IgnoreWhenListingAttribute)))
                          infos.Add(minfo);
                    }
                }
            }
        }

        private static void GetPropertyInfos(Type type, ICollection<PropertyInfo> infos, string filter)
        {
            var propertyInfo = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var minfo in propertyInfo)
            {
                if (filter.IsNullOrEmpty() || minfo.Name.ToLower().Contains(filter.ToLower()))
                {
                    infos.Add(minfo);
                }
            }
        }

        public OSVersions OSVersion()
        {
            return SystemInfo.OSVersion;
        }

        public void SaveClipboardRTFToFile(string filename)
        {
            // The file is created or overwritten; when the clipboard holds no RTF the string is
            // null, nothing is written and the file is left empty.
            var file = new System.IO.StreamWriter(filename);
            file.Write(GetRtfFromClipboard());
            file.Close();
        }

        private static string GetRtfFromClipboard()
        {
            // Returns null when the clipboard has no data object or no RTF format.
            var data = (DataObject)Clipboard.GetDataObject();
            if (data == null)
                return null;

            var formats = data.GetFormats();
            if (formats == null || !formats.Contains(DataFormats.Rtf))
                return null;

            return (string)data.GetData(DataFormats.Rtf);
        }

        public bool CompareRtfFiles(string expected, string actual)
        {
            // The first argument must be the expected file, because only that path is checked for
            // the "expected" keyword.
            DebugTools.DevAssert(expected.Contains(ExpectedKey), "First file should be expected file and contain 'expected' keyword in its filename.");
            var newExpected = false;
            string testFileName = null; // For self-generation of expected files

            if (RequestCurrentCustomerTestDelegate != null)
            {
                // The subscriber supplies the running test; its file name places the outputs, and
                // a NoExpected status switches to seeding expected files.
                var currentFelinesTest = RequestCurrentCustomerTestDelegate();
                if (currentFelinesTest != null)
                {
                    testFileName = currentFelinesTest.FileName;

                    if (currentFelinesTest.Status == Status.NoExpected && currentFelinesTest.Status != null)
                    {
                        newExpected = true;
                    }
                }
            }

            // Seeding returns true after copying, unless an expected file already exists, in which
            // case it compares instead.
            return newExpected ? RecreateExpectedFiles(testFileName, expected, actual) : CompareRtfFilesInternal(testFileName, expected, actual);
        }

        private static bool RecreateExpectedFiles(string testFileName, string expected, string actual)
        {
            // A null test file name gives a null main name, and seeding fails with false.
            var testFileMainName = Path.GetFileNameWithoutExtension(testFileName);
            if (testFileMainName == null)
            {
                return false;
            }
            // Example: test "scripts\Plot.rb" and expected "out\expected1.rtf" give the folder
            // "expected_Plot", relative to the working directory, and the target
            // "expected_Plot\expected1.rtf".
            testFileMainName = "expected_" + testFileMainName;

            if (!Directory.Exists(testFileMainName))
            {
                Directory.CreateDirectory(testFileMainName);
            }

            var exp = Path.GetFileName(expected);
            if (DebugTools.AssertNotNull(exp).Failed)
            {
                return false;
            }
            var newExpectedFile = Path.Combine(testFileMainName, exp);

            if (File.Exists(newExpectedFile))
            {
                // An expected file seeded by an earlier run is compared against, not replaced.
                return CompareRtfFilesInternal(testFileName, newExpectedFile, actual);
            }
            // Copies without overwrite, which is only reached when the target does not exist.
            File.Copy(actual, newExpectedFile);
            return true;
        }

        private static bool CompareRtfFilesInternal(string testFilename, string expected, string actual)
        {
            var rtfExpectedFile = expected;
            // By default the outputs sit beside the inputs with the suffix added; they are
            // replaced below when a test name is known.
            var outputExpectedFile = AddSuffix(expected, FileWithRemovedImagesSuffix);
            var outputActualFile = AddSuffix(actual, FileWithRemovedImagesSuffix);
            var rtfActualFile = actual;
            string actualFolderPath = null, expectedFolderPath = null;
            string actualFilename = null;
            var testFileMainName = Path.GetFileNameWithoutExtension(testFilename);

            if (testFileMainName != null)
            {
                // Example: test "Plot.rb" and actual "out\a.rtf" give
                // "Plot\actual\a_imageRemoved.rtf" and "Plot\expected\a_imageRemoved.rtf"; both
                // sides use the actual file's base name so a diff tool can pair them.
                expectedFolderPath = Path.Combine(testFileMainName, ExpectedKey);
                actualFolderPath = Path.Combine(testFileMainName, ActualKey);
                actualFilename = Path.GetFileNameWithoutExtension(actual);
                outputActualFile = Path.Combine(actualFolderPath, actualFilename + FileWithRemovedImagesSuffix + RtfExtension);
                outputExpectedFile = Path.Combine(expectedFolderPath, actualFilename + FileWithRemovedImagesSuffix + RtfExtension);
            }

            // Both inputs are processed by FelinesRtfHelper into the output files, and only those
            // outputs are compared below.
            FelinesRtfHelper.StripImageData(rtfActualFile, outputActualFile, actualFolderPath, actualFilename);
            FelinesRtfHelper.StripImageData(rtfExpectedFile, outputExpectedFile, expectedFolderPath, actualFilename);
            if (testFileMainName != null)
            {
                // Each call returns pairs whose First is a tag and whose Second is a size; they
                // only feed the diff files and do not change the result.
                var expectedTagSizePair = FelinesRtfHelper.StripSizes(outputExpectedFile, expectedFolderPath, actualFilename);
                var actualTagSizePair = FelinesRtfHelper.StripSizes(outputActualFile, actualFolderPath, actualFilename);

                // Copy the original rtf files to the folders for easier debugging. Use FileCopyWithSafeoverwrite to support overwriting read-only destination files.
                FileCopyWithSafeoverwrite(rtfActualFile, Path.Combine(actualFolderPath, actualFilename + RtfExtension));
                FileCopyWithSafeoverwrite(rtfExpectedFile, Path.Combine(expectedFolderPath, actualFilename + RtfExtension));
               
                // Make the file for the diff tool to read from
                using (var actualDiffOutput = File.CreateText(Path.Combine(actualFolderPath, actualFilename + DiffSuffix)))
                {
                    using (var expectedDiffOutput = File.CreateText(Path.Combine(expectedFolderPath, actualFilename + DiffSuffix)))
                    {
                        // Pairs are matched by position. Expected lines always show 0, and actual
                        // lines show the size difference when the tags match, e.g. expected 100
                        // and actual 120 give ":\t20". Otherwise they show the expected tag name.
                        var count = Math.Min(actualTagSizePair.Count, expectedTagSizePair.Count);
                        for (var i = 0; i < count; ++i)
                        {
                            expectedDiffOutput.WriteLine(expectedTagSizePair[i].First + ":\t" + 0);
                            actualDiffOutput.WriteLine(actualTagSizePair[i].First + (expectedTagSizePair[i].First == actualTagSizePair[i].First ? ":\t" + (actualTagSizePair[i].Second - expectedTagSizePair[i].Second): ":\tExpected tag: " + expectedTagSizePair[i].First));
                        }
                        // Extra actual tags are marked as having no expected counterpart.
                        if (actualTagSizePair.Count > expectedTagSizePair.Count)
                        {
                            for (var i = count; i < actualTagSizePair.Count; ++i)
                            {
                                actualDiffOutput.WriteLine(actualTagSizePair[i].First + ":\tExpected tag: NONE");
                            }
                        }
                        // Missing actual tags still write a line to both files, so the two diff
                        // files keep the same line count.
                        if (actualTagSizePair.Count < expectedTagSizePair.Count)
                        {
                            for (var i = count; i < expectedTagSizePair.Count; ++i)
                            {
                                expectedDiffOutput.WriteLine(expectedTagSizePair[i].First + ":\t" + 0);
                                actualDiffOutput.WriteLine("MISSING TAG:\tExpected tag: " + expectedTagSizePair[i].First);
                            }
                        }
                    }
                }
            }

            // Only this comparison of the processed outputs decides the result; the diff files
            // written above are for inspection.
            using (var actualReader = File.OpenText(outputActualFile))
            {
                using (var expectedReader = File.OpenText(outputExpectedFile))
                {
                    string line;
                    // Lines are compared in order, and both files must end at the same line.
                    while ((line = actualReader.ReadLine()) != null)
                    {
                        if (line != expectedReader.ReadLine())
                        {
                            return false;
                        }
                    }
                    if (expectedReader.ReadLine() != null)
                    {
                        return false;
                    }
                }
            }
            
            return true;
        }

        private static void FileCopyWithSafeoverwrite(string sourceFileName, string destFileName)
        {
            if (File.Exists(destFileName))
            {
                // Clearing the attributes first lets the overwriting copy succeed on a read-only
                // destination.
                File.SetAttributes(destFileName, FileAttributes.Normal);
            }
            File.Copy(sourceFileName, destFileName, true);
        }

        private static string AddSuffix(string filename, string suffix)
        {
            // A null directory, as for a root path, falls back to the temp folder; a bare file
            // name gives an empty directory and stays relative.
            var dir = Path.GetDirectoryName(filename) ?? Path.GetTempPath();
            return Path.Combine(dir, Path.GetFileNameWithoutExtension(filename) + suffix + Path.GetExtension(filename));
        }

        public bool CompareClipboardRtfToFile(string filename)
        {
            // Only the base name is kept, so "out\expected1.rtf" saves the clipboard to
            // "expected1clipboard.rtf" in the working directory, and the given file is compared as
            // the expected side.
            var comparisonFilename = Path.GetFileNameWithoutExtension(filename) + ClipboardPostfix + Path.GetExtension(filename);

            SaveClipboardRTFToFile(comparisonFilename);
            return CompareRtfFiles(filename, comparisonFilename);
        }

        /// <summary>
        /// Public and mutable; ListProperties reads it on every call.
        /// </summary>
        public static string PropertyFormatString = "{0} {1}";
        public static int PropertyNamePadding = 20;

        private readonly TextWriter _outputWriter;
        private readonly IApplicationHost _appHost;
    }
}
