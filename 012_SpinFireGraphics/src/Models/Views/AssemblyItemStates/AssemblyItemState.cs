/*
 * Holds optional per-item display overrides (render mode, transform, replacement key, colours,
 * alpha, visibility and section flags) and tracks whether the item counts as added, removed,
 * modified or unchanged against a committed snapshot. The values sit in a dictionary keyed by enum
 * flags. Each override property's setter ends in SetValue or RemoveValue, which update that
 * dictionary and a bitmask of stored keys. OnStateChanged then recomputes State and raises
 * StateChanged only if it differs. CommitChanges copies current values into the checkpoint, and
 * only Transform, FrontColor, BackColor and RenderMode are compared against it. Clearing a value
 * with null or false removes its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Common;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.IO.Options.Visualization;
using Color = System.Windows.Media.Color;
using Object = System.Object;

namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    public class AssemblyItemState : ICloneable, IRegisterChanges, IRegisterChangesDictionaryItem
    {
        /// <summary>
        /// Each member is a distinct bit, so the keys present in the dictionary can be OR-ed into
        /// one mask and tested with ContainsTypes and ContainsAnyOfTypes.
        /// </summary>
        [Flags]
        public enum AssemblyItemStateType
        {
            None                   = 0x00000,
            RenderMode             = 0x00001,
            Transform              = 0x00002,
            ReplacementEntity      = 0x00004,
            FrontColor             = 0x00008,
            BackColor              = 0x00010,
            Alpha                  = 0x00020,
            Invisible              = 0x00040,
            HidePoints             = 0x00080,
            HideCurvesAndPolywires = 0x00100,
            HideSurfacesAndSolids  = 0x00200,
            SectionCutMaterial     = 0x00400,
            SectionProfileColor    = 0x00800,
            Packed                 = 0x01000,
            /// <summary>
            /// Covers all thirteen single flags; a new flag beyond 0x01000 must also be added here.
            /// </summary>
            All                    = 0x01FFF
        }

        #region Fields

        /// <summary>
        /// Current overrides. The property setters key it by single flags and store boxed structs,
        /// true for the boolean flags, or MatrixKit and Key references.
        /// </summary>
        private readonly Dictionary<AssemblyItemStateType, Object> _assemblyItemState;
        /// <summary>
        /// Set by Init to the four types that decide State, TakeIntoAccount and EqualsToRemoved.
        /// Init must run before any of them is read.
        /// </summary>
        private List<AssemblyItemStateType> _trackedAssemblyItemTypes;

        /// <summary>
        /// Bitmask mirror of the dictionary keys. SetValue and RemoveValue keep it in step, and
        /// UpdateStoredStates rebuilds it after a dictionary is assigned directly.
        /// </summary>
        private AssemblyItemStateType _storedAssemblyItemStateTypes;
        /// <summary>
        /// Snapshot taken by CommitChanges. It is null until the first commit, and UpdateState
        /// treats null as a never-committed item.
        /// </summary>
        private Dictionary<AssemblyItemStateType, Object> _checkPoint;
        private RegisterChangesUtilities.State _state;
        private bool _holdState;

        private bool _loadedOnDemand;
        private EventHandler<StateChangedEventArgs> _stateChanged;

        #endregion


        #region Computed properties

        public RenderMode? RenderMode
        {
            get { return GetValue<RenderMode>(AssemblyItemStateType.RenderMode); }
            set { SetValue(AssemblyItemStateType.RenderMode, value); }
        }

        public MatrixKit TransformMatrix
        {
            get { return GetReferenceValue<MatrixKit>(AssemblyItemStateType.Transform); }
            set { SetReferenceValue(AssemblyItemStateType.Transform, value); }
        }

        public float[] TransformMatrixElements
        {
            get
            {
                // Returns null when no transform is stored; otherwise it reads the element array
                // out of the stored matrix.
                if (_assemblyItemState.TryGetValue(AssemblyItemStateType.Transform, out Object asItemState))
                {
                    ((MatrixKit)asItemState).ShowElements(out float[] transformMatrixElements);
                    return transformMatrixElements;
                }

                return null;
            }
            // A null array is ignored here and leaves any stored transform in place, unlike
            // assigning null to TransformMatrix, which removes it.
            set { if (value != null) TransformMatrix = new MatrixKit(value); }
        }

        public Key ReplacementEntity
        {
            get { return GetReferenceValue<Key>(AssemblyItemStateType.ReplacementEntity); }
            set { SetReferenceValue(AssemblyItemStateType.ReplacementEntity, value); }
        }

        public Color? FrontColor
        {
            get { return GetValue<Color>(AssemblyItemStateType.FrontColor); }
            set { SetValue(AssemblyItemStateType.FrontColor, value); }
        }

        public Color? BackColor
        {
            get { return GetValue<Color>(AssemblyItemStateType.BackColor); }
            set { SetValue(AssemblyItemStateType.BackColor, value); }
        }

        public float? Alpha
        {
            get { return GetValue<float>(AssemblyItemStateType.Alpha); }
            set { SetValue(AssemblyItemStateType.Alpha, value); }
        }

        //Used in Large Assembly mode
        public byte? ByteAlpha
        {
            // The stored float alpha is scaled and truncated: 0.5 gives 127.5 and casts to 127.
            get { return _assemblyItemState.TryGetValue(AssemblyItemStateType.Alpha, out var alpha) ? (byte)((float)alpha * 255) : null; }
            // A null byte is ignored and leaves Alpha unchanged. Otherwise 128 becomes about 0.502
            // and goes through the Alpha setter.
            set { if (value != null) Alpha = value / 255f; }
        }

        //valid only on primitive level
        public bool IsInvisible
        {
            get { return GetBooleanValue(AssemblyItemStateType.Invisible); }
            set { SetBooleanValue(AssemblyItemStateType.Invisible, value); }
        }

        //valid only on primitive level
        public bool HidePoints
        {
            get { return GetBooleanValue(AssemblyItemStateType.HidePoints); }
            set { SetBooleanValue(AssemblyItemStateType.HidePoints, value); }
        }

        //valid only on primitive level
        public bool HideCurvesAndPolywires
        {
            get { return GetBooleanValue(AssemblyItemStateType.HideCurvesAndPolywires); }
            set { SetBooleanValue(AssemblyItemStateType.HideCurvesAndPolywires, value); }
        }

        //valid only on primitive level
        public bool HideSurfacesAndSolids
        {
            get { return GetBooleanValue(AssemblyItemStateType.HideSurfacesAndSolids); }
            set { SetBooleanValue(AssemblyItemStateType.HideSurfacesAndSolids, value); }
        }

        public bool SectionCutMaterial
        {
            get { return GetBooleanValue(AssemblyItemStateType.SectionCutMaterial); }
            set { SetBooleanValue(AssemblyItemStateType.SectionCutMaterial, value); }
        }

        //valid only on primitive level
        public Color? SectionProfileColor
        {
            get { return GetValue<Color>(AssemblyItemStateType.SectionProfileColor); }
            set { SetValue(AssemblyItemStateType.SectionProfileColor, value); }
        }

        #endregion



        public RegisterChangesUtilities.State State => _state;

        /// <summary>
        /// The item matters when not held and when any tracked type exists in either the checkpoint
        /// or the current values. If only Alpha is set, this is false.
        /// </summary>
        public bool TakeIntoAccount => !HoldState && _trackedAssemblyItemTypes.Any(CommitedOrWillBeValuesIsPresent);

        /// <summary>
        /// Changing this does not recompute State. The new value is reflected at the next set,
        /// remove or commit.
        /// </summary>
        public bool HoldState
        {
            get { return _holdState; }
            set { _holdState = value; }
        }

        public bool LoadedOnDemand
        {
            get { return _loadedOnDemand; }
            set { _loadedOnDemand = value; }
        }


        #region Events 

        public event EventHandler<StateChangedEventArgs> StateChanged
        {
            add { _stateChanged += value; }
            remove { _stateChanged -= value; }
        }

        #endregion


        private void Init()
        {
            HoldState = false;
            LoadedOnDemand = false;
            _trackedAssemblyItemTypes = new List<AssemblyItemStateType>() { AssemblyItemStateType.Transform, AssemblyItemStateType.FrontColor, AssemblyItemStateType.BackColor, AssemblyItemStateType.RenderMode};
            UpdateState();
        }

        /// <summary>
        /// With no checkpoint, the state is Added if TakeIntoAccount holds and Removed otherwise. A
        /// fresh empty instance therefore starts as Removed.
        /// </summary>
        private void UpdateState()
        {
            //Newly created item - always has no checkpoint
            if (_checkPoint == null)
            {
                _state = TakeIntoAccount ? RegisterChangesUtilities.State.Added : RegisterChangesUtilities.State.Removed;
                return;
            }

            // After a commit, the result is None unless a tracked value differs from the
            // checkpoint, which gives Modified. For example, checkpoint FrontColor red with
            // current FrontColor removed is still taken into account through the checkpoint, and
            // it compares unequal.
            if (TakeIntoAccount)
            {
                _state = RegisterChangesUtilities.State.None;

                foreach (var assemblyItemStateType in _trackedAssemblyItemTypes)
                {
                    if (ValuesAreNotEqual(assemblyItemStateType))
                    {
                        _state = RegisterChangesUtilities.State.Modified;
                        break;
                    }
                }
            }
            else
                _state = RegisterChangesUtilities.State.Removed;
        }

        /// <summary>
        /// The old state must be captured before UpdateState overwrites _state; otherwise a change
        /// could not be detected.
        /// </summary>
        private void OnStateChanged()
        {
            var oldState = _state;
            UpdateState();

            if (_stateChanged != null && oldState != _state)
                _stateChanged(this, new StateChangedEventArgs(oldState, _state));
        }


        private bool ValuesAreNotEqual(AssemblyItemStateType assemblyItemStateType)
        {
            if (_checkPoint == null)
                return true;

            //either one or both can be null
            _checkPoint.TryGetValue(assemblyItemStateType, out var checkPointValue);
            _assemblyItemState.TryGetValue(assemblyItemStateType, out var addedValues);

            // A key missing from the checkpoint counts as equal only when it is also missing from
            // the current values.
            if (checkPointValue == null)
                return addedValues != null;

            // Boxed structs such as Color compare by value here; reference values use whatever
            // Equals their type defines.
            return !checkPointValue.Equals(addedValues);
        }


        /// <summary>
        /// Overwrites any previous value for the key, sets its bit and re-evaluates State, so every
        /// write can raise StateChanged.
        /// </summary>
        private void SetValue(AssemblyItemStateType assemblyItemStateType, object value)
        {
            _assemblyItemState[assemblyItemStateType] = value;
            _storedAssemblyItemStateTypes |= assemblyItemStateType;
            OnStateChanged();
        }

        private T? GetValue<T>(AssemblyItemStateType assemblyItemStateType) where T : struct
        {
            return _assemblyItemState.TryGetValue(assemblyItemStateType, out object result) ? (T?)result : null;
        }

        /// <summary>
        /// A null value removes the key rather than storing null, so GetValue never unboxes a null.
        /// </summary>
        private void SetValue<T>(AssemblyItemStateType assemblyItemStateType, T? value) where T : struct
        {
            if (value != null)
                SetValue(assemblyItemStateType, (object)value);
            else
                RemoveValue(assemblyItemStateType);
        }

        private bool GetBooleanValue(AssemblyItemStateType assemblyItemStateType)
        {
            return _assemblyItemState.TryGetValue(assemblyItemStateType, out object result) && (bool)result;
        }

        /// <summary>
        /// False is stored as absence, so a present boolean key always holds true and
        /// GetBooleanValue reads a missing key as false.
        /// </summary>
        private void SetBooleanValue(AssemblyItemStateType assemblyItemStateType, bool value)
        {
            if (value)
                SetValue(assemblyItemStateType, true);
            else
                RemoveValue(assemblyItemStateType);
        }


        private T GetReferenceValue<T>(AssemblyItemStateType assemblyItemStateType) where T : class
        {
            return _assemblyItemState.TryGetValue(assemblyItemStateType, out object result) ? (T)result : null;
        }

        private void SetReferenceValue<T>(AssemblyItemStateType assemblyItemStateType, T value) where T : class
        {
            if (value != null)
                SetValue(assemblyItemStateType, value);
            else
                RemoveValue(assemblyItemStateType);
        }


        private void UpdateStoredStates()
        {
            _storedAssemblyItemStateTypes = AssemblyItemStateType.None;
            foreach (var key in _assemblyItemState.Keys)
                _storedAssemblyItemStateTypes |= key;
        }


        /// <summary>
        /// Compares the other instance's committed checkpoint value, not its current value, with
        /// this instance's current value. A null instance never matches.
        /// </summary>
        private bool HasSameValueTo(AssemblyItemState assemblyItemState, AssemblyItemStateType assemblyItemStateType)
        {
            if (assemblyItemState == null)
                return false;

            assemblyItemState._checkPoint.TryGetValue(assemblyItemStateType, out var otherValue);
            _assemblyItemState.TryGetValue(assemblyItemStateType, out var thisValue);

            if (otherValue == null)
                return thisValue == null;

            return otherValue.Equals(thisValue);
        }


        /// <summary>
        /// Removing a key that is not present still clears its bit and re-evaluates State.
        /// </summary>
        public void RemoveValue(AssemblyItemStateType assemblyItemStateType)
        {
            _assemblyItemState.Remove(assemblyItemStateType);
            _storedAssemblyItemStateTypes &= ~assemblyItemStateType;

            OnStateChanged();
        }

        /// <summary>
        /// The existing dictionary is reused and cleared rather than replaced, so any instance
        /// sharing it through RestoreRemoved sees the new snapshot too. Values are copied by
        /// reference.
        /// </summary>
        public void CommitChanges()
        {
            if (_checkPoint == null)
                _checkPoint = new Dictionary<AssemblyItemStateType, Object>(_assemblyItemState.Count);
            else
                _checkPoint.Clear();

            foreach (var kwp in _assemblyItemState)
                _checkPoint.Add(kwp.Key, kwp.Value);

            // After the copy every tracked value equals its checkpoint, so State becomes None, or
            // Removed if nothing tracked is present or HoldState is set.
            OnStateChanged();
        }

        public void RevertChanges()
        {
        }

        /// <summary>
        /// Looks only at current overrides; a non-empty checkpoint does not affect the result.
        /// </summary>
        public bool EqualsToDefault()
        {
            return _assemblyItemState.Count == 0;
        }

        /// <summary>
        /// Merges memberwise values of <paramref name="destAssemblyItemState"/> to the current row. Optionally member selection can happened via <paramref name="allowedTypes"/> parameter
        /// </summary>
        /// <param name="destAssemblyItemState"> State from which values is merged</param>
        /// <param name="allowedTypes"> Optional parameter which specifies member scope to which merge should be applied to</param>
        public void Merge(AssemblyItemState destAssemblyItemState, AssemblyItemStateType? allowedTypes = null)
        {
            // Despite its name, destAssemblyItemState is the source. Each entry whose key overlaps
            // allowedTypes overwrites the local value through SetValue, raising a state check per
            // entry. Local keys absent from the source are kept.
            var valuesToMerge = allowedTypes == null ? destAssemblyItemState._assemblyItemState : destAssemblyItemState._assemblyItemState.Where(atSt => ((AssemblyItemStateType)allowedTypes & atSt.Key) != 0);
            foreach (var itemStateType in valuesToMerge)
                SetValue(itemStateType.Key, itemStateType.Value);
        }

        public bool ContainsTypes(AssemblyItemStateType assemblyItemStateTypes)
        {
            // True when no stored type falls outside the argument. With FrontColor and Alpha
            // stored, FrontColor|Alpha|Transform gives true, while FrontColor alone gives false.
            // An empty store gives true for any argument.
            return (_storedAssemblyItemStateTypes | assemblyItemStateTypes) == assemblyItemStateTypes;
        }

        public bool ContainsAnyOfTypes(AssemblyItemStateType assemblyItemStateTypes)
        {
            return (_storedAssemblyItemStateTypes & assemblyItemStateTypes) != 0;
        }

        public object Clone()
        {
            return new AssemblyItemState(this);
        }

        /// <summary>
        /// Returns false when removedState is not an AssemblyItemState, because HasSameValueTo
        /// rejects null for each of the four tracked types.
        /// </summary>
        public bool EqualsToRemoved(object removedState)
        {
            var cpState = removedState as AssemblyItemState;

            foreach (var f in _trackedAssemblyItemTypes)
            {
                if (!HasSameValueTo(cpState, f))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Adopts the other instance's checkpoint dictionary itself, not a copy, and recomputes
        /// State without raising StateChanged. A non-AssemblyItemState argument is ignored.
        /// </summary>
        public void RestoreRemoved(object removedItem)
        {
            var cpState = removedItem as AssemblyItemState;

            if (cpState != null)
            {
                _checkPoint = cpState._checkPoint;
                UpdateState();
            }
        }

        public void ClearNotAllowedTypes(AssemblyItemStateType allowedTypes)
        {
            // The keys are copied to an array first because RemoveValue changes the dictionary,
            // which would break enumeration over its live key collection.
            var currentValuesKeys = _assemblyItemState.Keys.ToArray();
            foreach (var valueKey in currentValuesKeys)
            {
                if ((allowedTypes & valueKey) == 0)
                    RemoveValue(valueKey);
            }
        }

        
        /// <summary>
        /// Create AssemblyItemState witch contains only values from <paramref name="assemblyItemStates"/> selected via <paramref name="allowedTypes"/> parameter 
        /// </summary>
        /// <param name="assemblyItemStates"> Values source for new AssemblyItemState </param>
        /// <param name="allowedTypes">Value determines which types are assigned to the new created instance</param> 
        public AssemblyItemState(AssemblyItemState assemblyItemStates, AssemblyItemStateType allowedTypes)
        {
            // Only current values are copied, never the checkpoint, so the new instance starts
            // with no checkpoint and reports Added or Removed.
            _assemblyItemState = assemblyItemStates._assemblyItemState
                                    .Where(kwp => (allowedTypes & kwp.Key) != 0)
                                    .ToDictionary(a => a.Key, b => b.Value);

            // The dictionary was built directly rather than through SetValue, so the bitmask must
            // be rebuilt before Init computes the state.
            UpdateStoredStates();
            Init();
        }


        public AssemblyItemState(AssemblyItemState assemblyItemStates)
        {
            // The checkpoint and value dictionaries are new containers, but the stored MatrixKit
            // and Key references are shared with the source.
            if (assemblyItemStates?._checkPoint != null)
                _checkPoint = new Dictionary<AssemblyItemStateType, Object>(assemblyItemStates._checkPoint);
            _assemblyItemState = new Dictionary<AssemblyItemStateType, Object>(assemblyItemStates._assemblyItemState);

            UpdateStoredStates();
            Init();
        }


        public AssemblyItemState()
        {
            _assemblyItemState = new Dictionary<AssemblyItemStateType, Object>();
            Init();
        }

        private bool CommitedOrWillBeValuesIsPresent(AssemblyItemStateType assemblyItemStateType)
        {
            return (_checkPoint != null && _checkPoint.ContainsKey(assemblyItemStateType) ||
                   (_assemblyItemState != null && _assemblyItemState.ContainsKey(assemblyItemStateType)));
        }
    }
}
