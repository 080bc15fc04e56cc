/*
 * Turns file input, file output and import wizard components into math30 function-call XML
 * (READFILE, READEXCEL, READTEXT, READBIN and the WRITE functions), then passes that XML with the
 * component's output expression and a conversion annotation to
 * MathTypeCreator.ConvertFromXmlString to get a mathType. Each of the three public entry points
 * switches on the component's file format, turns enum settings into argument strings with the
 * ConvertMC14 helpers, and calls a private Create*Math method. That method builds its XML with an
 * internal Create*Math30XmlString method. The builders write only as many trailing optional
 * arguments as needed: an argument is left out when it and every argument after it hold defaults,
 * and is filled with a default when a later argument must be written, so positions stay aligned.
 * Formats with no counterpart throw MC14ConversionLossException; every method is static, and only
 * constant strings are shared.
 */
using System;
using System.Xml;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Xml;
using Valbeza;

namespace Valbeza.PersistentDataObjects
{
   /// <summary>
   /// Responsible for dealing in the details of input/output function handling
   /// in the m14-data resource. This separation allows sponsor-specific changes to 
   /// be made accordingly.
   /// </summary>
   public class InputOutputFileDataObjectCreator
   {
      /// <summary>
      /// Content type that READFILE and READTEXT get for delimited text; it is also what the
      /// delimited text layouts convert to.
      /// </summary>
      private const string Delimiited                 = "delimited";
      /// <summary>
      /// StringArgumentFormat and RealArgumentFormat wrap one value as a string or real argument;
      /// string.Format inserts the value without escaping it.
      /// </summary>
      private const string StringArgumentFormat       = "<ml:str xml:space=\"preserve\">{0}</ml:str>";
      /// <summary>
      /// A NaN id that fills the missing-value slot when a later argument has to be written after
      /// it.
      /// </summary>
      private const string NaNForMissingValueFormat   = "<ml:id xml:space=\"preserve\">NaN</ml:id>";
      private const string RealArgumentFormat         = "<ml:real>{0}</ml:real>";
      /// <summary>
      /// NaN followed by a ',' string: the missing-value and separator arguments appended to
      /// READFILE when the comma flag is set.
      /// </summary>
      private const string MissigValueReplacementAndSeparatorFormat = "<ml:id xml:space=\"preserve\">NaN</ml:id><ml:str xml:space=\"preserve\">,</ml:str>";
      /// <summary>
      /// Only the ',' string, appended to the WRITE functions under the same comma flag.
      /// </summary>
      private const string SeparatorFormat                          = "<ml:str xml:space=\"preserve\">,</ml:str>";

      /// <summary>
      /// Blank-row actions as written into READEXCEL and READTEXT; read is the default, so it can
      /// be left out.
      /// </summary>
      private const string SkipAction           = "skip";
      private const string ReadAction           = "read";
      private const string StopReadingAction    = "stop reading";      

      private const string Comma                = ",";
      /// <summary>
      /// Verbatim string: it holds two characters, a backslash and t, not a tab character.
      /// </summary>
      private const string Tab                  = @"\t";
      private const string Space                = " ";
      /// <summary>
      /// Serves both as the default delimiter that IsDefaultDelimiter checks and as the fallback
      /// content type.
      /// </summary>
      private const string Auto                 = "auto";

      /// <summary>
      /// DQuote, Dot and Comma are the defaults that the IsDefault checks compare against; None is
      /// the empty text qualifier.
      /// </summary>
      private const string Dot                  = ".";
      private const string DQuote               = "\"";
      private const string Quote                = "'";
      private const string None                 = "";

      #region file input/output - 3.x to m14 data conversion methods
      /// <summary>
      /// Called by the mathcad to m14 data conversion for the mathcad 14 IO functions
      /// like fileRead, fileWrite etc
      /// </summary>
      /// <param name="fileInput">info about the file for fileRead function</param>
      /// <param name="xmlRegionData">region data</param>
      /// <param name="dataObjectHelper">helper</param>
      /// <returns>mathtype</returns>
      public static mathType CreateMathFromMC14FileInput(
         IMathcad14FileInput fileInput, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {
         switch (fileInput.FileFormat)
         {
            // A text file becomes READFILE with its content type fixed to delimited; start and
            // stop for rows and for columns travel as pairs, and start 1 with stop -1 counts as
            // the default (see IsDefaultBounds).
            case Mathcad14ComponentInputOutputFileFormat.Text : 
            {                              
               return CreateReadFileMath(fileInput.OutputExpression.InnerXml, 
                  ConvertFileNameToXmlAcceptable(fileInput.FileName), Delimiited,
                  new Pair<int,int> (fileInput.StartAtRow, fileInput.StopAtRow),
                  new Pair<int,int> (fileInput.StartAtColumn, fileInput.StopAtColumn),
                  fileInput.UseCommaAsDecimal,
                  xmlRegionData, dataObjectHelper);             
            }
            // Excel input passes asIcon as true, so the output expression is used as given, even a
            // placeholder, and no output is requested; no result format is applied, and the
            // InputFileRead annotation is chosen.
            case Mathcad14ComponentInputOutputFileFormat.Excel : 
            {
               return CreateReadExcelMath(fileInput.OutputExpression.InnerXml, 
                  ConvertFileNameToXmlAcceptable(fileInput.FileName), fileInput.DataRangeAsString,
                  null, null, true, null, true,
                  xmlRegionData, dataObjectHelper);
            }   
            // Lotus, Matlab and BASE have no counterpart here; each exception is built from the
            // name of the matching annotation value.
            case Mathcad14ComponentInputOutputFileFormat.Lotus:
               // +++ lotus 1-2-3 file format is not suported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.InputFileUnsupportedLotus.ToString(), null);
               }
            case Mathcad14ComponentInputOutputFileFormat.Matlab:
               // +++ matlab file format is not suported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.InputFileUnsupportedMatlab.ToString(), null);
               }
            case Mathcad14ComponentInputOutputFileFormat.Base :
               // +++ BASE file format is not supported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.InputFileUnsupportedBase.ToString(), null);
               }
            default:
               {
                  // Any format value not listed above ends here.
                  throw new NotImplementedException(fileInput.FileFormat + "file format conversion is not supported");
               }        
         }
      }

      /// <summary>
      /// Called by the Mathcad to m14 data conversion code for the mathcad 14 import wizard
      /// </summary>
      /// <param name="fileWizard">import wizard info</param>
      /// <param name="xmlRegionData">region data</param>
      /// <param name="dataObjectHelper">helper</param>
      public static mathType CreateMathFromMC14ImportWizard(IMathcad14ImportWizard fileWizard, 
         XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {
                  
         switch (fileWizard.FileFormat)
         {
            // The three text layouts share one path: their enum settings become argument strings,
            // and CreateReadTextMath turns them into a READTEXT call.
            case Mathcad14ComponentImportWizardFileFormat.Delimited:
            case Mathcad14ComponentImportWizardFileFormat.FixedWidth:
            case Mathcad14ComponentImportWizardFileFormat.MathcadPrn:
            {
               // A custom delimiter is passed on as the user's text, and an unknown delimiter
               // value becomes auto, which the READTEXT builder can omit.
               string valDelim = ConvertMC14DelimiterData(fileWizard.Delimiter, fileWizard.CustomDelimiter);
               string missVal = ConvertMC14MissingValue(fileWizard.MissingValue);
               string contentType = ConvertMC14FileFormatToContentType(fileWizard.FileFormat);
               string Blank = ConvertMC14BlankRowsAction(fileWizard.BlankRows);

               // StartingRow shifts the row ranges inside CreateRangeXml; FooterRows never reaches
               // the XML and only adds an annotation.
               return CreateReadTextMath(fileWizard.OutputExpression.InnerXml,
                  ConvertFileNameToXmlAcceptable(fileWizard.FileName), contentType, valDelim, 
                  fileWizard.StartingRow, fileWizard.FooterRows, fileWizard.RowsRange, fileWizard.ColumnsRange,
                  missVal, Blank, ConvertMC14TextQualifier(fileWizard.TextQualifier),
                  ConvertMC14DecimalSymbol(fileWizard.DecimalSymbol), ConvertMC14ThousandsSeparator(fileWizard.ThousandsSeparator),
                  fileWizard.DisplayAsIcon, fileWizard.NumberFormat,
                  xmlRegionData, dataObjectHelper);

            }
            case Mathcad14ComponentImportWizardFileFormat.Excel:
            {
               string missVal = ConvertMC14MissingValue(fileWizard.MissingValue);
               // Worksheet number and range are joined into one bounds string; for example,
               // worksheet 2 with range A1:D10 gives [2]A1:D10.
               string bounds = string.Format("[{0}]{1}", fileWizard.WorksheetNumber, fileWizard.ExcelDataRange);
               string blankAction = ConvertMC14BlankRowsAction(fileWizard.BlankRows);
               // Reading blank rows is the default, so a read action is dropped to null and no
               // blank-row argument is written; skip and stop reading are kept.
               if (IsDefaultBlankRowsAction (blankAction))  blankAction = null;

               // Passing false for isInputFileDialog selects the ImportWizardRead annotation
               // instead of InputFileRead.
               return CreateReadExcelMath(fileWizard.OutputExpression.InnerXml,
                  ConvertFileNameToXmlAcceptable(fileWizard.FileName), bounds, 
                  missVal, blankAction, fileWizard.DisplayAsIcon, 
                  fileWizard.NumberFormat, false,
                  xmlRegionData, dataObjectHelper);
            }
            case Mathcad14ComponentImportWizardFileFormat.Matlab:
               // +++ matlab file format is not suported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.InputFileUnsupportedMatlab.ToString(), null);
               }
            case Mathcad14ComponentImportWizardFileFormat.Binary:
 
                  string readBinOutput = fileWizard.OutputExpression.InnerXml;
                  string readBinFileName = ConvertFileNameToXmlAcceptable(fileWizard.FileName);
                  string readBinDataType = fileWizard.BinaryDataType.ToString().ToLower();
                  // Any endianness other than Little is treated as the non-default case and later
                  // writes a real 1 as the endianness argument.
                  bool readBinIsEndian = (fileWizard.Endian != Mathcad14ComponentBinaryEndian.Little);
                  ulong readBinNumCol = fileWizard.Columns;
                  ulong readBinNumSkip = fileWizard.Skip;
                  bool readBinAsIcon = fileWizard.DisplayAsIcon;
                  IMathcad14ResultFormat readBinFormat = fileWizard.NumberFormat;
                  // The wizard's row and column ranges are not written into READBIN; whether they
                  // are present only decides whether the ImportWizardReadBin annotation is added.
                  bool readBinHasRange = ( !string.IsNullOrEmpty (fileWizard.ColumnsRange) || 
                     !string.IsNullOrEmpty (fileWizard.RowsRange) );
                      
                  return CreateReadBinMath(readBinOutput, readBinFileName, readBinDataType,
                   readBinIsEndian, (long) readBinNumCol, readBinNumSkip, readBinAsIcon, readBinFormat, readBinHasRange,
                  xmlRegionData, dataObjectHelper);
                  
            case Mathcad14ComponentImportWizardFileFormat.Lotus:
            {
               // +++ lotus 1-2-3 file format is not suported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.InputFileUnsupportedLotus.ToString(), null);
               }
            }
            case Mathcad14ComponentImportWizardFileFormat.Base:
               // +++ BASE file format is not supported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.InputFileUnsupportedBase.ToString(), null);
               }
            default:
            {
               throw new NotImplementedException(fileWizard.FileFormat + "file format conversion is not supported");
            }
         }            
      }
                  
      /// <summary>
      /// determines whether conversion of the blank rows action can be skipped - it would be read by default
      /// </summary>
      private static bool IsDefaultBlankRowsAction (string action)
      {
         // String equality: only the exact word read counts as default, while the empty string
         // that ConvertMC14BlankRowsAction returns for unknown values does not.
         return action.Equals (ReadAction);
      }

      private static string ConvertMC14BlankRowsAction(Mathcad14ComponentBlank action)
      {
         // Unknown values map to an empty string, never null, so the Equals calls made on the
         // result have an instance to work with.
         switch (action)
         {
            case Mathcad14ComponentBlank.Skip: return SkipAction;               
            case Mathcad14ComponentBlank.Read: return ReadAction; 
            case Mathcad14ComponentBlank.StopReading: return StopReadingAction; 
            default: return string.Empty;
         }
      }

      /// <summary>
      /// Called by the mathcad 3.x to m14 data conversion process for the mathcada 14 IO functions
      /// like write file or write excel
      /// </summary>
      public static mathType CreateMathFromMC14FileOutput(IMathcad14FileOutput fileOutput, 
         XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {               
         switch (fileOutput.FileFormat)
         {
            // All four writable formats share one path; the format value later picks the WRITE
            // function name and the argument order.
            case Mathcad14ComponentInputOutputFileFormat.Excel:
            case Mathcad14ComponentInputOutputFileFormat.TabDelimitedText:
            case Mathcad14ComponentInputOutputFileFormat.FormattedText:
            case Mathcad14ComponentInputOutputFileFormat.CommaSeparated:
            {               
               // A missing output expression is passed as null; CreateWriteFunctionMath then
               // decides whether the input expression stands in for it.
               return CreateWriteFunctionMath(
                  (fileOutput.OutputExpression == null)?  null : fileOutput.OutputExpression.InnerXml,
                  fileOutput.InputExpression.InnerXml, 
                  ConvertFileNameToXmlAcceptable(fileOutput.FileName), fileOutput.FileFormat,
                  new Pair<int,int> (fileOutput.StartAtRow, fileOutput.StopAtRow),
                  new Pair<int,int> (fileOutput.StartAtColumn, fileOutput.StopAtColumn),
                  fileOutput.UseCommaAsDecimal,
                  xmlRegionData, dataObjectHelper);
            } 
            case Mathcad14ComponentInputOutputFileFormat.Lotus:
               // +++ lotus 1-2-3 file format is not suported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.OutputFileUnsupportedLotus.ToString(), null);
               }
            case Mathcad14ComponentInputOutputFileFormat.Matlab:
               // +++ matlab file format is not suported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.OutputFileUnsupportedMatlab.ToString(), null);
               }
            case Mathcad14ComponentInputOutputFileFormat.Base:
               // +++ base file format is not supported in m14
               {
                  throw new MC14ConversionLossException(MC14ConversionAnnotationType.OutputFileUnsupportedBase.ToString(), null);
               }
            default:
            {
               throw new NotSupportedException(fileOutput.FileFormat + "file format conversion is not supported");
            }
         }
      }  
       
      private static mathType CreateWriteFunctionMath(string outputXml, string inputXml, string fileName, 
         Mathcad14ComponentInputOutputFileFormat format, Pair<int,int> row, Pair<int,int> column,
         bool useCommaAsSeparator, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {
         string funcXMLString = CreateWriteFunctionMath30XmlString(format, inputXml,
            fileName, row, column, useCommaAsSeparator);

         // Both pairs at start 1 with no stop means no bounds arguments are needed after the data
         // and file.
         bool boundsAreDefault = IsDefaultBounds (row) && IsDefaultBounds (column);
         // Because && binds tighter than ||, this is true only when there is no output expression
         // and the input is not an id or placeholder with default bounds. For example, no output
         // plus a compound input expression gives true and asks for a created output, while no
         // output plus a plain id with default bounds gives false.
         bool createOutputForNonPhIds = !(!string.IsNullOrEmpty (outputXml) ||
           (IsIdXml (inputXml) || MathTypeCreator.IsPlaceholderXml (inputXml)) && boundsAreDefault );

         // With default bounds, an id input becomes the output expression itself; a placeholder
         // input leaves the output empty, and no output is requested.
         if (string.IsNullOrEmpty (outputXml))
         {
            if (boundsAreDefault && IsIdXml (inputXml))
            {
               // this is 3.x behavior - the input is a variable used only and no output is created
               outputXml = inputXml;
            }
         }
         
         // Every write conversion is tagged with the single OutputFileWrite annotation.
         MC14ConversionAnnotationType[] annot = new MC14ConversionAnnotationType[] 
            { MC14ConversionAnnotationType.OutputFileWrite };

         return MathTypeCreator.ConvertFromXmlString(outputXml, funcXMLString,
            createOutputForNonPhIds, annot,
            xmlRegionData, dataObjectHelper);
      }

      private static mathType CreateReadFileMath(string outputXml, string fileName, string contentType, 
         Pair<int,int> row, Pair<int,int> column, bool useCommaAsSeparator, 
         XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {      
         string funcXMLString = CreateReadFileMath30XmlString(fileName, contentType, row, column,
               useCommaAsSeparator);

         MC14ConversionAnnotationType[] annot = new MC14ConversionAnnotationType[] 
            { MC14ConversionAnnotationType.InputFileRead };

         // Unlike the wizard paths, this passes false as the create-output flag without checking
         // for a placeholder, and it tags the result InputFileRead.
         return MathTypeCreator.ConvertFromXmlString(outputXml, funcXMLString,
            false, annot,
            xmlRegionData, dataObjectHelper);
      }

      private static mathType CreateReadExcelMath(string outputXml, string fileName, string bounds,
         string missingOverride, string blankRowAction, bool asIcon, IMathcad14ResultFormat resultFormat, bool isInputFileDialog,
         XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {
          
         string funcXMLString = CreateReadExcelMath30XmlString(fileName, bounds,
            missingOverride, blankRowAction);
         // When the result is not shown as an icon, a placeholder output is swapped for null and
         // the create-output flag is true, so ConvertFromXmlString is asked to build an output; as
         // an icon, the output expression is kept and the flag is false.
         mathType returnMath = MathTypeCreator.ConvertFromXmlString(
            ( (!asIcon) && MathTypeCreator.IsPlaceholderXml(outputXml) ) ? null : outputXml, funcXMLString,
            !asIcon, // create the output xml if needed 
            new MC14ConversionAnnotationType[] 
            { isInputFileDialog ? 
                 MC14ConversionAnnotationType.InputFileRead: 
                 MC14ConversionAnnotationType.ImportWizardRead },
            xmlRegionData, dataObjectHelper);
         
         // The file-input path passes null here, so only wizard conversions can carry a result
         // format.
         if (resultFormat != null)
         {
            returnMath.resultFormat = ResultFormatTypeCreator.CreateResultFormat(resultFormat);
         }

         return returnMath;
      }

      private static mathType CreateReadTextMath(string outputXml, string fileName, string contentType, string delimiter, 
         uint startingRow, uint footerRows, string rowsRange, string columnsRange, string value,
         string blankRowsAction, string textQlf, string decSymb, string thousandsSep, bool asIcon,
         IMathcad14ResultFormat resultFormat, 
         XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {      
         // footerRows is not passed to the XML builder; when it is above zero, the result gains
         // ImportWizardReadBlanks next to ImportWizardRead.
         string funcXMLString = CreateReadTextMath30XmlString(fileName, contentType, delimiter, 
            startingRow, rowsRange, columnsRange, value,
            blankRowsAction, textQlf, decSymb, thousandsSep);

         mathType returnMath = MathTypeCreator.ConvertFromXmlString(
            ( (!asIcon) && MathTypeCreator.IsPlaceholderXml(outputXml) ) ? null : outputXml, funcXMLString,
               !asIcon, // create the output xml if needed
            (footerRows > 0) ?
            new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.ImportWizardRead, 
               MC14ConversionAnnotationType.ImportWizardReadBlanks} :
            new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.ImportWizardRead},
            xmlRegionData, dataObjectHelper);

         // Sets the result format from the wizard's NumberFormat on every call.
         returnMath.resultFormat = ResultFormatTypeCreator.CreateResultFormat (resultFormat);
         return returnMath;
      }

      private static mathType CreateReadBinMath(string outputXml, string fileName, string dataType, 
         bool isEndian, long numOfCol, ulong numberToSkip, bool asIcon, IMathcad14ResultFormat resultFormat, bool hasRange,
         XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
      {      
         string funcXmlString = CreateReadBinMath30XmlString(fileName, dataType, 
            isEndian, numOfCol, numberToSkip);

         // With a range present the annotation list holds ImportWizardReadBin; without one, null
         // is passed as the list.
         mathType math =  MathTypeCreator.ConvertFromXmlString(
            ((!asIcon) && MathTypeCreator.IsPlaceholderXml(outputXml)) ? null : outputXml, funcXmlString,
               !asIcon, // create the output xml if needed 
               hasRange ? 
               new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.ImportWizardReadBin } :
               null,
            xmlRegionData, dataObjectHelper);

         math.resultFormat = ResultFormatTypeCreator.CreateResultFormat(resultFormat);
         return math;      
      }
      #endregion

      #region math 3.0 function creation XML

      internal static string CreateReadBinMath30XmlString(string fileName, string dataType, 
         bool isEndian, long numOfCol, ulong numberToSkip)
      {
         // After file and type, READBIN takes optional endianness, column count and skip count.
         // Each is written when it differs from its default (0, 1, 0) or when a later one is
         // written. For example, little-endian, 1 column and skip 0 give nothing extra;
         // little-endian with 3 columns gives 0 then 3; skip 16 with 1 column gives 0, 1, 16;
         // big-endian alone gives only 1.
         string endiannessArgument = isEndian ? 
            string.Format (RealArgumentFormat, 1): 
            (numOfCol != 1 || numberToSkip != 0) ? string.Format (RealArgumentFormat, 0) : string.Empty;
         
         string colsArgument =
            (numOfCol != 1) ? string.Format (RealArgumentFormat, numOfCol) :
            (numberToSkip != 0) ? string.Format (RealArgumentFormat, 1) : string.Empty;
         string skipArgument = (numberToSkip != 0) ?
            string.Format (RealArgumentFormat, numberToSkip) : string.Empty;
      
         // {0} is the math30 namespace; file name and data type go in as strings, and the optional
         // reals follow in order.
         return string.Format(
            "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">READBIN</ml:id>" +
            "<ml:sequence><ml:str xml:space=\"preserve\">{1}</ml:str><ml:str xml:space=\"preserve\">{2}</ml:str>{3}{4}{5}" +
            "</ml:sequence></ml:apply>",
            "http://schemas.selnozo.com/math30", fileName, dataType,
            endiannessArgument, colsArgument, skipArgument);
      }

      internal static string CreateReadFileMath30XmlString(string fileName, string contentType, 
         Pair<int,int> row, Pair<int,int> column, bool useCommaAsSeparator)
      {     
         // A missing file name or content type fails the developer assertion; when it answers No,
         // null is returned instead of XML.
         if ((AssertionE)DebugTools.DevAssert(!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(contentType), null) == AssertionE.No)
         {
            return null;
         }

         // Row bounds are forced out as at least a start value when columns or the comma flag
         // follow, so the column argument lands in its own slot. For example, rows (1,-1), columns
         // (2,5) and no comma give real 1 and then a 2-by-1 matrix of 2 and 5. The comma flag
         // appends NaN and ',' after the bounds.
         return string.Format(
         "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">READFILE</ml:id>" +
         "<ml:sequence><ml:str xml:space=\"preserve\">{1}</ml:str><ml:str xml:space=\"preserve\">{2}</ml:str>{3}{4}{5}" +
         "</ml:sequence></ml:apply>", 
         "http://schemas.selnozo.com/math30", fileName, contentType, 
         CreateBoundsXml(row, useCommaAsSeparator || !IsDefaultBounds(column)), CreateBoundsXml(column, useCommaAsSeparator),
         useCommaAsSeparator ? MissigValueReplacementAndSeparatorFormat : string.Empty);
      }

      internal static string CreateWriteFunctionMath30XmlString(Mathcad14ComponentInputOutputFileFormat format,
         string inputXml, string fileName, Pair<int,int> row, Pair<int,int> column, bool useCommaAsSeparator)
      {
         string fileId = string.Format(StringArgumentFormat, fileName);
         string firstArg, secondArg, name;

         // Excel and CSV take the data first and the file second; tab-delimited and formatted text
         // take the file first and the data second.
         switch (format)
         {
            case Mathcad14ComponentInputOutputFileFormat.Excel :
            {
               name = "WRITEEXCEL"; firstArg = inputXml; secondArg = fileId;
               break;
            }
            case Mathcad14ComponentInputOutputFileFormat.TabDelimitedText :
            {
               name = "WRITETEXT"; firstArg = fileId; secondArg = inputXml;
               break;
            }
            case Mathcad14ComponentInputOutputFileFormat.FormattedText :
            {
               name = "WRITEPRN"; firstArg = fileId; secondArg = inputXml;
               break;
            }
            case Mathcad14ComponentInputOutputFileFormat.CommaSeparated :
            {
               name = "WRITECSV"; firstArg = inputXml; secondArg = fileId;
               break;
            }
            default:
            {
               // The public entry point lets only these four formats through, so this is reached
               // only by direct callers passing another format.
               throw new NotSupportedException(format + "file format conversion is not supported");
            }
         }

         // Bounds follow the same rule as READFILE, but the comma flag adds only the ',' separator
         // string, with no NaN missing-value argument.
         return string.Format(
         "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">{1}</ml:id>" +
         "<ml:sequence>{2}{3}{4}{5}{6}" +
         "</ml:sequence></ml:apply>", 
         "http://schemas.selnozo.com/math30", name, firstArg, secondArg,
         CreateBoundsXml(row, useCommaAsSeparator || !IsDefaultBounds(column)),
         CreateBoundsXml(column, useCommaAsSeparator), useCommaAsSeparator ? SeparatorFormat : string.Empty);      
      }

      internal static string CreateReadExcelMath30XmlString(string fileName, string bounds, 
         string missingOverride, string blankRowAction)
      {      
         // A null file name fails the developer assertion; when it answers No, null is returned.
         if ((AssertionE)DebugTools.DevAssert(fileName != null, null) == AssertionE.No)
         {
            return null;
         }

         string fileArgument = string.Format(StringArgumentFormat, fileName);
         string boundsArg = string.Empty;
         string missingPlaceholder = missingOverride; // read method encounters this argument w/o a possibility of a placeholder, so convert now
         string blankRowsArg = string.Empty;

         // check to see if an optional or a required arguments should be written
         // if not - use a single argument with no sequence (watch out for icon flag)
         if (! string.IsNullOrEmpty (bounds) || ! string.IsNullOrEmpty (missingOverride) ||
            ! string.IsNullOrEmpty (blankRowAction))
         {
            // Once any optional argument exists, the bounds slot is always written, even as an
            // empty string when bounds is null or empty, so later arguments keep their positions.
            boundsArg = string.Format(StringArgumentFormat, bounds);
         }

         // bounds arg is defauklt only if there is nothing else to be written - so it need not be validated if there is a blank row action
         if (!string.IsNullOrEmpty (blankRowAction))
         {
            // A blank-row action needs the missing-value slot before it, so NaN fills that slot
            // when no override was given; a missing value with no action simply ends the list.
            if (string.IsNullOrEmpty (missingPlaceholder))
            {
               missingPlaceholder = NaNForMissingValueFormat;
            }

            blankRowsArg = string.Format(StringArgumentFormat, blankRowAction);
         }

         // With no optional arguments, READEXCEL gets the bare file string instead of a sequence.
         // Bounds [2]A1:D10, missing value Zero and action skip give a sequence of file,
         // [2]A1:D10, real 0 and skip.
         string sequence = string.IsNullOrEmpty (boundsArg) ?
            fileArgument: 
            string.Format (
               "<ml:sequence>{0}</ml:sequence>", 
               fileArgument + boundsArg + missingPlaceholder + blankRowsArg);

         return string.Format (
         "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">READEXCEL</ml:id>{1}" +
         "</ml:apply>", 
         "http://schemas.selnozo.com/math30", sequence);
      }

      internal static string CreateReadTextMath30XmlString(string fileName, string contentType, 
         string delimiter, uint startingRow, string rowsRange, string columnsRange, string missingOverride, 
         string blankRowsAction, string textQlf, string decSymb, string thousandsSep)
      {      
         // A null file name or delimiter fails the assertion; the delimiter check also matters
         // because IsDefaultDelimiter calls Equals on it.
         if ((AssertionE)DebugTools.DevAssert(fileName != null && delimiter != null, null) == AssertionE.No)
         {
            return null;
         }

         // if no symbol data is defined, use an empty string and the default text qlf value is appended
         string symbolDefinitionData = CreateSymbolDefinitionXml (textQlf, decSymb, thousandsSep);

         // Arguments are decided from the last one backwards; the blank-row action is written when
         // it is not read or when symbol data follows it.
         string blankRowsArg = (! IsDefaultBlankRowsAction (blankRowsAction) || 
            ! string.IsNullOrEmpty (symbolDefinitionData)) ?
            string.Format (StringArgumentFormat, blankRowsAction) : string.Empty;

         // Missing value: the override if there is one, otherwise NaN when a blank-row argument
         // follows, otherwise nothing.
         string missingPlaceholder = !string.IsNullOrEmpty (missingOverride) ?
            missingOverride : ! string.IsNullOrEmpty(blankRowsArg) ? 
            NaNForMissingValueFormat : string.Empty;

         // if there are other arguments set after this range, a range all implies all non-empty rows and columns
         string columnsRangeArg = CreateRangeXml (0, columnsRange, !string.IsNullOrEmpty (missingPlaceholder));     
         // Rows pass the starting row, so a start above 1 forces a row argument even with no
         // range; columns pass start 0 and are never shifted.
         string rowsRangeArg = CreateRangeXml (startingRow, rowsRange, !string.IsNullOrEmpty (columnsRangeArg));

         // The delimiter is written when it is not auto or when a row argument follows. For
         // example, a comma delimiter with starting row 1 and every later setting at its default
         // gives file, content type and ','.
         string delimiterArg = ! IsDefaultDelimiter (delimiter) || !string.IsNullOrEmpty (rowsRangeArg) ? 
            string.Format (StringArgumentFormat, delimiter) : string.Empty;

         // Argument order: file, content type, delimiter, rows, columns, missing value, blank-row
         // action, symbol matrix.
         return string.Format(
         "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">READTEXT</ml:id>" +
         "<ml:sequence><ml:str xml:space=\"preserve\">{1}</ml:str><ml:str xml:space=\"preserve\">{2}</ml:str>{3}" +
         "{4}{5}{6}{7}{8}</ml:sequence></ml:apply>",
         "http://schemas.selnozo.com/math30", fileName, contentType, delimiterArg,
         rowsRangeArg, columnsRangeArg, missingPlaceholder, blankRowsArg, symbolDefinitionData);
      }

      /// <summary>
      /// Formats symbol definition data per the spec, skipping everything after an empty string is found.
      /// </summary>
      private static string CreateSymbolDefinitionXml (string textQlf, string decSymb, string thousandsSep)
      {
         // Checked from the last entry backwards: a non-default thousands separator needs all
         // three entries, a non-default decimal symbol needs two, and a non-default qualifier
         // needs one. Qualifier ', decimal . and thousands , give a one-entry matrix holding '. An
         // unset thousands separator converts to an empty string, which is not the default comma,
         // so it yields three entries.
         if (!IsDefaultThousandsSep (thousandsSep))
         {
            // a 3-size array
            return string.Format ("<ml:matrix rows=\"{0}\" cols=\"1\">{1}</ml:matrix>", 3,
               string.Format (StringArgumentFormat, textQlf) + string.Format (StringArgumentFormat, decSymb) + 
               string.Format (StringArgumentFormat, thousandsSep));
         }
         if (!IsDefaultDecimalSymbol (decSymb))
         {
            // 2 string array
            return string.Format ("<ml:matrix rows=\"{0}\" cols=\"1\">{1}</ml:matrix>", 2,
               string.Format (StringArgumentFormat, textQlf) + string.Format (StringArgumentFormat, decSymb));
         }
         if (!IsDefaultTextQlf (textQlf))
         {
            // a single string
            return string.Format ("<ml:matrix rows=\"{0}\" cols=\"1\">{1}</ml:matrix>", 1, 
               string.Format (StringArgumentFormat, textQlf));
         }      
         // All three are at their defaults, so no symbol argument is written, and the blank-row
         // argument may then be left out as well.
         return string.Empty;
      }

      /// <summary>
      /// Determines whether a non-empty bounds xml has to be present in XML.
      /// </summary>
      private static bool IsDefaultBounds (Pair<int,int> bounds)
      {
         // A stop of -1 means no stop value is written (see CreateBoundsXml); any other start or
         // stop makes the pair non-default.
         return bounds.First == 1 && bounds.Second == -1;
      }

      /// <summary>
      /// Converts the interval tuple into an argument xmnl - it includes bound data
      /// and empty xml, if needed. If multiple arguments are present, an array xml is inserted.
      /// </summary>
      private static string CreateBoundsXml(Pair<int,int> bounds, bool createDefaultForEmpty)
      {
         string valueXml = string.Empty;
         
         // The start is written when the pair is not default or when the caller needs the slot
         // filled. With the flag off, (1,-1) gives nothing; with it on, it gives real 1; (3,-1)
         // gives real 3.
         if (! IsDefaultBounds (bounds) || createDefaultForEmpty)
         {
            valueXml = string.Format (RealArgumentFormat, bounds.First);         
         }
         // A stop value turns the argument into a 2-by-1 matrix of start and stop; for example,
         // (3,10) gives 3 and 10. A pair with a stop is never default, so its start is always
         // present.
         if (bounds.Second != -1)
         {
            valueXml += string.Format (RealArgumentFormat, bounds.Second);
            valueXml = string.Format (
               "<ml:matrix rows=\"2\" cols=\"1\">{0}</ml:matrix>", valueXml);
         }
         
         return valueXml;
      }

      /// <summary>
      /// Creates a range argument xml using all available row parameters.
      /// Converts autofix row and column specifier data.
      /// If argument list has to be continued, then creates an empty row string.
      /// </summary>
      private static string CreateRangeXml(uint start, string allRanges, bool createDefault)
      {
         string rangeData = string.Empty;
         if (! string.IsNullOrEmpty (allRanges))
         {
            // A starting row above 1 shifts every number by start - 1; for example, start 3 with
            // range 1-4,6- gives 3-6,8-. A number that fails to parse counts as 0.
            if (start > 1)
            {
               string[] ranges = allRanges.Split (new char[] {','});
               foreach (string rangeString in ranges)
               {
                  // An open-ended piece such as 6- has an empty second part, so it keeps its
                  // trailing dash and no stop number is added.
                  string[] values = rangeString.Split (new char[] {'-'});
                  double number;
                  double.TryParse (values[0].Trim(), out number);
                  rangeData += ((number + start - 1) + "-");

                  if (values.Length > 1 && values[1].Trim().Length > 0)
                  {
                     double.TryParse (values[1].Trim(), out number);
                     rangeData += (number + start - 1);
                  }

                  rangeData += ",";
               }
               rangeData = rangeData.TrimEnd (new char[] {','});
            }
            else
            {
               // With start 0 or 1 the range text passes unchanged; columns always take this path
               // because they are called with start 0.
               rangeData = allRanges;
            }

            return string.Format (StringArgumentFormat, rangeData);
         }
         else if (createDefault || start > 1)
         {
            // "1-" means every row or column from the first one, and keeps the argument slot
            // filled for the arguments after it; a starting row above 1 opens the range there.
            return string.Format (StringArgumentFormat, (start > 1 ? start : 1) + "-");
         }
         // With no range, no later argument and a start of at most 1, the argument is left out
         // entirely.
         return string.Empty;
      }
      #endregion

      #region conversion of MC14 data into 3.0 data
      /// <summary>
      /// Converts m14 textual file type into content type flag of readtext()
      /// </summary>
      private static string ConvertMC14FileFormatToContentType(Mathcad14ComponentImportWizardFileFormat format)
      {
         // Fixed-width maps to fixed, the delimited layouts map to delimited, and anything else
         // maps to auto.
         switch (format)
         {
            case Mathcad14ComponentImportWizardFileFormat.Delimited: return Delimiited;
            case Mathcad14ComponentImportWizardFileFormat.FixedWidth: return "fixed";
            case Mathcad14ComponentImportWizardFileFormat.MathcadPrn: return Delimiited;
            default: return Auto;
         }      
      }

      private static string ConvertMC14MissingValue(Mathcad14ComponentMissingValue value)
      {
         switch (value)
         {
            // Each result is a ready-made argument: -1 and 0 as reals, Empty as an empty string
            // argument, and an empty string meaning no override.
            case Mathcad14ComponentMissingValue.MinusOne: return string.Format (RealArgumentFormat, "-1");
            case Mathcad14ComponentMissingValue.Zero: return string.Format (RealArgumentFormat, "0");
            case Mathcad14ComponentMissingValue.Empty: return string.Format ( StringArgumentFormat, "");
            default: return string.Empty;
         }      
      }

      private static string ConvertMC14DelimiterData(Mathcad14ComponentDelimiter delimiter,
         string customDelimiter)
      {
         // A custom delimiter is returned exactly as the user typed it; an unknown value yields
         // auto, the READTEXT default.
         switch (delimiter)
         {
            case Mathcad14ComponentDelimiter.Comma: return Comma;
            case Mathcad14ComponentDelimiter.Tab: return Tab;
            case Mathcad14ComponentDelimiter.Space: return Space;
            case Mathcad14ComponentDelimiter.Custom: return customDelimiter;
            default : return Auto;
         }
      }

      private static string ConvertMC14ThousandsSeparator(Mathcad14ComponentThousandsSeparator separator)
      {
         // Unknown separators give an empty string, which CreateSymbolDefinitionXml treats as
         // non-default.
         switch (separator)
         {
            case Mathcad14ComponentThousandsSeparator.Space: return Space;
            case Mathcad14ComponentThousandsSeparator.Dot: return Dot;
            case Mathcad14ComponentThousandsSeparator.Comma: return Comma;
            default: return string.Empty;
         }
      }

      private static string ConvertMC14DecimalSymbol(Mathcad14ComponentDecimalSymbol symbol)
      {
         // Unknown symbols give an empty string, which is not the default dot, so a two-entry or
         // three-entry symbol matrix follows.
         switch (symbol)
         {
            case Mathcad14ComponentDecimalSymbol.Dot: return Dot;
            case Mathcad14ComponentDecimalSymbol.Comma: return Comma;
            default: return string.Empty;
         }
      }

      private static string ConvertMC14TextQualifier(Mathcad14ComponentTextQualifier qualifier)
      {
         // None and unknown qualifiers both become an empty string; double quote is the default
         // and is not written.
         switch (qualifier)
         {
            case Mathcad14ComponentTextQualifier.DQuote: return DQuote;
            case Mathcad14ComponentTextQualifier.Quote: return Quote;
            case Mathcad14ComponentTextQualifier.None: return None;
            default: return string.Empty;
         }
      }
      #endregion

      #region default value checks for reducing conversion process

      private static bool IsDefaultTextQlf (string qlf)
      {
         // These checks call Equals on the argument, so they need a non-null string; the
         // converters above return constants or empty strings, except for a custom delimiter.
         return qlf.Equals (DQuote);
      }
      private static bool IsDefaultDecimalSymbol (string symb)
      {
         return symb.Equals (Dot);
      }
      private static bool IsDefaultThousandsSep(string sep)
      {
         return sep.Equals (Comma);
      }
      private static bool IsDefaultDelimiter(string del)
      {
         return del.Equals (Auto);
      }      
      #endregion

      #region other helper methods

      private static string ConvertFileNameToXmlAcceptable (string name)
      {
         // Ampersands are replaced first, because doing it after apostrophes would turn the new
         // &apos; into &amp;apos;. Only & and ' are replaced.
         name = name.Replace ("&", "&amp;");
         name = name.Replace ("'", "&apos;");
         return name;
      }

      internal static bool IsIdXml (string xml)
      {
         // Compares only the local name of the element parsed from the string, so an id element
         // matches whatever its namespace prefix.
         return ( XmlWorksheetData.XmlElementFromString (xml).LocalName.Equals ("id") );
      }

      #endregion
   }
}
