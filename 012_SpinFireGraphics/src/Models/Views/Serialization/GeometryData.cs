/*
 * Keeps per-item display overrides for a saved view, keyed by assembly item model: render mode,
 * transform, colors, alpha, visibility, hide flags and section settings. States are written as a
 * count followed by one record per item (assembly path, then state fields). Read resolves each
 * record's path against a list of parent items; when surfaces-on-demand is enabled, records it
 * cannot resolve go into a second map keyed by path. ReadLegacyXml imports states from an older
 * XML layout. Derived types override Type, the allowed state types, the per-state read/write and
 * the show/hide hooks, and copying into a different type filters states by those allowed types.
 */
using HPS;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Options.Visualization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    public class GeometryData : IDisposable
    {
        public enum GeometryDataType
        {
            /// <summary>
            /// Default is pinned to 0 and the rest count up from it, so Packing3D is 6 and Double
            /// is 7.
            /// </summary>
            Default = 0,
            DraftAngleAnalysis,
            SectionProfiles,
            ModelCompare,
            WallThicknessAnalysis,
            CurvatureAnalysis,

            Packing3D,
            Double,
        }

        public virtual GeometryDataType Type => GeometryDataType.Default;

        /// <summary>
        /// Read and ReadLegacyXml replace this dictionary wholesale; AddGeometryData and
        /// ClearDescendantStatesForAssemblyItem edit it in place, and CommitChanges/RevertChanges
        /// act on its recorded edits.
        /// </summary>
        public RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState> AssemblyItemStatesByAssemblyItemModel { get; private set; }

        /// <summary>
        /// Only Read assigns this. It stays null after construction and after a Read that stored
        /// nothing, so callers must check for null rather than for an empty dictionary.
        /// </summary>
        public RegisterChangesDictionary<AssemblyPathData, AssemblyItemState> OnDemandLoadedAssemblyItemStatesByAssemblyPathData { get; private set; }

        public const AssemblyItemState.AssemblyItemStateType DefaultAssemblyItemStateTypes =
            AssemblyItemState.AssemblyItemStateType.RenderMode |
            AssemblyItemState.AssemblyItemStateType.Transform |
            AssemblyItemState.AssemblyItemStateType.FrontColor |
            AssemblyItemState.AssemblyItemStateType.BackColor |
            AssemblyItemState.AssemblyItemStateType.Alpha |
            AssemblyItemState.AssemblyItemStateType.Invisible |
            AssemblyItemState.AssemblyItemStateType.HidePoints |
            AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires |
            AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
            AssemblyItemState.AssemblyItemStateType.SectionCutMaterial |
            AssemblyItemState.AssemblyItemStateType.SectionProfileColor;

        /// <summary>
        /// AddGeometryData uses this set to limit both the merge into an existing state and the
        /// copy of a new one.
        /// </summary>
        public virtual AssemblyItemState.AssemblyItemStateType AllowedAssemblyItemStateTypes => DefaultAssemblyItemStateTypes;

        bool _isDisposed = false;

        /// <summary>
        /// ReadLegacyXml calls this before its EqualsToDefault test, so colors that equal the
        /// model's own are nulled and are not kept as overrides.
        /// </summary>
        private static void RemoveDefaultColors(AssemblyItemModel assemblyItemModel, AssemblyItemState assemblyItemState)
        {
            if (assemblyItemState.FrontColor == assemblyItemModel.FrontColor)
                assemblyItemState.FrontColor = null;

            if (assemblyItemState.BackColor == assemblyItemModel.BackColor)
                assemblyItemState.BackColor = null;
        }

        /// <summary>
        /// Tries the GUID in the solid, set and open-shell maps in that order. A hit without a
        /// VisualProperty child falls through to the next map, and the first hit with one wins. A
        /// missing GUID attribute or a malformed GUID throws from the Guid constructor instead of
        /// returning false.
        /// </summary>
        private static bool TryParseInstance(Graphics3DModel graphics3DModel, XElement instanceElement, XmlNamespaceManager namespaceManager, out AssemblyItemModel assemblyItemModel, out AssemblyItemState assemblyItemState)
        {
            var instanceGuid = new Guid(instanceElement.Attribute("GUID").Value);

            if (graphics3DModel.SolidItemModelsByGuid.TryGetValue(instanceGuid, out var solidItemModel))
            {
                assemblyItemModel = solidItemModel;

                var visualProperty = instanceElement.XPathSelectElement("sf:VisualProperty", namespaceManager);
                assemblyItemState = ParseVisualProperty(visualProperty);

                if (assemblyItemState != null)
                    return true;
            }

            if (graphics3DModel.SetItemModelsByGuid.TryGetValue(instanceGuid, out var setItemModel))
            {
                assemblyItemModel = setItemModel;

                var setVisualProperty = instanceElement.XPathSelectElement("sf:VisualProperty", namespaceManager);
                assemblyItemState = ParseVisualProperty(setVisualProperty);

                if (assemblyItemState != null)
                    return true;
            }

            if (graphics3DModel.OpenShellItemModelsByGuid.TryGetValue(instanceGuid, out var openShell))
            {
                assemblyItemModel = openShell;

                var openShellVisualProperty = instanceElement.XPathSelectElement("sf:VisualProperty", namespaceManager);
                assemblyItemState = ParseVisualProperty(openShellVisualProperty);

                if (assemblyItemState != null)
                    return true;
            }

            // On false both outs are null, even if a map matched earlier and assigned the model
            // out.
            assemblyItemState = null;
            assemblyItemModel = null;
            return false;
        }

        /// <summary>
        /// Fills only the four legacy attributes (outer and inner color, render mode,
        /// invisibility), and every other state field keeps its initializer. A null element gives
        /// null, which TryParseInstance treats as no match.
        /// </summary>
        private static AssemblyItemState ParseVisualProperty(XElement visualProperty)
        {
            if (visualProperty != null)
            {
                return new AssemblyItemState
                {
                    FrontColor = PellenixImportExportUtilities.ParseLegacyABGRColor(visualProperty, "ExternalColor"),
                    BackColor = PellenixImportExportUtilities.ParseLegacyABGRColor(visualProperty, "InternalColor"),
                    RenderMode = PellenixImportExportUtilities.ParseLegacyRenderMode(visualProperty, "RenderMode", "Texture"),
                    IsInvisible = PellenixImportExportUtilities.ParseLegacyInvisibility(visualProperty)
                };
            }

            return null;
        }

        /// <summary>
        /// Spreads per-child states from a run of VisualProperty elements onto the branch's
        /// children. Element k's range starts at the item index stored on element k, counting from
        /// element 1, and ends at element k+1's index; the last range ends at the child count. For
        /// example, with indices 2 and 5 on elements 1 and 2 and 8 children, element 1 covers
        /// children 2–4 and element 2 covers 5–7. Children before the first index get nothing.
        /// </summary>
        private static void TryRegisterChildActualColors(AssemblyItemModel assemblyItemModel, XElement[] children, RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState> assemblyItemStatesByAssemblyItemModel)
        {
            var branchItemModel = assemblyItemModel.AssemblyBranchItemModel;
            // Below two elements or two branch children there is no range to split, so nothing is
            // added.
            if (children.Length < 2 || branchItemModel?.Children == null || branchItemModel.Children.Count < 2)
                return;

            var branchItemModelChildren = branchItemModel.Children.ToArray();
            var previousChild = children[0];
            // This state is parsed once and is not reassigned in the loop, so every later element
            // is compared with element 0's state.
            var previousState = ParseVisualProperty(previousChild);

            // Any index that fails to parse ends the method early, and ranges already added stay
            // in the dictionary.
            if (!PellenixImportExportUtilities.ParseLegacyItemIndex(children[1], out var previousItemIndex))
                return;

            for (var i = 1; i < children.Length; ++i)
            {
                var currentChild = children[i];

                // The child count is the end of the last range when there is no following element.
                var currentItemIndex = branchItemModel.Children.Count;
                var nextI = i + 1;

                if (nextI < children.Length)
                {
                    if (!PellenixImportExportUtilities.ParseLegacyItemIndex(children[nextI], out currentItemIndex))
                        return;
                }

                var currentState = ParseVisualProperty(currentChild);
                if (!currentState.Equals(previousState))
                {
                    for (var childIndex = previousItemIndex; childIndex < currentItemIndex; ++childIndex)
                        assemblyItemStatesByAssemblyItemModel.Add(branchItemModelChildren[childIndex], currentState);
                }

                previousItemIndex = currentItemIndex;
            }
        }

        /// <summary>
        /// The path is written as its string form, and Read turns that string back into a path to
        /// resolve the item.
        /// </summary>
        private void WriteChildState(Graphics3DModel graphics3DModel, BinaryWriter userViewWriter, AssemblyItemModel assemblyItemModel, AssemblyItemState assemblyItemState)
        {
            userViewWriter.Write((string)(AssemblyPathData)graphics3DModel.GetAssemblyPath(assemblyItemModel));
            WriteAssemblyItemStateData(userViewWriter, assemblyItemState, assemblyItemModel);
        }

        /// <summary>
        /// This field order is the record layout. ReadAssemblyItemStateData must read the same
        /// fields in the same order, and overrides must change both together to keep the stream
        /// aligned.
        /// </summary>
        protected virtual void WriteAssemblyItemStateData(BinaryWriter userViewWriter, AssemblyItemState assemblyItemState, AssemblyItemModel assemblyItemModel)
        {
            userViewWriter.Write((int?)assemblyItemState.RenderMode);
            userViewWriter.Write(assemblyItemState.TransformMatrixElements);
            userViewWriter.Write(assemblyItemState.FrontColor);
            userViewWriter.Write(assemblyItemState.BackColor);
            userViewWriter.Write(assemblyItemState.ByteAlpha);
            userViewWriter.Write(assemblyItemState.IsInvisible);
            userViewWriter.Write(assemblyItemState.HidePoints);
            userViewWriter.Write(assemblyItemState.HideCurvesAndPolywires);
            userViewWriter.Write(assemblyItemState.HideSurfacesAndSolids);
            userViewWriter.Write(assemblyItemState.SectionCutMaterial);
            userViewWriter.Write(assemblyItemState.SectionProfileColor);
        }

        /// <summary>
        /// The transform is read as exactly 16 doubles. The base ignores assemblyItemModel, and
        /// Read passes null for records it could not resolve, so overrides must accept null here.
        /// </summary>
        protected virtual void ReadAssemblyItemStateData(BinaryReader userViewReader, out AssemblyItemState assemblyItemState, AssemblyItemModel assemblyItemModel)
        {
            assemblyItemState = new AssemblyItemState
            {
                RenderMode = (RenderMode?)userViewReader.ReadNullableInt32(),
                TransformMatrixElements = userViewReader.ReadArrayDouble(16),
                FrontColor = userViewReader.ReadSFColor(),
                BackColor = userViewReader.ReadSFColor(),
                ByteAlpha = userViewReader.ReadSFByte(),
                IsInvisible = userViewReader.ReadBoolean(),
                HidePoints = userViewReader.ReadBoolean(),
                HideCurvesAndPolywires = userViewReader.ReadBoolean(),
                HideSurfacesAndSolids = userViewReader.ReadBoolean(),
                SectionCutMaterial = userViewReader.ReadBoolean(),
                SectionProfileColor = userViewReader.ReadSFColor()
            };
        }

        protected virtual bool TryGetAssemblyItemModel(string[] assemblyPath, out AssemblyItemModel assemblyItemModel, AssemblyItemModel parentAssemblyItemModel)
        {
            return Graphics3DModel.TryGetAssemblyItemModel(assemblyPath, parentAssemblyItemModel, out assemblyItemModel);
        }

        /// <summary>
        /// Only sets the flag, so a second call returns at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
        }

        /// <summary>
        /// Writes the count first so Read can size its dictionaries and know how many records
        /// follow. The records follow in the dictionary's enumeration order.
        /// </summary>
        public virtual void Write(Graphics3DModel graphics3DModel, BinaryWriter userViewWriter)
        {
            userViewWriter.Write(AssemblyItemStatesByAssemblyItemModel.Count);
            foreach (var assemblyItemStateByAssemblyItemModel in AssemblyItemStatesByAssemblyItemModel)
            {
                WriteChildState(graphics3DModel, userViewWriter, assemblyItemStateByAssemblyItemModel.Key, assemblyItemStateByAssemblyItemModel.Value);
            }
        }

        /// <summary>
        /// The parents are tried in list order and the first that resolves the path wins; a null
        /// entry means resolving from the scene. With an empty list no record resolves. When
        /// cadAssemblyItemModel is null only the count is consumed, the records stay unread in the
        /// stream, and both results end up empty or null.
        /// </summary>
        public virtual void Read(CADSubAssemblyRootItemModel cadAssemblyItemModel, BinaryReader userViewReader, List<AssemblyItemModel> parentAssemblyItemModels)
        {
            var childStateCount = userViewReader.ReadInt32();
            var assemblyItemStatesByAssemblyItemModel = new RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState>(childStateCount);
            var onDemandChildStatesByAssemblyPath = new RegisterChangesDictionary<AssemblyPathData, AssemblyItemState>(childStateCount);

            if (cadAssemblyItemModel != null)
            {
                for (var i = 0; i < childStateCount; ++i)
                {
                    var assemblyPath = (AssemblyPathData)userViewReader.ReadString();

                    var registered = false;
                    foreach (var parentAssemblyItemModel in parentAssemblyItemModels)
                    {
                        if (TryGetAssemblyItemModel((string[])assemblyPath, out var assemblyItemModel, parentAssemblyItemModel ?? cadAssemblyItemModel.Graphics3DModel.Scene))
                        {
                            ReadAssemblyItemStateData(userViewReader, out var state, assemblyItemModel);

                            assemblyItemStatesByAssemblyItemModel.Add(assemblyItemModel, state);
                            registered = true;
                            break;
                        }
                    }

                    if (!registered)
                    {
                        // The state must still be read to move past this record, otherwise every
                        // later path would be read from the middle of state data.
                        ReadAssemblyItemStateData(userViewReader, out var notResolved, null);

                        // if the parent has been read on-demand
                        if (cadAssemblyItemModel.Graphics3DModel.IsSurfacesOnDemandEnabled)
                            onDemandChildStatesByAssemblyPath.Add(assemblyPath, notResolved);
                    }
                }
            }

            AssemblyItemStatesByAssemblyItemModel = assemblyItemStatesByAssemblyItemModel;
            // An empty map becomes null here, which sets the contract noted on the property.
            OnDemandLoadedAssemblyItemStatesByAssemblyPathData = onDemandChildStatesByAssemblyPath.Count > 0 ? onDemandChildStatesByAssemblyPath : null;
        }

        /// <summary>
        /// Replaces the item-keyed dictionary and leaves the on-demand map untouched. Each resolved
        /// PartInstance has its default colors stripped and is stored only if something non-default
        /// is left. Its VisualProperty run is then spread onto its branch children, whether or not
        /// the instance itself was stored.
        /// </summary>
        public void ReadLegacyXml(Graphics3DModel graphics3DModel, XDocument document, XmlNamespaceManager namespaceManager)
        {
            var instanceElements = document.XPathSelectElements("sf:Geostate/sf:PartInstance", namespaceManager).ToArray();
            var assemblyItemStatesByAssemblyItemModel = new RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState>(instanceElements.Length);

            foreach (var instanceElement in instanceElements)
            {
                if (TryParseInstance(graphics3DModel, instanceElement, namespaceManager, out var assemblyItemModel, out var geometryState))
                {
                    RemoveDefaultColors(assemblyItemModel, geometryState);

                    if (!geometryState.EqualsToDefault())
                        assemblyItemStatesByAssemblyItemModel.Add(assemblyItemModel, geometryState);

                    var childElements = instanceElement.XPathSelectElements("sf:VisualProperty", namespaceManager).ToArray();
                    TryRegisterChildActualColors(assemblyItemModel, childElements, assemblyItemStatesByAssemblyItemModel);
                }
            }

            AssemblyItemStatesByAssemblyItemModel = assemblyItemStatesByAssemblyItemModel;
        }

        /// <summary>
        /// The base has no extra geometry, so both hooks do nothing here.
        /// </summary>
        public virtual void ShowExtendedGeometryInView(Graphics3DView graphics3DView)
        {
        }

        public virtual void HideExtendedGeometryInView(Graphics3DView graphics3DView)
        {
        }

        /// <summary>
        /// Goes through the copy constructor, so states on items outside the main scene are
        /// dropped. A derived instance that does not override this becomes a plain GeometryData,
        /// and the type check there also filters its states by allowed types.
        /// </summary>
        public virtual GeometryData Clone()
        {
            return new GeometryData(this);
        }

        public virtual GeometryData Clone(AssemblyItemState.AssemblyItemStateType allowedStateTypes)
        {
            return new GeometryData(this, allowedStateTypes);
        }

        public void CommitChanges()
        {
            AssemblyItemStatesByAssemblyItemModel.CommitChanges();
        }

        public void RevertChanges()
        {
            AssemblyItemStatesByAssemblyItemModel.RevertChanges();
        }

        /// <summary>
        /// Passes this instance itself, so later edits here are seen through the view data.
        /// </summary>
        public virtual UserViewData CreateUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection, CameraKit cameraKit, DateTime created, string userName, bool isStartup)
        {
            return new UserViewData(viewName, cameraDirection, this, cameraKit, created, userName, isStartup);
        }

        /// <summary>
        /// With ignoreVisibility the incoming state object itself is changed, which the caller also
        /// sees. The default check runs after that change, so a new item whose only override was
        /// invisibility is skipped. Existing entries are merged only within
        /// AllowedAssemblyItemStateTypes, and new ones are copied with that same limit.
        /// </summary>
        public void AddGeometryData(RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState> assemblyItemStatesByAssemblyItemModel, bool ignoreVisibility = false)
        {
            foreach (var kvp in assemblyItemStatesByAssemblyItemModel)
            {
                var geometryState = kvp.Value;

                if (ignoreVisibility)
                    geometryState.IsInvisible = false;

                if (AssemblyItemStatesByAssemblyItemModel.TryGetValue(kvp.Key, out var existingState))
                {
                    existingState.Merge(geometryState, AllowedAssemblyItemStateTypes);
                }
                else if (!geometryState.EqualsToDefault())
                {
                    AssemblyItemStatesByAssemblyItemModel[kvp.Key] = new AssemblyItemState(geometryState, AllowedAssemblyItemStateTypes);
                }
            }
        }

        public void ClearDescendantStatesForAssemblyItem(AssemblyItemModel ancestor)
        {
            // Takes a snapshot of the keys first, so removing entries inside the loop does not
            // disturb the enumeration.
            foreach (var child in AssemblyItemStatesByAssemblyItemModel.Keys.ToArray())
            {
                if (ReferenceEquals(child, ancestor) || ancestor.IsAncestorOf(child))
                    AssemblyItemStatesByAssemblyItemModel.Remove(child);
            }
        }

        /// <summary>
        /// Standard dispose pattern, which routes to the virtual Dispose(bool) so derived types can
        /// release their own resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes the same flags as DefaultAssemblyItemStateTypes, written out in full.
        /// </summary>
        public GeometryData(GeometryData geometryData) : this(geometryData,
            AssemblyItemState.AssemblyItemStateType.RenderMode |
            AssemblyItemState.AssemblyItemStateType.Transform |
            AssemblyItemState.AssemblyItemStateType.FrontColor |
            AssemblyItemState.AssemblyItemStateType.BackColor |
            AssemblyItemState.AssemblyItemStateType.Alpha |
            AssemblyItemState.AssemblyItemStateType.Invisible |
            AssemblyItemState.AssemblyItemStateType.HidePoints |
            AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires |
            AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
            AssemblyItemState.AssemblyItemStateType.SectionCutMaterial |
            AssemblyItemState.AssemblyItemStateType.SectionProfileColor)
        {
        }

        /// <summary>
        /// An item counts as main-scene when its root CAD model's parent is its model's scene. When
        /// the source's runtime type differs from this one, each state is dropped if off-scene and
        /// filtering is on. Otherwise, if it fails ContainsTypes, it is trimmed when
        /// ContainsAnyOfTypes holds and dropped when not. When the types match, allowedStateTypes
        /// is not used and only the scene filter applies.
        /// </summary>
        public GeometryData(GeometryData geometryData, AssemblyItemState.AssemblyItemStateType allowedStateTypes, bool filterOutNotMainSceneStates = true)
        {
            AssemblyItemStatesByAssemblyItemModel = geometryData.AssemblyItemStatesByAssemblyItemModel.Clone();

            if (geometryData.GetType() != GetType())
            {
                foreach (var containingState in AssemblyItemStatesByAssemblyItemModel.ToArray())
                {
                    // Iterates over a ToArray snapshot because entries are removed during the
                    // loop.
                    if (filterOutNotMainSceneStates && !ReferenceEquals(containingState.Key.Graphics3DModel.Scene, containingState.Key.RootCADModelItemModel.Parent))
                        AssemblyItemStatesByAssemblyItemModel.Remove(containingState.Key);
                    else if (!containingState.Value.ContainsTypes(allowedStateTypes))
                    {
                        if (containingState.Value.ContainsAnyOfTypes(allowedStateTypes))
                            containingState.Value.ClearNotAllowedTypes(allowedStateTypes);
                        else
                            AssemblyItemStatesByAssemblyItemModel.Remove(containingState.Key);
                    }
                }
            }
            else
            {
                if (filterOutNotMainSceneStates)
                {
                    foreach (var containingState in AssemblyItemStatesByAssemblyItemModel.ToArray())
                    {
                        if (!ReferenceEquals(containingState.Key.Graphics3DModel.Scene, containingState.Key.RootCADModelItemModel.Parent))
                            AssemblyItemStatesByAssemblyItemModel.Remove(containingState.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Both constructors leave the on-demand map null until Read runs.
        /// </summary>
        public GeometryData(int capacity)
        {
            AssemblyItemStatesByAssemblyItemModel = new RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState>(capacity);
        }

        public GeometryData()
        {
            AssemblyItemStatesByAssemblyItemModel = new RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState>();
        }
    }
}
