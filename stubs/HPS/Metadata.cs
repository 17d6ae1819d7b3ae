// Stand-in for the HOOPS Visualize renderer (HPS): component metadata (a name with a typed value, read through
// the typed wrappers) and the information, warning, error and import-status events the renderer raises.
using System;

namespace HPS
{
    public partial class Metadata : Object
    {
        internal string name;
        internal object value;
        public Metadata() { }
        public Metadata(Metadata in_that) { CopyFrom(in_that); }
        public Metadata(string in_name, object in_value) { name = in_name; value = in_value; }
        internal override void CopyFrom(Object other) { if (other is Metadata m) { name = m.name; value = m.value; } }
        public override bool Empty() => value == null;
        public string GetName() => name ?? string.Empty;
        public override Type ObjectType()
        {
            switch (value)
            {
                case string _: return HPS.Type.StringMetadata;
                case int _: case long _: return HPS.Type.IntegerMetadata;
                case uint _: case ulong _: return HPS.Type.UnsignedIntegerMetadata;
                case double _: case float _: return HPS.Type.DoubleMetadata;
                case DateTime _: return HPS.Type.TimeMetadata;
                default: return HPS.Type.None;
            }
        }
    }

    public partial class StringMetadata : Metadata
    {
        public StringMetadata(Metadata in_that) : base(in_that) { }
        public StringMetadata(string in_name, string in_value) : base(in_name, in_value) { }
        public string GetValue() => value as string;
    }

    public partial class IntegerMetadata : Metadata
    {
        public IntegerMetadata(Metadata in_that) : base(in_that) { }
        public int GetValue() => Convert.ToInt32(value);
    }

    public partial class UnsignedIntegerMetadata : Metadata
    {
        public UnsignedIntegerMetadata(Metadata in_that) : base(in_that) { }
        public uint GetValue() => Convert.ToUInt32(value);
    }

    public partial class DoubleMetadata : Metadata
    {
        public DoubleMetadata(Metadata in_that) : base(in_that) { }
        public double GetValue() => Convert.ToDouble(value);
    }

    public partial class TimeMetadata : Metadata
    {
        public TimeMetadata(Metadata in_that) : base(in_that) { }
        public DateTime GetValue() => value is DateTime t ? t : default;
    }

    /// <summary>A message the renderer reports: its code and text.</summary>
    public abstract partial class MessageEvent : Event
    {
        public ulong code;
        public string message;
        protected MessageEvent(string in_message, ulong in_code) { message = in_message; code = in_code; }
        protected MessageEvent(Event in_event) : this((in_event as MessageEvent)?.message ?? string.Empty, (in_event as MessageEvent)?.code ?? 0) { }
    }

    public partial class InformationEvent : MessageEvent
    {
        public InformationEvent(string in_message, ulong in_code) : base(in_message, in_code) { }
        public InformationEvent(Event in_event) : base(in_event) { }
    }

    public partial class WarningEvent : MessageEvent
    {
        public WarningEvent(Event in_event) : base(in_event) { }
    }

    public partial class ErrorEvent : MessageEvent
    {
        public ErrorEvent(Event in_event) : base(in_event) { }
    }

    /// <summary>What an import is doing now (the file being read).</summary>
    public partial class ImportStatusEvent : Event
    {
        public string import_status_message;
        public ImportStatusEvent(Event in_event) { import_status_message = (in_event as ImportStatusEvent)?.import_status_message ?? string.Empty; }
    }
}
