/*
 * Serves as the base for dimension markups. It keeps display options (units shown, decimal places)
 * and an optional relative coordinate system in its DimensionData, and refreshes the name and text
 * box whenever they change. Public setters compare with the stored value, then update the data,
 * call a virtual hook, and for decimal places raise DecimalPlacesChanged. A relative system other
 * than the global one is stored as its GUID string and shown with a triad icon on the note text.
 * Subclasses fill in the hooks for parameters, graphics and saved tables.
 */
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups;
using System;
using System.Data;
using System.Threading;

namespace SpinFire.Graphics.Models.Markups
{
    public class DimensionModel : MarkupModel, IExportTableModel
    {
        #region Constants

        /// <summary>
        /// Shows at most two decimals and drops trailing zeros, so 3.14159 gives "3.14" and 2.0
        /// gives "2". The current culture supplies the separator.
        /// </summary>
        private const string DoubleStringFormat = "{0:0.##}";

        #endregion

        #region Private Variables

        private readonly DimensionData _dimensionData;

        private CoordinateSystemModel _relativeCoordinateSystem = null;

        private bool _canBeRelativeToCoordinateSystem = false;

        /// <summary>
        /// Backing delegate for DecimalPlacesChanged, which is raised only from the DecimalPlaces
        /// setter.
        /// </summary>
        private EventHandler _onDecimalPlacesChanged;

        #endregion

        #region Methods

        /// <summary>
        /// The base version returns an empty table whose locale is the current culture. Subclasses
        /// that export data override it.
        /// </summary>
        public virtual DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource)
        {
            return new DataTable()
            {
                Locale = System.Globalization.CultureInfo.CurrentCulture
            };
        }

        /// <summary>
        /// Converts from the default length unit to the active unit before formatting. It ignores
        /// DecimalPlaces and always uses the two-decimal format.
        /// </summary>
        public string FormatDoubleValue(double value)
        {
            return string.Format(DoubleStringFormat, MarkupGroupModel.GraphicsModel.ConvertLengthFromDefaultToActiveUnit(value));
        }

        #endregion

        #region Properties

        public override bool IsTitleEditable => false;

        public bool CanBeRelativeToCoordinateSystem
        {
            get => _canBeRelativeToCoordinateSystem;
            private set => _canBeRelativeToCoordinateSystem = value;
        }

        public bool DisplayUnits
        {
            get => _dimensionData.DisplayUnits;
            set
            {
                if (_dimensionData.DisplayUnits != value)
                {
                    // SetDisplayUnits writes the data and redraws; the virtual hook then runs with
                    // the new value.
                    SetDisplayUnits(value);
                    UpdateDisplayUnits(value);
                }
            }
        }

        public int DecimalPlaces
        {
            get => _dimensionData.DecimalPlaces;
            set
            {
                // Calling SetDecimalPlaces directly updates the data and redraws, but it skips
                // both UpdateDecimalPlaces and the DecimalPlacesChanged event; only this setter
                // does all three.
                if (_dimensionData.DecimalPlaces != value)
                {
                    SetDecimalPlaces(value);
                    UpdateDecimalPlaces(value);
                    _onDecimalPlacesChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// True when this dimension uses the same decimal places as the graphics model. For
        /// example, 2 and 2 gives true.
        /// </summary>
        public bool DecimalsAsEnvironment => MarkupGroupModel.GraphicsModel.DecimalPlaces == DecimalPlaces;

        public CoordinateSystemModel RelativeCoordinateSystem
        {
            get => _relativeCoordinateSystem;
            set
            {
                // Reference comparison, so assigning the same instance does nothing. The data is
                // synced before the icon and name refresh.
                if (!ReferenceEquals(_relativeCoordinateSystem, value))
                {
                    var oldValue = _relativeCoordinateSystem;
                    _relativeCoordinateSystem = value;
                    UpdateRelativeCoordinateSystemForData();
                    OnRelativeCoordinateSystemChanged(oldValue, value);
                }
            }
        }

        public event EventHandler DecimalPlacesChanged
        {
            add => _onDecimalPlacesChanged += value;
            remove => _onDecimalPlacesChanged -= value;
        }

        public void SetDisplayUnits(bool value)
        {
            _dimensionData.DisplayUnits = value;
            UpdateName();
            RedrawTextBox();
        }

        public void SetDecimalPlaces(int value)
        {
            _dimensionData.DecimalPlaces = value;
            UpdateName();
            RedrawTextBox();
        }

        public void SetDecimalsAsEnvironment()
        {
            DecimalPlaces = MarkupGroupModel.GraphicsModel.DecimalPlaces;
        }

        public virtual void UpdateDecimalPlaces(int decimalPlaces) { }

        public virtual void UpdateDisplayUnits(bool displayUnits) { }

        #endregion

        #region Internal

        protected override MarkupTextModel CreateMarkupNoteText(MarkupGraphicsModel markupGraphicsModel, GraphicsView graphicsView, IconModel iconModel = null, bool setDepthRange = true)
        {
            // A non-global relative system adds a triad icon and forces the depth range on.
            // Otherwise the caller's icon and setting are passed through.
            if (_relativeCoordinateSystem != null && !ReferenceEquals(_relativeCoordinateSystem, MarkupGroupModel.GraphicsModel.MarkupsModel.CoordinateSystemsModel.GlobalCoordinates))
            {
                return base.CreateMarkupNoteText(markupGraphicsModel, graphicsView, new TriadIconModel(), true);
            }
            return base.CreateMarkupNoteText(markupGraphicsModel, graphicsView, iconModel);
        }

        private void OnRelativeCoordinateSystemChanged(CoordinateSystemModel oldValue, CoordinateSystemModel value)
        {
            // Icons change only on a switch away from or onto the global system. Switching between
            // null and a non-global system, or between two non-global systems, leaves existing
            // icons as they are.
            if (ReferenceEquals(oldValue, MarkupGroupModel.GraphicsModel.MarkupsModel.CoordinateSystemsModel.GlobalCoordinates))
            {
                SetIconModelToMarkupTextModels(true);
            }
            else if (ReferenceEquals(value, MarkupGroupModel.GraphicsModel.MarkupsModel.CoordinateSystemsModel.GlobalCoordinates))
            {
                SetIconModelToMarkupTextModels(false);
            }
            OnRelativeCoordinateSystemChanged();
        }

        private void SetIconModelToMarkupTextModels(bool useTriadIconModel)
        {
            foreach (var item in MarkupGraphicsModels)
            {
                if (item.NoteTextModel != null)
                {
                    // Note text models that are null are skipped. Each one that exists gets its
                    // own new triad icon instance.
                    item.NoteTextModel.IconModel = useTriadIconModel ? new TriadIconModel() : null;
                }
            }
        }

        protected virtual void OnRelativeCoordinateSystemChanged()
        {
            UpdateName();
            RedrawTextBox();
        }

        /// <summary>
        /// Lets other code rerun the name and text refresh without changing the relative system
        /// reference.
        /// </summary>
        public void NotifyOfRelativeCoordinateSystemChanged()
        {
            OnRelativeCoordinateSystemChanged();
        }

        protected virtual void UpdateParameters() { }

        protected virtual void UpdateGraphicsModels() { }

        public override void Initialize()
        {
            // Parameters are computed before base initialization runs.
            UpdateParameters();
            base.Initialize();
        }

        private void UpdateRelativeCoordinateSystemForData()
        {
            // Null and the global system are both stored as null, so the global system is saved as
            // the absence of a relative system.
            if (_relativeCoordinateSystem == null || ReferenceEquals(_relativeCoordinateSystem, MarkupGroupModel.GraphicsModel.MarkupsModel.CoordinateSystemsModel.GlobalCoordinates))
            {
                _dimensionData.RelativeCoordinateSystem = null;
            }
            else
            {
                _dimensionData.RelativeCoordinateSystem = _relativeCoordinateSystem.GUID.ToString();
            }
        }

        protected DimensionModel(MarkupType markupType, GraphicsModel graphicsModel, DimensionData dimensionData,
            bool canBeRelativeToCoordinateSystem = false, CoordinateSystemModel relativeCoordinateSystem = null)
            : base(markupType, graphicsModel.MarkupsModel.DimensionsModel, dimensionData, HPS.Coordinate.Space.World)
        {
            _dimensionData = dimensionData;
            _canBeRelativeToCoordinateSystem = canBeRelativeToCoordinateSystem;
            // The constructor sets the field directly and bypasses the property setter, so neither
            // the data sync nor the icon switch runs here.
            _relativeCoordinateSystem = relativeCoordinateSystem;
        }

        public override void AddToGraphicsModel(GraphicsModel graphicsModel)
        {
            // The markup is added to the dimensions group of the model passed in.
            graphicsModel.MarkupsModel.DimensionsModel.AddMarkupModel(this);
        }

        public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
        {
            (markupData as DimensionData).Initialize(graphicsModel.DecimalPlaces);
            MarkupTextModel.InitializeDefaultMarkupData(markupData, graphicsModel);
        }

        #endregion
    }
}
