/*
 * Base for ribbon item view models. It stores the id, header, tooltip, icons, enabled flag, key
 * tip, size, command and parameter. Each setter goes through NotifyOfPropertyChanged, which raises
 * PropertyChanged only when the value really changes. Subclasses add their own properties with the
 * same helper and override IsLeaf to state whether they hold child items.
 */
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
	public abstract class RibbonElement : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// RibbonElementSize
		/// 定义 RibbonElement 的大小枚举类型，可根据元素的作用方式设置不同大小
		/// </summary>
        public enum RibbonElementSize
        {
            Large,
            Middle,
            Small
        }
        /// <summary>
        /// Values go through the property setters, but a new instance has no subscribers yet, so no
        /// listener sees these notifications.
        /// </summary>
        protected RibbonElement(string id, string header, ICommand command = null, object commandParameter = null, string toolTip = null)
        {
            Id = id;
            Header = header;
            Command = command;
            CommandParameter = commandParameter;
            ToolTip = toolTip;
        }
        public string Id
        {
            get => _id;
            set => NotifyOfPropertyChanged(ref _id, value);
        }

        public string Header
        {
            get => _header;
            set => NotifyOfPropertyChanged(ref _header, value);
        }

        public string ToolTip
        {
            get => _toolTip;
            set => NotifyOfPropertyChanged(ref _toolTip, value);
        }

        public ImageSource Icon
        {
            get => _icon;
            set => NotifyOfPropertyChanged(ref _icon, value);
        }

        public ImageSource LargeIcon
        {
            get => _largeIcon;
            set => NotifyOfPropertyChanged(ref _largeIcon, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => NotifyOfPropertyChanged(ref _isEnabled, value);
        }

        public string KeyTip
        {
            get => _keyTip;
            set => NotifyOfPropertyChanged(ref _keyTip, value);
        }

        public RibbonElementSize Size
        {
            get => _size;
            set => NotifyOfPropertyChanged(ref _size, value);
        }

        public ICommand Command
        {
            get => _command;
            set => NotifyOfPropertyChanged(ref _command, value);
        }

        public object CommandParameter
        {
            get => _commandParameter;
            set => NotifyOfPropertyChanged(ref _commandParameter, value);
        }

        /// <summary>
        /// Elements without children return true; the combo box, drop-down, gallery and split
        /// button return false.
        /// </summary>
        protected virtual bool IsLeaf => true;

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 更新属性并激活更改通知
        /// </summary>
        /// <param name="field">要改变的字段的内存地址</param>
        /// <param name="value">将设置字段的值</param>
        /// <param name="propertyName">属性名称</param>
        protected bool NotifyOfPropertyChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // The static object.Equals copes with null on either side, e.g. setting Header to
            // "Open" twice raises only one notification.
            if (Equals(field, value))
                return false;
            field = value;
            // CallerMemberName fills in the calling setter's name, such as "Header", so setters
            // need not pass it.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // The result tells the caller whether the field changed, for any follow-up work.
            return true;
        }

        #endregion

        private string _id;
        private string _header;
        private string _toolTip;
        private ImageSource _icon;

        private ImageSource _largeIcon;

        /// <summary>
        /// 指示相关联的RibbonElement是否在Ribbon上启用。
        /// </summary>
        private bool _isEnabled = true;
        private string _keyTip;
        /// <summary>
        /// New elements start at Middle size.
        /// </summary>
        private RibbonElementSize _size = RibbonElementSize.Middle;

        private ICommand _command = null;

        private object _commandParameter = null;

    }
}
