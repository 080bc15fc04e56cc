using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Provides help methods for automatic convert of prime SolveBlockType data objects from mathcad 14,
    /// e.g. <see cref="worksheetRegionType"/>.
    /// </summary>
    public static class SolveBlockTypeDataObjectsCreator
    {
        /// <summary>
        /// Converts Mathcad 14 regions to Regions that belong to SolveBlocks.
        /// </summary>
        /// <param name="regions">List of MC14 regions.</param>
        /// <param name="gridSize">Size of one grid cell.</param>
        public static void ConvertSolveBlocks(IList<worksheetRegionType> regions, double gridSize, IDictionary<uint, string> unsupportedRegionsImages)
        {
            // The loop bound is re-read each pass because CreateSolveBlockRegion removes and
            // inserts regions and moves i past the new solve block region.
            for (int i = 0; i < regions.Count; i++)
            {
                var region = regions[i];
                AreaType area;

                // Areas are recursed into first so that solve blocks nested inside an area are
                // converted inside that area's own region list.
                if (ConverterUtils.IsArea(region, out area))
                {
                    // area.regions is an array, so it is copied to a list for the in-place edits
                    // and written back afterwards.
                    var areaRegions = area.regions.ToList();
                    ConvertSolveBlocks(areaRegions, gridSize, unsupportedRegionsImages);
                    area.regions = areaRegions.ToArray();
                }
                else if (IsSolveBlockStart(regions[i]))
                {
                    // i is passed by ref so that, on return, it points at the inserted solve block
                    // region or at the region where scanning should resume after an invalid block.
                    CreateSolveBlockRegion(ref i, regions, gridSize, unsupportedRegionsImages);
                }
            }
        }

        /// <summary>
        /// Creates a new SolveBlockRegion and converts a List of <see cref="worksheetRegionType"/>
        /// including its serialization provider.
        /// </summary>
        /// <param name="startRegionIndex">Index of SolveBlock_Begin in the regions List.</param>
        /// <param name="regions">List off regions.</param>
        /// <param name="gridCellSize">Size of one grid cell.</param>
        /// <param name="unsupportedRegionsImages">Images of original rendering of unsupported regions in SolveBlock.</param>
        private static void CreateSolveBlockRegion(ref int startRegionIndex,
            IList<worksheetRegionType> regions,
            double gridCellSize,
            IDictionary<uint, string> unsupportedRegionsImages)
        {
            var originRegion = regions[startRegionIndex];
            var solveBlockType = new solveBlockType();
            var solveBlockRegion = new worksheetRegionType
                                       {
                                           Location = originRegion.Location,
                                           Item = solveBlockType,
                                           S11NProvider = originRegion.S11NProvider
                                       };

            // All Pageregions that are between header and footer of the solve block
            // are saved in a list and will be deleted at the end.
            var pageBreakRegionsInSolveBlock = new List<worksheetRegionType>();

            // All Regions that are of type area, they will be saved and deleted at the end.
            var areasInSolveBlock = new List<worksheetRegionType>();

            var unsupportedRegions = new List<worksheetRegionType>();
            // On a second start before any end, or no end at all, this returns null and
            // startRegionIndex points at the later start or at the last region, so the outer loop
            // goes on from there.
            var solveBlockRegions = GetSolveBlockRegions(
                                                        ref startRegionIndex,
                                                        regions,
                                                        pageBreakRegionsInSolveBlock,
                                                        areasInSolveBlock,
                                                        unsupportedRegions);

            if (solveBlockRegions == null)
            {
                return;
            }

            // This must run before extraction so that unsupported regions are already turned into
            // pictures when they are placed in the container.
            ConvertUnsupportdRegionsToImages(unsupportedRegions, unsupportedRegionsImages);

            var dataObjectsToExtract = ExtractDefinitionsAndEvaluations(solveBlockRegions);

            // Extracted regions are still in the worksheet list, so Except yields nothing here and
            // nothing is inserted. Only regions not already in the list would be put in front of
            // the solve block.
            var newRegionsAfterExtractedOnes = dataObjectsToExtract.Except(regions);

            // The cast requires regions to be a List; any other IList implementation throws at
            // this point.
            if (newRegionsAfterExtractedOnes.Count() != 0)
            {
                ((List<worksheetRegionType>)regions).InsertRange(startRegionIndex, newRegionsAfterExtractedOnes);
            }

            dataObjectsToExtract.Each(definition => { definition.S11NProvider = solveBlockRegion.S11NProvider; });
            // Extracted regions stay in the worksheet list ahead of the solve block, so the insert
            // index moves past each one. Example: the start at index 4 with two extracted regions
            // puts the solve block at index 6.
            startRegionIndex += dataObjectsToExtract.Intersect(regions).Count();

            // These XML rewrites run before layout because layout depends only on positions, while
            // the rewrites change markup alone.
            ConvertIdWithDerivativeNotation(solveBlockRegions);
            ConvertOdesolve(solveBlockRegions);
            // The shift must come before the size calculation, which reads the already shifted
            // inner locations.
            RemoveSpaceBeforeFirstRegion(solveBlockRegion, solveBlockRegions, gridCellSize);
            CalculateSolveBlockSize(solveBlockRegion, solveBlockRegions);

            // Each inner location becomes relative to the container, so this must follow every
            // change to positions and to the container location.
            solveBlockType.regions =
                solveBlockRegions.Select(sbRegion => CreateSolveBlockRegionType(sbRegion, solveBlockRegion)).ToArray();

            // Remove all regions that are between header and footer.
            foreach (var region in solveBlockRegions)
            {
                regions.Remove(region);
            }

            foreach (var region in pageBreakRegionsInSolveBlock)
            {
                regions.Remove(region);
            }

            foreach (var region in areasInSolveBlock)
            {
                regions.Remove(region);
            }

            // The start region is replaced by the new container, which took over its location and
            // serialization provider.
            regions.Remove(originRegion);
            // After all removals, startRegionIndex is the container's slot because only regions
            // after the start, plus the start itself, were taken out.
            regions.Insert(startRegionIndex, solveBlockRegion);
            ResolveOverlaps(regions, startRegionIndex, gridCellSize);
        }

        /// <summary>
        /// Returns the list of Regions in this Solve Block.
        /// If there is no valid SolveBlock, it will return null and SetBadGivenAnnotation
        /// will be done on beginning and ending region.
        /// </summary>
        /// <param name="startRegionIndex">SolveBlock_Begin Index in regions.</param>
        /// <param name="regions">regions collection.</param>
        /// <param name="pageBreakRegionsInSolveBlock">Collection of Pageregions in this solveblock.</param>
        /// <param name="areasInSolveBlock">Collection of areas in this solveblock.</param>
        /// <param name="unsupportedRegions">Collection of regions in this solveblock that are unsupported.</param>
        /// <returns>List of regions</returns>
        private static List<worksheetRegionType> GetSolveBlockRegions(
            ref int startRegionIndex,
            IList<worksheetRegionType> regions,
            IList<worksheetRegionType> pageBreakRegionsInSolveBlock,
            IList<worksheetRegionType> areasInSolveBlock,
            IList<worksheetRegionType> unsupportedRegions)
        {
            // This is the height of inner regions already taken out of areas. Later regions move
            // down by it so that they stay below the area's content.
            double regionHeightSum = 0;
            var solveBlockRegions = new List<worksheetRegionType>();

            // Enumeration runs over a Skip view of the list. It is safe because nothing in regions
            // is added or removed inside this loop.
            foreach (worksheetRegionType region in regions.Skip(startRegionIndex + 1))
            {
                if (IsSolveBlockStart(region))
                {
                    // Nested solve blocks are not allowed, so both starts are marked, and scanning
                    // resumes at the second start.
                    SetBadGivenAnnotation(regions.ElementAt(startRegionIndex));
                    SetBadGivenAnnotation(region);
                    startRegionIndex = regions.IndexOf(region);
                    return null;
                }

                if (ConverterUtils.IsPageBreak(region))
                {
                    pageBreakRegionsInSolveBlock.Add(region);
                }
                else if (ConverterUtils.IsArea(region))
                {
                    double areaHeight;
                    var subRegions = AreaTypeCreator.ProduceRegionsListFromArea(region, out areaHeight);
                    if (!subRegions.IsNullOrEmpty())
                    {
                        solveBlockRegions.AddRange(subRegions);
                        regionHeightSum += areaHeight;
                    }

                    // An area is recorded for removal even when it is empty, since its sub regions
                    // (if any) are already inside the solve block.
                    areasInSolveBlock.Add(region);
                }
                else 
                {
                    // Regions to be extracted are not shifted and not checked for support, because
                    // they leave the block unchanged.
                    if (IsSolveBlockEnd(region) || !ShouldExtractRegionFromSolveBlock(region))
                    {
                        if (!IsSupportedRegion(region))
                        {
                            unsupportedRegions.Add(region);
                        }

                        region.Location += new Vector(0, regionHeightSum);
                    }

                    solveBlockRegions.Add(region);
                }

                // The end region itself has already been added above, so it is always the last
                // element of the returned list.
                if (IsSolveBlockEnd(region))
                {
                    return solveBlockRegions;
                }
            }
            
            // The list ran out without an end, so only the start is marked, and the caller's loop
            // is ended by pointing at the last region.
            SetBadGivenAnnotation(regions.ElementAt(startRegionIndex));
            startRegionIndex = regions.Count - 1;
            return null;
        }

        /// <summary>
        /// Convert unsupported regions to images.
        /// Unsupported regions are not supposed to be converted to prime and will be saved as images in container.
        /// </summary>
        /// <param name="unsupportedRegions">Regions that are unsupported in prime solveblock.</param>
        /// <param name="unsupportedRegionsImages">path of the image of original rendering of unsupported region.</param>
        private static void ConvertUnsupportdRegionsToImages(IEnumerable<worksheetRegionType> unsupportedRegions, IDictionary<uint, string> unsupportedRegionsImages)
        {
            // Regions whose id does not parse or has no rendered image keep their original content
            // and get no annotation.
            foreach (var unsupportedRegion in unsupportedRegions.Where(unsupportedRegion => unsupportedRegion != null))
            {
                uint regionId;
                string pathToUnsupportedContentRegion;
                if (uint.TryParse(unsupportedRegion.regionid, out regionId)
                    && unsupportedRegionsImages.ContainsKey(regionId)
                    && unsupportedRegionsImages.TryGetValue(regionId, out pathToUnsupportedContentRegion))
                {
                    // Only a global definition that closes the block gets the picture note; other
                    // unsupported regions get a blank annotation.
                    var annotation =
                        (IsGlobalDefinitionSolver(unsupportedRegion)
                             ? MC14ConversionAnnotationType.String_conversion_note_Picture_6.ToString()
                             : MC14ConversionAnnotationType.String_blankstring.ToString());
                    unsupportedRegion.Item = PictureTypeDataObjectsCreator.CreatePNGPictureDataObject(pathToUnsupportedContentRegion);
                    unsupportedRegion.mc14conversionlossannotations = new[] { annotation };
                }
            }
        }

        /// <summary>
        /// Checks if a region is supported in a prime solveblock.
        /// </summary>
        /// <param name="region">Regions to check.</param>
        /// <returns>If Region is supported.</returns>
        private static bool IsSupportedRegion(worksheetRegionType region)
        {
            // A global definition that closes the block fails this check even if its item type is
            // supported, so it is always rendered as a picture.
            return solveBlockRegionType.SupportedTypes.Any(type => type.IsInstanceOfType(region.Item)) && !IsGlobalDefinitionSolver(region);
        }

        /// <summary>
        /// Checks of a region should be extracted from solveblock. 
        /// e.g. Definitions and evaluations should be extracted, because they there not allowed in solveblocks.
        /// </summary>
        /// <param name="region">Regions to check.</param>
        /// <returns>If Region should be extracted.</returns>
        private static bool ShouldExtractRegionFromSolveBlock(worksheetRegionType region)
        {
            return ConverterUtils.IsDefinition(region)
                   || ConverterUtils.IsEvaluation(region)
                   || ConverterUtils.IsExcel(region)
                   || ConverterUtils.IsSymbolicEvaluation(region)
                   || IsGlobalDefinitionNotSolver(region);
        }

        /// <summary>
        /// Checks if a GlobalDefinition provides a solveblock.
        /// </summary>
        /// <param name="region">Regions to check.</param>
        /// <returns>Boolean</returns>
        private static bool IsGlobalDefinitionSolver(worksheetRegionType region)
        {
            return ConverterUtils.IsGlobalDefinition(region) && IsSolveBlockEnd(region);
        }

        /// <summary>
        /// Checks if a GlobalDefinition provides no solveblock.
        /// </summary>
        /// <param name="region">Regions to check.</param>
        /// <returns>Boolean</returns>
        private static bool IsGlobalDefinitionNotSolver(worksheetRegionType region)
        {
            return ConverterUtils.IsGlobalDefinition(region) && !IsSolveBlockEnd(region);
        }

        /// <summary>
        /// Set Bad Given Annotation to a region.
        /// </summary>
        /// <param name="region">Regions to set BadGiven.</param>
        public static void SetBadGivenAnnotation(IRegionType region)
        {
            region.mc14conversionlossannotations = new[] { MC14ConversionAnnotationType.String_conversion_note_BadGiven.ToString() };
        }

        /// <summary>
        /// Checks if a region is the begin of solveblock..
        /// </summary>
        /// <param name="region">Regions to check.</param>
        /// <returns>Boolean</returns>
        private static bool IsSolveBlockStart(worksheetRegionType region)
        {
            return region.SolveBlockMemberType == SolveBlockMemberType.Start;
        }

        /// <summary>
        /// Checks if a region is the end of solveblock..
        /// </summary>
        /// <param name="region">Region to check.</param>
        /// <returns>Boolean</returns>
        private static bool IsSolveBlockEnd(worksheetRegionType region)
        {
            return region.SolveBlockMemberType == SolveBlockMemberType.End;
        }

        /// <summary>
        /// Extracts definitions and evaluations out of the solveblock.
        /// Definitions and evaluations can't be in solveblocks in Prime and 
        /// allowed as single region on the worksheet.
        /// </summary>
        /// <param name="solveBlockRegions">Regions in solveblock.</param>
        /// <returns>Extracted regions.</returns>
        private static IList<worksheetRegionType> ExtractDefinitionsAndEvaluations(ICollection<worksheetRegionType> solveBlockRegions)
        {
            var extractedRegions = new List<worksheetRegionType>();

            foreach (var region in solveBlockRegions)
            {
                // The end region is never extracted even if it is a definition, because it closes
                // the block.
                if (!IsSolveBlockEnd(region) && ShouldExtractRegionFromSolveBlock(region))
                {
                    extractedRegions.Add(region);
                    var annotationProvider = region.Item as IMC14AnnotationProvider;

                    if (DebugTools.AssertNotNull(annotationProvider).Passed)
                    {
                        annotationProvider.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.String_conversion_note_MovedDefinition);
                    }
                }
            }

            // Removal happens in a second loop because the collection cannot change while it is
            // being enumerated above.
            foreach (var region in extractedRegions)
            {
                // The provider is cleared here. The caller then reassigns it to the container's
                // provider once the regions sit on the worksheet.
                region.S11NProvider = null;
                solveBlockRegions.Remove(region);
            }

            return extractedRegions;
        }

        /// <summary>
        /// Derivatives are notated with a ' in the case of id. In prime it has to be done 
        /// a different way. So the xml need to be converted that it fits to the prime notation expectations.
        /// </summary>
        /// <param name="solveBlockRegions">Regions to be converted.</param>
        private static void ConvertIdWithDerivativeNotation(IEnumerable<worksheetRegionType> solveBlockRegions)
        {
            foreach (var region in solveBlockRegions)
            {
                var mathType = region.Item as mathType;
                if (mathType != null)
                {
                    // Only the first node of the math content is checked; a top level apply is
                    // searched for direct id children because the XPath below looks only at
                    // descendants.
                    var firstXmlNode = mathType.InnerXml[0];
                    if (firstXmlNode.LocalName.Equals("apply"))
                    {
                        foreach (var applyChild in firstXmlNode.ChildNodes.Cast<XmlNode>().Where(applyChild => applyChild.LocalName.Equals("id")))
                        {
                            ReplaceDerivativeIfNeeded(applyChild);
                        }
                    }
                    
                    // Select nodes of our interest that are originally prime compatible.
                    var searchNodes = SpiritResolver.SimpleXpathCreator(".//", "ml", "apply", "id");

                    XmlNodeList nodesOfidApplyElements = firstXmlNode.SelectNodes(searchNodes, XmlWorksheetData.McdxNameSpaceManager);
                    if (nodesOfidApplyElements != null)
                    {
                        foreach (XmlNode idNode in nodesOfidApplyElements)
                        {
                            ReplaceDerivativeIfNeeded(idNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces id with number of ' to prime notation, if applicable.
        /// </summary>
        /// <param name="idNode">The node that needs to be checked for derivative.</param>
        internal static void ReplaceDerivativeIfNeeded(XmlNode idNode)
        {
            // Each trailing apostrophe becomes one functionDerivative wrapper. Example: f'' ends
            // up as apply(functionDerivative, apply(functionDerivative, f)).
            var idValue = idNode.FirstChild; // Always FirstChild because this is an 'id' node.
            if (idValue.Value != null)
            {
                while (idValue.Value.EndsWith("'"))
                {
                    DebugTools.DevAssert(idNode.OwnerDocument != null, "Owner document is not supposed to be null.");
                    var functionDerivative = idNode.OwnerDocument.CreateMcdxMLElement("functionDerivative");

                    // replace 'id' node with 'apply' node containing 'functionDerivative' and 'id'
                    ReplaceNodeWithApply(idNode, functionDerivative, idNode);

                    // Remove one apostrophe
                    idValue.Value = idValue.Value.Substring(0, idValue.Value.Length - 1);
                }
            }
        }

        /// <summary>
        /// Creates 'apply' wrapper node. Replaces given node in document with 'apply' node.
        /// Appends given nodes to 'apply' node.
        /// </summary>
        /// <param name="nodeToReplace">The node that will be replaced.</param>
        /// <param name="applyMethodChild">New node of the 'apply' element</param>
        /// <param name="applyParameterChild">Another new node of the 'apply' element</param>
        internal static void ReplaceNodeWithApply(XmlNode nodeToReplace, XmlNode applyMethodChild, XmlNode applyParameterChild)
        {
            var nodeDoc = nodeToReplace.OwnerDocument;
            var nodeParent = nodeToReplace.ParentNode;
            DebugTools.DevAssert(nodeDoc != null, "Owner document of replaced node is not supposed to be null.");
            DebugTools.DevAssert(nodeParent != null, "Parent node of replaced node is not supposed to be null.");
            var applyElement = nodeDoc.CreateMcdxMLElement("apply");

            // replace idNode with apply node
            nodeParent.ReplaceChild(applyElement, nodeToReplace);

            applyElement.AppendChild(applyMethodChild);
            applyElement.AppendChild(applyParameterChild);
        }

        private static void ConvertOdesolve(IList<worksheetRegionType> regions)
        {
            // Only the last region, which is the solve block end, can hold the Odesolve call.
            var regionTable = regions[regions.Count - 1];

            var mathType = regionTable.Item as mathType;

            if (mathType == null)
            {
                return; // Not a valid equation!
            }

            // Checking for the line containing an Odesolve and assigning that line to a variable.
            var searchNodesOdesolve = string.Format(
                ".//{0}:{1}[{0}:{2}='{3}']",
                "ml",
                "apply",
                "id",
                "Odesolve");

            // The root node is checked on its own because the descendant XPath does not match the
            // context node itself.
            var odesolveNode = SelectNodeIfSatisfy(mathType.InnerXml[0], "apply", "id", "Odesolve") 
                      ?? mathType.InnerXml[0].SelectSingleNode(searchNodesOdesolve, XmlWorksheetData.McdxNameSpaceManager); // 'apply' element with 'Odesolve'

            if (odesolveNode == null)
            {
                return; // SolveBlockRegion is no Odesolve.
            }

            // Adds the annotation that the Odesolve function has changed.
            mathType.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.String_conversion_note_OdesolveMethod);

            // This relies on the last child of the Odesolve apply being the argument list and on
            // its first entry being the method.
            var odesolveParameters = odesolveNode.LastChild;
            var odesolveMethod = odesolveParameters.FirstChild;
            if (odesolveMethod.LocalName == "matrix")
            {
                HandleOdesolveMatrix(odesolveParameters);
            }
            else
            {
                HandleOdesolveSingleMethod(regions, odesolveParameters);
            }
        }

        private static void HandleOdesolveMatrix(XmlNode odesolveParameters)
        {
            var odesolveMethod = odesolveParameters.FirstChild;
            var odesolveStepSize = odesolveMethod.NextSibling;
            DebugTools.DevAssert(odesolveStepSize != null, "Odesolve should have at least 2 parameters.");

            // The children are copied to a list first, because each replacement moves the node out
            // of the live ChildNodes.
            var odes = odesolveMethod.ChildNodes.Cast<XmlNode>().ToList();
            foreach (var odeItem in odes)
            {
                // Each ODE gets its own clone of the step size, since one node cannot have several
                // parents. The original step size is removed afterwards.
                ReplaceNodeWithApply(odeItem, odeItem, odesolveStepSize.Clone());
            }

            odesolveParameters.RemoveChild(odesolveStepSize);
        }

        private static void HandleOdesolveSingleMethod(IEnumerable<worksheetRegionType> regions, XmlNode odesolveParameters)
        {
            var odesolveMethod = odesolveParameters.FirstChild;
            // The first region that defines the method wins, and the loop stops after the
            // replacement.
            foreach (var region in regions)
            {
                var region1Type = region.Item as mathType;
                if (region1Type == null)
                {
                    continue;
                }

                // Check if a previous region is a definition of the solving method.
                var searchNodesMethod = string.Format(
                    ".//{0}:{1}[{0}:{2}='{3}']",
                    "ml",
                    "apply",
                    "id",
                    odesolveMethod.InnerText);

                var nodeContainingMethodType = 
                    SelectNodeIfSatisfy(region1Type.InnerXml[0], "apply", "id", odesolveMethod.InnerText) 
                    ?? region1Type.InnerXml[0].SelectSingleNode(searchNodesMethod, XmlWorksheetData.McdxNameSpaceManager); // 'apply' element with method definition

                if (nodeContainingMethodType == null)
                {
                    continue; // Method is not defined in this region.
                }

                var methodDefinition = nodeContainingMethodType.FirstChild;
                DebugTools.DevAssert(methodDefinition != null, "Apply should always have a method child node.");
                // A derivative method definition such as apply(functionDerivative, y) is reduced
                // to a plain id holding its text.
                if (methodDefinition.LocalName.Equals("apply") && methodDefinition.FirstChild.LocalName.Equals("functionDerivative"))
                {
                    var idFromFuncDerivative = XmlWorksheetData.CreateMcdxMLElement(methodDefinition.OwnerDocument, "id");
                    idFromFuncDerivative.InnerText = methodDefinition.InnerText;
                    methodDefinition = idFromFuncDerivative;
                }

                DebugTools.DevAssert(odesolveMethod.OwnerDocument != null, "Owner document is not supposed to be null.");
                // The definition can come from another region's document, so it is imported before
                // being inserted.
                ReplaceNodeWithApply(odesolveMethod, odesolveMethod.OwnerDocument.ImportNode(methodDefinition, true), odesolveMethod);
                break;
            }
        }

        private static XmlNode SelectNodeIfSatisfy(XmlNode mathNode, string nodeLocalName, string childLocalName, string childInnerText)
        {
            return mathNode.LocalName.Equals(nodeLocalName) 
                   && mathNode.ChildNodes.Cast<XmlNode>().Any(childNode => childNode.LocalName.Equals(childLocalName) && childNode.InnerText.Equals(childInnerText)) 
                   ? mathNode 
                   : null;
        }

        private static void RemoveSpaceBeforeFirstRegion(worksheetRegionType solveBlockRegion,
            IEnumerable<worksheetRegionType> solveBlockRegions,
            double gridSize)
        {
            var firstInnerRegion = solveBlockRegions.First();
            // The offset is floored to the grid so that inner regions keep their grid alignment.
            // Example: a gap of 25 with grid 10 moves up by 20.
            var distanceToSolveBlockRegion = FloorWithFactor(firstInnerRegion.MC15Top - solveBlockRegion.Location.Y, gridSize);

            // Move all regions towards the top.
            foreach (var worksheetRegion in solveBlockRegions)
            {
                worksheetRegion.Location = new Point(worksheetRegion.Location.X,
                    worksheetRegion.Location.Y - distanceToSolveBlockRegion);
            }
        }

        /// <summary>
        /// Calculates height and width from the SolveBlock.
        /// </summary>
        /// <param name="solveBlockRegion">The SolveBlockRegion.</param>
        /// <param name="solveBlockRegions">The internal regions.</param>
        private static void CalculateSolveBlockSize(worksheetRegionType solveBlockRegion, 
            IEnumerable<worksheetRegionType> solveBlockRegions)
        {
            // These hold right and bottom edges, not sizes; they become sizes only after the
            // container origin is taken away at the end.
            double maxRegionWidth = solveBlockRegion.Location.X + solveBlockRegion.width;
            double maxRegionHeight = solveBlockRegion.Location.Y + solveBlockRegion.height;

            // Select width and height into arrays, use max so that regions don't overlap.
            foreach (var worksheetRegion in solveBlockRegions)
            {
                double currentRegionWidth = worksheetRegion.Location.X + worksheetRegion.width;
                // The bottom uses MC15Top and not Location.Y, which matches the top edge used by
                // the space removal.
                double currentRegionHeight = worksheetRegion.MC15Top + worksheetRegion.height;

                if (maxRegionWidth < currentRegionWidth)
                {
                    maxRegionWidth = currentRegionWidth;
                }

                if (maxRegionHeight < currentRegionHeight)
                {
                    maxRegionHeight = currentRegionHeight;
                }

                // The container's left edge moves to the leftmost inner region, so every relative
                // X later stays at zero or above.
                if (solveBlockRegion.Location.X > worksheetRegion.Location.X)
                {
                    solveBlockRegion.Location = new Point(worksheetRegion.Location.X, solveBlockRegion.Location.Y);
                }
            }

            solveBlockRegion.SetWidth((float)(maxRegionWidth - solveBlockRegion.Location.X));
            solveBlockRegion.SetHeight((float)(maxRegionHeight - solveBlockRegion.Location.Y));
        }

        /// <summary>
        /// Creates a solveBlockRegionType from single worksheets. It calculates also the local location for
        /// every worksheet so that it can positioned relative to his container.
        /// </summary>
        /// <param name="region">Current Region</param>
        /// <param name="solveBlockRegion">The relative distance from worksheet.</param>
        /// <returns>new solveBlockRegionType</returns>
        private static solveBlockRegionType CreateSolveBlockRegionType(worksheetRegionType region,
            worksheetRegionType solveBlockRegion)
        {
            var distance = (Vector)solveBlockRegion.Location;
            var regionType = new solveBlockRegionType(region);

            // Relative distance of worksheet to his container.
            regionType.Location = region.Location - distance;
            regionType.S11NProvider = solveBlockRegion;
            return regionType;
        }

        /// <summary>
        /// Resolves overlaps in SolveBlock Regions so that no regions are overlapping after conversion.
        /// </summary>
        /// <param name="regions">The regions of the worksheet.</param>
        /// <param name="solveBlockRegionId">Id of the current SolveBlockRegion.</param>
        private static void ResolveOverlaps(IList<worksheetRegionType> regions, int solveBlockRegionId, double gridCellSize)
        {
            ResolveOverlapsAbove(regions, solveBlockRegionId, gridCellSize);
            ResolveOverlapsBelow(regions, solveBlockRegionId, gridCellSize);
        }

        /// <summary>
        /// Resolves overlaps above the SolveBlockRegion.
        /// </summary>
        /// <param name="regions">The regions of the worksheet.</param>
        /// <param name="solveBlockRegionId">Id of the current SolveBlockRegion.</param>
        private static void ResolveOverlapsAbove(IList<worksheetRegionType> regions, int solveBlockRegionId, double gridCellSize)
        {
            var currentSbRegion = regions[solveBlockRegionId];
            if (solveBlockRegionId > 0)
            {
                var previousRegion = regions[solveBlockRegionId - 1];

                // Only the one region just before the container is checked, and the container
                // moves down by the overlap rounded up to the grid.
                if (currentSbRegion.Location.Y < previousRegion.MC15Top + previousRegion.height)
                {
                    var distanceToPreviousRegion = CeilingWithFactor(
                        previousRegion.MC15Top + previousRegion.height - currentSbRegion.Location.Y, gridCellSize);

                    currentSbRegion.Location += new Vector(0, distanceToPreviousRegion);
                }
            }
        }

        /// <summary>
        /// Resolves overlaps below the SolveBlockRegion.
        /// </summary>
        /// <param name="regions">The regions of the worksheet.</param>
        /// <param name="solveBlockRegionId">Id of the current SolveBlockRegion.</param>
        private static void ResolveOverlapsBelow(IList<worksheetRegionType> regions, int solveBlockRegionId, double gridCellSize)
        {
            var currentSbRegion = regions[solveBlockRegionId];
            if (solveBlockRegionId < regions.Count - 1)
            {
                var nextRegion = regions[solveBlockRegionId + 1];
                if (currentSbRegion.Location.Y + currentSbRegion.height > nextRegion.Location.Y)
                {
                    // One extra grid cell of gap is added, and every later region is shifted by
                    // the same amount to keep their spacing.
                    var distanceToNextRegion = (currentSbRegion.Location.Y + currentSbRegion.height + gridCellSize)
                        - nextRegion.Location.Y;
                    distanceToNextRegion = CeilingWithFactor(distanceToNextRegion, gridCellSize);

                    for (int i = solveBlockRegionId + 1; i < regions.Count; i++)
                    {
                        regions[i].Location += new Vector(0, distanceToNextRegion);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value rounded up to the next multiple of factor.
        /// </summary>
        /// <param name="value">Value to be ceiled.</param>
        /// <param name="factor">Width of one intervall.</param>
        /// <returns>Ceiling value.</returns>
        private static double CeilingWithFactor(double value, double factor)
        {
            // If factor is zero the division gives infinity or NaN; the callers pass the grid cell
            // size.
            return Math.Ceiling(value / factor) * factor;
        }

        /// <summary>
        /// Returns the value rounded down to the next multiple of factor.
        /// </summary>
        /// <param name="value">Value to be floored.</param>
        /// <param name="factor">Width of one intervall.</param>
        /// <returns>Floor value.</returns>
        private static double FloorWithFactor(double value, double factor)
        {
            return Math.Floor(value / factor) * factor;
        }
    }
}
