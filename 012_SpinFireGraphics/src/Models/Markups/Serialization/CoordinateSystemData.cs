/*
 * A serializable record of one coordinate system: its name, GUID and 16-element modelling matrix
 * are stored as XML attributes, alongside the graphics model created from it. Names are kept
 * unique only after CreateCoordinateSystemModel has run; before that, the Name setter stores any
 * value. CreateCoordinateSystemModel picks the final name from the model's context, and Dispose
 * releases that model.
 */
using System;
using System.Xml.Serialization;
using SpinFire.Graphics.Factories;
using SpinFire.IO.Data.Markups;

namespace SpinFire.Graphics.Models.Markups.Serialization
{
    [XmlRoot("CoordinateSystem")]
    public class CoordinateSystemData : MarkupData, IDisposable
    {
        [XmlAttribute("Name")]
        public override string Name
        {
            get { return _name; }
            set 
            {
                // Checking needs the graphics model; until it exists, AssureUniqueName returns
                // without changing the value.
                AssureUniqueName(ref value, _name);
                _name = value;
            }
        }

        [XmlAttribute("GUID")]
        public Guid GUID { get; set; }

        [XmlAttribute("ModellingMatrixElements")]
        public float[] ModellingMatrixElements { get; set; }

        /// <summary>
        /// Read from the application's resources under the key CoordinateSystem, so it needs a
        /// running WPF application.
        /// </summary>
        public static string DefaultCoordinateSystemName { get { return System.Windows.Application.Current.TryFindResource("CoordinateSystem").ToString(); } }
        public override string DefaultName { get { return DefaultCoordinateSystemName; } }

        private CoordinateSystemModel m_CoordinateSystemGraphicsModel;

        private void SetDrawInNonUserView(bool drawInNonUserView)
        {
            DrawInNonUserView = drawInNonUserView;
        }

        /// <summary>
        /// The parameterless constructor sets an identity matrix, an empty GUID and drawing in
        /// non-user views; attributes read during XML deserialization overwrite these.
        /// </summary>
        public CoordinateSystemData()
        {
            GUID = Guid.Empty;
            _stayOnTop = false;
            SetDrawInNonUserView(true);
            ModellingMatrixElements = new float[] { 1, 0, 0, 0,
                                                    0, 1, 0, 0,
                                                    0, 0, 1, 0,
                                                    0, 0, 0, 1 };
        }

        public override void Initialize()
        {
            base.Initialize();

            // A new record gets a fresh GUID here, since the constructor leaves it empty.
            GUID = Guid.NewGuid();
            _stayOnTop = false;
        }

        public CoordinateSystemModel CreateCoordinateSystemModel(CoordinateSystemFactory coordinateSystemFactory)
        {
            m_CoordinateSystemGraphicsModel = new CoordinateSystemModel(coordinateSystemFactory);

            //if doesn't belong to UserViews and MarkupGroups
            if (m_CoordinateSystemGraphicsModel.MarkupGroupModel.Graphics3DModel.MarkupsModel == null)
            {
                // An unnamed system gets the default name with the group's counter; a given name
                // is made unique instead.
                if (string.IsNullOrEmpty(_name))
                    _name = FormatDefaultName(DefaultName, m_CoordinateSystemGraphicsModel.MarkupGroupModel.DefaultNameUsingCounter);
                else
                    _name = MarkupModel.GetUniqueName(m_CoordinateSystemGraphicsModel, _name);
            }
            else
                _name = MarkupModel.GetUniqueName(m_CoordinateSystemGraphicsModel, string.IsNullOrEmpty(_name) ? DefaultName : _name);

            return m_CoordinateSystemGraphicsModel;
        }
        /// <summary>
        /// CreateCoordinateSystemModel writes this directly, bypassing the checks in the Name
        /// setter.
        /// </summary>
        protected string _name;
        /// <summary>
        /// For an empty value, it keeps the old name, or takes a unique default when there is no
        /// old name. For a name already in use, it keeps the old name, or makes the new one unique
        /// through GetUniqueName when there is none. Example: renaming to a taken name leaves the
        /// current name unchanged.
        /// </summary>
        private void AssureUniqueName(ref string value, string oldValue)
        {
            if (m_CoordinateSystemGraphicsModel == null)
                return;
            if (string.IsNullOrEmpty(value))
            {
                value = string.IsNullOrEmpty(oldValue)
                    ? MarkupModel.GetUniqueName(m_CoordinateSystemGraphicsModel, DefaultName)
                    : oldValue;
                return;
            }
            if (MarkupModel.IsNameAlreadyUsed(m_CoordinateSystemGraphicsModel, value))
                value = string.IsNullOrEmpty(oldValue) ? MarkupModel.GetUniqueName(m_CoordinateSystemGraphicsModel, value) : oldValue;
        }

        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Repeated calls do nothing. The graphics model is disposed only through Dispose(), never
        /// from the finalizer, which passes false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (m_CoordinateSystemGraphicsModel != null)
                {
                    m_CoordinateSystemGraphicsModel.Dispose();
                }
            }

            _disposed = true;
        }

        ~CoordinateSystemData()
        {
            Dispose(false);
        }
    }
}
