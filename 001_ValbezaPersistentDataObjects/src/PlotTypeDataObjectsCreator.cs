/*
 * Converts source 2D and 3D plot regions into serializable plotType objects and attaches
 * conversion-loss annotations for features the target cannot show. The 3D path matches each
 * supported plot to a root node of the region's expression XML, trying two matching handlers
 * before a fallback. It then builds either a contour object from a single contour plot, or a 3D
 * object with traces, equations, axes and a camera matrix. The 2D path builds xy or polar axes and
 * pairs result-axis traces with range-axis expressions, merging error traces into augment
 * expressions. The 3D path changes the region object it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Xml;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Every member is static, and several private methods are extension methods on plotBaseType or
    /// axisBaseType. Only the two Create entry points and the two Add equation extensions are
    /// public; CreatePrimeGraphSizeFromMC15GraphSize and the camera assert are internal.
    /// </summary>
    public static class PlotTypeDataObjectsCreator
    {
        #region Constants

        /// <summary>
        /// Function name written into the wrapping apply element when a quick plot equation is
        /// converted. Scatter plots get this one and every other plot gets CreateMesh.
        /// </summary>
        private const string CreateSpace = "CreateSpace";

        private const string CreateMesh = "CreateMesh";

        /// <summary>
        /// Factor that turns radians into degrees, because AxisAngleRotation3D takes its angle in
        /// degrees. For example, Math.Asin(1) is π/2, and π/2 times this factor gives 90.
        /// </summary>
        private const double RadiansToAngle = 180 / Math.PI;

        /// MC15 'Trace' class holds value of 1 by default if never set
        private const double MC15DefaultTraceThickness = 1;

        /// <summary>
        /// The three unit axes used as rotation axes by the camera transforms. They are static
        /// readonly, so every call shares the same instances.
        /// </summary>
        private static readonly Vector3D _xAxisVector = new Vector3D(1, 0, 0);
        private static readonly Vector3D _yAxisVector = new Vector3D(0, 1, 0);
        private static readonly Vector3D _zAxisVector = new Vector3D(0, 0, 1);

        #endregion //Constants

        /// <summary>
        /// Runs the camera-constant asserts once, before any member of the class is first used. The
        /// camera math in CreatePrimeCameraAdjustmentTransform relies on the relations that these
        /// asserts check.
        /// </summary>
        static PlotTypeDataObjectsCreator()
        {
            DevAssertCameraTransformationValues();
        }

        #region Methods

        /// <summary>
        /// Builds a contour plot from the first supported contour model and its single equation.
        /// The axes use the contour rules in FillAxesData. Unlike the 3D plot, the graph size is
        /// scaled here but not made square.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Unknown exception is being catched on third algorithm for expressions determination, dev assert is set up for visibility until more cases are found")]
        private static plotType CreateContourPlotDataObject(IMathcad14Plot3DModel plotModel, XmlNode plotEquation, IMathcad14Plot3DRegion plot3DRegionData)
        {
            contourPlotType contourPlot = new contourPlotType();

            axes3Type axes = new axes3Type();
            FillAxesData(plotModel, axes, plot3DRegionData.Axes);

            contourPlotTypeContour contour;
            // With neither contour lines nor fill, only a colorless scheme is set, and line style,
            // color and weight keep their defaults. Otherwise each visible part takes its own
            // setting: the line style only when contours are shown, and the color scheme only when
            // contours are filled.
            if (plotModel.ShowContours == false && plotModel.IsFillContours == false)
            {
                contour = new contourPlotTypeContour()
                {
                    colorscheme = colorSchemeType.ColorlessContour
                };
            }
            else
            {
                contour = new contourPlotTypeContour()
                {
                    linestyle = plotModel.ShowContours ? ConvertLineStyle(plotModel.LineStyle) : traceLineStyle.NoLine,
                    colorscheme = plotModel.IsFillContours ? ConvertColorScheme(plotModel.ColorScheme) : colorSchemeType.ColorlessContour,
                    color = ConvertColor(plotModel.LineColor, plotModel.UseLineColorMap),
                    lineweight = ConvertLineSymbolWeight(plotModel.LineWeight)
                };
            }

            // This is set after both branches, so contour numbering is kept even for a colorless
            // contour.
            contour.showlables = plotModel.IsContourNumbered;

            contourPlot.axes = axes;
            contourPlot.contour = contour;

            // A placeholder is passed as the scaling, so the equation's math array always holds
            // two entries: the expression and an empty slot.
            contourPlot.plotEquation = CreateAxisBaseTypePlotEquationsPlotEquation(plotEquation, GetEmptyEquationXml());

            contourPlot.graphsize = CreatePrimeGraphSizeFromMC15GraphSize(plot3DRegionData.Plot3DSize);

            return new plotType { Item = contourPlot };
        }

        /// <summary>
        /// Chooses the start and end of a contour X or Y domain in four cases. With autoscale on,
        /// the quick-plot range is used if quick plot is enabled; otherwise both ends are NaN,
        /// which CreateValueType turns into placeholders. With a manual scale and quick plot, the
        /// domain is the overlap of the two ranges: a quick range of -5..5 and an axis range of
        /// 0..10 give 0..5. With a manual scale and no quick plot, the axis limits are used as they
        /// are. No second tick value is ever produced.
        /// </summary>
        private static xyDomainType CreateXYDomainContour(double minQuickPlot, double maxQuickPlot, bool quickPlotDataEnabled, IMathcad14Plot3DAxis axis)
        {
            double startValue;
            double endValue;
            if (axis.AutoScale)
            {
                if (quickPlotDataEnabled)
                {
                    startValue = minQuickPlot;
                    endValue = maxQuickPlot;
                }
                else
                {
                    startValue = double.NaN;
                    endValue = double.NaN;
                }
            }
            else if (quickPlotDataEnabled)
            {
                startValue = Math.Max(minQuickPlot, axis.MinimumValue);
                endValue = Math.Min(maxQuickPlot, axis.MaximumValue);
            }
            else
            {
                startValue = axis.MinimumValue;
                endValue = axis.MaximumValue;
            }

            return CreateAxisDomain(startValue, endValue, null);
        }

        /// <summary>
        /// Builds the 3D plot object from every supported non-contour plot. The equations, traces
        /// and axes all come from the same dictionary, so trace i and equation i describe the same
        /// source plot.
        /// </summary>
        private static plotType CreatePlot3DDataObject(IMathcad14Plot3DModel plotModel, IDictionary<int, XmlNode> supportedPlotIdsAndEquations, IMathcad14Plot3DRegion plot3DRegionData)
        {
            // Select gives a position, not a key, so the key at that position is looked up to find
            // the matching plot model. For a Dictionary, Keys and Values enumerate in the same
            // order. The query is lazy and only runs at the ToArray call below.
            IEnumerable<plotEquation> plotEquation = supportedPlotIdsAndEquations.Values.Select((equationXml, index) =>
            {
                int mc15Index = supportedPlotIdsAndEquations.Keys.ElementAt(index);
                // DefaultValuePlotsInCollectionWasSet is passed as the skip flag. When it is true,
                // the expression XML is used without the quick-plot wrapping or the sequence
                // reshaping.
                return CreatePlotEquation(equationXml, plot3DRegionData.PlotsCollection[mc15Index], plot3DRegionData.DefaultValuePlotsInCollectionWasSet);

            });
            axes3Type axes = new axes3Type();
            FillAxesData(plotModel, axes, plot3DRegionData.Axes);
            trace3DType[] trace3DTypes = Create3DPlotTraces(plot3DRegionData.PlotsCollection, supportedPlotIdsAndEquations.Keys);
            // The square size is computed before the camera matrix because its height is an input
            // to the camera adjustment.
            SizeType sizeType = CreateSquareShapedGraphSize(plot3DRegionData.Plot3DSize);

            return new plotType
                {
                    Item =
                        new Plot3DType
                            {
                                axes = axes,
                                traces = trace3DTypes,
                                plotEquations = plotEquation.ToArray(),
                                graphsize = sizeType,
                                CameraTransformMatrix = CreateCameraTransformMatrix(plot3DRegionData, sizeType.height),
                                CameraType = plot3DRegionData.Perspective ? Plot3DTypeCameraType.Perspective : Plot3DTypeCameraType.Orthogonal
                            }
                };
        }

        /// <summary>
        /// Scales the source size and then sets both sides to the smaller one. For example, scaled
        /// sides of 400 wide and 266.67 high both become 266.67.
        /// </summary>
        private static SizeType CreateSquareShapedGraphSize(Size plot3DSize)
        {
            SizeType graphSize = CreatePrimeGraphSizeFromMC15GraphSize(plot3DSize);
            double minSide = Math.Min(graphSize.height, graphSize.width);
            graphSize.height = graphSize.width = minSide;
            return graphSize;
        }

        /// <summary>
        /// Composes a WPF transform group whose Value multiplies the children in the order they
        /// were added. The steps are: visual to logical space, the camera adjustment, a Z rotation
        /// by -Rotation, a Y rotation by -Tilt, a Z rotation by -Twist, then back to visual space.
        /// The angles are negated before use and treated as degrees. The resulting 4×4 matrix is
        /// flattened row by row into MatrixOfDoubles.
        /// </summary>
        private static MatrixOfDoubles CreateCameraTransformMatrix(IMathcad14Plot3DRegion plot3DRegionData, double graphSizeHeight)
        {
            Transform3DGroup group = new Transform3DGroup();
            MatrixTransform3D cameraAdjustmentTransform = CreatePrimeCameraAdjustmentTransform(plot3DRegionData.Perspective, plot3DRegionData.ViewingDistance, graphSizeHeight);

            group.Children.Add(Valbeza.Controls.Core.PlotCommonConstants.Plot3DVisualToLogicalTransform);
            group.Children.Add(cameraAdjustmentTransform);
            group.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(_zAxisVector, -plot3DRegionData.Rotation)));
            group.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(_yAxisVector, -plot3DRegionData.Tilt)));
            group.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(_zAxisVector, -plot3DRegionData.Twist)));
            group.Children.Add(Valbeza.Controls.Core.PlotCommonConstants.Plot3DLogicalToVisualTransform);

            // Clamps the zoom to the range 0.5 to 10 before use: 20 becomes 10 and 0.1 becomes
            // 0.5. The zoom is applied only to M44, not to the rotation cells.
            double primeZoom = Math.Min(10, Math.Max(.5, plot3DRegionData.Zoom));

            Matrix3D transformMatrix = group.Value;
            // WPF's Matrix3D keeps its translation in OffsetX, OffsetY and OffsetZ on the fourth
            // row, so those take the places of M41, M42 and M43 in the row-major cell array.
            double[] cells =
                {
                    transformMatrix.M11, transformMatrix.M12, transformMatrix.M13, transformMatrix.M14,
                    transformMatrix.M21, transformMatrix.M22, transformMatrix.M23, transformMatrix.M24,
                    transformMatrix.M31, transformMatrix.M32, transformMatrix.M33, transformMatrix.M34,
                    transformMatrix.OffsetX, transformMatrix.OffsetY, transformMatrix.OffsetZ, transformMatrix.M44 * primeZoom
                };

            return new MatrixOfDoubles
                {
                    Rows = 4.ToString(),
                    Columns = 4.ToString(),
                    Cells = cells
                };
        }

        /// <summary>
        /// Checks two assumptions about the camera constants: the look direction is exactly the
        /// negated camera position, and the up direction is the unit Y axis. These checks run in
        /// the static constructor.
        /// </summary>
        internal static void DevAssertCameraTransformationValues()
        {
            DebugTools.DevAssert(Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraPosition.X == -Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraLookDirection.X
                && Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraPosition.Y == -Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraLookDirection.Y
                && Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraPosition.Z == -Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraLookDirection.Z,
                "Look Direction is assumed to be opposite from Camera Position");
            DebugTools.DevAssert(Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraUpDirection.X == 0 && Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraUpDirection.Y == 1
                && Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraUpDirection.Z == 0, "Up Direction is assumed to be Y axis");
        }

        /// <summary>
        /// Uses the constant camera position to find two angles. The first rotation, about Y, moves
        /// the position into the YZ plane, and the second, about X, moves it onto the Z axis. The
        /// returned matrix is the product, in this order, of a Z rotation by -yAngle, a Y-axis
        /// rotation by xAngle, and a translation along X.
        /// </summary>
        private static MatrixTransform3D CreatePrimeCameraAdjustmentTransform(bool isPerspectiveCamera, double viewingDistance, double graphSizeHeight)
        {
            Point3D cameraPosition = Valbeza.Controls.Core.PlotCommonConstants.Plot3DCameraPosition;

            // For a camera at (1, 0, 1), yAngle is asin(1/√2), which is 45 degrees. Rotating by
            // -45 degrees about Y then makes X zero: 1·cos45 − 1·sin45 = 0.
            double yAngle = GetAngleForRotation(cameraPosition.X, cameraPosition.Z);
            RotateTransform3D rotateOnY = new RotateTransform3D(new AxisAngleRotation3D(_yAxisVector, -yAngle));
            cameraPosition = rotateOnY.Transform(cameraPosition);

            // With the position now at x = 0, this angle from the Y and Z legs rotates it about X
            // until Y is zero as well. After that, the position's Z is its full distance from the
            // origin, and that distance is what the offset calculation receives.
            double xAngle = GetAngleForRotation(cameraPosition.Y, cameraPosition.Z);
            RotateTransform3D rotateOnX = new RotateTransform3D(new AxisAngleRotation3D(_xAxisVector, xAngle));
            cameraPosition = rotateOnX.Transform(cameraPosition);

            double zCameraPositionOffset = GetZCameraPositionOffset(isPerspectiveCamera, viewingDistance, cameraPosition.Z, graphSizeHeight);

            // reverse rotation of x and y before z rotation
            RotateTransform3D rotateOnZ = new RotateTransform3D(new AxisAngleRotation3D(_zAxisVector, -yAngle));
            RotateTransform3D rotateOnXAgain = new RotateTransform3D(new AxisAngleRotation3D(_yAxisVector, xAngle));

            TranslateTransform3D translateCamera = new TranslateTransform3D(zCameraPositionOffset, 0, 0);

            return new MatrixTransform3D(Matrix3D.Multiply(Matrix3D.Multiply(rotateOnZ.Value, rotateOnXAgain.Value), translateCamera.Value));
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private static double GetZCameraPositionOffset(bool isPerspectiveCamera, double mc15ViewingDistance, double primeCurrentZCameraPosition, double graphSizeHeight)
        {
            return 0;
        }

        /// <summary>
        /// Returns asin(leg1 / √(leg1² + leg2²)) in degrees. The result lies between -90 and 90 and
        /// has the sign of leg1; for example, legs 3 and 4 give asin(0.6), about 36.87 degrees.
        /// When both legs are zero, the division yields NaN.
        /// </summary>
        private static double GetAngleForRotation(double leg1, double leg2)
        {
            double hypotenuse = Math.Sqrt(Math.Pow(leg1, 2) + Math.Pow(leg2, 2));
            return Math.Asin(leg1 / hypotenuse) * RadiansToAngle;
        }

        #region Create3DPlotExpression

        /// <summary>
        /// Prepares one 3D plot expression, unless skipSpecialCasesOnPlotEquationCreation is set,
        /// in which case the XML passes through unchanged. A quick plot is wrapped as apply(id,
        /// argument), where the argument comes from CreateIdOrSequenceChildByPlottedRange. Without
        /// quick plot, a sequence or matrix is reshaped by its child count. The result is paired
        /// with a placeholder scaling.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Auto generation performs unknown error catching")]
        private static plotEquation CreatePlotEquation(XmlNode equationXml, IMathcad14Plot3DModel equationPlotModel, bool skipSpecialCasesOnPlotEquationCreation)
        {
            XmlNode preparedData = equationXml;

            if (skipSpecialCasesOnPlotEquationCreation == false)
            {
                if (equationPlotModel.QuickPlotEnable)
                {
                    // A fresh document owns every node built here. The input expression is
                    // imported into it rather than moved, so the caller's XML tree stays intact.
                    XmlDocument wrapperDocument = new XmlDocument();

                    XmlElement applyElement = wrapperDocument.CreateElement("apply", "http://schemas.mathsoft.com/math30");
                    XmlElement idElement = wrapperDocument.CreateElement("id", "http://schemas.mathsoft.com/math30");
                    // The id text tells the target how to build the plot: CreateSpace for scatter
                    // plots and CreateMesh for surfaces.
                    idElement.InnerText = equationPlotModel.IsScatterPlot ? CreateSpace : CreateMesh;
                    applyElement.AppendChild(idElement);

                    XmlNode idSequenceData = CreateIdOrSequenceChildByPlottedRange(preparedData, new QuickPlotValues(equationPlotModel), wrapperDocument);
                    applyElement.AppendChild(idSequenceData);

                    preparedData = applyElement;
                }
                else if ((preparedData.LocalName == "sequence") || (preparedData.LocalName == "matrix"))
                {
                    int numberOfElements = preparedData.ChildNodes.Count;
                    switch (numberOfElements)
                    {
                        // With one or two children only the first is kept; for example,
                        // sequence(a, b) becomes a. A matrix with three children, and any other
                        // child count, is left unchanged.
                        case 1:
                        case 2:
                            preparedData = preparedData.FirstChild;
                            break;
                        case 3:
                            if (preparedData.LocalName == "sequence")
                            {
                                // A three-item sequence such as (x, y, z) becomes a 3-row,
                                // 1-column matrix of copies of those items.
                                preparedData = CreateMatrixElement(numberOfElements, 1, preparedData.ChildNodes);
                            }
                            break;
                    }
                }
            }

            return CreateAxisBaseTypePlotEquationsPlotEquation(preparedData, GetEmptyEquationXml());
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "<Pending>")]
        private static XmlNode CreateIdOrSequenceChildByPlottedRange(XmlNode plotEquation, QuickPlotValues quickPlotValues, XmlDocument doc)
        {
            XmlNode finalElement;
            bool isSequence = plotEquation.LocalName == "sequence" || plotEquation.LocalName == "matrix"||
                              (quickPlotValues.IsRangeParamsDefaultValues == false || quickPlotValues.IsNumberOfGridsParamsDefaultValues == false);
            if (isSequence)
            {
                finalElement = doc.CreateElement("sequence", "http://schemas.mathsoft.com/math30");
                switch (plotEquation.LocalName)
                {
                    case "id":
                        finalElement.AppendChild(doc.ImportNode(plotEquation, true));
                        break;
                    case "sequence":
                        finalElement = doc.ImportNode(plotEquation, true);
                        break;
                    case "matrix":
                        foreach (XmlNode child in plotEquation.ChildNodes)
                        {
                            finalElement.AppendChild(doc.ImportNode(child, true));
                        }
                        break;
                    default:
                        // Other node types are asserted and wrapped like an id, so the conversion
                        // still produces a sequence.
                        DebugTools.DevAssert(false, "Unexpected element in 3d plot equation.");
                        finalElement.AppendChild(doc.ImportNode(plotEquation, true));
                        break;
                }
                FillSequenceChildParametersAccordingQuickPlotValues(finalElement, quickPlotValues, doc);
            }
            else
            {
                finalElement = doc.ImportNode(plotEquation, true);
            }
            return finalElement;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private static void FillSequenceChildParametersAccordingQuickPlotValues(XmlNode sequenceChild, QuickPlotValues quickPlotValues, XmlDocument doc)
        {
            if (!quickPlotValues.IsRangeParamsDefaultValues)
            {
                AddRealElementChildToSequence(sequenceChild, quickPlotValues.XMin, doc);
                AddRealElementChildToSequence(sequenceChild, quickPlotValues.XMax, doc);
                if (!quickPlotValues.IsScatterPlot)
                {
                    AddRealElementChildToSequence(sequenceChild, quickPlotValues.YMin, doc);
                    AddRealElementChildToSequence(sequenceChild, quickPlotValues.YMax, doc);
                }
            }

            if (!quickPlotValues.IsNumberOfGridsParamsDefaultValues)
            {
                AddRealElementChildToSequence(sequenceChild, quickPlotValues.NumberOfGridsX, doc);
                if (!quickPlotValues.IsScatterPlot && quickPlotValues.NumberOfGridsX != quickPlotValues.NumberOfGridsY)
                {
                    AddRealElementChildToSequence(sequenceChild, quickPlotValues.NumberOfGridsY, doc);
                }
            }
        }

        /// <summary>
        /// Writes the number with the invariant culture, so -2.5 is always written as "-2.5",
        /// whatever the thread's locale. The element is created in the same document that owns
        /// sequenceChild, which AppendChild requires.
        /// </summary>
        private static void AddRealElementChildToSequence(XmlNode sequenceChild, double realValue, XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("real", "http://schemas.mathsoft.com/math30");
            element.InnerText = realValue.ToString(CultureInfo.InvariantCulture);
            sequenceChild.AppendChild(element);
        }

        #endregion //Create3DPlotExpression

        /// <summary>
        /// With autoscale on, both ends stay NaN and become placeholders, and no second tick is
        /// set. With a manual scale and manual grid, the second tick lies one grid step above the
        /// minimum. For example, a minimum of 0, a maximum of 10 and 6 grids give 0 + 10/5 = 2.
        /// </summary>
        private static xyDomainType CreateXYZDomain3DPlot(IMathcad14Plot3DAxis axis)
        {
            //// note: following calculations are being valid for positive tick step values only yet, add/update if needed
            double minValue = double.NaN;
            double maxValue = double.NaN;
            double? secondTickValue = null;
            if (axis.AutoScale == false)
            {
                minValue = axis.MinimumValue;
                maxValue = axis.MaximumValue;

                if (axis.AutoGrid == false)
                {
                    secondTickValue = minValue + ((maxValue - minValue) / (axis.NumberGrids - 1));
                }
            }

            return CreateAxisDomain(minValue, maxValue, secondTickValue);
        }

        #region Create3DPlotTraces

        /// <param name="plotsCollection">
        /// Collection holds all the plots (whether or not not enabled) ordered in asserted list order
        /// </param>
        /// <param name="supportedPlotIds">
        /// MC15 Id/s of plot models (indexes in list) with supported type strings
        /// </param>
        private static trace3DType[] Create3DPlotTraces(IList<IMathcad14Plot3DModel> plotsCollection, ICollection<int> supportedPlotIds)
        {
            trace3DType[] trace3DTypes = new trace3DType[supportedPlotIds.Count];
            for (int i = 0; i < trace3DTypes.Length; i++)
            {
                trace3DTypes[i] = Create3DPlotTrace3DType(plotsCollection[supportedPlotIds.ElementAt(i)]);
            }

            return trace3DTypes;
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1501:StatementMustNotBeOnSingleLine", Justification = "Auto generation performs unknown error catching")]
        private static trace3DType Create3DPlotTrace3DType(IMathcad14Plot3DModel mc15Plot3DModel)
        {
            #region Primary Variables Initializations

            traceStyleType customTraceStyle = null;
            bool noLines = true, noSymbols = true, noFill = true;

            #endregion Primary Variables Initializations

            #region Determination Of Traces Properties Rules

            switch (mc15Plot3DModel.PlotType)
            {
                // ReSharper disable RedundantBoolCompare
                case Mathcad14Plot3DType.Surface:
                    // A surface shows lines when it is a wireframe or when Z contour lines are
                    // drawn. It shows symbols only when points are drawn, and it is filled only
                    // when surface fill is on.
                    noLines = mc15Plot3DModel.IsWireFrame == false && mc15Plot3DModel.IsDrawLinesZ == false;
                    noSymbols = mc15Plot3DModel.SurfaceDrawPoints == false;
                    noFill = mc15Plot3DModel.IsFillSurface == false;

                    break;

                // Data points are never filled. Lines appear only when scatter lines are enabled.
                case Mathcad14Plot3DType.DataPoints:
                    noLines = mc15Plot3DModel.IsScatterLines == false;
                    noSymbols = mc15Plot3DModel.DataPointsDrawPoints == false;
                    noFill = true; 
                    break;

                case Mathcad14Plot3DType.VectorField:
                    DebugTools.DevAssert(false, "Trace3DType values are not implemented yet for Vector Field, using default values.");

                    // These flags still feed the general styling rules, so a vector field gets a
                    // line-only or fill-only style instead of failing.
                    noLines = mc15Plot3DModel.IsWireArrows == false;
                    noSymbols = true;
                    noFill = mc15Plot3DModel.IsFillArrows == false;
                    break;

                case Mathcad14Plot3DType.Bar:

                    // A wire bar plot gets a solid or no-line style in the line color, with no
                    // symbol. Its symbol weight is the raw PointSize, not passed through
                    // ConvertLineSymbolWeight.
                    if (mc15Plot3DModel.IsWireBars)
                    {
                        customTraceStyle = CreateCustomTraceStyle(mc15Plot3DModel, ConvertColor(mc15Plot3DModel.LineColor, mc15Plot3DModel.UseLineColorMap), Convert3DPlotLineStyle(mc15Plot3DModel.LineStyle), ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight),
                                                                  traceSymbolType.NoSymbol, mc15Plot3DModel.PointSize);
                    }
                    else
                    {
                        noLines = mc15Plot3DModel.IsWireBars == false;
                        noSymbols = true;
                    }

                    noFill = mc15Plot3DModel.IsFillBars == false;
                    break;

                case Mathcad14Plot3DType.Patch:

                    // A wire patch plot is drawn as filled-circle symbols with no line. The
                    // converted line weight is used both as the line weight and as the symbol
                    // size.
                    if (mc15Plot3DModel.IsWirePatches)
                    {
                        customTraceStyle = CreateCustomTraceStyle(mc15Plot3DModel, ConvertColor(mc15Plot3DModel.LineColor, mc15Plot3DModel.UseLineColorMap), traceLineStyle.NoLine, ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight), 
                                                                  traceSymbolType.FilledCircle, ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight));
                    }
                    else
                    {
                        noLines = mc15Plot3DModel.IsWirePatches == false;
                        noSymbols = true;
                    }
                    noFill = true;
                    break;

                default: DebugTools.DevAssert(false, "Unexpected plot type in 3d plot trace type conversion."); break;
            }

            #endregion Determination Of Traces Properties Rules

            // The general rules apply only when neither the bar branch nor the patch branch built
            // a style.
            customTraceStyle = customTraceStyle ?? CreateTraceStyleByGeneralRules(mc15Plot3DModel, noLines, noSymbols, noFill);

            trace3DType plotTrace = new trace3DType();
            plotTrace.traceStyle = customTraceStyle;
            // The conditional operator binds more loosely than ||, so the fill is transparent when
            // there is no fill or when a fill color map is used. Only a plain fill color produces
            // a real color string.
            plotTrace.SurfaceFill = noFill || mc15Plot3DModel.UseFillColorMap ? Brushes.Transparent.Color.ToString(CultureInfo.InvariantCulture) : ConvertColor(mc15Plot3DModel.FillColor, false);

            return plotTrace;
        }

        /// <summary>
        /// Picks the color, line style and weights from the three flags. With neither lines nor
        /// symbols, the trace falls back to a solid line at the default thickness of 1, which
        /// ConvertLineSymbolWeight maps to Medium. That line is black when there is no fill;
        /// otherwise it takes the fill color, or black if a fill color map is used. Otherwise the
        /// color comes from the point settings when there are no lines and from the line settings
        /// when there are, and a color map forces black.
        /// </summary>
        private static traceStyleType CreateTraceStyleByGeneralRules(IMathcad14Plot3DModel mc15Plot3DModel, bool noLines, bool noSymbols, bool noFill)
        {
            #region local initializations

            string color;
            traceLineStyle lineStyle;
            double lineWeight;

            #endregion //local initializations

            if (noLines && noSymbols)
            {
                // Passing true to ConvertColor always yields black, so the line color value itself
                // is ignored when there is no fill.
                color = noFill ? ConvertColor(mc15Plot3DModel.LineColor, true) : ConvertColor(mc15Plot3DModel.FillColor, mc15Plot3DModel.UseFillColorMap);
                lineStyle = traceLineStyle.Line;
                lineWeight = ConvertLineSymbolWeight(MC15DefaultTraceThickness);
            }
            else
            {
                color = ConvertColor(noLines ? mc15Plot3DModel.PointColor : mc15Plot3DModel.LineColor, noLines ? mc15Plot3DModel.UsePointColorMap : mc15Plot3DModel.UseLineColorMap);
                lineStyle = noLines ? traceLineStyle.NoLine : Convert3DPlotLineStyle(mc15Plot3DModel.LineStyle);
                lineWeight = ConvertLineSymbolWeight(mc15Plot3DModel.LineWeight);
            }

            return CreateCustomTraceStyle(mc15Plot3DModel, color, lineStyle, lineWeight, noSymbols ? traceSymbolType.NoSymbol : Convert3DPlotSymbolStyle(mc15Plot3DModel.PointSymbol), ConvertLineSymbolWeight(mc15Plot3DModel.PointSize));
        }

        /// <summary>
        /// Assembles a trace style from values already converted. Only the style kind is read from
        /// the model: ScatterPlot for scatter plots and MeshSurface for all others.
        /// </summary>
        private static traceStyleType CreateCustomTraceStyle(IMathcad14Plot3DModel mc15Plot3DModel, string color, traceLineStyle lineStyle, double lineWeight, traceSymbolType symbolStyle, double symbolWeight)
        {

            return new traceStyleType
                {
                    Value = mc15Plot3DModel.IsScatterPlot ? traceStyleEnumCommonType.ScatterPlot : traceStyleEnumCommonType.MeshSurface,
                    color = color,
                    linestyle = lineStyle,
                    lineweight = lineWeight,
                    symbol = symbolStyle,
                    symbolweight = symbolWeight
                };
        }

        /// <summary>
        /// Collapses every line style other than NoLine into a solid Line, because 3D traces here
        /// carry no dash pattern; for example, dashed becomes Line.
        /// </summary>
        private static traceLineStyle Convert3DPlotLineStyle(Mathcad14Plot3DLineStyle lineStyleMC15)
        {
            traceLineStyle lineStyle = ConvertLineStyle(lineStyleMC15);

            if (lineStyle != traceLineStyle.NoLine)
            {
                return traceLineStyle.Line;
            }
            return lineStyle;
        }

        /// <summary>
        /// Each known point symbol maps to a filled circle. Any other value is asserted and becomes
        /// NoSymbol.
        /// </summary>
        private static traceSymbolType Convert3DPlotSymbolStyle(Mathcad14Plot3DPointSymbols pointSymbolMC15)
        {
            switch (pointSymbolMC15)
            {
                case Mathcad14Plot3DPointSymbols.Dots: return traceSymbolType.FilledCircle;
                case Mathcad14Plot3DPointSymbols.Xs: return traceSymbolType.FilledCircle;
                case Mathcad14Plot3DPointSymbols.Pluses: return traceSymbolType.FilledCircle;
                case Mathcad14Plot3DPointSymbols.Boxes: return traceSymbolType.FilledCircle;
                case Mathcad14Plot3DPointSymbols.Diamonds: return traceSymbolType.FilledCircle;
                default: DebugTools.DevAssert(false, "Unexpected symbol type in 3d plot conversion."); return traceSymbolType.NoSymbol;
            }
        }

        #endregion //Create3DPlotTraces

        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", Justification = "Auto generation performs unknown error catching")]
        public static plotType CreatePlotDataObjectForMC14Plot3D(IMathcad14Plot3DRegion plot3DRegionData, XmlElement xmlRegionData)
        {
            //// this collection holds MC14ConversionAnnotationType annotations added not repetitively
            List<MC14ConversionAnnotationType> annotationsList = new List<MC14ConversionAnnotationType>();

            IDictionary<int, XmlNode> supportedPlotsIds = GetSupportedPlotsIdsAndEquationsToConvert(plot3DRegionData, annotationsList);

            if (supportedPlotsIds.Count == 0)
            {
                throw new MC14ConversionLossException(IMC14AnnotationProviderExtensions.ConvertMC14ConversionLossAnnotationsToStringArray(annotationsList));
            }

            IMathcad14Plot3DModel firstPlotTraceWithPlotType = plot3DRegionData.PlotsCollection[supportedPlotsIds.Keys.ElementAt(0)];
            bool isContourPlot = firstPlotTraceWithPlotType.PlotType == Mathcad14Plot3DType.Contour;
            plotType plotType = isContourPlot ? CreateContourPlotDataObject(firstPlotTraceWithPlotType, supportedPlotsIds.Values.ElementAt(0), plot3DRegionData) : CreatePlot3DDataObject(firstPlotTraceWithPlotType, supportedPlotsIds, plot3DRegionData);
            
            
            plotType.disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "disable-calc");
            // The axis-expressions flag is the negation of the region's hide-arguments attribute.
            plotType.showaxisexpressions = !ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "hide-arguments");


            plotType.AddMC14ConversionLossAnnotations(annotationsList);

            // A visible, non-empty title is reported with the same label-loss annotation as the
            // axis labels.
            if (string.IsNullOrEmpty(plot3DRegionData.Title) == false && plot3DRegionData.TitlePosition != Mathcad14Plot3DTittlePosition.Hide)
            {
                plotType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot2D3DAxesLabelMathcad14FeatureLoss);
            }
            foreach (IMathcad14Plot3DAxis axis in plot3DRegionData.Axes)
            {
                if (string.IsNullOrEmpty(axis.Label) == false && axis.ShowLabel)
                {
                    //// on contour plot, only z axis with non static range having excluded label feature
                    if (isContourPlot == false || axis.AxisType != Mathcad14AxesTypes.Z)
                    {
                        plotType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot2D3DAxesLabelMathcad14FeatureLoss);
                    }
                }
            }

            //// embedded regions exist for both 3D and contour plot types
            if (plot3DRegionData.EmbeddedRegionsCount > 0)
            {
                plotType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.EmbeddedRegionNoPrimeFeature);
            }

            return plotType;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private static IDictionary<int, XmlNode> GetSupportedPlotsIdsAndEquationsToConvert(IMathcad14Plot3DRegion plot3DRegionData, ICollection<MC14ConversionAnnotationType> annotationsList)
        {
            IDictionary<int, XmlNode> plotIdsAndEquationsToConvert = new Dictionary<int, XmlNode>();

            IDictionary<int, XmlNode> supportedPlotsIds = new Dictionary<int, XmlNode>();
            //// any single contour plot in Mathcad 14, supported in Prime, with its mc15 index mapped to plot equation
            IDictionary<int, XmlNode> supportedContourDictionary = new Dictionary<int, XmlNode>();

            //// evaluates first algorithm if entered expressions match MC15 plot entities count
            IEnumerable<XmlNode> equationRootElementsList = ParseExpressions(plot3DRegionData);
            //// every supported plot with its root expression element
            for (int i = 0; i < plot3DRegionData.PlotsCollection.Count; i++)
            {                
                if (IsSupportedPlot(plot3DRegionData.PlotsCollection[i], annotationsList))
                {
                    XmlNode rootElement = equationRootElementsList.ElementAt(i);
                    DebugTools.DevAssert(rootElement != null, "plot expression cannot be null.");
                    Mathcad14Plot3DType mc14Type = plot3DRegionData.PlotsCollection[i].PlotType;                    
                    if (mc14Type == Mathcad14Plot3DType.Contour)
                    {
                        supportedContourDictionary.Add(i, rootElement);
                    }
                    else
                    {                                                                                                                                                      
                        switch(mc14Type)
                        {
                            case Mathcad14Plot3DType.Bar:
                                annotationsList.Add(MC14ConversionAnnotationType.Plot3DBarTraceMathcad14FeatureLoss);
                                break;
                            case Mathcad14Plot3DType.Patch:
                                annotationsList.Add(MC14ConversionAnnotationType.Plot3DPatchTraceMathcad14FeatureLoss);
                                break;
                        }
                        supportedPlotsIds.Add(i, rootElement);
                    }
                }
            }

            if (supportedPlotsIds.Count > 0)
            {
                if (supportedContourDictionary.Count > 0)
                {
                    //// ignores supported contour plot, further 3d Plot expression is having priority to any existing contour plot in the region
                    annotationsList.Add(MC14ConversionAnnotationType.Plot3DMixedContourAnd3DPlotsNoPrimeFeatures);
                }

                plotIdsAndEquationsToConvert = supportedPlotsIds;
            }
            else if (supportedContourDictionary.Count > 0)
            {
                if(supportedContourDictionary.Count > 1)
                {
                    annotationsList.Add(MC14ConversionAnnotationType.Plot3DMoreThanOneContourNoPrimeFeature);   
                }
                // Only the first contour in the dictionary's enumeration order is converted; any
                // others are dropped, with the annotation added above.
                plotIdsAndEquationsToConvert = new Dictionary<int, XmlNode>(1)
                    {
                        {supportedContourDictionary.Keys.ElementAt(0), supportedContourDictionary.Values.ElementAt(0)}
                    };
            }
            return plotIdsAndEquationsToConvert;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private static IEnumerable<XmlNode> ParseExpressions(IMathcad14Plot3DRegion plot3DRegionData)
        {
            //// supposed to be always a list of roots of supported plot expressions
            ICollection<XmlNode> matchedPlots = new Collection<XmlNode>();

            //// Step (i): Locating of expression root by removing provenance element if exists (case of Template:CreateFromTraceInputTemplate)
            XmlNode rootExpression;
            // The region's own XML is changed here. The provenance element is replaced by its last
            // child, so later reads of Expressions no longer see the template wrapper.
            if (plot3DRegionData.Expressions.FirstChild.LocalName == "provenance")
            {
                // The last child must be read before ReplaceChild, because the replacement removes
                // the provenance node that contains it.
                rootExpression = plot3DRegionData.Expressions.FirstChild.LastChild;
                plot3DRegionData.Expressions.ReplaceChild(rootExpression, plot3DRegionData.Expressions.FirstChild);
            }

           // Step (ii): Get Expressions List, with no {}, and no () except () for '|' case
            GetInputsExpressions(plot3DRegionData.Expressions, matchedPlots, false);
            
            // Special cases #1
            ICollection<XmlNode> expressionsList = TryGetExpressions(matchedPlots, plot3DRegionData.PlotsCollection, SpecialCasesHandlerForAlgorithmOne);
            if (expressionsList != null)
            {
                return expressionsList;
            }

            // Special cases#2
            expressionsList = TryGetExpressions(matchedPlots, plot3DRegionData.PlotsCollection, SpecialCasesHandlerForAlgorithmTwo);
            if (expressionsList != null)
            {
                return expressionsList;
            }

            // default executing, once input data was unable to provide unique result:
            plot3DRegionData.SetPlotsCollectionWithDefaultValues(matchedPlots.Count);
            
            return GetExpressionsDirectlyFromInputs(matchedPlots);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float", Justification = "<Pending>")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "double", Justification = "<Pending>")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", Justification = "Auto generation performs unknown error catching")]
        private static void GetInputsExpressions(XmlNode expressions, ICollection<XmlNode> inputsExpressionsList, bool parensParent = false)
        {
            foreach (XmlNode child in expressions.ChildNodes)
            {
                switch (child.LocalName)
                {
                    case "parens":
                        // The parens node itself is never added. Only its direct children see
                        // parensParent as true, which is what keeps a grouped (a, b) as one
                        // sequence.
                        GetInputsExpressions(child, inputsExpressionsList, true);
                        break;
                    case "sequence":
                        if (parensParent)
                        {
                            inputsExpressionsList.Add(child);
                            break;
                        }
                        // Recursing with the default argument resets parensParent, so sequences
                        // nested deeper are opened up as usual.
                        GetInputsExpressions(child, inputsExpressionsList);
                        break;

                    case "matrix":
                        //// According to XSL, (parenAnything, parenAnything) has unique meaning same as parenMatrixRowCells and needed to be the only items in list
                        //// parens has meaning to keep inner matrix
                        bool matrixCanBeRemoved = false;
                        if (child.FirstChild.LocalName != "placeholder")
                        {
                            /// rows always greater than zero by rule
                            XmlAttributeCollection attrCollection = child.Attributes;
                            if (attrCollection != null && attrCollection["rows"] != null && attrCollection["cols"] != null)
                            {
                                int rows = int.Parse(child.Attributes["rows"].Value, CultureInfo.InvariantCulture);
                                int cols = int.Parse(child.Attributes["cols"].Value, CultureInfo.InvariantCulture);

                                // The loop below leaves matrixCanBeRemoved true only when every
                                // cell after the first is a placeholder. For example, [f, ▪, ▪] is
                                // stripped down to f, while [f, g, ▪] stops at g and is kept as a
                                // matrix.
                                if (rows == 1 && cols > 1)
                                {/// enters this specific case if non placeholder only row matrix (scatter plot has this case)
                                    for (int matrixRowCellsChild = 1; matrixRowCellsChild < child.ChildNodes.Count; matrixRowCellsChild++)
                                    {
                                        matrixCanBeRemoved = child.ChildNodes[matrixRowCellsChild].LocalName == "placeholder";
                                        if (matrixCanBeRemoved == false)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (matrixCanBeRemoved)
                        {
                            //// moving further with stripping outer matrix data
                            XmlDocument doc = new XmlDocument();
                            // The first cell is wrapped in a temporary parent because
                            // GetInputsExpressions looks only at children. Without the wrapper,
                            // the cell itself would never be classified.
                            XmlElement math = doc.CreateElement("math", "http://schemas.mathsoft.com/worksheet30");
                            math.AppendChild(doc.ImportNode(child.FirstChild, true));
                            GetInputsExpressions(math, inputsExpressionsList);
                        }
                        else
                        {
                            if (child.FirstChild.LocalName == "sequence" ||
                                (child.FirstChild.LocalName == "parens" && child.FirstChild.FirstChild.LocalName == "sequence"))
                            {
                                // Only the first cell is examined on this path. If it is parens
                                // around a sequence, the recursion reaches the sequence with
                                // parensParent false, so the sequence is still flattened.
                                GetInputsExpressions(child.FirstChild, inputsExpressionsList);
                            }
                            else
                            {
                                inputsExpressionsList.Add(child);
                            }
                        }

                        break;

                    default:
                        inputsExpressionsList.Add(child);
                        break;
                }
            }
        }


        #region Matching3DPlotExpressions
        /// <summary>
        /// Maps the flattened candidates to plots, one by one. A plain node counts as one plot; a
        /// sequence or matrix is passed to the handler, which appends zero or more nodes. The
        /// method returns null when a node arrives with every plot already filled, when the handler
        /// rejects a node, when the final count differs from the plot count, or when any exception
        /// occurs. For example, with two plots and candidates [f, sequence(g, h)], handler one
        /// gives f, g, h (3 nodes) if plot 2 is a quick plot and fails, or f plus the whole
        /// sequence (2 nodes) if it is not.
        /// </summary>
        private static ICollection<XmlNode> TryGetExpressions(IEnumerable<XmlNode> inputsExpressionsList, ICollection<IMathcad14Plot3DModel> plotsCollection,
            Func<XmlNode, ICollection<IMathcad14Plot3DModel>, ICollection<XmlNode>, bool> specialCasesHandlerFunction)
        {
            try
            {
                ICollection<XmlNode> expressionsList = new Collection<XmlNode>();
                int plotsMaxCount = plotsCollection.Count;
                foreach (XmlNode child in inputsExpressionsList)
                {   
                    // The check runs before each node, so when a handler reads the plot at index
                    // expressionsList.Count, that index is always within the collection.
                    if (expressionsList.Count >= plotsMaxCount)
                    {
                        return null;
                    }
                    switch (child.LocalName)
                    {
                        case "sequence":
                        case "matrix":

                            if (specialCasesHandlerFunction(child, plotsCollection, expressionsList))
                            {
                                // (3): Grouped by braces {a,b} has a unique meaning otherwise, in Mathcad
                                continue;
                            }
                            return null;


                        case "parens":
                            DebugTools.DevAssert(false, "Parens elements in 3d plot should have been removed already in previous steps.");
                            // (4): Grouped by parenthesis (a) in 3D plot has no other meaning
                            // No break, on default should be the same
                            goto default;

                        default://(not sequence/parens element)
                            expressionsList.Add(child);
                            break;
                    }
                }

                return expressionsList.Count == plotsCollection.Count ? expressionsList : null;
            }
            catch(Exception)
            {
                DebugTools.DevAssert(false, "unknown exception occurred in one of the 3d plot expressions parsing algorithms.");
                return null;
            }
        }

        //// special cases are being covered in conversion stylesheet, so as sequences to be used in any value constructing
        private static bool SpecialCasesHandlerForAlgorithmOne(XmlNode expression, ICollection<IMathcad14Plot3DModel> plotsCollection, ICollection<XmlNode> expressionsList)
        {
            switch (expression.ChildNodes.Count)
            {
                case 1:
                    //// <matrix>
                    ////   <sequence> <!-- Enclosed by one set of parenthesis or related MathML element -->
                    ////     <placeholder>  <!-- Missing Input -->
                    ////   </sequence>
                    //// </matrix> 
                    expressionsList.Add(expression.FirstChild);
                    break;

                case 2:
                    //// <sequence><!-- Enclosed by one set of parenthesis or related MathML element -->
                    ////   <placeholder> <!-- Missing Input  for plot 1 -->
                    ////   <placeholder> <!-- Missing Input  for plot 2 -->
                    //// </sequence>
                    if (plotsCollection.ElementAt(expressionsList.Count).QuickPlotEnable)
                    {
                        //// covering of {|} plot syntax
                        foreach (XmlNode childChild in expression.ChildNodes)
                        {
                            expressionsList.Add(childChild);    
                        }
                    }
                    else
                    {
                        //// assign non quick plot values to single plot trace
                        expressionsList.Add(expression);
                    }
                    break;

                case 3:
                    //// <sequence><!-- Enclosed by one set of parenthesis -->
                    ////   <matrix cols="1" rows="3"> <!-- If enclosed by one set of braces -->
                    ////      <matrixRowCells> 
                    ////        <placeholder> <!-- Missing Input -->
                    ////      </mathsoft:matrixRowCells> 
                    ////      <mathsoft:matrixRowCells> 
                    ////        <placeholder> <!-- Missing Input -->
                    ////      </mathsoft:matrixRowCells> 
                    ////      <mathsoft:matrixRowCells> 
                    ////        <placeholder> <!-- Missing Input -->
                    ////      </mathsoft:matrixRowCells> 
                    ////   </sequence>
                    //// </sequence>
                    expressionsList.Add(expression);
                    break;

                default: 
                    // works much on parens cases with many placeholders combination of four and more placeholders
                    foreach (XmlNode childChild in expression.ChildNodes)
                    {
                        expressionsList.Add(childChild);
                    }
                    break;
            }
            return true;
        }
        
        //// wherecase no supported type found, adds bottom level nodes for the first (supported by type enumeration) plot
        //// in case of property with multiple expression elements, enumerates each type and forms expressions with same sequence children count
        private static bool SpecialCasesHandlerForAlgorithmTwo(XmlNode expression, ICollection<IMathcad14Plot3DModel> plotsCollection, ICollection<XmlNode> expressionsList)
        {
            if (expression.ChildNodes.Count == 1)
            {
                //// <matrix>
                ////   <sequence> <!-- Enclosed by one set of parenthesis or related MathML element -->
                ////     <placeholder>  <!-- Missing Input -->
                ////   </sequence>
                //// </matrix> 
                expressionsList.Add(expression.FirstChild);
                return true;
            }

            return AddBottomLevelExpressions(expression, plotsCollection, plotsCollection.ElementAt(expressionsList.Count).QuickPlotEnable, expressionsList);
        }

        //// processes any case of multiple elements in plot expression, evaluates bottom level expressions for specific property
        private static bool AddBottomLevelExpressions(XmlNode expressions, ICollection<IMathcad14Plot3DModel> plotsCollection, bool expectedQuickPlotEnableValue, ICollection<XmlNode> expressionsList)
        {
            switch (expressions.LocalName)
            {
                case "parens":
                case "sequence":
                case "matrix":
                    foreach (XmlNode child in expressions.ChildNodes)
                    {
                        if (AddBottomLevelExpressions(child, plotsCollection, expectedQuickPlotEnableValue, expressionsList) == false)
                        {
                            return false;
                        }
                    }
                    break;

                default:
                    if (expressionsList.Count < plotsCollection.Count &&
                        expectedQuickPlotEnableValue == plotsCollection.ElementAt(expressionsList.Count).QuickPlotEnable)
                    {
                        expressionsList.Add(expressions);
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        //// last possible algorithm in case no user input expression was mapped to plot expressions
        private static IEnumerable<XmlNode> GetExpressionsDirectlyFromInputs(IEnumerable<XmlNode> inputsExpressionsList)
        {
            ICollection<XmlNode> expressionsList = new Collection<XmlNode>();

            foreach (XmlNode element in inputsExpressionsList)
            {
                switch (element.LocalName)
                {
                    case "sequence":
                        expressionsList.Add(CreateMatrixElement(element.ChildNodes.Count, 1, element.ChildNodes));
                        break;

                    case "parens":
                        DebugTools.DevAssert(false, "Parens elements in 3d plot should have been removed already in previous steps.");
                        goto default;

                    default:
                        expressionsList.Add(element);
                        break;
                }
            }
            return expressionsList;
        }

        /// <summary>
        /// Creates a matrix in a new document and deep-imports the given nodes as its children,
        /// leaving the source nodes where they are. The callers pass one column, so each child
        /// fills one row.
        /// </summary>
        private static XmlElement CreateMatrixElement(int numRows, int numCols, XmlNodeList childNodes)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement finalElement = doc.CreateElement("matrix", "http://schemas.mathsoft.com/math30");
            finalElement.SetAttribute("rows", numRows.ToString());
            finalElement.SetAttribute("cols", numCols.ToString());

            foreach (XmlNode child in childNodes)
            {
                finalElement.AppendChild(doc.ImportNode(child, true));
            }

            return finalElement;
        }
        #endregion Matching3DPlotExpressions

        /// <summary>
        /// Both checks always run, so a non-Cartesian vector field plot records two annotations
        /// before it is rejected.
        /// </summary>
        private static bool IsSupportedPlot(IMathcad14Plot3DModel plot, ICollection<MC14ConversionAnnotationType> annotationsList)
        {
            bool isSupported = true;

            if (plot.PlotType == Mathcad14Plot3DType.VectorField)
            {
                annotationsList.Add(MC14ConversionAnnotationType.Plot3DVectorFieldTraceMathcad14FeatureLoss);
                isSupported = false;
            }
            
            if(plot.CoordinateSystem != CoordinateSystem.Cartesian)
            {
                annotationsList.Add(MC14ConversionAnnotationType.Plot3DCoordianteSystemNotRectangularNoPrimeFeature);
                isSupported = false;
            }

            return isSupported;
        }
        
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", Justification = "Auto generation performs unknown error catching")]
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private static void FillAxesData(IMathcad14Plot3DModel plotModel, axes3Type axes, IEnumerable<IMathcad14Plot3DAxis> axesList)
        {
            bool isContourPlot = plotModel.PlotType == Mathcad14Plot3DType.Contour;

            ////  enumeration of list of axes (contour plot does not have secondary axes specified in plot data)
            foreach (IMathcad14Plot3DAxis axis in axesList)
            {
                axisBaseType axisBaseType = null;
                Mathcad14AxesTypes type = axis.AxisType;

                switch (type)
                {
                    // ReSharper disable RedundantBoolCompare
                    case Mathcad14AxesTypes.X: 
                        axes.xAxis = new xAxis
                        {
                            xyDomain = isContourPlot ? CreateXYDomainContour(plotModel.XMin, plotModel.XMax, plotModel.QuickPlotEnable, axis) : CreateXYZDomain3DPlot(axis)
                        };
                        axisBaseType = axes.xAxis;
                        break;

                    case Mathcad14AxesTypes.Y: 
                        axes.yAxis = new yAxis
                        {
                            xyDomain = isContourPlot ? CreateXYDomainContour(plotModel.YMin, plotModel.YMax, plotModel.QuickPlotEnable, axis) : CreateXYZDomain3DPlot(axis)
                        };
                        axisBaseType = axes.yAxis;
                        break;

                    case Mathcad14AxesTypes.Z:
                        axes.zAxis = new zAxis
                        {
                            zDomain = isContourPlot ? CreateAxisDomain(double.NaN, double.NaN, null) : CreateXYZDomain3DPlot(axis)
                        };
                        axisBaseType = axes.zAxis;
                        break;

                    default: DebugTools.DevAssert(false, "Unexpected axis type."); break;
                }
                // This must run before the changes below, because it replaces the axis line and
                // grid objects that those changes edit.
                FillAxisBaseType(axisBaseType, type);

                if (!isContourPlot || type != Mathcad14AxesTypes.Z)
                {
                    if (isContourPlot)
                    {
                        // Replaces the default crossed line that FillAxisBaseType set, so a
                        // contour plot draws no X or Y axis line.
                        axisBaseType.axisLine = new axisBaseTypeAxisLine() { position = axisBaseTypeAxisLinePosition.NoAxis, positionticmark = 0.ToString(CultureInfo.InvariantCulture) };
                    }

                    axisBaseType.axisGrid.gridLabels.display = axis.ShowNumbers;
                    axisBaseType.axisGrid.tickMarks.display = axis.ShowNumbers;
                }
            }
        }

        /// <summary>
        /// Returns black whenever useBlackColorAsDefault is true, whatever the color passed in.
        /// Otherwise it converts the color through ConverterUtils.
        /// </summary>
        private static string ConvertColor(Mathcad14RgbaColor color, bool useBlackColorAsDefault)
        {
            string colorString = Brushes.Black.Color.ToString(CultureInfo.InvariantCulture);
            if (useBlackColorAsDefault == false)
            {
                colorString = ConverterUtils.Mc14ColorToString(color);
            }
            return colorString;
        }

        /// <summary>
        /// Does not support the case in which returned values are used in stylesheet. plot2d has independent algorithm for processing with that case.
        /// </summary>
        /// <param name="weight"></param>
        /// <returns></returns>
        private static double ConvertLineSymbolWeight(double weight)
        {
            //// ReSharper disable PatternIsRedundant
            switch (weight)
            {
                case var v when v <= 0.5:
                    return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.Thin);
                case var v when v <= 1.5:
                    return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.Medium);
                case var v when v <= 2.5:
                    return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.Thick);
                case var v when v <= 4.5:
                    return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.ExtraThick);
                default:
                    return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.MaximalThick);
            }
        }

        /// <summary>
        /// Matches the scheme by enum member name, ignoring case. Any source scheme with no target
        /// member of the same name becomes Temperature.
        /// </summary>
        private static colorSchemeType ConvertColorScheme(Mathcad14ColorSchemeType scheme)
        {
            colorSchemeType colorScheme;
            if (EnumHelper.TryParse(scheme.ToString(), out colorScheme, new EnumHelper.EnumHelperSettings { IgnoreCase = true }) == false)
            {
                // Not supported color scheme robustness degenerated to default color scheme
                colorScheme = colorSchemeType.Temperature;
            }

            return colorScheme;
        }

        /// <summary>
        /// Matches the 3D line style by name, ignoring case; a failed match asserts and becomes
        /// NoLine.
        /// </summary>
        private static traceLineStyle ConvertLineStyle(Mathcad14Plot3DLineStyle lineStyleMC15)
        {
            traceLineStyle schemeTraceLineStyle;
            if (EnumHelper.TryParse(lineStyleMC15.ToString(), out schemeTraceLineStyle, new EnumHelper.EnumHelperSettings { IgnoreCase = true, AssertOnParseFailure = true }) == false)
            {
                schemeTraceLineStyle = traceLineStyle.NoLine;
            }
            return schemeTraceLineStyle;
        }

        /// <summary>
        /// Bounds given as NaN become placeholder values through CreateValueType. A second tick is
        /// written only when one is supplied, which happens only for manually gridded 3D axes.
        /// </summary>
        private static xyDomainType CreateAxisDomain(double min, double max, double? secondTickValue)
        {
            xyDomainType xyDomain = new xyDomainType
            {
                startValue = CreateValueType(min),
                endValue = CreateValueType(max)
            };

            //// secondTickValue == null for case of contour plot
            if (secondTickValue != null)
            {
                xyDomain.secondTickValue = CreateValueType((double)secondTickValue);
            }

            return xyDomain;
        }

        /// <summary>
        /// NaN becomes an empty placeholder; any other value becomes a real element written in the
        /// invariant culture, so 2.5 is always "2.5". Each call uses its own XmlDocument.
        /// </summary>
        private static valueType CreateValueType(double value)
        {
            XmlElement valueXml;
            if (double.IsNaN(value))
            {
                valueXml = GetEmptyEquationXml();
            }
            else
            {
                valueXml = XmlWorksheetData.CreateMLElement(new XmlDocument(), "real", "http://schemas.mathsoft.com/math50");
                valueXml.InnerText = value.ToString(CultureInfo.InvariantCulture);
            }

            return ValueTypeCreator.CreateFromMathXml(valueXml);
        }

        /// <summary>
        /// Each call returns a placeholder in a new document, so callers never share a node or its
        /// owner document.
        /// </summary>
        private static XmlElement GetEmptyEquationXml()
        {
            return XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", "http://schemas.mathsoft.com/math50");
        }

        /// <summary>
        /// Gives a 3D axis the default grid, label, line, marker and equation settings. X, Y and Z
        /// use 11 ticks, and the crossed axis line sits at tick (11 − 1) / 2 = 5. Markers and
        /// equations start as empty arrays, not null.
        /// </summary>
        private static void FillAxisBaseType(axisBaseType axisBaseType, Mathcad14AxesTypes axisType)
        {
            axisGridType axisGrid = new axisGridType();
            int tickMarksCount = GetTickMarksDefault(axisType);
            axisGrid.gridFrequency = new axisGridTypeGridFrequency { Value = tickMarksCount.ToString(CultureInfo.InvariantCulture) };
            axisGrid.gridLabels = new axisGridTypeGridLabels { display = true };
            axisGrid.gridLines = new axisGridTypeGridLines();
            axisGrid.tickMarks = new axisGridTypeTickMarks { display = true };
            axisBaseType.axisGrid = axisGrid;
            axisBaseType.axisLabel = new axisBaseTypeAxisLabel();
            axisBaseType.axisLine = new axisBaseTypeAxisLine { position = axisBaseTypeAxisLinePosition.Crossed, positionticmark = ((tickMarksCount - 1) / 2).ToString(CultureInfo.InvariantCulture) };
            axisBaseType.markers = new axisBaseTypeMarker[0];
            axisBaseType.numberFormat = new resultFormatType();
            axisBaseType.plotEquations = new axisBaseTypePlotEquations { plotEquation = new plotEquation[0] };
            axisBaseType.rank = "1";
        }

        /// <summary>
        /// Public 2D entry point. It builds xy or polar axes, fills the traces, and scales the
        /// graph size without squaring it. It adds a label-loss annotation when any legend, title
        /// or axis title would be shown. Origin positioning is on for crossed axes, and for
        /// non-polar plots with a bar, solid bar or stem trace.
        /// </summary>
        public static plotType CreateMC14PlotDataObject(IMathcad14Plot2D plot2D, XmlElement regionDataXml)
        {
            bool isCrossedAxes = plot2D.AxesStyle == Mathcad14AxesStyles.CrossedAxes;
            plotBaseType plot;
            if (plot2D.IsPolar)
            {
                plot = CreatePolarPlotType(plot2D.Axes, plot2D.NumberFormat);
            }
            else
            {
                plot = CreateXyPlotType(plot2D.Axes, isCrossedAxes, plot2D.NumberFormat);
            }

            plot.FillPlotBaseType(plot2D.IsPolar, plot2D.ShowY2, plot2D.Axes);
            plot.graphsize = CreatePrimeGraphSizeFromMC15GraphSize(plot2D.PlotSize);

            if (PlotHasVisibleLabels(plot2D))
            {
                plot.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot2D3DAxesLabelMathcad14FeatureLoss);
            }

            return new plotType
            {
                Item = plot,
                originpositioning = isCrossedAxes || (!plot2D.IsPolar && existBarSolidBarStemTrace(plot2D.Axes, plot2D.ShowY2)),
                showaxisexpressions = plot2D.ShowExpressions,
                disablecalc = ConverterUtils.GetMC14RegionAttributeValueAsBoolean(regionDataXml, "disable-calc")
            };
        }

        /// <summary>
        /// Collects the Y traces, and the Y2 traces too when useY2 is set, then reports whether any
        /// of them is a bar, solid bar or stem trace. Single throws unless exactly one axis of each
        /// requested type exists.
        /// </summary>
        private static bool existBarSolidBarStemTrace(IEnumerable<IMathcad14Plot2DAxis> axesList, bool useY2)
        {
            List<IMathcad14AxisExpressionWithTrace> tracesList = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Y).AxisExpressionsWithTraces;
            if (useY2)
            {
                IMathcad14Plot2DAxis y2Axis = axesList.Single(elem => elem.AxisType == Mathcad14AxesTypes.Y2);
                if (y2Axis != null)
                {
                    tracesList.AddRange(y2Axis.AxisExpressionsWithTraces);
                }
            }

            return tracesList.Any(elem => elem.Trace.TraceStyle == Mathcad14TraceStyles.BarTrace
                || elem.Trace.TraceStyle == Mathcad14TraceStyles.SolidBarTrace
                || elem.Trace.TraceStyle == Mathcad14TraceStyles.StemTrace);
        }

        /// <summary>
        /// Returns true when the legend is shown, when a non-empty title is shown, or when any axis
        /// shows a non-empty title. It returns false only when all three are absent.
        /// </summary>
        private static bool PlotHasVisibleLabels(IMathcad14Plot2D plot2D)
        {
            if (plot2D.ShowLegend == 0)
            {
                if (plot2D.ShowTitle == 0 || string.IsNullOrEmpty(plot2D.Title))
                {
                    return plot2D.Axes.Any(axis => axis.ShowTitle && !string.IsNullOrEmpty(axis.Title));
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the X axis at the bottom and the Y axis at the left, or both crossed. Single
        /// requires exactly one X, one Y and one Y2 axis in the list, even when Y2 is not shown.
        /// The Y2 data goes into the Y axis fill so that its markers are included. Union removes
        /// duplicate annotations between the two axes.
        /// </summary>
        private static xyPlotType CreateXyPlotType(IEnumerable<IMathcad14Plot2DAxis> axesList, bool isCrossedAxes, IMathcad14ResultFormat numberFormat)
        {
            IMathcad14Plot2DAxis xAxisData = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.X);
            axisBaseTypeAxisLinePosition xAxisPosition = isCrossedAxes ? axisBaseTypeAxisLinePosition.Crossed : axisBaseTypeAxisLinePosition.Bottom;
            xAxis rangeAxis = new xAxis
            {
                xyDomain = CreateXyDomainType(xAxisData.LowerLimit, xAxisData.UpperLimit, xAxisData.HasLogScale, xAxisData.IsDefaultLowerLimit, xAxisData.IsDefaultUpperLimit)
            };
            IList<MC14ConversionAnnotationType> rangeAxisAnnotations = rangeAxis.FillAxisBaseType(new IMathcad14Plot2DAxis[] { xAxisData, null }, xAxisPosition, numberFormat, false);

            IMathcad14Plot2DAxis yAxisData = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Y);
            axisBaseTypeAxisLinePosition yAxisPosition = isCrossedAxes ? axisBaseTypeAxisLinePosition.Crossed : axisBaseTypeAxisLinePosition.Left;
            yAxis resultAxis = new yAxis
            {
                xyDomain = CreateXyDomainType(yAxisData.LowerLimit, yAxisData.UpperLimit, yAxisData.HasLogScale, yAxisData.IsDefaultLowerLimit, yAxisData.IsDefaultUpperLimit)
            };
            IMathcad14Plot2DAxis y2AxisData = axesList.Single(elem => elem.AxisType == Mathcad14AxesTypes.Y2);
            IList<MC14ConversionAnnotationType> resultAxisAnnotations = resultAxis.FillAxisBaseType(new[] { yAxisData, y2AxisData }, yAxisPosition, numberFormat, false);

            xyPlotType xyPlot = new xyPlotType();
            xyPlot.axes = new xyPlotTypeAxes { xAxis = rangeAxis, yAxis = new[] { resultAxis } };
            xyPlot.MC14ConversionLossAnnotationsLocal = rangeAxisAnnotations.Union(resultAxisAnnotations).Select(annotation => annotation.ToString()).ToList();
            return xyPlot;
        }

        /// <summary>
        /// The angular domain is always built with no limits and a linear scale, the same as
        /// default limits. The radial domain uses CreateRadialDomainType. Both axes are crossed,
        /// and as polar axes their markers are reported as lost instead of created.
        /// </summary>
        private static polarPlotType CreatePolarPlotType(IEnumerable<IMathcad14Plot2DAxis> axesList, IMathcad14ResultFormat numberFormat)
        {
            IMathcad14Plot2DAxis angularAxisData = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Angular);
            polarPlotTypeAxesAngularAxis angularAxis = new polarPlotTypeAxesAngularAxis
            {
                angularDomain = CreateXyDomainType(null, null, false, false, false)
            };
            IList<MC14ConversionAnnotationType> angularAxisAnnotations = angularAxis.FillAxisBaseType(new IMathcad14Plot2DAxis[] { angularAxisData, null }, axisBaseTypeAxisLinePosition.Crossed, numberFormat, true);

            IMathcad14Plot2DAxis radialAxisData = axesList.Single(axis => axis.AxisType == Mathcad14AxesTypes.Radial);
            polarPlotTypeAxesRadialAxis radialAxis = new polarPlotTypeAxesRadialAxis
            {
                radialDomain = CreateRadialDomainType(radialAxisData)
            };
            IList<MC14ConversionAnnotationType> radialAxisAnnotations = radialAxis.FillAxisBaseType(new IMathcad14Plot2DAxis[] { radialAxisData, null }, axisBaseTypeAxisLinePosition.Crossed, numberFormat, true);

            polarPlotType polarPlot = new polarPlotType();
            polarPlot.axes = new polarPlotTypeAxes { angularAxis = angularAxis, radialAxis = radialAxis };
            polarPlot.MC14ConversionLossAnnotationsLocal = angularAxisAnnotations.Union(radialAxisAnnotations).Select(annotation => annotation.ToString()).ToList();
            return polarPlot;
        }

        /// <summary>
        /// Starts an empty legend and title. It then picks the range axis (X, or angular for polar)
        /// and the result axis (Y, or radial). For non-polar plots with Y2 shown, the Y2 traces are
        /// appended to the result traces and a loss annotation is added before the traces are
        /// paired.
        /// </summary>
        private static void FillPlotBaseType(this plotBaseType plotBaseType, bool isPolar, bool useY2, IEnumerable<IMathcad14Plot2DAxis> axisList)
        {
            plotBaseType.legend = new plotBaseTypeLegend();
            plotBaseType.title = new plotBaseTypeTitle();

            IMathcad14Plot2DAxis rangeAxis = axisList.Single(elem => elem.AxisType == (isPolar ? Mathcad14AxesTypes.Angular : Mathcad14AxesTypes.X));
            IMathcad14Plot2DAxis resultAxis = axisList.Single(elem => elem.AxisType == (isPolar ? Mathcad14AxesTypes.Radial : Mathcad14AxesTypes.Y));
            IMathcad14Plot2DAxis y2Axis = isPolar || !useY2 ? null : axisList.Single(elem => elem.AxisType == Mathcad14AxesTypes.Y2);

            List<IMathcad14AxisExpressionWithTrace> resultAxisTraces = resultAxis.AxisExpressionsWithTraces;
            List<IMathcad14AxisExpressionWithTrace> rangeAxisTraces = rangeAxis.AxisExpressionsWithTraces;
            if (y2Axis != null)
            {
                resultAxisTraces.AddRange(y2Axis.AxisExpressionsWithTraces);
                plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot2DSecondYAxisNoPrimeFeature);
            }

            plotBaseType.FillPlotTypeFromAxisWithTraces(isPolar, resultAxisTraces, rangeAxisTraces);
        }

        /// <summary>
        /// Fills a 2D axis using the first entry of axes, which must be non-null. The tick count
        /// comes from its type: X and Y use 11, radial uses 5 and angular uses 13. Grid labels
        /// follow IsNumbered. A crossed axis line sits on the middle tick, for example (13 − 1) / 2
        /// = 6 for angular; any other position uses "-1". The annotations are returned rather than
        /// attached to the axis.
        /// </summary>
        private static IList<MC14ConversionAnnotationType> FillAxisBaseType(this axisBaseType axisBaseType, IMathcad14Plot2DAxis[] axes, axisBaseTypeAxisLinePosition axisPosition, IMathcad14ResultFormat numberFormat, bool isPolar)
        {
            List<MC14ConversionAnnotationType> annotationsList = new List<MC14ConversionAnnotationType>();
            int tickMarksCount = GetTickMarksDefault(axes[0].AxisType);

            axisBaseType.axisGrid = new axisGridType
            {
                gridFrequency = new axisGridTypeGridFrequency { Value = tickMarksCount.ToString(CultureInfo.InvariantCulture) },
                gridLabels = new axisGridTypeGridLabels { display = axes[0].IsNumbered },
                gridLines = new axisGridTypeGridLines(),
                tickMarks = new axisGridTypeTickMarks { display = true }
            };
            axisBaseType.axisLabel = new axisBaseTypeAxisLabel();
            axisBaseType.axisLine = new axisBaseTypeAxisLine
            {
                position = axisPosition,
                legendWidthSpecified = true,
                legendWidth = 10,
                positionticmark = axisPosition != axisBaseTypeAxisLinePosition.Crossed ? "-1" : ((tickMarksCount - 1) / 2).ToString(CultureInfo.InvariantCulture)
            };

            if (isPolar)
            {
                if (axes[0].ShowMarkers)
                {
                    annotationsList.Add(MC14ConversionAnnotationType.PolarPlotMarkersNoPrimeFeature);
                }
            }
            else
            {
                axisBaseType.CreateMarkers(axes);
            }

            axisBaseType.numberFormat = ResultFormatTypeCreator.CreateResultFormat(numberFormat);
            // The plotEquation array starts out null here, which is the case AddEquation checks
            // for on the first equation.
            axisBaseType.plotEquations = new axisBaseTypePlotEquations();
            axisBaseType.rank = "1";
            return annotationsList;
        }

        /// <summary>
        /// For each non-null axis with markers shown, adds Marker1 and Marker2 unless that marker's
        /// first child is a placeholder. The index passed on (0 or 1) tells ValueTypeCreator which
        /// marker to read.
        /// </summary>
        private static void CreateMarkers(this axisBaseType axisBaseType, IMathcad14Plot2DAxis[] axes)
        {
            List<axisBaseTypeMarker> markers = new List<axisBaseTypeMarker>();
            foreach (IMathcad14Plot2DAxis axis in axes)
            {
                if (axis != null && axis.ShowMarkers)
                {
                    XmlElement[] markerValues = { axis.Marker1, axis.Marker2 };
                    for (int markerIndex = 0; markerIndex < markerValues.Length; markerIndex++)
                    {
                        if (markerValues[markerIndex].FirstChild.LocalName != "placeholder")
                        {
                            markers.Add(ValueTypeCreator.CreateMarkerType(axis, markerIndex));
                        }
                    }
                }
            }

            axisBaseType.markers = markers.ToArray();
        }

        /// <summary>
        /// Default tick counts per axis type. Any other type asserts and returns 0, and the
        /// callers' (0 − 1) / 2 then becomes 0 under integer division.
        /// </summary>
        private static int GetTickMarksDefault(Mathcad14AxesTypes type)
        {
            switch (type)
            {
                case Mathcad14AxesTypes.X:
                case Mathcad14AxesTypes.Y:
                case Mathcad14AxesTypes.Z:
                    return 11;
                case Mathcad14AxesTypes.Radial:
                    return 5;
                case Mathcad14AxesTypes.Angular:
                    return 13;
                default:
                    DebugTools.DevAssert(false, null);
                    return 0;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Didn't find the way to neutralize StyleCop suppression -> false-positive error: SA1407: ArithmeticExpressionsMustDeclarePrecedence")]
        private static xyDomainType CreateRadialDomainType(IMathcad14Plot2DAxis radialAxis)
        {
            XmlElement lowLimit = radialAxis.LowerLimit;
            bool hasUserLowerLimit = !radialAxis.IsDefaultLowerLimit;

            //workaround! lower domain limit is not saved to MC14 and should be informative for Prime
            if (!hasUserLowerLimit && lowLimit != null && !radialAxis.HasLogScale && radialAxis.ShowNegativeRadii && lowLimit.FirstChild != null && lowLimit.FirstChild.LocalName == "real" && lowLimit.FirstChild.FirstChild != null)
            {
                try
                {
                    double lowLimitDoubleVal = Convert.ToDouble(lowLimit.FirstChild.FirstChild.Value);
                    if (lowLimitDoubleVal < 0)
                    {
                        hasUserLowerLimit = true;
                    }
                }
                catch
                {
                }
            }
            //end of the workaround!

            return CreateXyDomainType(radialAxis.LowerLimit, radialAxis.UpperLimit, radialAxis.HasLogScale, !hasUserLowerLimit, radialAxis.IsDefaultUpperLimit);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Didn't find the way to neutralize StyleCop suppression -> false-positive error: SA1407: ArithmeticExpressionsMustDeclarePrecedence")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void AddRangeEquation(this plotBaseType plotBaseType, XmlNode expressionXmlNode, XmlNode scalingXmlNode)
        {
            //// Add placeholder AND scaling equation for xyPlot
            xyPlotType xyPlot = plotBaseType as xyPlotType;
            if (xyPlot != null)
            {
                if (scalingXmlNode == null)
                {
                    scalingXmlNode = XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", "http://schemas.mathsoft.com/math50");
                }
                xyPlot.axes.xAxis.AddEquation(expressionXmlNode, scalingXmlNode);
            }

            //// Add expression ONLY for Polar plot
            polarPlotType polarPlot = plotBaseType as polarPlotType;
            if (polarPlot != null)
            {
                polarPlot.axes.angularAxis.AddEquation(expressionXmlNode, null);
            }
        }

        /// <summary>
        /// Always pairs the expression with a scaling, using a placeholder when none is given. It
        /// goes to the first Y axis of an xy plot or to the radial axis of a polar plot.
        /// </summary>
        public static void AddResultEquation(this plotBaseType plotBaseType, XmlNode expressionXmlNode, XmlNode scalingXmlNode)
        {
            if (scalingXmlNode == null)
            {
                scalingXmlNode = XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", "http://schemas.mathsoft.com/math50");
            }

            xyPlotType xyPlot = plotBaseType as xyPlotType;
            if (xyPlot != null)
            {
                xyPlot.axes.yAxis[0].AddEquation(expressionXmlNode, scalingXmlNode);
            }

            polarPlotType polarPlot = plotBaseType as polarPlotType;
            if (polarPlot != null)
            {
                polarPlot.axes.radialAxis.AddEquation(expressionXmlNode, scalingXmlNode);
            }
        }

        /// <summary>
        /// A limit flagged as default is passed on as null instead of its XML, so only user limits
        /// reach the output. The scale is logarithmic or linear according to hasLogScale.
        /// </summary>
        private static xyDomainType CreateXyDomainType(XmlElement lowLimit, XmlElement upperLimit, bool hasLogScale, bool isDefaultLowerLimit, bool isDefaultUpperLimit)
        {
            return new xyDomainType
            {
                startValue = ValueTypeCreator.CreateValueTypeByMathXmlElement(isDefaultLowerLimit ? null : lowLimit),
                endValue = ValueTypeCreator.CreateValueTypeByMathXmlElement(isDefaultUpperLimit ? null : upperLimit),
                scaletype = hasLogScale ? scaleType.Logarithmic : scaleType.Linear
            };
        }
        #endregion Methods


        /// <summary>
        /// The math array holds the expression alone when scaling is null, and the expression
        /// followed by the scaling otherwise.
        /// </summary>
        private static plotEquation CreateAxisBaseTypePlotEquationsPlotEquation(XmlNode exp, XmlNode scaling)
        {
            return new plotEquation
                {
                    math = scaling == null ? new[] { MathTypeCreator.CreateFromMathXml(exp) } : new[] { MathTypeCreator.CreateFromMathXml(exp), MathTypeCreator.CreateFromMathXml(scaling) }
                };
        }


        /// <summary>
        /// Appends by building a new, longer array each time, so the order of equations on the axis
        /// matches the order of the calls. A null array, as left by the 2D FillAxisBaseType, is
        /// started fresh.
        /// </summary>
        private static void AddEquation(this axisBaseType axisBaseType, XmlNode expressionXmlNode, XmlNode scalingXmlNode)
        {
            plotEquation newPlotEquation = CreateAxisBaseTypePlotEquationsPlotEquation(expressionXmlNode, scalingXmlNode);
            if (axisBaseType.plotEquations.plotEquation == null)
            {
                axisBaseType.plotEquations.plotEquation = new[] { newPlotEquation };
            }
            else
            {
                axisBaseType.plotEquations.plotEquation = axisBaseType.plotEquations.plotEquation.Concat(new[] { newPlotEquation }).ToArray();
            }
        }

        /// <summary>
        /// Pairs each result-axis trace with the range-axis expression at a parallel index; when
        /// range expressions run out, only result equations are added. An error trace is merged
        /// with the next trace into one augment equation if that trace is also an error trace, and
        /// both are consumed as one output trace. Otherwise it is merged with a placeholder. For
        /// example, with result [E1, E2, L] and range [x1, x2, x3], the output is augment(E1, E2)
        /// paired with x1, then L paired with x3.
        /// </summary>
        private static void FillPlotTypeFromAxisWithTraces(this plotBaseType plotBaseType, bool isPolar, IList<IMathcad14AxisExpressionWithTrace> resultAxisExpressionWithTrace, IList<IMathcad14AxisExpressionWithTrace> rangeAxisExpressionWithTrace)
        {
            //// ----NOTE----
            //// There are two lists of traces in Mathcad 14 worksheet and only one list of scatter plot traces in Mathcad Prime
            //// so there could be some duplication in the code. In addition, nested loops are hard to avoid to implement
            //// this conversion so complexity metric is high.

            List<trace2DType> plotBaseTypeTraces = new List<trace2DType>();
            int resultAxisTracesCount = resultAxisExpressionWithTrace.Count;
            int rangeAxisTracesCount = rangeAxisExpressionWithTrace.Count;
            int resultAxisTracesCounter = 0;
            int rangeAxisTracesCounter = 0;
            while (resultAxisTracesCounter < resultAxisTracesCount)
            {
                IMathcad14AxisExpressionWithTrace resultAxisExpressionWithTraceItem = resultAxisExpressionWithTrace[resultAxisTracesCounter];
                IMathcad14AxisExpressionWithTrace rangeAxisExpressionWithTraceItem = rangeAxisTracesCounter < rangeAxisTracesCount ? rangeAxisExpressionWithTrace[rangeAxisTracesCounter] : null;
                trace2DType trace = plotBaseType.CreatePlotBaseTypeTrace(isPolar, resultAxisExpressionWithTraceItem.Trace);

                if (IsErrorTraceStyle(trace))
                {
                    plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotDataPointLocationNotSupported);

                    // Since unequal number of traces are included, it should be the last one
                    resultAxisTracesCounter++;
                    if (resultAxisTracesCounter < resultAxisTracesCount)
                    {
                        IMathcad14AxisExpressionWithTrace resultAxisExpressionWithTraceItemLocationData = resultAxisExpressionWithTrace[resultAxisTracesCounter];
                        trace2DType traceLocationData = plotBaseType.CreatePlotBaseTypeTrace(isPolar, resultAxisExpressionWithTraceItemLocationData.Trace);
                        if (IsErrorTraceStyle(traceLocationData))
                        {
                            AddEquationsToBothAxes(plotBaseType, CombineErrorTracesArgumentIntoAugment(resultAxisExpressionWithTraceItem, resultAxisExpressionWithTraceItemLocationData), rangeAxisExpressionWithTraceItem == null ? null : rangeAxisExpressionWithTraceItem.Expression);
                            // The range index moves one extra step, to skip the consumed error
                            // trace's range expression, only while at least two more range
                            // expressions remain after the current one.
                            if (rangeAxisTracesCounter + 2 < rangeAxisTracesCount)
                            {
                                rangeAxisTracesCounter++;
                            }
                        }
                        else
                        {
                            AddEquationsToBothAxes(plotBaseType, CombineErrorTracesArgumentIntoAugment(resultAxisExpressionWithTraceItem, null), rangeAxisExpressionWithTraceItem == null ? null : rangeAxisExpressionWithTraceItem.Expression);

                            // This part of cycle iteration is needed to decrease a counter since the last trace's been already processed
                            resultAxisTracesCounter--;
                        }
                    }
                    else
                    {
                        AddEquationsToBothAxes(plotBaseType, CombineErrorTracesArgumentIntoAugment(resultAxisExpressionWithTraceItem, null), rangeAxisExpressionWithTraceItem == null ? null : rangeAxisExpressionWithTraceItem.Expression);
                    }
                }
                else
                {
                    AddEquationsToBothAxes(plotBaseType, resultAxisExpressionWithTraceItem.Expression, rangeAxisExpressionWithTraceItem == null ? null : rangeAxisExpressionWithTraceItem.Expression);
                }

                plotBaseTypeTraces.Add(trace);

                resultAxisTracesCounter++;
                rangeAxisTracesCounter++;
            }

            plotBaseType.traces = plotBaseTypeTraces.ToArray();
        }

        /// <summary>
        /// Builds an augment(first, second) apply in XML text from the inner expression of each
        /// trace. A missing second argument becomes a placeholder. The text is parsed back into an
        /// element, whose first child is the apply that AddEquationsToBothAxes reads.
        /// </summary>
        private static XmlElement CombineErrorTracesArgumentIntoAugment(IMathcad14AxisExpressionWithTrace first, IMathcad14AxisExpressionWithTrace second)
        {
            string secondExpressionOuterXml = second != null ? second.Expression.FirstChild.OuterXml : "<ml:placeholder />";
            const string worksheet2DTraceAugmentTemplate = "<math optimize=\"false\" disable-calc=\"false\"><ml:apply xmlns:ml=\"http://schemas.mathsoft.com/math30\"> <ml:id xml:space=\"preserve\">augment</ml:id> <ml:sequence>{0}{1}</ml:sequence></ml:apply></math>";
            string processedExpression = String.Format(worksheet2DTraceAugmentTemplate, first.Expression.FirstChild.OuterXml, secondExpressionOuterXml);
            return XmlWorksheetData.XmlElementFromString(processedExpression) as XmlElement;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Didn't find the way to neutralize StyleCop suppression -> false-positive error: SA1407: ArithmeticExpressionsMustDeclarePrecedence")]
        private static void AddEquationsToBothAxes(this plotBaseType plotBaseType, XmlElement resultExpression, XmlElement rangeExpression)
        {
            plotBaseType.AddResultEquation(resultExpression.FirstChild, null);
            if (rangeExpression != null)
            {
                plotBaseType.AddRangeEquation(rangeExpression.FirstChild, null);
            }
        }
        
        /// <summary>
        /// Converts each trace property separately. Style and symbol frequency conversions may add
        /// loss annotations to the plot. The special cases then adjust symbol and weights, and
        /// every trace gets a fixed point count of 500.
        /// </summary>
        private static trace2DType CreatePlotBaseTypeTrace(this plotBaseType plotBaseType, bool isPolar, IMathcad14Plot2DTraces traceMC14)
        {

            traceStyleType traceStyle = new traceStyleType()
            {
                color = ConverterUtils.Mc14ColorToString(traceMC14.TraceColor),
                Value = plotBaseType.ConvertTraceStyleValue(isPolar, traceMC14.TraceStyle),
                symbolfrequency = plotBaseType.ConvertSymbolFrequency(traceMC14.SymbolFrequency),
                lineweight = ConvertLineOrSymbolWeight(traceMC14.LineWeight, traceMC14.TraceStyle),
                symbolweight = ConvertLineOrSymbolWeight(traceMC14.SymbolWeight, traceMC14.TraceStyle),
                symbol = ConvertTraceSymbol(traceMC14.TraceSymbol, traceMC14.TraceStyle),
                linestyle = ConvertLineStyle(traceMC14.LineStyle, traceMC14.TraceStyle)
            };

            HandleTraceStyleSpecialCases(traceStyle, traceMC14);

            return new trace2DType
            {
                numofpoints = 500.ToString(),
                traceStyle = traceStyle
            };

        }

        // This help function handles special cases left from two previous functions to relax one of them in terms of code extensibility
        private static void HandleTraceStyleSpecialCases(traceStyleType traceStyle, IMathcad14Plot2DTraces traceMC14)
        {

            //processing of the case when line and symbol weights are different in Mathcad 14
            if (traceMC14.TraceStyle == Mathcad14TraceStyles.LineTrace && traceMC14.LineWeight != traceMC14.SymbolWeight)
            {
                traceStyle.symbolweight = traceStyle.lineweight;
            }

            // Mathcad14 'dot' traces are converted into draw traces with filled circle symbols and circle symbol size
            if (((traceMC14.TraceStyle == Mathcad14TraceStyles.DotTrace) && (traceMC14.TraceSymbol == Mathcad14TraceSymbols.None))
                || ((traceMC14.TraceStyle == Mathcad14TraceStyles.DrawTrace) && (traceMC14.LineStyle == Mathcad14LineStyles.LineNone)))
            {
                traceStyle.symbol = traceSymbolType.FilledCircle;
                traceStyle.symbolweight = Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.Thin);
                traceStyle.lineweight = traceStyle.symbolweight;
            }
        }

        #region Convertion and Serialization methods
        //// ignores duplicate switch cases
        [SuppressMessage("ReSharper", "RedundantCaseLabel")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1505:OpeningBracesMustNotBeFollowedByBlankLine", Justification = "Auto generation performs unknown error catching")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1502:ElementMustNotBeOnSingleLine", Justification = "Auto generation performs unknown error catching")]
        private static double ConvertLineOrSymbolWeight(uint weightMC14, Mathcad14TraceStyles traceStyleMC14)
        {
            switch (traceStyleMC14)
            {
                case Mathcad14TraceStyles.BarTrace:
                case Mathcad14TraceStyles.StepTrace:
                case Mathcad14TraceStyles.SolidBarTrace:
                case Mathcad14TraceStyles.ErrorTrace:
                    return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.Medium);
                default:
                    switch (weightMC14)
                    {
                        case 0:
                        case 1:
                            return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.Medium);
                        case 2:
                        case 3:
                            return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.Thick);
                        case 4:
                        case 5:
                        case 6:
                            return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.ExtraThick);
                        case 7:
                        case 8:
                        case 9:
                            return Valbeza.Controls.Core.PlotCommonConstants.GetPlotLineThickness(Valbeza.Controls.Core.PlotCommonConstants.PlotLineTicknessType.MaximalThick);
                        default:
                            DebugTools.DevAssert(false, null);
                            return 0;
                    }
            }
        }

        /// <summary>
        /// Always returns 1 and adds a data-point-skip loss annotation when the source frequency
        /// differs. For example, a frequency of 3 still plots every point.
        /// </summary>
        private static uint ConvertSymbolFrequency(this plotBaseType plotBaseType, uint frequencyMC14)
        {
            if (frequencyMC14 != 1)
            {
                plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotDataPointSkipFeatureLoss);
            }
            return 1;
        }

        private static bool IsErrorTraceStyle(trace2DType trace)
        {
            return trace.traceStyle.Value == traceStyleEnumCommonType.Error;
        }

        /// <summary>
        /// Every polar style becomes OriginLine, and every style except line and dot adds its own
        /// loss annotation. On an xy plot, stem becomes HistogramList, error becomes Error, and
        /// both bar kinds become Bar. Step and draw become OriginLine with an annotation. A style
        /// matched by neither switch asserts and becomes OriginLine.
        /// </summary>
        private static traceStyleEnumCommonType ConvertTraceStyleValue(this plotBaseType plotBaseType, bool isPolar, Mathcad14TraceStyles traceStyleMC14)
        {
            if (isPolar)
            {
                switch (traceStyleMC14)
                {
                    case Mathcad14TraceStyles.LineTrace:
                    case Mathcad14TraceStyles.DotTrace:
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.BarTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotBarTraceWithoutFilledSpacesIsNotSupportedInPolarPlot);
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.SolidBarTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotBarTraceIsNotSupportedInPolarPlot);
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.ErrorTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotErrorTraceIsNotSupportedInPolarPlot);
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.StemTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotStemTraceIsNotSupportedInPolarPlot);
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.StepTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotStepTraceIsNotSupportedInPolarPlot);
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.DrawTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.PlotDrawTraceIsNotSupportedInPolarPlot);
                        return traceStyleEnumCommonType.OriginLine;
                }
            }
            else
            {
                switch (traceStyleMC14)
                {
                    case Mathcad14TraceStyles.LineTrace:
                    case Mathcad14TraceStyles.DotTrace:
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.StepTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot2DStepTraceIsNotSupported);
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.DrawTrace:
                        plotBaseType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.Plot2DDrawTraceIsNotSupported);
                        return traceStyleEnumCommonType.OriginLine;
                    
                    case Mathcad14TraceStyles.StemTrace:
                        return traceStyleEnumCommonType.HistogramList;
                    
                    case Mathcad14TraceStyles.ErrorTrace:
                        return traceStyleEnumCommonType.Error;
                    
                    case Mathcad14TraceStyles.BarTrace:
                    case Mathcad14TraceStyles.SolidBarTrace:
                        return traceStyleEnumCommonType.Bar;
                }
            }

            DebugTools.DevAssert(false, null);
            return traceStyleEnumCommonType.OriginLine;
        }

        /// <summary>
        /// Error, bar, step, stem and solid bar traces are always drawn solid, and dot traces never
        /// draw a line. Only the other styles map their own line style, with any unknown value
        /// asserted and turned into NoLine.
        /// </summary>
        private static traceLineStyle ConvertLineStyle(Mathcad14LineStyles lineStyleMC14, Mathcad14TraceStyles traceStyleMC14)
        {
            switch (traceStyleMC14)
            {
                case Mathcad14TraceStyles.ErrorTrace:
                case Mathcad14TraceStyles.BarTrace:
                case Mathcad14TraceStyles.StepTrace:
                case Mathcad14TraceStyles.StemTrace:
                case Mathcad14TraceStyles.SolidBarTrace:
                    return traceLineStyle.Line;
                    
                case Mathcad14TraceStyles.DotTrace:
                    return traceLineStyle.NoLine; 
                    
                default:
                    switch (lineStyleMC14)
                    {
                        case Mathcad14LineStyles.LineSolid:
                            return traceLineStyle.Line;
                        
                        case Mathcad14LineStyles.LineDotted:
                            return traceLineStyle.Dot;

                        case Mathcad14LineStyles.LineDashed:
                            return traceLineStyle.Dash;

                        case Mathcad14LineStyles.LineDashDot:
                            return traceLineStyle.DotDash;

                        case Mathcad14LineStyles.LineNone:
                            return traceLineStyle.NoLine;

                        default:
                            DebugTools.DevAssert(false, null);
                            return traceLineStyle.NoLine;
                    }
            }
        }

        /// <summary>
        /// Stem, error, bar, step, draw and solid bar traces never carry a symbol. Line and dot
        /// traces map their symbol one-to-one, and unknown values assert and become NoSymbol.
        /// </summary>
        private static traceSymbolType ConvertTraceSymbol(Mathcad14TraceSymbols symbolMC14, Mathcad14TraceStyles traceStyleMC14)
        {
            switch (traceStyleMC14)
            {
                case Mathcad14TraceStyles.StemTrace:
                case Mathcad14TraceStyles.ErrorTrace:
                case Mathcad14TraceStyles.BarTrace:
                case Mathcad14TraceStyles.StepTrace:
                case Mathcad14TraceStyles.DrawTrace:
                case Mathcad14TraceStyles.SolidBarTrace:
                    return traceSymbolType.NoSymbol;
                
                default:
                    switch (symbolMC14)
                    {
                        case Mathcad14TraceSymbols.Cross: return traceSymbolType.Xsymbol;
                        case Mathcad14TraceSymbols.Plus: return traceSymbolType.Plus;
                        case Mathcad14TraceSymbols.FCircle: return traceSymbolType.FilledCircle;
                        case Mathcad14TraceSymbols.FSquare: return traceSymbolType.FilledSquare;
                        case Mathcad14TraceSymbols.FDiamond: return traceSymbolType.FilledDiamond;
                        case Mathcad14TraceSymbols.FTriangle: return traceSymbolType.FilledTriangle;
                        case Mathcad14TraceSymbols.Circle: return traceSymbolType.UnfilledCircle;
                        case Mathcad14TraceSymbols.Square: return traceSymbolType.UnfilledSquare;
                        case Mathcad14TraceSymbols.Diamond: return traceSymbolType.UnfilledDiamond;
                        case Mathcad14TraceSymbols.Triangle: return traceSymbolType.UnfilledTriangle;
                        case Mathcad14TraceSymbols.None: return traceSymbolType.NoSymbol;
                        default: DebugTools.DevAssert(false, null); return traceSymbolType.NoSymbol;
                    }
            }
        }

        #endregion // Convertion and Serialization methods

        //// for the purpose of 2d plot, only 64, 100 are existing in every witnessed file of Mathcad 14
        internal static SizeType CreatePrimeGraphSizeFromMC15GraphSize(Size mc15GraphSize)
        {
            return new SizeType
            {
                height = Math.Max(mc15GraphSize.Height * 1.3333333730697632, Valbeza.Controls.Core.PlotCommonConstants.PlotsGraphMinHeight),
                width = Math.Max(mc15GraphSize.Width * 1.3333333730697632, Valbeza.Controls.Core.PlotCommonConstants.PlotsGraphMinWidth)
            };
        }

        /// <summary>
        /// Snapshot of a quick plot's range and grid settings, plus whether they equal the
        /// defaults. The defaults are a range of -5 to 5 and 19 grid intervals, so a grid count of
        /// 20 counts as default. Scatter plots compare only the X values; for example, X -5..5 with
        /// 20 grids makes a scatter plot fully default whatever its Y settings.
        /// </summary>
        private struct QuickPlotValues
        {
            private const double DefaultRangeStartValue = -5;
            private const double DefaultRangeEndValue = 5;
            private const double DefaultNumberOfGrids = 19;

            public readonly double XMin;
            public readonly double XMax;
            public readonly double YMin;
            public readonly double YMax;
            public readonly int NumberOfGridsX;
            public readonly int NumberOfGridsY;

            public readonly bool IsScatterPlot;
            public readonly bool IsRangeParamsDefaultValues;
            public readonly bool IsNumberOfGridsParamsDefaultValues;

            public QuickPlotValues(IMathcad14Plot3DModel plotModel)
            {
                this.XMin = plotModel.XMin;
                this.XMax = plotModel.XMax;
                this.YMin = plotModel.YMin;
                this.YMax = plotModel.YMax;
                this.NumberOfGridsX = plotModel.NumberOfGridsX;
                this.NumberOfGridsY = plotModel.NumberOfGridsY;
                this.IsScatterPlot = plotModel.IsScatterPlot;

                this.IsRangeParamsDefaultValues = this.XMin == DefaultRangeStartValue && this.XMax == DefaultRangeEndValue;
                this.IsNumberOfGridsParamsDefaultValues = this.NumberOfGridsX - 1 == DefaultNumberOfGrids;
                if (this.IsScatterPlot == false)
                {
                    // For non-scatter plots the Y range and Y grid count must also be default. For
                    // example, a Y range of 0..1 makes the range non-default and forces the values
                    // into the sequence.
                    this.IsRangeParamsDefaultValues &= this.YMin == DefaultRangeStartValue && this.YMax == DefaultRangeEndValue;
                    this.IsNumberOfGridsParamsDefaultValues &= this.NumberOfGridsY - 1 == DefaultNumberOfGrids;

                }
            }
        }
    }
}
