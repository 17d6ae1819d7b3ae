// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: the Message.Attach attached property the views use to call view model actions on
// an element's events, in the short syntax "[Event Name] = [Action Method(arg, ...)]", several
// separated by ';'. An argument is $eventArgs, $dataContext, $source, $this, $view,
// $executionContext, a 'quoted' or plain literal, or the name of an element whose value is passed
// (either followed by .Property to pass that property instead).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        private static readonly Regex TriggerPattern = new Regex(
            @"^\s*\[\s*Event\s+(?<event>\w+)\s*\]\s*=\s*\[\s*Action\s+(?<method>\w+)\s*(\((?<args>.*)\))?\s*\]\s*$",
            RegexOptions.Singleline);

        public static string GetAttach(DependencyObject d) => (string)d.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject d, string value) => d.SetValue(AttachProperty, value);

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null || !(d is FrameworkElement element))
            {
                return;
            }

            foreach (string text in Split((string)e.NewValue, ';'))
            {
                Match match = TriggerPattern.Match(text);
                if (!match.Success)
                {
                    System.Diagnostics.Trace.TraceError("Message.Attach: cannot read \"{0}\".", text);
                    continue;
                }

                EventInfo eventInfo = element.GetType().GetEvent(match.Groups["event"].Value);
                if (eventInfo == null)
                {
                    System.Diagnostics.Trace.TraceError("Message.Attach: {0} has no event {1}.", element.GetType().Name, match.Groups["event"].Value);
                    continue;
                }

                var action = new ActionMessage(element, match.Groups["method"].Value, match.Groups["args"].Success ? Split(match.Groups["args"].Value, ',').ToList() : new List<string>());
                MethodInfo handler = typeof(ActionMessage).GetMethod(nameof(ActionMessage.OnEvent));
                eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, action, handler));
            }
        }

        /// <summary>Splits on the separator outside quotes and parentheses; empty parts are dropped.</summary>
        private static IEnumerable<string> Split(string text, char separator)
        {
            int depth = 0;
            bool quoted = false;
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : separator;
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                else if (!quoted && c == '(')
                {
                    depth++;
                }
                else if (!quoted && c == ')')
                {
                    depth--;
                }
                else if (!quoted && depth == 0 && c == separator)
                {
                    string part = text.Substring(start, i - start).Trim();
                    if (part.Length > 0)
                    {
                        yield return part;
                    }

                    start = i + 1;
                }
            }
        }

        /// <summary>One event-to-action link of an element.</summary>
        private sealed class ActionMessage
        {
            private readonly FrameworkElement _element;
            private readonly string _methodName;
            private readonly List<string> _arguments;

            public ActionMessage(FrameworkElement element, string methodName, List<string> arguments)
            {
                _element = element;
                _methodName = methodName;
                _arguments = arguments;
            }

            /// <summary>
            /// The target is the first data context, from the element up, that has the method (as
            /// for a named element, the bound view model; an item's own data context comes first).
            /// </summary>
            public void OnEvent(object sender, EventArgs e)
            {
                var context = new ActionExecutionContext { Source = _element };
                object[] values = _arguments.Select(a => ArgumentValue(a, context, e)).ToArray();
                for (DependencyObject current = _element; current != null; current = Parent(current))
                {
                    object target = (current as FrameworkElement)?.DataContext;
                    if (target == null)
                    {
                        continue;
                    }

                    foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                        .Where(m => m.Name == _methodName && !m.IsSpecialName && m.GetParameters().Length == values.Length))
                    {
                        object[] arguments = Coerce(method.GetParameters(), values);
                        if (arguments != null)
                        {
                            Invoke(method, target, arguments);
                            return;
                        }
                    }
                }

                System.Diagnostics.Trace.TraceError("Message.Attach: no target found for {0}.", _methodName);
            }

            private static DependencyObject Parent(DependencyObject current)
            {
                // A context menu's items reach the view through the element the menu opened on.
                DependencyObject parent = (current as ContextMenu)?.PlacementTarget ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null);
                return parent ?? LogicalTreeHelper.GetParent(current);
            }

            /// <summary>The view the element belongs to: the nearest user control or window around it.</summary>
            private DependencyObject View()
            {
                for (DependencyObject current = _element; current != null; current = Parent(current))
                {
                    if (current is UserControl || current is Window)
                    {
                        return current;
                    }
                }

                return _element;
            }

            private object ArgumentValue(string argument, ActionExecutionContext context, EventArgs e)
            {
                // "$eventArgs.NewValue" or "ElementName.Property" reads a property of the value or element.
                int dot = argument.IndexOf('.');
                if (dot > 0 && (argument[0] == '$' || _element.FindName(argument.Substring(0, dot)) != null))
                {
                    object value = argument[0] == '$' ? ArgumentValue(argument.Substring(0, dot), context, e) : _element.FindName(argument.Substring(0, dot));
                    foreach (string name in argument.Substring(dot + 1).Split('.'))
                    {
                        value = value?.GetType().GetProperty(name)?.GetValue(value);
                    }

                    return value;
                }

                switch (argument.ToLowerInvariant())
                {
                    case "$eventargs":
                        return e;
                    case "$datacontext":
                        return _element.DataContext;
                    case "$source":
                    case "$this":
                        return _element;
                    case "$view":
                        return View();
                    case "$executioncontext":
                        return context;
                }

                if (argument.Length >= 2 && argument[0] == '\'' && argument[argument.Length - 1] == '\'')
                {
                    return argument.Substring(1, argument.Length - 2);
                }

                if (_element.FindName(argument) is FrameworkElement named)
                {
                    DependencyProperty property = ViewModelBinder.ConventionProperty(named);
                    return property == null ? named : named.GetValue(property);
                }

                return argument;
            }

            /// <summary>The values as the parameters take them, or null when one doesn't fit.</summary>
            private static object[] Coerce(ParameterInfo[] parameters, object[] values)
            {
                var arguments = new object[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    object value = values[i];
                    if (value == null ? !type.IsValueType : type.IsInstanceOfType(value))
                    {
                        arguments[i] = value;
                        continue;
                    }

                    TypeConverter converter = TypeDescriptor.GetConverter(type);
                    if (value is string text && converter.CanConvertFrom(typeof(string)))
                    {
                        try
                        {
                            arguments[i] = converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
                            continue;
                        }
                        catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex.InnerException is FormatException)
                        {
                        }
                    }

                    return null;
                }

                return arguments;
            }

            private static void Invoke(MethodInfo method, object target, object[] arguments)
            {
                object result = method.Invoke(method.IsStatic ? null : target, arguments);
                if (result is Task task)
                {
                    // As with the name conventions, a failed task is logged rather than rethrown.
                    task.ContinueWith(t => System.Diagnostics.Trace.TraceError("{0} failed: {1}", method.Name, t.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted);
                }
            }
        }
    }
}
