/*
 * Models a branch node of the CAD assembly tree: it owns the child items, keeps a count of the
 * children that take part in tree processing, and implements the edits that change the tree, such
 * as adding parts, copying, moving and deleting items, and loading or unloading subassemblies.
 * Each edit first changes the HPS/Exchange entities and then rebuilds or reloads the affected
 * subtrees from their top ancestors. After that it refreshes the section cut, the tree view models
 * and the change counter published on the event aggregator. Style, visibility and bound queries
 * are either handled at this level or pushed down through Children. Children is null after
 * Dispose, so the recursive walks that can run late check for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using HPS;
using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.AxisAlignedBoundingBoxTree;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Assembly
{
	public abstract partial class AssemblyBranchItemModel : AssemblyItemModel, ITransformable, ITreeBranchItem<AssemblyItemModel>
	{
		#region Private Fields

		/// <summary>
		/// Set once by Dispose so that a second call returns at once, before touching _children,
		/// which is null by then.
		/// </summary>
		private bool _isDisposed;
		/// <summary>
		/// True only while LoadSurfaces reloads components; OnChildrenChanged then skips pushing
		/// Children into the cache for every single add.
		/// </summary>
		private bool _updating;
		/// <summary>
		/// Copies made by CopyItem, appended on each call; UndoCopy deletes and drops the last
		/// element.
		/// </summary>
		private List<AssemblyBranchItemModel> _copiedItems;
		/// <summary>
		/// Maps the include key placed under the model segment to the root segment it includes, so
		/// RemoveTemporaryCopy can delete both.
		/// </summary>
		private readonly Dictionary<IncludeKey, SegmentKey> _temporaryCopies = new Dictionary<IncludeKey, SegmentKey>();

		/// <summary>
		/// Bounding-box trees built lazily per view for ordinary searches;
		/// ResetAxisAlignedBoundingBoxTree sets this back to null to force a rebuild.
		/// </summary>
		private Dictionary<Graphics3DView, AxisAlignedBoundingBoxTreeModel<ISurface>> _axisAlignedBoundingBoxTreeModels;
		/// <summary>
		/// Same as the ordinary cache but built with the volume-search flag, kept apart so the two
		/// kinds of tree never overwrite each other.
		/// </summary>
		private Dictionary<Graphics3DView, AxisAlignedBoundingBoxTreeModel<ISurface>> _volumeSearchAxisAlignedBoundingBoxTreeModels;

		#endregion

		/// <summary>
		/// Every add or remove raises ChildrenChanged on the list, which the constructors route to
		/// OnChildrenChanged to keep ProcessingItemsCounter in step.
		/// </summary>
		protected internal NotifyingList<AssemblyItemModel> _children;

		public event EventHandler<ChildEventArgs<AssemblyItemModel>> ChildrenChanged;

		IEnumerable<AssemblyItemModel> ITreeBranchItem<AssemblyItemModel>.Children => _children;
		public IList<AssemblyItemModel> Children => _children;

		private List<OnDemandSurfaceItemModel> _onDemandSurfaceItemModels;
		public List<OnDemandSurfaceItemModel> OnDemandSurfaceItemModels { get => _onDemandSurfaceItemModels; set => _onDemandSurfaceItemModels = value; }

		/// <summary>
		/// Both properties test for a transform matrix in the item states and differ only in the
		/// flag passed to IsModified.
		/// </summary>
		public bool? IsTransformed => IsModified(state => state.TransformMatrix != null, true);
		public bool? IsCurrentLevelOrBelowTransformed => IsModified(state => state.TransformMatrix != null, false);
		public override bool ExcludeFromTreeUtilitiesProcessing
		{
			// Also reports true when every child is excluded, so a branch can read as excluded
			// even after false was assigned.
			get => base.ExcludeFromTreeUtilitiesProcessing || IsChildrenExcludedFromTreeUtilitiesProcessing;
			set
			{
				// Only the base flag is stored; the child-derived part of the getter cannot be
				// set.
				base.ExcludeFromTreeUtilitiesProcessing = value;
			}
		}

		/// <summary>
		/// A counter of zero with children present means every child was skipped by
		/// OnChildrenChanged, for example all were excluded items or parts with a zero counter.
		/// </summary>
		public bool IsChildrenExcludedFromTreeUtilitiesProcessing => ProcessingItemsCounter == 0 && _children.Count != default;

		/// <summary>
		/// All returns true on an empty list, so a subassembly occurrence with no children still
		/// counts as unloaded.
		/// </summary>
		public bool HasUnloadedSubassembly => HasSubassembly && (ProcessingItemsCounter == 0 ||
			Children.All(AssemblyItemIsALoadedSubassembly));

		public bool HasUnloadedSubassemblies
		{
			get
			{
				// The search goes deeper only through Scene, CADModel and ProductOccurrence nodes;
				// other branch types answer false unless they are unloaded themselves.
				if (!HasUnloadedSubassembly)
				{
					if (Type == AssemblyItemType.Scene || Type == AssemblyItemType.CADModel ||
						Type == AssemblyItemType.ProductOccurrence)
					{
						return Children.OfType<AssemblyBranchItemModel>().Any(assemblyBranchChildItem =>
							assemblyBranchChildItem.HasUnloadedSubassemblies);
					}
				}
				else
				{
					return true;
				}
				return false;
			}
		}

		public bool HasLoadedSubassemblies
		{
			get
			{
				// A direct SubassemblyItem child is enough to answer true; otherwise the search
				// descends only into CADModel and ProductOccurrence children.
				var subassemblyItemModels = Children.Where(child => child.Type ==
					AssemblyItemType.SubassemblyItem);
				var cadModelAndProductOccurrenceItemModels = Children.Where(child => child.Type ==
					AssemblyItemType.CADModel || child.Type == AssemblyItemType.ProductOccurrence);

				if (!subassemblyItemModels.Any())
				{
					return cadModelAndProductOccurrenceItemModels.OfType<AssemblyBranchItemModel>().
						Any(assemblyBranchChildItem => assemblyBranchChildItem.HasLoadedSubassemblies);
				}
				return true;
			}
		}

		public bool AllUnloadedSubassemblies
		{
			get
			{
				// Gathers the children that can carry subassemblies; a child without a branch
				// model counts as false, and a branch with no such children answers false.
				var subassembliesAssemblyItemModels = Children.Where(child => child.Type ==
					AssemblyItemType.CADModel || child.Type == AssemblyItemType.ProductOccurrence ||
					child.Type == AssemblyItemType.SubassemblyItem).ToList();
				if (!HasUnloadedSubassembly)
				{
					if (Type == AssemblyItemType.Scene || Type == AssemblyItemType.CADModel ||
						Type == AssemblyItemType.ProductOccurrence)
					{
						if (subassembliesAssemblyItemModels.Any())
						{
							return subassembliesAssemblyItemModels.All(child =>
								child.AssemblyBranchItemModel?.AllUnloadedSubassemblies ?? false);
						}
					}
				}
				else
				{
					return true;
				}
				return false;
			}
		}

		public bool HasProductOccurrence => Children.Any(child => child.Type == AssemblyItemType.ProductOccurrence);

		public IAssemblyBranchItemViewModel AssemblyBranchItemViewModel { get; set; }

		#region AssemblyItemModel

		public override float Alpha
		{
			get
			{
				// The base value is read first but used only when an explicit alpha is set;
				// otherwise the first child's alpha stands for the branch, and an empty branch is
				// opaque (1).
				var currentAlpha = base.Alpha;
				if (!AlphaValue.HasValue)
				{
					if (Children.Count != default)
					{
						return Children[index: default].Alpha;
					}
					return 1f;
				}
				return currentAlpha;
			}
		}

		#endregion

		/// <summary>
		/// Depth-first search from component1 through GetSubcomponents, with a visited set so
		/// shared subcomponents are walked once; true as soon as component2 is met.
		/// </summary>
		private static bool AreInTheSameComponentTree(HPS.Component component1, HPS.Component component2)
		{
			var alreadyVisited = new HashSet<HPS.Component>();
			var components = new Stack<HPS.Component>();

			components.Push(component1);

			while (components.Count > default(int))
			{
				var component = components.Pop();
				if (!alreadyVisited.Contains(component))
				{
					if (component == component2)
					{
						return true;
					}
					alreadyVisited.Add(component);
					foreach (var subcomponent in component.GetSubcomponents())
					{
						components.Push(subcomponent);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Adds the child to the model and to the view model (if any), then marks it OutUpdated;
		/// DeleteItems uses that mark to send a decrease instead of an increase of the change
		/// counter.
		/// </summary>
		private static void AddAssemblyItemModelToParent(AssemblyBranchItemModel parent, AssemblyBranchItemModel child)
		{
			parent.Children.Add(child);
			parent.AssemblyBranchItemViewModel?.AddChild(child);
			child.State = RegisterChangesUtilities.State.OutUpdated;
		}

		/// <summary>
		/// Creates the model item matching the copied entity's type and hangs it under
		/// copiedAssemblyItem; unsupported types yield null, and CopyItem then leaves that slot
		/// empty.
		/// </summary>
		private static AssemblyBranchItemModel AddNewAssemblyItemModel(HPS.Component component,
			AssemblyItemType assemblyItemType, AssemblyBranchItemModel copiedAssemblyItem, string nonUniqueName = null)
		{
			switch (assemblyItemType)
			{
				case AssemblyItemType.Set:
					var setItemModelItem = new SetItemModel(copiedAssemblyItem.Graphics3DModel,
						copiedAssemblyItem.CADModelItemModel.CADModelItemModel, nonUniqueName, component,
						copiedAssemblyItem);
					AddAssemblyItemModelToParent(copiedAssemblyItem, setItemModelItem);
					return setItemModelItem;
				case AssemblyItemType.CADModel:
				case AssemblyItemType.ProductOccurrence:
					var productOccurrenceItemModelItem = ProductOccurrenceItemModel.Create(copiedAssemblyItem.Graphics3DModel, copiedAssemblyItem.CADModelItemModel.CADModelItemModel, nonUniqueName, component, copiedAssemblyItem);
					AddAssemblyItemModelToParent(copiedAssemblyItem, productOccurrenceItemModelItem);
					return productOccurrenceItemModelItem;
				case AssemblyItemType.BRepSolid:
				case AssemblyItemType.PolyBRepSolid:
					SolidItemModel bRepSolidItemModelItem;
					if (assemblyItemType == AssemblyItemType.BRepSolid)
					{
						bRepSolidItemModelItem = new BRepSolidItemModel(copiedAssemblyItem.Graphics3DModel,
							copiedAssemblyItem.CADModelItemModel.CADModelItemModel, nonUniqueName, component,
							copiedAssemblyItem);
					}
					else
					{
						bRepSolidItemModelItem = new PolyBRepSolidItemModel(copiedAssemblyItem.Graphics3DModel,
							copiedAssemblyItem.CADModelItemModel.CADModelItemModel, nonUniqueName, component,
							copiedAssemblyItem);
					}
					// Solids bypass AddAssemblyItemModelToParent because, under a Part, the view
					// model that shows them belongs to the Part's parent.
					copiedAssemblyItem.Children.Add(bRepSolidItemModelItem);
					if (copiedAssemblyItem.Type == AssemblyItemType.Part)
					{
						copiedAssemblyItem.Parent?.AssemblyBranchItemViewModel?.AddChild(bRepSolidItemModelItem);
					}
					else
					{
						copiedAssemblyItem.AssemblyBranchItemViewModel?.AddChild(bRepSolidItemModelItem);
					}
					bRepSolidItemModelItem.State = RegisterChangesUtilities.State.OutUpdated;
					return bRepSolidItemModelItem;
				case AssemblyItemType.BRepOpenShell:
				case AssemblyItemType.PolyBRepOpenShell:
					OpenShellItemModel openShellItemModelItem;
					if (assemblyItemType == AssemblyItemType.BRepOpenShell)
					{
						openShellItemModelItem = new BRepOpenShellItemModel(copiedAssemblyItem.Graphics3DModel,
							copiedAssemblyItem.CADModelItemModel.CADModelItemModel, nonUniqueName, component,
							copiedAssemblyItem);
					}
					else
					{
						openShellItemModelItem = new PolyBrepOpenShellItemModel(copiedAssemblyItem.Graphics3DModel,
							copiedAssemblyItem.CADModelItemModel.CADModelItemModel, nonUniqueName, component,
							copiedAssemblyItem);
					}
					AddAssemblyItemModelToParent(copiedAssemblyItem, openShellItemModelItem);
					return openShellItemModelItem;
				default: return null;
			}
		}

		/// <summary>
		/// Writes a fresh GUID into the entity's GUID attribute and returns it, so the entity and
		/// the model item (see ResetID) share one identity.
		/// </summary>
		private static string CreateNewManualAssemblyItemId(HPS.Component component)
		{
			var newID = Guid.NewGuid().ToString();
			EntityManager.SetAttribute(new HPS.Exchange.Component(component).GetExchangeEntity(),
				"__PRC_EXTERNAL_ATTRIBUTE_Pellenix_GUID", newID, true, out _);
			return newID;
		}

		/// <summary>
		/// Reads the occurrence or part name into a local through the matching manager; other
		/// component types are left untouched.
		/// </summary>
		private static void SetNameToAssemblyItem(HPS.Component component)
		{
			var name = string.Empty;
			var componentType = component.GetComponentType();
			if (componentType == HPS.Component.ComponentType.ExchangeProductOccurrence)
			{
				ProductOccurrenceManager.GetName(new HPS.Exchange.Component(component).GetExchangeEntity(), ref name);
			}
			else if (componentType == HPS.Component.ComponentType.ExchangePartDefinition)
			{
				PartManager.GetName(new HPS.Exchange.Component(component).GetExchangeEntity(), ref name);
			}
		}

		/// <summary>
		/// Returns one name when no suffix is needed, else copyCount names made by adding "-n" with
		/// a rising counter, skipping names already used by the parent's children. Example: base
		/// "Part", children "Part-1" and "Part-2", copyCount 2: "Part-1" and "Part-2" are taken, so
		/// the result is "Part-3", "Part-4".
		/// </summary>
		private static string[] GetNewNameForChildrenAssemblyItems(string name, AssemblyBranchItemModel parent, string
			componentType, int copyCount, bool isSameParent, bool isBeingMoved)
		{
			// A suffix is needed for several copies or for a copy beside its original; a single
			// move to another parent needs one only if that parent already has the name.
			var isNameToBeMadeUnique = copyCount > 1 || (isSameParent && !isBeingMoved);

			if (!isNameToBeMadeUnique && !isSameParent && isBeingMoved)
			{
				isNameToBeMadeUnique = parent.Children.Any(child => child.Name == name);
			}

			if (!isNameToBeMadeUnique)
			{
				return new[] { name };
			}
			// Names are checked only against the existing children, not against each other; the
			// counter keeps rising across copies, so one call never repeats a name.
			var currentNames = parent.Children.Select(child => child.Name).ToArray();
			var names = new string[copyCount];
			var nonUniqueNameCount = 1;
			for (var componentIndex = default(int); componentIndex < copyCount; componentIndex++)
			{
				var isUnique = true;
				var newName = name;

				while (isUnique)
				{
					newName = name + "-" + nonUniqueNameCount++;

					if (!currentNames.Contains(newName))
					{
						isUnique = false;
					}
				}
				names[componentIndex] = newName;
			}
			return names;
		}

		/// <summary>
		/// Rebuilds the chain of Part/Set entities from the deleted items up to cadModel without
		/// those items, then instantiates the rebuilt top entity under cadModel's parent and gives
		/// cadModel the GUID read from it. Returns false when the walk up the parents hits a root
		/// before reaching cadModel.
		/// </summary>
		private static bool FindAssemblyItemModel(AssemblyBranchItemModel[] assemblyBranchItemModels,
			AssemblyBranchItemModel cadModel)
		{
			string guid = default;
			var failReason = string.Empty;

			var parentItemModels = new List<AssemblyItemModel>();
			// Chain index 0 is the first deleted item, and the last index is cadModel itself.
			AssemblyItemModel currentItemModel = assemblyBranchItemModels[default];
			while (currentItemModel != cadModel)
			{
				parentItemModels.Add(currentItemModel);
				currentItemModel = currentItemModel.Parent;
				if (currentItemModel.Parent == null)
				{
					return false;
				}
			}
			parentItemModels.Add(currentItemModel);

			var parents = new IntPtr[parentItemModels.Count];
			// Slot 0 belongs to the deleted items' own level and is never filled; rebuilding
			// starts at their parent.
			parents[default] = IntPtr.Zero;
			for (var i = 1; i < parentItemModels.Count; i++)
			{
				var newParent = IntPtr.Zero;
				var child = parentItemModels[i - 1];
				var parentAssemblyItemModel = parentItemModels[i].AssemblyBranchItemModel;
				if (parentAssemblyItemModel != null)
				{
					//When a part is the child of an import point the part may be, but is not necessarily the only child
					//of the import point. Find the descendant geometry that is a child to the import point
					var childrenItemModels = i == 1 ? parentAssemblyItemModel.Children.Except(assemblyBranchItemModels).ToArray() :
						parentAssemblyItemModel.Children.ToArray();
					// The entity list follows the children array index by index, which is what
					// lets the next line swap in the entity rebuilt one level lower.
					var components = childrenItemModels.Select(childItemModel => childItemModel.GetExchangeEntity()).ToArray();

					if (i != 1)
					{
						// Above the first level the child being rebuilt is replaced by the entity
						// made for it in the previous pass, so the changes carry upward.
						components[Array.IndexOf(childrenItemModels, child)] = parents[i - 1];
					}
					// Only Part and Set levels are rebuilt; any other type leaves IntPtr.Zero in
					// its slot.
					switch (parentAssemblyItemModel.Type)
					{
						case AssemblyItemType.Part:
							PartManager.CreateFromGeometry(parentAssemblyItemModel.GetExchangeEntity(),
								components, out newParent, out failReason);
							break;
						case AssemblyItemType.Set:
							SetManager.Create(parentAssemblyItemModel.GetExchangeEntity(), components, ref newParent, ref failReason);
							break;
					}
				}
				parents[i] = newParent;
			}

			if (parents.Length == 0)
			{
				return false;
			}

			// The topmost rebuilt entity carries the GUID that becomes cadModel's persistent key.
			EntityManager.GetAttribute(parents[parents.Length - 1], "__PRC_EXTERNAL_ATTRIBUTE_Pellenix_GUID",
				ref guid, ref failReason);
			cadModel.PersistentKey = new AssemblyPersistentKey(guid);

			//If the cadModel.Parent is a ProductOccurrence it is needed to invalidate the prototype, otherwise the GUID on the ProductOccurrence and the geometry
			//will not be the same
			var productOccurrenceItemModel = cadModel.Parent as ProductOccurrenceItemModel;
			productOccurrenceItemModel?.InvalidatePrototypeValue();

			return AssemblyItemManager.Instantiate(parents[parents.Length - 1],
				cadModel.Parent.GetExchangeEntity(), ref failReason);
		}


		/// <summary>
		/// Asks Exchange for the part that owns this item's entity, using the lookup that fits its
		/// type; other types return IntPtr.Zero, and a failure reason is ignored.
		/// </summary>
		private IntPtr GetOwningPart()
		{
			var part = IntPtr.Zero;
			var failReason = string.Empty;
			switch (Type)
			{
				case AssemblyItemType.CADModel:
					CADModelManager.GetOwningPart(new HPS.Exchange.CADModel(Component).GetExchangeEntity(),
						ref part, ref failReason);
					break;
				case AssemblyItemType.ProductOccurrence:
					ProductOccurrenceManager.GetPart(new HPS.Exchange.Component(Component).GetExchangeEntity(),
						ref part, ref failReason);
					break;
				case AssemblyItemType.BRepSolid:
				case AssemblyItemType.PolyBRepSolid:
				case AssemblyItemType.BRepOpenShell:
				case AssemblyItemType.PolyBRepOpenShell:
				case AssemblyItemType.Set:
					AssemblyItemManager.GetParentPart(new HPS.Exchange.Component(Component).GetExchangeEntity(),
						ref part, ref failReason);
					break;
			}
			return part;
		}

		/// <summary>
		/// A product occurrence is a subassembly reference when it names a file other than the one
		/// its CAD model item was loaded from and that CAD model is not itself a subassembly.
		/// </summary>
		private bool HasSubassembly => Type == AssemblyItemType.ProductOccurrence && CADModelItemModel.Type !=
			AssemblyItemType.SubassemblyItem && !string.IsNullOrWhiteSpace(GetFileName()) &&
			CADModelItemModel.GetActualFileName() != GetActualFileName();

		/// <summary>
		/// Loaded means a SubassemblyItem with children, each of which is either empty, has only
		/// unprocessed children, or is again a loaded subassembly; the two methods recurse into
		/// each other.
		/// </summary>
		private bool AssemblyItemIsALoadedSubassembly(AssemblyItemModel assemblyItem)
		{
			if (assemblyItem.Type != AssemblyItemType.SubassemblyItem)
			{
				return false;
			}
			if (assemblyItem.AssemblyBranchItemModel?.Children == null ||
				assemblyItem.AssemblyBranchItemModel.Children.Count == default(int))
			{
				return false;
			}
			return assemblyItem.AssemblyBranchItemModel.Children.All(assemblyItem1 =>
				IsSubassemblyCADModel(assemblyItem1));
		}

		private bool IsSubassemblyCADModel(AssemblyItemModel assemblyItem1)
		{
			if (assemblyItem1.AssemblyBranchItemModel.Children.Count == default(int) ||
				assemblyItem1.AssemblyBranchItemModel.Children.All(assemblyItem =>
				assemblyItem.ProcessingItemsCounter == default(int)))
			{
				return true;
			}
			return AssemblyItemIsALoadedSubassembly(assemblyItem1);
		}

		/// <summary>
		/// Collects the first components, going down, whose subcomponents are not all product
		/// occurrences. All is true for an empty list, so a component with no subcomponents adds
		/// nothing.
		/// </summary>
		private void GetComponents(HPS.Component component, List<HPS.Component> components)
		{
			var subcomponents = component.GetSubcomponents();
			if (subcomponents.All(subcomponent => subcomponent.Type() == HPS.Type.ExchangeProductOccurrence))
			{
				foreach (var subcomponent in subcomponents)
				{
					GetComponents(subcomponent, components);
				}
				return;
			}
			components.Add(component);
		}

		/// <summary>
		/// Runs off the UI thread; progress goes up by 1/Count per subassembly, e.g. 4
		/// subassemblies publish 0.25, 0.5, 0.75 and 1.0.
		/// </summary>
		private Task DeleteItemsAsync(HashSet<SubassemblyItemModel> subassemblies)
		{
			return Task.Run(() =>
			{
				var per = 1d / subassemblies.Count;
				var sum = default(double);
				foreach (var subassembly in subassemblies)
				{
					Graphics3DModel.Events.PublishOnUIThread(new ProcessingMessageMessage(subassembly.Parent.Name));
					var parent = subassembly.Parent;
					// The item leaves the parent's list before UnloadSubassembly; the view model
					// then rebuilds its children from the model.
					parent._children.Remove(subassembly);
					Graphics3DModel.UnloadSubassembly(subassembly);
					if (parent.AssemblyBranchItemViewModel != null)
					{
						parent.AssemblyBranchItemViewModel.ForceGetChildren();
						parent.AssemblyBranchItemViewModel.NotifyOfLoadingComplete();
					}

					sum += per;
					Graphics3DModel.Events.PublishOnUIThread(new ProcessingValueMessage(sum));
				}
				if (ApplicationSettings.Default.OptimizeMemoryEnabled)
				{
					TruevisionMarkupUtilities.Cleanup();
					MemoryOptimizer.Optimize();
				}
			});
		}

		/// <summary>
		/// Same loop as DeleteItemsAsync, but each subassembly is loaded again from its parent's
		/// file name right after unloading, each with a sub-notifier covering one step of the outer
		/// progress.
		/// </summary>
		public Task ReloadSubassembliesAsync(HashSet<SubassemblyItemModel> subassemblies)
		{
			return Task.Run(() =>
			{
				var notifier = new ProgressNotifierModel(Graphics3DModel.Events, default, 1.0 / subassemblies.Count);
				foreach (var subassembly in subassemblies)
				{
					Graphics3DModel.Events.PublishOnUIThread(new ProcessingMessageMessage(subassembly.Parent.Name));
					var parent = subassembly.Parent;
					parent._children.Remove(subassembly);
					Graphics3DModel.UnloadSubassembly(subassembly);
					Graphics3DModel.LoadSubassemblyCADModelTask(Graphics3DModel.Events, parent, parent.GetFileName(),
						new ProgressNotifierModel(Graphics3DModel.Events, notifier.CurrentProgress,
						notifier.ProgressStep), null, null, null, true);

					notifier.StepCompleted();
				}
				if (ApplicationSettings.Default.OptimizeMemoryEnabled)
				{
					TruevisionMarkupUtilities.Cleanup();
					MemoryOptimizer.Optimize();
				}
			});
		}

		/// <summary>
		/// A product occurrence with a file name reports the file of its first SubassemblyItem
		/// child; otherwise, or without such a child, the base name is used.
		/// </summary>
		protected internal override string GetActualFileName(string fileNameFromMetadata = null)
		{
			if (Type == AssemblyItemType.ProductOccurrence)
			{
				if (!string.IsNullOrEmpty(fileNameFromMetadata ?? GetFileName()))
				{
					var firstChildItemModel = _children.FirstOrDefault(child => child.Type == AssemblyItemType.SubassemblyItem);
					if (firstChildItemModel != null)
					{
						return firstChildItemModel.GetActualFileName();
					}
				}
			}
			return base.GetActualFileName(fileNameFromMetadata);
		}

		protected internal override void RecursivelyReloadKeysInStyles()
		{
			// This level is handled before its children in each recursive style pass below.
			base.RecursivelyReloadKeysInStyles();
			foreach (var child in Children)
			{
				child.RecursivelyReloadKeysInStyles();
			}
		}

		protected internal override void RecursivelyInvalidateStylesForGeometry()
		{
			base.RecursivelyInvalidateStylesForGeometry();
			foreach (var child in Children)
			{
				child.RecursivelyInvalidateStylesForGeometry();
			}
		}

		protected internal override void RecursivelyInvalidateStyles()
		{
			base.RecursivelyInvalidateStyles();
			foreach (var child in Children)
			{
				child.RecursivelyInvalidateStyles();
			}
		}

		protected internal override void RecursivelyApplyStyles()
		{
			base.RecursivelyApplyStyles();
			foreach (var child in Children)
			{
				child.RecursivelyApplyStyles();
			}
		}

		protected internal override void SetupStartupStyleStates(ViewItemModel viewItemModel, List<AssemblyItemDefaultStyleSettingsModel.StyleData> styleControlsToFlush = null)
		{
			base.SetupStartupStyleStates(viewItemModel, styleControlsToFlush);
			_children.Apply(assemblyItem => assemblyItem.SetupStartupStyleStates(viewItemModel, styleControlsToFlush));
		}

		protected internal override void UpdateSurfacesAndSolidsInvisibleStyle(bool isHideSurfacesAndSolidsSet, int viewIndex, bool applyStyle = true)
		{
			// When the whole subtree is surfaces and solids the style is set once on this branch;
			// otherwise each child decides for itself.
			if (ContainsOnlySurfacesAndSolids())
			{
				base.UpdateSurfacesAndSolidsInvisibleStyle(isHideSurfacesAndSolidsSet, viewIndex, applyStyle);
			}
			else
			{
				foreach (var child in Children)
				{
					child.UpdateSurfacesAndSolidsInvisibleStyle(isHideSurfacesAndSolidsSet, viewIndex, applyStyle);
				}
			}
		}

		protected internal override void UpdateCurvesAndPolywiresInvisibleStyle(bool isHideCurvesAndPolywiresSet, int viewIndex, bool applyStyle = true)
		{
			if (ContainsOnlyCurvesAndPolywires())
			{
				base.UpdateCurvesAndPolywiresInvisibleStyle(isHideCurvesAndPolywiresSet, viewIndex, applyStyle);
			}
			else
			{
				foreach (var child in Children)
				{
					child.UpdateCurvesAndPolywiresInvisibleStyle(isHideCurvesAndPolywiresSet, viewIndex, applyStyle);
				}
			}
		}

		protected internal override void UpdatePointsInvisibleStyle(bool isHidePointsSet, int viewIndex, bool applyStyle = true)
		{
			if (ContainsOnlyPoints())
			{
				base.UpdatePointsInvisibleStyle(isHidePointsSet, viewIndex, applyStyle);
			}
			else
			{
				foreach (var child in Children)
				{
					child.UpdatePointsInvisibleStyle(isHidePointsSet, viewIndex, applyStyle);
				}
			}
		}

		protected internal override void RecursivelyRemoveFromPartInstances()
		{
			base.RecursivelyRemoveFromPartInstances();
			// Children is null after Dispose, so the walk checks before descending.
			if (Children != null)
			{
				foreach (var child in Children)
				{
					child.RecursivelyRemoveFromPartInstances();
				}
			}
		}

		/// <summary>
		/// Picks the item whose external metadata entry is used: a CAD model itself, a subassembly
		/// or occurrence when private items are allowed, or for a public occurrence its
		/// SubassemblyItem child. Occurrences that are not subassemblies, or have no processed
		/// children, give null.
		/// </summary>
		protected override Serialization.ExternalMetadataAssemblyData GetExternalMetadataAssemblyData(
			bool onlyPublic = true, bool createIfNotExist = true)
		{
			AssemblyItemModel assemblyItem;
			if (Type == AssemblyItemType.CADModel || (!onlyPublic && (Type == AssemblyItemType.SubassemblyItem ||
				Type == AssemblyItemType.ProductOccurrence)))
			{
				assemblyItem = this;
			}
			else if (Type == AssemblyItemType.ProductOccurrence)
			{
				if (!HasSubassembly)
				{
					return null;
				}
				if (ProcessingItemsCounter == default)
				{
					return null;
				}
				assemblyItem = _children.FirstOrDefault(child =>
					child.Type == AssemblyItemType.SubassemblyItem) ?? this;
			}
			else
			{
				return null;
			}

			// An entry that is missing is created and registered only when createIfNotExist is
			// set; any entry returned is initialised from the chosen item.
			if (!Graphics3DModel.ExternalMetadataAssemblyDataByID.TryGetValue(assemblyItem.UniqueAssemblyId,
				out var externalMetadataAssemblyData) && createIfNotExist)
			{
				externalMetadataAssemblyData = new Serialization.ExternalMetadataAssemblyData();
				Graphics3DModel.ExternalMetadataAssemblyDataByID.Add(assemblyItem.UniqueAssemblyId,
					externalMetadataAssemblyData);
			}

			externalMetadataAssemblyData?.Initialize(assemblyItem);
			return externalMetadataAssemblyData;
		}

		#region Protected Overrides

		protected override void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}

			// If disposing equals true, dispose all managed
			// resources.
			if (disposing)
			{
				// Resets the bounding-box caches of this whole subtree before the children are
				// disposed.
				ResetAxisAlignedBoundingBoxTree();

				foreach (var child in _children)
				{
					child.Dispose();
				}

				// Unsubscribing before Clear stops the removals from running OnChildrenChanged and
				// changing counters on a node being torn down.
				_children.ChildrenChanged -= OnChildrenChanged;
				_children.Clear();
				// From here on Children is null; later recursive calls guard against that.
				_children = null;
			}

			AssemblyBranchItemViewModel = null;
			AssemblyItemViewModel = null;

			// Note disposing has been done.
			_isDisposed = true;

			base.Dispose(disposing);
		}

		protected override void UpdateTreeAfterEdit()
		{
			// Flags are refreshed even when no view model exists; only the notifications need one.
			UpdateNullableTreeFlags();
			if (AssemblyBranchItemViewModel == null)
			{
				return;
			}

			AssemblyBranchItemViewModel.NotifyOfHasProductOccurrenceChanged();
			AssemblyBranchItemViewModel.NotifyOfLoadingComplete();
		}

		#endregion

		/// <summary>
		/// Each child copy is made with this branch as parent and added through _children, so
		/// OnChildrenChanged counts it.
		/// </summary>
		protected void CreateChildrenCopy(AssemblyBranchItemModel assemblyBranchItemModel)
		{
			foreach (var child in assemblyBranchItemModel.Children)
			{
				_children.Add(child.CreateCopy(this));
			}
		}

		/// <summary>
		/// Deletes the items inside one cache transaction: each group of siblings is removed from
		/// Exchange, from the model and from the views, then the affected top ancestors are
		/// reloaded. Progress gives 0.9 to the items in equal shares (3 items: 0.3 each), and the
		/// rest to rebuilding the tree.
		/// </summary>
		public static void DeleteItems(List<AssemblyBranchItemModel> assemblyBranchItems, bool movingItems = false)
		{
			ObservableCache.Transaction(() =>
			{
				if (assemblyBranchItems.Count == 0)
				{
					return;
				}

				// Starts true when an item sits directly under a CAD model; it is also set when a
				// shared part has to be rebuilt.
				var reloadTreeUsingParent = assemblyBranchItems.Any(assemblyBranchItem => assemblyBranchItem.Parent.Type ==
					AssemblyItemType.CADModel);

				var graphics3DModel = assemblyBranchItems[default].Graphics3DModel;
				var notifier = new ProgressNotifierModel(graphics3DModel.Events, default, 0.1);
				var subNotifier = new ProgressNotifierModel(graphics3DModel.Events, notifier.CurrentProgress, notifier.ProgressStep * 9d / assemblyBranchItems.Count);
				var componentTrees = new TopAncestorsTree<AssemblyBranchItemModel>();
				var cadModelTrees = new TopAncestorsTree<AssemblyBranchItemModel>();
				var unloadSubassemblyTrees = new TopAncestorsTree<AssemblyBranchItemModel>();

				foreach (var assemblyComponentItems in assemblyBranchItems.GroupBy(assemblyBranchItem => assemblyBranchItem.Parent))
				{
					//The assemblyComponentItems all share the same parent
					var assemblyBranchItem = assemblyComponentItems.First();
					var parent = assemblyComponentItems.Key;

					var parentPart = assemblyBranchItem.TryGetParentPart() as AssemblyBranchItemModel;
					var instances = new HashSet<AssemblyBranchItemModel>();
					// A part with entries in PartInstancesByKey is shared, so its items cannot be
					// cut out in place and the part is rebuilt without them.
					var success = parentPart != null && assemblyBranchItem.CADModelItemModel.PartInstancesByKey.TryGetValue(parentPart.PersistentKey, out instances);
					try
					{
						if (success)
						{
							FindAssemblyItemModel(assemblyComponentItems.ToArray(), parentPart);
							reloadTreeUsingParent = true;
						}
						else
						{
							foreach (var assemblyItem in assemblyComponentItems)
							{
								if (assemblyItem.Type != AssemblyItemType.CADModel)
								{
									// For an unshared parent each item's instances are removed
									// straight from Exchange; CAD models are skipped here and
									// handled below.
									EntityManager.RemoveAllInstances(assemblyItem.GetExchangeEntity(), false, out _);
								}
							}
						}
					}
					catch (Exception ex)
					{
						TelemetryManager.TrackException(ex);
						SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("DeleteItemsError").ToString(),
							Application.Current.TryFindResource("DeleteItems").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand,
							ex.ToString());
						// A failed group is reported and skipped, but the progress still moves on.
						subNotifier.StepCompleted();
						continue;
					}

					if (parent.Type == AssemblyItemType.CADModel && parent.AssemblyBranchItemModel != null)
					{
						cadModelTrees.AddTopAncestor(parent.AssemblyBranchItemModel);
						componentTrees.AddTopAncestor(parent.AssemblyBranchItemModel);
					}

					graphics3DModel.Events?.PublishOnUIThread(new ProcessingMessageMessage(Application.Current.TryFindResource(movingItems
						 ? "RestoringVisualTree" : "DeletingVisualComponents").ToString()));
					if (parent.Type == AssemblyItemType.Part)
					{
						if (success)
						{
							// Every other instance of the shared part shows the change too, so
							// their parents are queued for reloading.
							foreach (var instance in instances)
							{
								if (instance != parent)
								{
									componentTrees.AddTopAncestor(instance.Parent);
								}
							}
						}
					}
					foreach (var item in assemblyComponentItems)
					{
						// A solid under a shared part was dropped by the rebuild, so reloading the
						// part's parent is enough and the component is not deleted here.
						if ((item.IsSolid() && item.Parent.Type == AssemblyItemType.Part) && success)
						{
							componentTrees.AddTopAncestor(item.Parent.Parent);
							cadModelTrees.AddTopAncestor(item.Parent.Parent);
						}
						else if (item.Type != AssemblyItemType.CADModel)
						{
							var children = item.GetAllAssemblyItems(child => !child.HasComponent ||
								(child.Type == AssemblyItemType.Part && child.Component.Type() != HPS.Type.None &&
								child.Component.GetOwners().Length > 1)).ToHashSet();
							var childSubNotifier = new ProgressNotifierModel(graphics3DModel.Events, subNotifier.CurrentProgress,
								subNotifier.ProgressStep / children.Count);
							var isDeleted = false;
							// The component is deleted on a worker task while this thread polls
							// the gathered descendants, counting those whose component type became
							// None to drive progress, and sleeping 100 ms when none changed.
							Task.Run(() =>
							{
								try
								{
									item.Component.Delete(HPS.Component.DeleteMode.StandardAndExchange);
								}
								finally
								{
									// Set in finally so the poll loop also ends when Delete
									// throws.
									isDeleted = true;
								}
							});
							while (!isDeleted)
							{
								var numRemoved = children.RemoveWhere(child => child.Component.Type() == HPS.Type.None);
								if (numRemoved != 0)
								{
									childSubNotifier.StepCompleted(numRemoved);
								}
								else
								{
									Thread.Sleep(100);
								}
							}
							item.Component.Dispose();
						}
						item.RemoveAssociatedItems(true);
						foreach (var annotationItemModel in GetAnnotationItemModels(item))
						{
							AnnotationItemModel.FindAnnotationParentWithChildren(annotationItemModel.Parent)?.AnnotationItemViewModel?.UpdateIsChecked();
						}

						// The item leaves its parent before Dispose, and its parent is noted for
						// the tree update after the loop.
						item.Parent.Children.Remove(item);
						unloadSubassemblyTrees.AddTopAncestor(item.Parent);
						item.Dispose();

						if (item is CADModelItemModel cadModelItemModel)
						{
							graphics3DModel.RemoveCADModelItemModelFromCADModelsList(cadModelItemModel);
						}
						else if (item.State != RegisterChangesUtilities.State.OutUpdated)
						{
							graphics3DModel.Events.PublishOnUIThreadAsync(new IncreaseChangeCounterMessage());
						}
						else
						{
							graphics3DModel.Events.PublishOnUIThreadAsync(new DecreaseChangeCounterMessage());
						}

						subNotifier.StepCompleted();
					}
				}

				notifier.StepCompleted(9);
				graphics3DModel.Events?.PublishOnUIThread(new ProcessingMessageMessage(Application.Current.TryFindResource(
					"RestoringVisualTree").ToString()));

				//After an assemblyitem is removed, surface models like toruses and cylinders might change ownership
				//from one model to another. In particular when a spherical blend is used in conjunction with a torus
				//trimming the resulting torus. The AssemblyChangeUtilities can't handle this, so the entire tree is
				//recreated from the parent
				if (reloadTreeUsingParent)
				{
					// Every item in both lists is a top ancestor, so no subtree is reloaded twice.
					ReloadTreeAfterEditUsingParent(graphics3DModel, componentTrees.TopAncestors.ToList(),
						cadModelTrees.TopAncestors.ToList(), new ProgressNotifierModel(graphics3DModel.Events,
						notifier.CurrentProgress, notifier.ProgressStep * 1.0));
				}
				graphics3DModel.SectionCutModel.ResizePlane();
				UpdateTreeAfterEdit(unloadSubassemblyTrees);

				notifier.StepCompleted();
				if (ApplicationSettings.Default.OptimizeMemoryEnabled)
				{
					TruevisionMarkupUtilities.Cleanup();
					MemoryOptimizer.Optimize();
				}

				graphics3DModel.ResetWorldWidth();
			});
		}

		/// <summary>
		/// Returns the cached tree for the view and search kind, creating the dictionary and the
		/// tree on first use.
		/// </summary>
		public AxisAlignedBoundingBoxTreeModel<ISurface> GetAxisAlignedBoundingBoxTreeModel(
			Graphics3DView graphics3DView, bool volumeSearch)
		{
			if (volumeSearch)
			{
				if (_volumeSearchAxisAlignedBoundingBoxTreeModels == null)
				{
					_volumeSearchAxisAlignedBoundingBoxTreeModels = new Dictionary<Graphics3DView, AxisAlignedBoundingBoxTreeModel<ISurface>>();
				}

				if (!_volumeSearchAxisAlignedBoundingBoxTreeModels.ContainsKey(graphics3DView))
				{
					_volumeSearchAxisAlignedBoundingBoxTreeModels[graphics3DView] = new AxisAlignedBoundingBoxTreeModel<ISurface>(graphics3DView, this, true);
				}

				return _volumeSearchAxisAlignedBoundingBoxTreeModels[graphics3DView];
			}

			if (_axisAlignedBoundingBoxTreeModels == null)
			{
				_axisAlignedBoundingBoxTreeModels = new Dictionary<Graphics3DView, AxisAlignedBoundingBoxTreeModel<ISurface>>();
			}

			if (!_axisAlignedBoundingBoxTreeModels.ContainsKey(graphics3DView))
			{
				_axisAlignedBoundingBoxTreeModels[graphics3DView] = new AxisAlignedBoundingBoxTreeModel<ISurface>(graphics3DView, this, false);
			}

			return _axisAlignedBoundingBoxTreeModels[graphics3DView];
		}

		/// <summary>
		/// Walks all branch descendants with an explicit stack, resets every cached tree and drops
		/// the dictionaries so the next request rebuilds them.
		/// </summary>
		public void ResetAxisAlignedBoundingBoxTree()
		{
			var allAssemblyBranches = new Stack<AssemblyBranchItemModel>();
			allAssemblyBranches.Push(this);

			while (allAssemblyBranches.Count > 0)
			{
				var assemblyBranch = allAssemblyBranches.Pop();

				if (assemblyBranch._axisAlignedBoundingBoxTreeModels != null)
				{
					foreach (var axisAlignedBoundingBoxTreeModel in assemblyBranch._axisAlignedBoundingBoxTreeModels)
					{
						axisAlignedBoundingBoxTreeModel.Value?.Reset();
					}
					assemblyBranch._axisAlignedBoundingBoxTreeModels = null;
				}

				if (assemblyBranch._volumeSearchAxisAlignedBoundingBoxTreeModels != null)
				{
					foreach (var axisAlignedBoundingBoxTreeModel in assemblyBranch._volumeSearchAxisAlignedBoundingBoxTreeModels)
					{
						axisAlignedBoundingBoxTreeModel.Value?.Reset();
					}
					assemblyBranch._volumeSearchAxisAlignedBoundingBoxTreeModels = null;
				}

				if (assemblyBranch.Children != null)
				{
					foreach (var branchChild in assemblyBranch.Children.OfType<AssemblyBranchItemModel>())
					{
						allAssemblyBranches.Push(branchChild);
					}
				}
			}
		}

		/// <summary>
		/// The label chosen here travels only as the componentType argument of the name helper; the
		/// visible name always comes from the localized "Part" resource.
		/// </summary>
		public void AddNewPart()
		{
			var nonUniqueName = Type == AssemblyItemType.Scene ? "ExchangeModelFile" : "ExchangeProductOccurrence";

			AddNewAssemblyPart(nonUniqueName, HPS.Component.ComponentType.ExchangeProductOccurrence,
				(graphics3DModel, cadModelItemModel, name, component, parent) =>
				ProductOccurrenceItemModel.Create(graphics3DModel, cadModelItemModel, name, component, parent));
		}

		internal void AddNewAssemblyPart(string nonUniqueName, HPS.Component.ComponentType componentType,
			Func<Graphics3DModel, CADModelItemModel, string, HPS.Component, AssemblyBranchItemModel, AssemblyItemModel>
			addNewAssemblyItemModel)
		{
			// Same parent and not moving, so the name always gets a suffix, e.g. "Part-2" when
			// "Part-1" exists.
			var uniqueName = GetNewNameForChildrenAssemblyItems(Application.Current.TryFindResource(
				"Part").ToString(), this, nonUniqueName, copyCount: 1, isSameParent: true, isBeingMoved: false)[default];

			var notifier = new ProgressNotifierModel(Graphics3DModel.Events, default, 0.1);
			var component = IntPtr.Zero;
			string failReason = default;
			// Under a CAD model a manual part is created in Exchange and the CAD model subtree is
			// reloaded; under the scene a whole new CAD model is created and attached; elsewhere
			// an occurrence is created below this item's entity.
			if (Type == AssemblyItemType.CADModel)
			{
				var cadModelTree = new Dictionary<AssemblyBranchItemModel, IntPtr>();
				var cadModel = IntPtr.Zero;
				cadModel = new HPS.Exchange.CADModel(Component).GetExchangeEntity();
				AssemblyItemManager.CreateManualAssemblyPart(uniqueName, ref cadModel, ref component, ref failReason);
				// Links this model item to the CAD model entity so the reload can rebuild its
				// subtree.
				cadModelTree.Add(this, cadModel);

				var topAncestors = new TopAncestorsTree<AssemblyBranchItemModel>();
				topAncestors.AddTopAncestor(this);
				ReloadTreeAfterEditUsingParent(Graphics3DModel,
					topAncestors.TopAncestors.ToList(),
					topAncestors.TopAncestors.ToList(),
					new ProgressNotifierModel(Graphics3DModel.Events, notifier.CurrentProgress, notifier.ProgressStep),
					cadModelTree);
			}
			else if (Type == AssemblyItemType.Scene)
			{
				var modelFile = IntPtr.Zero;
				CADModelManager.Create(uniqueName, ref modelFile, ref failReason);

				ModelFileManager.LoadCADModelToExchange(Graphics3DModel.Events, null,
					HPS.Exchange.ImportOptionsKit.GetDefault(), notifier, out var cadModelToLoad, out failReason, modelFile, default);
				Graphics3DModel.AttachCADModelToScene(cadModelToLoad, uniqueName, null, true, counter: -1,
					copy: false);
			}
			else
			{
				ProductOccurrenceManager.Create(uniqueName, new HPS.Exchange.Component(Component).GetExchangeEntity(),
					ref component, ref failReason);
			}

			Graphics3DModel.ClearCurrentSelection();
			Graphics3DModel.SelectedGraphics3DView.Update();

			// Only the occurrence path needs a model item made by hand; the other two paths get
			// theirs from the reload or attach.
			if (Type != AssemblyItemType.Scene && Type != AssemblyItemType.CADModel)
			{
				var newComponent = CreateComponentAndAddKeys(component, componentType, Component);
				var child = addNewAssemblyItemModel(Graphics3DModel,
					CADModelItemModel, GetAssemblyItemName(newComponent), newComponent, this);
				Children.Add(child);
				AssemblyBranchItemViewModel?.AddChild(child);
				child.State = RegisterChangesUtilities.State.OutUpdated;
			}
			if (Graphics3DModel.Events != null)
			{
				Graphics3DModel.Events.PublishOnUIThreadAsync(new IncreaseChangeCounterMessage());
				Graphics3DModel.Events.PublishOnUIThread(new ProcessingMessageMessage(Application.Current.TryFindResource(
					"RestoringVisualTree").ToString()));
			}
			Graphics3DModel.UpdateSectionCutGraphics();
			UpdateTreeAfterEdit();
			// Moves the progress by 9 steps of 0.1, on top of what the reload or load reported.
			notifier.StepCompleted(9);
		}

		/// <summary>
		/// Cuts each leaf component of the missing-part CAD model out of this item's entity in
		/// Exchange, disposes that CAD model, then reloads this subtree and refreshes annotations,
		/// CAD views, change count and, if enabled, zoom.
		/// </summary>
		public void AddMissingPart(HPS.CADModel missingPartCADModel, ProgressNotifierModel progressNotifierModel)
		{
			var components = new List<HPS.Component>();
			var component = new HPS.Exchange.Component(Component);
			GetComponents(missingPartCADModel, components);
			string failReason = default;
			foreach (var child in components)
			{
				var childComponent = child.Type() == HPS.Type.ExchangeCADModel ? new HPS.Exchange.CADModel(child).
					GetExchangeEntity() : new HPS.Exchange.Component(child).GetExchangeEntity();
				// Each component is first marked to be avoided, then disassociated and deleted,
				// using the CAD model entity when the component is a CAD model.
				AssemblyItemManager.AvoidGeometry(component.GetExchangeEntity(), childComponent, ref failReason);
				AssemblyItemManager.DisassociateAndDelete(component.GetExchangeEntity(), childComponent, ref failReason);
			}
			missingPartCADModel.Dispose();
			var topAncestors = new TopAncestorsTree<AssemblyBranchItemModel>();
			topAncestors.AddTopAncestor(this);
			ReloadTreeAfterEditUsingParent(Graphics3DModel, topAncestors.TopAncestors.ToList(), topAncestors.TopAncestors.ToList(),
				new ProgressNotifierModel(Graphics3DModel.Events, progressNotifierModel.CurrentProgress, progressNotifierModel.ProgressStep));
			Graphics3DModel.UpdateSectionCutGraphics();
			UpdateTreeAfterEdit(topAncestors);
			Graphics3DModel.AnnotationSceneItemModel.ExtractChildrenFromComponent(this);
			Graphics3DModel.Views3DModel.CADViewGroupModel.AddCADViews(CADModelItemModel,
				CADModelItemModel.NewAssemblyViewItemModels);
			Graphics3DModel.Events?.PublishOnUIThread(new IncreaseChangeCounterMessage());
			if (Graphics3DModel.AutoZoomFitEnabled)
			{
				Graphics3DModel.Graphics3DViews.Apply(graphics3DView => graphics3DView.ZoomFit(true));
			}
		}

		public void LoadMissingPart(string filePath)
		{
			Graphics3DModel.LoadMissingPartToPRC(this, filePath);
			AssemblyBranchItemViewModel?.ForceGetChildren();
		}

		/// <summary>
		/// Search order: this item via the base, then each child depth-first, then the fallback
		/// below, which returns a model item that is not added to Children.
		/// </summary>
		public override AssemblyItemModel FindChildByComponent(HPS.Component component)
		{
			var assemblyItemModel = base.FindChildByComponent(component);
			if (assemblyItemModel != null)
			{
				return assemblyItemModel;
			}
			foreach (var child in Children)
			{
				var childAssembly = child.FindChildByComponent(component);
				if (childAssembly != null)
				{
					return childAssembly;
				}
			}
			//When the imported geometry only contains one item, CASCADE doesn't create an Import Point, meaning
			//it is not possible to find the AssemblyItem through its unique ID. Hence the imported geometry is
			//recreated
			if (this.IsSolid() && AreInTheSameComponentTree(Component, component))
			{
				return new GeometryItemModel(Graphics3DModel, CADModelItemModel, null, null, component, this)
				{ ExcludeFromTreeUtilitiesProcessing = true };
			}
			return null;
		}

		public async Task ImportSubassemblyAsync(ICustomMainWindowManager customMainWindowManager,
			IEventAggregator events, Action<bool?> updateAction, ProgressNotifierModel progressNotifierModel,
			bool isLoadingMultipleSubassemblies = false, StrongBox<bool?> loadAllInaccessibleFilesFromAnotherLocation = null)
		{
			await Graphics3DModel.LoadSubassemblyCADModel(customMainWindowManager, events, this, updateAction,
				progressNotifierModel, isLoadingMultipleSubassemblies, loadAllInaccessibleFilesFromAnotherLocation);
		}

		/// <summary>
		/// Stops going down at the first unloaded subassembly on each path, so nested ones inside
		/// it are not listed on their own.
		/// </summary>
		public IEnumerable<AssemblyBranchItemModel> GetDescendantItemsContainingSubassemblies()
		{
			if (HasUnloadedSubassembly)
			{
				yield return this;
				yield break;
			}

			foreach (var assemblyBranchItemModel in Children.OfType<AssemblyBranchItemModel>().SelectMany(assemblyBranchItemModel => assemblyBranchItemModel.GetDescendantItemsContainingSubassemblies()))
			{
				yield return assemblyBranchItemModel;
			}
		}

		#region AssemblyItemModel

		public override void GatherStyledChildModels(int viewIndex, ref Dictionary<AssemblyItemModel, IO.Options.Visualization.RenderMode> renderModesByChildAssemblyItemModel)
		{
			foreach (var child in Children)
			{
				// A child with a render mode set at this view is recorded and its subtree is
				// skipped; a child with no mode is searched deeper.
				if (child.SegmentStateModelExists() && child.GetOrCreateSegmentStateModel(out var segmentState) && segmentState.SegmentStateStyleExistsAtView(viewIndex))
				{
					var renderMode = segmentState.GetOrCreateSegmentStateStyle(viewIndex).RenderMode;
					if (renderMode != null)
					{
						renderModesByChildAssemblyItemModel[child] = renderMode.Value;
					}
					else
					{
						child.GatherStyledChildModels(viewIndex, ref renderModesByChildAssemblyItemModel);
					}
				}
				else
				{
					child.GatherStyledChildModels(viewIndex, ref renderModesByChildAssemblyItemModel);
				}
			}
		}

		public override bool ContainsOnlySurfacesAndSolids()
		{
			// An empty branch relies on the base result, since All is true for no children, and an
			// excluded branch never qualifies.
			return base.ContainsOnlySurfacesAndSolids() && !ExcludeFromTreeUtilitiesProcessing &&
				_children.All(child => child.ContainsOnlySurfacesAndSolids());
		}

		public override bool ContainsOnlyCurvesAndPolywires()
		{
			// Unlike the surface test, the base alone can make this true, and children count only
			// when at least one exists.
			return base.ContainsOnlyCurvesAndPolywires() || (_children.Count != default(int) &&
				_children.All(child => child.ContainsOnlyCurvesAndPolywires()));
		}

		public override bool ContainsOnlyPoints()
		{
			return base.ContainsOnlyPoints() || (_children.Count != default(int) &&
				_children.All(child => child.ContainsOnlyPoints()));
		}

		public void LoadSurfaces()
		{
			// Suppresses the cache refresh in OnChildrenChanged while ReloadComponents refills the
			// children.
			_updating = true;
			var formerMostAncestors = new TopAncestorsTree<AssemblyBranchItemModel>();
			formerMostAncestors.AddTopAncestor(AssemblyBranchItemModel);
			var formerMostAncestorList = formerMostAncestors.TopAncestors.ToList();

			// If the model had no change state before and this reload left it InUpdated, the
			// changes are committed at once so they come only from this load.
			var wasLoaded = Graphics3DModel.State != RegisterChangesUtilities.State.None;
			Graphics3DModel.ReloadComponents(formerMostAncestorList, true);

			if (!wasLoaded && Graphics3DModel.State == RegisterChangesUtilities.State.InUpdated)
			{
				Graphics3DModel.CommitChanges();
			}

			Graphics3DModel.UpdateSectionCutGraphics();
			UpdateTreeAfterEdit(formerMostAncestors);

			if (OnDemandSurfaceItemModels != null)
			{
				OnDemandSurfaceItemModels.Apply(a => a.Dispose());
				OnDemandSurfaceItemModels = null;
			}

			// Reset before the early return so later child changes refresh the cache again.
			_updating = false;
			if (Graphics3DModel.InitialGraphics3DViewsData == null)
			{
				return;
			}

			foreach (var graphics3DView in Graphics3DModel.Graphics3DViews)
			{
				// Items loaded on demand get their stored per-view states applied now; the flag is
				// cleared afterwards so each is applied only once.
				var assemblyItems = graphics3DView.AssemblyItemStatesByAssemblyItemModel.Where(kvp =>
					kvp.Value.LoadedOnDemand).ToList();

				if (assemblyItems.Count > default(int))
				{
					var keys = assemblyItems.Select(kvp => kvp.Key).ToList();
					Graphics3DModel.ApplyAssemblyStatesToView(graphics3DView, keys);

					if (Graphics3DModel.SelectedGraphicsView == graphics3DView)
					{
						graphics3DView.Update();
					}
					assemblyItems.Apply(kvp => kvp.Value.LoadedOnDemand = false);
				}
			}
		}

		/// <summary>
		/// Without a key of its own the branch adds up its children's bounds into the same array
		/// and reports true if any child had bounds.
		/// </summary>
		public override bool GetBounds(ref HPS.Point[] bounds, Graphics3DView graphics3DView)
		{
			if (Key != null)
			{
				return base.GetBounds(ref bounds, graphics3DView);
			}

			var retval = false;
			foreach (var child in Children)
			{
				retval |= child.GetBounds(ref bounds, graphics3DView);
			}
			return retval;
		}

		public override void CommitChanges()
		{
			base.CommitChanges();
			Children.Apply(child => child.CommitChanges());
		}

		/// <summary>
		/// Children go first and this level last, the reverse of the other recursive style passes.
		/// </summary>
		public override void RecursivelyRemoveStyles()
		{
			if (Children != null)
			{
				foreach (var child in Children)
				{
					child.RecursivelyRemoveStyles();
				}
			}

			base.RecursivelyRemoveStyles();
		}

		public override void ResetTreeStates(int viewIndex, bool applyStyles, bool resetVisibility)
		{
			base.ResetTreeStates(viewIndex, applyStyles, resetVisibility);

			// A transformed branch has the default-layer transform style set again after the
			// reset.
			if (IsTransformed == true)
			{
				Graphics3DModel.SetTransformStyleForAssemblyItem(this, null, viewIndex,
					SegmentStateStyle.Layer.Default);
			}
		}

		public override void SetIsVisibleByCondition(bool value, Func<AssemblyItemModel, bool> condition, int viewIndex,
			bool applyState = true, bool updateStyle = true, bool applyStyle = true, GeometryData startupGeometryData = null)
		{
			// Stops at once when this item already has the value, without looking at its children.
			if (IsVisible == value)
			{
				return;
			}

			if (condition(this))
			{
				SetIsVisible(value, viewIndex, applyState, updateStyle, applyStyle, startupGeometryData);
			}
			else
			{
				foreach (var childAssemblyItem in Children)
				{
					childAssemblyItem.SetIsVisibleByCondition(value, condition, viewIndex, applyState, updateStyle, applyStyle, startupGeometryData);
				}
			}
		}

		/// <summary>
		/// Each child's descendants are collected before the child itself is added.
		/// </summary>
		public override void CollectSubassemblies(HashSet<SubassemblyItemModel> subassemblies)
		{
			foreach (var child in Children)
			{
				child.CollectSubassemblies(subassemblies);
				if (child is SubassemblyItemModel subassembly)
				{
					subassemblies.Add(subassembly);
				}
			}
		}

		/// <summary>
		/// Runs on the caller's context, with the deletion itself awaited on a worker; BeginUpdate
		/// and EndUpdate bracket the change, and settings are restored last.
		/// </summary>
		public async void DisplayMessageAndUnloadSubassembliesAsync(HashSet<SubassemblyItemModel> subassemblies)
		{
			Graphics3DModel.PrepareForSubassemblyChange(out var wasEditMode, out var wasFitToPage);
			BeginUpdate();
			await Graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingStartedMessage(Application.Current.
				TryFindResource("UnloadSubassembly").ToString()));
			await DeleteItemsAsync(subassemblies);
			await Graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
			EndUpdate();
			Graphics3DModel.ResetSettingsAfterSubassemblyChange(wasEditMode, wasFitToPage);
		}

		public async void DisplayMessageAndReloadSubassembliesAsync(HashSet<SubassemblyItemModel> subassemblies)
		{
			Graphics3DModel.PrepareForSubassemblyChange(out var wasEditMode, out var wasFitToPage);
			BeginUpdate();
			await Graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingStartedMessage(Application.Current.
				TryFindResource("ReloadSubassembly").ToString()));
			await ReloadSubassembliesAsync(subassemblies);
			await Graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
			EndUpdate();
			Graphics3DModel.ResetSettingsAfterSubassemblyChange(wasEditMode, wasFitToPage);
		}

		/// <summary>
		/// Copies this item copyCount times under newParent (its own parent when null), creating
		/// the entities in Exchange in a way that depends on the parent type, then builds model
		/// items, reloads the affected subtree and copies this item's segment states onto each
		/// copy. Returns null when copying is not allowed.
		/// </summary>
		public AssemblyBranchItemModel[] CopyItem(int copyCount, AssemblyBranchItemModel newParent = null,
			bool isBeingMoved = false)
		{
			if (!CanBeCopied)
			{
				return null;
			}

			var isSameParent = Parent == newParent || newParent == null;
			if (newParent == null)
			{
				newParent = Parent;
			}

			var notifier = new ProgressNotifierModel(Graphics3DModel.Events, default, 0.1);
			var componentCopyTrees = new TopAncestorsTree<AssemblyBranchItemModel>();
			var assemblyItemModelTree = new SegmentStateModelTree(this);
			var components = new HPS.Component[copyCount];
			var names = new string[components.Length];
			var copiedAssemblyItems = new AssemblyBranchItemModel[components.Length];
			var cadModelDictionary = new Dictionary<AssemblyBranchItemModel, IntPtr>();
			var foundCADModels = false;
			// Under the scene each copy becomes a new model file made from the owning part and is
			// attached as a new CAD model.
			if (newParent.Type == AssemblyItemType.Scene)
			{
				var cadModels = new IntPtr[copyCount];
				for (var componentIndex = default(int); componentIndex < copyCount; componentIndex++)
				{
					cadModels[componentIndex] = GetOwningPart();
				}
				names = GetNewNameForChildrenAssemblyItems(AssemblyBranchItemModel.Name, newParent, Component?.GetComponentType().
					ToString(), copyCount, isSameParent, isBeingMoved);
				ModelFileManager.CreateFromCADModels(Graphics3DModel.Events, notifier, cadModels,
					out var styledCADModels, out var failReason);
				for (var cadModelIndex = default(int); cadModelIndex < styledCADModels.Length; cadModelIndex++)
				{
					copiedAssemblyItems[cadModelIndex] = Graphics3DModel.AttachCADModelToScene(styledCADModels[cadModelIndex],
						names[cadModelIndex], null, true, counter: -1, copy: true);
					cadModelDictionary[copiedAssemblyItems[cadModelIndex]] = cadModels[cadModelIndex];
				}
			}
			else if (newParent.Type == AssemblyItemType.CADModel)
			{
				foundCADModels = true;
				// Copying a CAD model into a CAD model adds a new part, links it to this one and
				// copies only the first child's component into it.
				if (Type == AssemblyItemType.CADModel)
				{
					//Adding a part to the new parent
					newParent.AddNewPart();
					// AddNewPart appends, so the new part is the last child.
					newParent = newParent.Children[newParent.Children.Count - 1].AssemblyBranchItemModel;

					//Associating the newly added part with the original part
					CADModelManager.AddAssociation(GetExchangeEntity(), newParent.GetExchangeEntity(), out var failReason);
					// The reload waits so that the new part's entity is ready before it is copied
					// into.
					new HPS.Exchange.Component(newParent.Component).Reload().Wait();
					if (Children.Count > default(int))
					{
						components[default] = new HPS.Exchange.Component(Children[default].Component.CopyTo(newParent.Component));
						newParent.AssemblyBranchItemModel.ChangeName(Name);
						newParent.AssemblyBranchItemModel.GetFileName();
						if (!isBeingMoved)
						{
							SetNameToAssemblyItem(components[default]);
							CreateNewManualAssemblyItemId(components[default]);
						}
						names = GetNewNameForChildrenAssemblyItems(Children[default].AssemblyBranchItemModel.Name,
							newParent, Component?.GetComponentType().ToString(), copyCount, isSameParent, isBeingMoved);
					}
					else
					{
						components = Array.Empty<HPS.Component>();
						names = Array.Empty<string>();
						newParent.AssemblyBranchItemModel.ChangeName(Name);
						newParent.AssemblyBranchItemModel.GetFileName();
					}
				}
				else
				{
					//Updating clones and references
					var originalComponents = newParent.Component.GetSubcomponents();
					var originalLength = originalComponents.Length;
					var indexOfChild = default(int);
					// Remembers the index of this component so it can be found again after the
					// reload gives new component objects.
					foreach (var subcomponent in originalComponents)
					{
						if (subcomponent == Component)
						{
							break;
						}
						indexOfChild++;
					}
					for (var componentIndex = default(int); componentIndex < copyCount; componentIndex++)
					{
						Component.CopyTo(newParent.Component);
					}
					new HPS.Exchange.CADModel(newParent.Component).Reload().Wait();
					originalComponents = newParent.Component.GetSubcomponents();
					Component = originalComponents[indexOfChild];
					var representationExchangeEntity = new HPS.Exchange.Component(Component).GetExchangeEntity();
					// Copies land after the original subcomponents, so they are the copyCount
					// items past originalLength.
					components = originalComponents.Skip(originalLength).Take(copyCount).ToArray();
					string failReason = default;
					for (var componentIndex = default(int); componentIndex < copyCount; componentIndex++)
					{
						ProductOccurrenceManager.AddAssociation(representationExchangeEntity,
							new HPS.Exchange.Component(components[componentIndex]).GetExchangeEntity(), ref failReason);
						if (!isBeingMoved)
						{
							SetNameToAssemblyItem(components[componentIndex]);
							CreateNewManualAssemblyItemId(components[componentIndex]);
						}
					}
					names = GetNewNameForChildrenAssemblyItems(AssemblyBranchItemModel.Name, newParent, Component?.
						GetComponentType().ToString(), copyCount, isSameParent, isBeingMoved);
				}
				newParent.UpdateTreeAfterEdit();
				newParent.AssemblyItemViewModel?.AssemblyBranchItemViewModel.NotifyOfNameChanged();
			}
			else
			{
				//Updating references under parts and sets
				string failReason = default;
				for (var copy = default(int); copy < copyCount; copy++)
				{
					var componentCopy = new HPS.Exchange.Component(Component.CopyTo(newParent.Component));
					components[copy] = componentCopy;
					ProductOccurrenceManager.AddAssociation(new HPS.Exchange.Component(Component).GetExchangeEntity(),
						new HPS.Exchange.Component(componentCopy).GetExchangeEntity(), ref failReason);
					if (!isBeingMoved)
					{
						SetNameToAssemblyItem(componentCopy);
						CreateNewManualAssemblyItemId(componentCopy);
					}
				}
				names = GetNewNameForChildrenAssemblyItems(AssemblyBranchItemModel.Name, newParent, Component?.GetComponentType().ToString(), copyCount, isSameParent, isBeingMoved);
			}

			for (var i = default(int); i < components.Length; i++)
			{
				// For the scene the attach step already made the model items.
				if (newParent.Type != AssemblyItemType.Scene && Component != null)
				{
					copiedAssemblyItems[i] = AddNewAssemblyItemModel(components[i], Type, newParent, names[i]);
				}
			}

			for (var i = default(int); i < copiedAssemblyItems.Length; i++)
			{
				if (copiedAssemblyItems[i] != null)
				{
					copiedAssemblyItems[i].ChangeName(names[i]);
					copiedAssemblyItems[i].GetFileName();
				}
			}

			if (Graphics3DModel.Events != null)
			{
				Graphics3DModel.Events.PublishOnUIThreadAsync(new IncreaseChangeCounterMessage());
				Graphics3DModel.Events.PublishOnUIThread(new ProcessingMessageMessage(Application.Current.TryFindResource(
				"RestoringVisualTree").ToString()));
			}

			//When adding a new child part to the scene, it is the parent that becomes invalid
			componentCopyTrees.AddTopAncestor(newParent.Type == AssemblyItemType.Part || (foundCADModels &&
				newParent.Type != AssemblyItemType.CADModel) ? newParent.Parent : newParent);

			// Scene and CAD model copies are reloaded from the top ancestor; part and set copies
			// are refreshed around the new items only.
			if (newParent.Type == AssemblyItemType.Scene || foundCADModels)
			{
				ReloadTreeAfterEditUsingParent(Graphics3DModel, componentCopyTrees.TopAncestors.ToList(),
					componentCopyTrees.TopAncestors.ToList(), new ProgressNotifierModel(Graphics3DModel.Events,
						notifier.CurrentProgress, notifier.ProgressStep * 9d), cadModelDictionary);
			}
			else
			{
				ReloadTreeAfterEdit(Graphics3DModel, newParent, copiedAssemblyItems.ToList(), new ProgressNotifierModel(
					Graphics3DModel.Events, notifier.CurrentProgress, notifier.ProgressStep * 9d));
			}

			foreach (var copiedAssemblyItem in copiedAssemblyItems)
			{
				var copiedAssemblyBranchItemModel = copiedAssemblyItem?.AssemblyBranchItemModel;
				var itemViewModel = copiedAssemblyBranchItemModel?.AssemblyBranchItemViewModel;

				// A view model whose child count differs from the model is forced to fetch its
				// children again.
				if (copiedAssemblyBranchItemModel?.Children?.Count != itemViewModel?.ChildrenCount)
				{
					itemViewModel?.ForceGetChildren();
				}
			}

			Graphics3DModel.UpdateSectionCutGraphics();
			UpdateTreeAfterEdit(componentCopyTrees);
			notifier.StepCompleted(9);
			// The reload replaced the scene's children, so the copies are read again from its last
			// entries: e.g. 2 copies in a scene of 5 children are children 3 and 4.
			if (newParent != null && newParent.Type == AssemblyItemType.Scene)
			{
				for (var i = default(int); i < copiedAssemblyItems.Length; i++)
				{
					copiedAssemblyItems[i] = newParent.Children[i + (newParent.Children.Count - copiedAssemblyItems.Length)].
						AssemblyBranchItemModel;
					copiedAssemblyItems[i].ChangeName(names[i]);
				}
			}
			Graphics3DModel.UpdateSectionCutGraphics();
			UpdateTreeAfterEdit();
			notifier.StepCompleted(9);
			if (_copiedItems == null)
			{
				_copiedItems = copiedAssemblyItems.ToList();
			}
			else
			{
				_copiedItems.AddRange(copiedAssemblyItems.ToList());
			}

			//Update all the AssemblyItemModels contained in a copied AssemblyItemModel if said AssemblyItemModel
			//also copied its segment styles
			foreach (var assemblyItem in copiedAssemblyItems.Where(c => c != null))
			{
				// A moved item keeps its IDs; a true copy gives every descendant a fresh GUID.
				if (!isBeingMoved)
				{
					foreach (var child in assemblyItem.Children)
					{
						child.ResetID();
					}
				}
				// Under a CAD model the segment states are applied from the copy's parent, which
				// is the new part.
				assemblyItemModelTree.ApplySegmentStateModelTree(foundCADModels ? assemblyItem.Parent : assemblyItem);
			}
			Graphics3DModel.ResetWorldWidth();

			return copiedAssemblyItems;
		}

		public void CopyAndTransform(MatrixKit[] matrixKits, bool isPreviewTransform = false)
		{
			var copiedAssemblyItems = CopyItem(matrixKits.Length);
			// CopyItem returns null when the item cannot be copied, in which case nothing is
			// transformed.
			if (copiedAssemblyItems == null)
			{
				return;
			}
			// Copy i gets matrixKits[i], so the number of copies always equals the number of
			// matrices.
			for (var i = default(int); i < copiedAssemblyItems.Length; i++)
			{
				copiedAssemblyItems[i].ApplyTransform(matrixKits[i], isPreviewTransform);
			}
		}

		/// <summary>
		/// Shows a copy of this item moved by the matrix, in a segment of its own under the model
		/// segment, until RemoveTemporaryCopy; each call adds one more copy.
		/// </summary>
		public void ApplyTemporaryCopy(MatrixKit matrixKit)
		{
			// Without a segment of its own there is nothing to include, so nothing is shown.
			if (SegmentKey == null)
				return;

			var copyKey = HPS.Database.CreateRootSegment();
			// The root segment lies outside the assembly tree, so the parent's net modelling
			// matrix for the selected view is combined with the given matrix here.
			var parentMatrix = Parent?.GetNetModellingMatrixKit(Graphics3DModel.SelectedGraphics3DView.Index) ?? new MatrixKit();
			copyKey.SetModellingMatrix(matrixKit.Multiply(parentMatrix));
			// The original segment is included, not copied, so the preview shows its current
			// geometry.
			copyKey.IncludeSegment(SegmentKey);
			_temporaryCopies.Add(Graphics3DModel.ModelSegmentKey.IncludeSegment(copyKey), copyKey);
		}

		public void RemoveTemporaryCopy()
		{
			foreach (var copy in _temporaryCopies)
			{
				// The include under the model segment is deleted before the root segment it points
				// to.
				copy.Key.Delete();
				copy.Value.Delete();
			}

			_temporaryCopies.Clear();
		}

		/// <summary>
		/// Undoes one copy: the last element of _copiedItems is deleted and then removed from the
		/// list.
		/// </summary>
		public void UndoCopy()
		{
			DeleteItems(new List<AssemblyBranchItemModel>() { _copiedItems[_copiedItems.Count - 1] });
			_copiedItems.Remove(_copiedItems[_copiedItems.Count - 1]);
		}

		/// <summary>
		/// Returns the first branches, going down, with a solid or open-shell child; their
		/// descendants are not listed apart.
		/// </summary>
		public IEnumerable<AssemblyItemModel> GetAutoCADExportAssemblyItems()
		{
			if (Children.Any(child => child.IsSolidOrOpenShell()))
			{
				yield return this;
				yield break;
			}
			foreach (var assemblyBranchItemModel in Children.OfType<AssemblyBranchItemModel>())
			{
				foreach (var assemblyItemModel in assemblyBranchItemModel.GetAutoCADExportAssemblyItems())
				{
					yield return assemblyItemModel;
				}
			}
		}

		/// <summary>
		/// Same walk as above, but stopping at branches that have a Part child.
		/// </summary>
		public IEnumerable<AssemblyItemModel> GetAutoCADExportLayerNameDataItems()
		{
			if (Children.Any(child => child.Type == AssemblyItemType.Part))
			{
				yield return this;
				yield break;
			}
			foreach (var assemblyBranchItemModel in Children.OfType<AssemblyBranchItemModel>())
			{
				foreach (var assemblyItemModel in assemblyBranchItemModel.GetAutoCADExportLayerNameDataItems())
				{
					yield return assemblyItemModel;
				}
			}
		}

		public void OnChildrenChanged(object sender, NotifyingListEventArgs<AssemblyItemModel> notifyingListEventArgs)
		{
			// Excluded items never count; a Part counts only when its own counter is non-zero,
			// i.e. it holds processed children.
			if (!notifyingListEventArgs.Item.ExcludeFromTreeUtilitiesProcessing)
			{
				if (notifyingListEventArgs.Item.Type != AssemblyItemType.Part ||
					notifyingListEventArgs.Item.ProcessingItemsCounter != default)
				{
					if (notifyingListEventArgs.ActionType == ChildActionType.Added)
					{
						ProcessingItemsCounter++;
					}
					else if (notifyingListEventArgs.ActionType == ChildActionType.Removed)
					{
						ProcessingItemsCounter--;
					}

					if (!_updating)
					{
						// Skipped while LoadSurfaces is reloading.
						_cache?.Children?.SetValue(Children.ToList());
					}
					ChildrenChanged?.Invoke(this, new ChildEventArgs<AssemblyItemModel>(notifyingListEventArgs.Item,
						notifyingListEventArgs.ActionType));
					if (Type == AssemblyItemType.ProductOccurrence)
					{
						AssemblyBranchItemViewModel?.NotifyOfHasProductOccurrenceChanged();
					}
				}
			}
		}

		/// <summary>
		/// Every item except a CAD model gets a new GUID written to its entity and to both its ID
		/// and its persistent key; the secondary key is kept, and the walk goes on to all children.
		/// </summary>
		public override void ResetID()
		{
			if (Type != AssemblyItemType.CADModel)
			{
				var newID = CreateNewManualAssemblyItemId(Component);
				PersistentKey = new AssemblyPersistentKey(newID, PersistentKey.SecondaryKey);
				Id = newID;
			}
			foreach (var child in Children)
			{
				child.ResetID();
			}
		}

		#endregion

		protected AssemblyBranchItemModel(CADModelItemModel cadModelItemModel, AssemblyItemModel assemblyBranchItemModel,
			AssemblyBranchItemModel parent) : base(cadModelItemModel, assemblyBranchItemModel, parent)
		{
			// Every constructor creates the list and subscribes OnChildrenChanged, so the counter
			// tracks all later child changes.
			_children = new NotifyingList<AssemblyItemModel>();
			_children.ChildrenChanged += OnChildrenChanged;
		}

		protected AssemblyBranchItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel,
			CADModelItemModel cadModelItemModel, string name, HPS.Component component,
			AssemblyBranchItemModel parent, string id = null) : this(type, graphics3DModel, cadModelItemModel, name,
			component, null, parent, id)
		{
		}

		/// <summary>
		/// The other overloads forward here with a null component or key.
		/// </summary>
		protected AssemblyBranchItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel,
			CADModelItemModel cadModelItemModel, string name, HPS.Component component, HPS.Key key,
			AssemblyBranchItemModel parent, string id = null) : base(type, graphics3DModel, cadModelItemModel, name,
			component, key, parent, id)
		{
			_children = new NotifyingList<AssemblyItemModel>();
			_children.ChildrenChanged += OnChildrenChanged;
		}

		protected AssemblyBranchItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel
			cadModelItemModel, string name, HPS.Key key, AssemblyBranchItemModel parent, string id = null)
			: this(type, graphics3DModel, cadModelItemModel, name, null, key, parent, id)
		{
		}
	}
}
