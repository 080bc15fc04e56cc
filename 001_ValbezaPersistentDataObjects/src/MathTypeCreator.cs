/*
 * Turns old-format math XML into mathType objects. Every path ends in CreateFromMathXml, which
 * runs a MathTransformer over the node and stores the transformed XML and result reference. It
 * also applies a highlight override when asked and adds the conversion-loss annotations found by
 * validation. The other entry points first shape the input: strings are wrapped in define or eval
 * elements and parsed, and input tables pair their serialized matrix with the output expression.
 * Whole regions additionally get a solve-block role, a calc-disable flag and a result format.
 */
using System;

using Valbeza.Calculation.Core;

using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.MC14Conversion;

using Valbeza.Xml;
using System.Xml;

namespace Valbeza.PersistentDataObjects
{
    public static class MathTypeCreator
    {
        private const string Given = "given";
        
        //Worksheet version 3 tables (auto input table) are converted into an eval of define, in this case 
        //this method is called in other to create the math type 
        public static object CreateMathFromInputTable(XmlNode outputExpression, matrix matrixData, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
        {
            // The matrix is serialized into its own document, so its root element can either be
            // the value of a define or stand alone as the math.
            XmlDocument evalDocument = new XmlDocument();
            using (XmlNodeWriter writer = new XmlNodeWriter(evalDocument))
            {
                matrix.XmlSerializer.Serialize(writer, matrixData);
            }

            // With an output expression the math becomes a define of that expression to the
            // matrix; without one it is just the matrix element.
            XmlNode mn = (outputExpression != null) ? CreateDefineForInputTable(outputExpression, evalDocument.DocumentElement) : evalDocument.DocumentElement;
            mathType math = CreateFromMathXml(mn, dataObjectHelper, xmlRegionData);

            // Every input-table math gets TableBehavior, whichever form was built.
            math.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.TableBehavior);

            return math;
        }

        //Worksheet version 3 tables (auto input table) have an extra processing that involve define of the matrix data with
        //the output expression, it is created below 
        private static XmlNode CreateDefineForInputTable(XmlNode outputExpression, XmlElement matrixDataElement)
        {
            XmlDocument evalDefineDocument = new XmlDocument();
            XmlNode defineNode = XmlWorksheetData.CreateMcdxMLElement(evalDefineDocument, "define");

            // The expression is transformed without a result manager. Its XML becomes the define's
            // first child, ahead of the matrix data, the same order CreateDefineMathXmlString
            // uses.
            MathTransformer math = new MathTransformer(outputExpression, XmlWorksheetData.Mathcad14NameSpaceManager, null);
            defineNode.AppendChild(evalDefineDocument.ImportNode(math.Math50Xml, true));
            defineNode.AppendChild(evalDefineDocument.ImportNode(matrixDataElement, true));

            return defineNode;
        }

        /// <summary>
        /// Checks only the root element's local name, so a placeholder element in any namespace
        /// matches.
        /// </summary>
        internal static bool IsPlaceholderXml(string xml)
        {
            return XmlWorksheetData.XmlElementFromString(xml).LocalName.Equals("placeholder");
        }

        /// <summary>
        /// The solve-block role is set from the same node that is then converted.
        /// </summary>
        public static mathType CreateFromInnerMathXml(XmlNode mathXml, regionBase region, DataObjectHelper helper, XmlElement xmlRegion)
        {
            SetSolveBlockMemberType(region, mathXml, xmlRegion);
            return CreateFromMathXml(mathXml, helper, xmlRegion);
        }

        /// <summary>
        /// Transforms the node with the shared ResultManager and keeps the result reference it
        /// assigns. The highlight override is applied only when requested and both helper and
        /// xmlRegion are present. If it is requested without them, a debug assertion fires and the
        /// override is skipped. Each annotation returned by validating the original node and its
        /// SExpression is added.
        /// </summary>
        internal static mathType CreateFromMathXml(XmlNode mathXml, DataObjectHelper helper, XmlElement xmlRegion, bool applyFormattingOverride = true)
        {
            MathTransformer mathTransformer = new MathTransformer(mathXml, XmlWorksheetData.Mathcad14NameSpaceManager, ResultManager.Instance);

            mathType mathType = new mathType
            {
                InnerXml = new XmlNode[] { mathTransformer.Math50Xml },
                resultRef = mathTransformer.ResultRefId,
                resultRefSpecified = mathTransformer.ResultRefIdSpecified
            };

            if (applyFormattingOverride)
            {
                if (helper != null && xmlRegion != null)
                {
                    SetFormattingOverride(mathType, helper, xmlRegion);
                }
                else
                {
                    DebugTools.DevAssert(false, "Missing parameters for applying math formatting override on the created math type.");
                }
            }

            var math = MC14MathConversionValidation.MathValidate(mathXml, mathTransformer.SExpression);
            if (math != null && math.Count > 0)
            {
                foreach (var annotation in math)
                {
                    mathType.AddMC14ConversionLossAnnotations(annotation);
                }
            }

            return mathType;
        }

        /// <summary>
        /// Passes no helper or region and turns the override off, so no formatting is applied and
        /// no assertion fires.
        /// </summary>
        internal static mathType CreateFromMathXml(XmlNode node)
        {
            return CreateFromMathXml(node, null, null, false);
        }

        /// <summary>
        /// Acts only when show-highlight equals "true", the XML form of true. A background-color of
        /// "inherit", or a missing one, falls back to the helper's default highlight color; any
        /// other value is copied as is.
        /// </summary>
        private static void SetFormattingOverride(mathType math, DataObjectHelper helper, XmlElement xmlRegion)
        {
            if (xmlRegion.HasAttribute("show-highlight") &&
                xmlRegion.GetAttribute("show-highlight") == XmlConvert.ToString(true))
            {
                string highlightColor;
                if( xmlRegion.HasAttribute("background-color"))
                {
                    string backgroundColor = xmlRegion.GetAttribute("background-color");
                    highlightColor = (backgroundColor == "inherit") ? helper.MC14DefaultHighlightColor : backgroundColor;
                }
                else
                {
                    DebugTools.DevAssert(false, "Pay attention: background-color attribute was not found even though show-highlight is set true.");
                    highlightColor = helper.MC14DefaultHighlightColor;
                }

                math.formattingOverride = new mathFormattingType { BackgroundColor = highlightColor };
            }
        }

        /// <summary>
        /// Example: outputXml "&lt;x/&gt;", inputXml "&lt;y/&gt;" and createEval true give an eval
        /// wrapping a define of x and y. An empty outputXml uses inputXml alone. Annotations from
        /// type are added in order, and null means none.
        /// </summary>
        internal static mathType ConvertFromXmlString(string outputXml, string inputXml, bool createEval, MC14ConversionAnnotationType[] type, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
        {
            string mathXml = (!string.IsNullOrEmpty(outputXml)) ? CreateDefineMathXmlString(outputXml, inputXml) : inputXml;

            if (createEval)
            {
                mathXml = CreateEvalMathXmlString(mathXml);
            }

            mathType mathType = CreateMathFromString(mathXml, dataObjectHelper, xmlRegionData);

            if (type != null)
            {
                foreach (var param in type)
                {
                    mathType.AddMC14ConversionLossAnnotations(param);
                }
            }

            mathType.disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "disable-calc");
            return mathType;
        }

        /// <summary>
        /// The fragment is inserted verbatim inside an element that declares the ml prefix, so it
        /// may use that prefix and must be well-formed to parse later.
        /// </summary>
        private static string CreateEvalMathXmlString(string inner)
        {
            return string.Format("<ml:eval xmlns:ml=\"{0}\">{1}</ml:eval>", "http://schemas.mathsoft.com/math30", inner);
        }

        internal static string CreateDefineMathXmlString(string outputXml, string result)
        {
            return string.Format("<ml:define xmlns:ml=\"{0}\">{1}{2}</ml:define>", "http://schemas.mathsoft.com/math30", outputXml, result);
        }

        internal static mathType CreateMathFromString(string innerXmlString, DataObjectHelper dataObjectHelper, XmlElement xmlRegion)
        {
            return CreateFromMathXml(XmlWorksheetData.XmlElementFromString(innerXmlString), dataObjectHelper, xmlRegion);
        }

        internal static mathType CreateMathFromString(string innerXmlString)
        {
            return CreateFromMathXml(XmlWorksheetData.XmlElementFromString(innerXmlString));
        }

        /// <summary>
        /// A region becomes a starter when its math is an id reading given in any letter case. It
        /// becomes an ender when the math contains a solver function. With disable-calc set, a
        /// starter gets a bad-given annotation instead and an ender stays unmarked; all other
        /// regions are left unchanged.
        /// </summary>
        private static void SetSolveBlockMemberType(regionBase region, XmlNode mathNode, XmlElement regionElement)
        {
            if (mathNode.LocalName == "provenance") // check if the region is an AxiomAuthor region
            {
                mathNode = mathNode.LastChild;
            }

            if (IsSolveBlockStartRegion(mathNode))
            {
                if (ConverterUtils.GetMC14RegionAttributeValueAsBoolean(regionElement, "disable-calc"))
                {
                    SolveBlockTypeDataObjectsCreator.SetBadGivenAnnotation(region);
                }
                else
                {
                    region.SolveBlockMemberType = SolveBlockMemberType.solveBlockStarter;
                }
            }
            else if (IsSolveBlockEndRegion(mathNode) && !ConverterUtils.GetMC14RegionAttributeValueAsBoolean(regionElement, "disable-calc"))
            {
                region.SolveBlockMemberType = SolveBlockMemberType.solveBlockEnder;
            }
        }

        /// <summary>
        /// The math itself is mathXml's first child, while the result format comes from a
        /// ws:resultFormat child of mathXml.
        /// </summary>
        public static mathType CreateFromMathXml(XmlNode mathXml, regionBase region, DataObjectHelper helper, XmlElement regionElement)
        {
            mathType mathType = CreateFromInnerMathXml(mathXml.FirstChild, region, helper, regionElement);

            mathType.disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(regionElement, "disable-calc");
            mathType.resultFormat = GetResultFormat(mathXml);

            // Added only when the result is a matrix and the result format holds a table;
            // ResultFormatTypeCreator sets a table only when the source had one.
            if (ResultContainsMatrix(mathXml) && mathType.resultFormat != null && mathType.resultFormat.table != null) // case 262880
            {
                mathType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.TablesPointwiseEval);
            }

            return mathType;
        }

        /// <summary>
        /// Returns null without a resultFormat child. Otherwise its children are copied into a
        /// fresh results element in Worksheet30Namespace, which the MC14 serializer reads, and the
        /// result is mapped to the current format.
        /// </summary>
        private static resultFormatType GetResultFormat(XmlNode node)
        {
            var resultFormat = node.SelectSingleNode(XmlQualifiedName.ToString("resultFormat", "ws"), XmlWorksheetData.Mathcad14NameSpaceManager);
            if (resultFormat == null)
            {
                return null;
            }

            //append the children of the result format node to a new XmlElement
            XmlDocument resultFormatDocument = new XmlDocument();
            XmlElement newResultFormatElement = resultFormatDocument.CreateElement("results", XmlWorksheetData.Worksheet30Namespace);
            
            foreach (XmlNode resultChild in resultFormat.ChildNodes)
            {
                XmlNode importedNode = resultFormatDocument.ImportNode(resultChild, true);
                newResultFormatElement.AppendChild(importedNode);
            }

            var mc14ResultFormat = (MC14resultFormatType)PresentationSettingsDataObjectCreator.DeserializeXmlElementToObjectData(MC14resultFormatType.XmlSerializer, newResultFormatElement);

            return ResultFormatTypeCreator.CreateResultFormat(mc14ResultFormat);
        }

        private static bool ResultContainsMatrix(XmlNode node)
        {
            // Looks for ml:result/ml:matrix under the node's first child.
            var mathMatrixXml = node.FirstChild.SelectSingleNode(XmlQualifiedName.ToString("result", "ml") + "/" + XmlQualifiedName.ToString("matrix", "ml"), XmlWorksheetData.Mathcad14NameSpaceManager);
            return mathMatrixXml != null;
        }

        private static bool IsSolveBlockStartRegion(XmlNode firstChild)
        {
            return firstChild.LocalName == "id" && firstChild.InnerText.ToLower() == Given;
        }

        private static bool IsSolveBlockEndRegion(XmlNode mathNode)
        {
            return SolveBlockXmlElements.ContainsSolverFunction(mathNode);
        }
    }
}
