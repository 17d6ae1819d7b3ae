// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: property change notification with expression-based names and UI-thread marshalling.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Caliburn.Micro
{
    /// <summary>A property-change source whose notifications can be switched off and raised for all properties.</summary>
    public interface INotifyPropertyChangedEx : INotifyPropertyChanged
    {
        bool IsNotifying { get; set; }

        void NotifyOfPropertyChange(string propertyName);

        void Refresh();
    }

    /// <summary>Raises PropertyChanged on the UI thread (inline when there is none).</summary>
    [DataContract]
    public class PropertyChangedBase : INotifyPropertyChangedEx
    {
        public PropertyChangedBase()
        {
            IsNotifying = true;
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public bool IsNotifying { get; set; }

        /// <summary>Raises a change notification with an empty name, which tells listeners that every property changed.</summary>
        public virtual void Refresh()
        {
            NotifyOfPropertyChange(string.Empty);
        }

        public virtual void NotifyOfPropertyChange([CallerMemberName] string propertyName = null)
        {
            if (IsNotifying && PropertyChanged != null)
            {
                Execute.OnUIThread(() => OnPropertyChanged(new PropertyChangedEventArgs(propertyName)));
            }
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(property.GetMemberInfo().Name);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }

    /// <summary>Helpers the stand-in uses to read names from expressions.</summary>
    public static class ExtensionMethods
    {
        /// <summary>The member an expression such as <c>() => Name</c> or <c>x => x.Name</c> names.</summary>
        public static MemberInfo GetMemberInfo(this Expression expression)
        {
            var lambda = (LambdaExpression)expression;
            MemberExpression memberExpression;
            if (lambda.Body is UnaryExpression unary)
            {
                memberExpression = (MemberExpression)unary.Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambda.Body;
            }

            return memberExpression.Member;
        }
    }
}
