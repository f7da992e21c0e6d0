// Stand-in for the report engine's shared parameter types (CrystalDecisions.Shared): parameter
// fields, their current and default values and the enums the programs read by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CrystalDecisions.Shared
{
    public enum DiscreteOrRangeKind
    {
        DiscreteValue,
        RangeValue,
        DiscreteAndRangeValue
    }

    /// <summary>Flags: ToString gives "InUse, ShowOnPanel" for a shown prompt in use.</summary>
    [Flags]
    public enum ParameterFieldUsage2
    {
        NotInUse = 0,
        InUse = 1,
        ShowOnPanel = 2
    }

    public enum ParameterType
    {
        ReportParameter,
        StoreProcedureParameter,
        QueryParameter
    }

    public enum FieldValueType
    {
        StringField,
        BooleanField,
        CurrencyField,
        DateField,
        DateTimeField,
        NumberField,
        TimeField
    }

    public abstract class ParameterValue
    {
        public abstract DiscreteOrRangeKind Kind { get; }

        internal static string Format(object value)
        {
            if (value == null)
            {
                return "(null)";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class ParameterDiscreteValue : ParameterValue
    {
        public object Value { get; set; }

        public override DiscreteOrRangeKind Kind => DiscreteOrRangeKind.DiscreteValue;

        public override string ToString()
        {
            return Format(Value);
        }
    }

    public class ParameterRangeValue : ParameterValue
    {
        public object StartValue { get; set; }

        public object EndValue { get; set; }

        public override DiscreteOrRangeKind Kind => DiscreteOrRangeKind.RangeValue;

        public override string ToString()
        {
            return Format(StartValue) + " .. " + Format(EndValue);
        }
    }

    public class ParameterValues : IEnumerable
    {
        private readonly List<ParameterValue> values = new List<ParameterValue>();
        private bool isNoValue;

        public int Count => values.Count;

        public ParameterValue this[int index] => values[index];

        /// <summary>Setting it to true empties the values: the prompt is answered with "no value".</summary>
        public bool IsNoValue
        {
            get { return isNoValue; }
            set
            {
                isNoValue = value;
                if (value)
                {
                    values.Clear();
                }
            }
        }

        public void Add(ParameterValue value)
        {
            values.Add(value);
            isNoValue = false;
        }

        internal void Clear()
        {
            values.Clear();
            isNoValue = false;
        }

        public IEnumerator GetEnumerator()
        {
            return values.GetEnumerator();
        }

        public override string ToString()
        {
            return isNoValue || values.Count == 0 ? "(no value)" : string.Join(", ", values.Select(v => v.ToString()));
        }
    }

    public class ParameterField
    {
        public string Name { get; internal set; }

        public ParameterValues CurrentValues { get; } = new ParameterValues();

        // What the definition file says of the prompt; ParameterFieldDefinition shows it.
        internal string ReportName = "";
        internal ParameterValues DefaultValues = new ParameterValues();
        internal DiscreteOrRangeKind Kind;
        internal FieldValueType ValueType;
        internal ParameterType Source;
        internal ParameterFieldUsage2 Usage = ParameterFieldUsage2.InUse | ParameterFieldUsage2.ShowOnPanel;
        internal bool Optional;
        internal bool Multiple;
        internal bool AllowEditingDefault;
        internal bool Linked;
        internal string EditMask;
        internal object MinimumValue;
        internal object MaximumValue;

        /// <summary>
        /// Replaces the current values: null clears them, an array gives one value per element, a
        /// ParameterValue is taken as it is and anything else becomes a discrete value.
        /// </summary>
        internal void SetCurrentValue(object value)
        {
            CurrentValues.Clear();
            if (value == null)
            {
                return;
            }
            IEnumerable items = value is Array ? (IEnumerable)value : new[] { value };
            foreach (object item in items)
            {
                CurrentValues.Add(item as ParameterValue ?? new ParameterDiscreteValue { Value = item });
            }
        }
    }

    public class ParameterFields : IEnumerable
    {
        private readonly List<ParameterField> fields = new List<ParameterField>();

        public int Count => fields.Count;

        public ParameterField this[int index] => fields[index];

        /// <summary>A main report's subreport fields, which its name lookup also reaches, as the engine's does.</summary>
        internal IEnumerable<ParameterField> SubreportFields = Enumerable.Empty<ParameterField>();

        /// <summary>The field of that name; an unknown name throws, as the engine does.</summary>
        public ParameterField this[string name]
        {
            get
            {
                ParameterField field = fields.Concat(SubreportFields).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                {
                    throw new ArgumentException("Invalid parameter field name: " + name);
                }
                return field;
            }
        }

        internal void Add(ParameterField field)
        {
            fields.Add(field);
        }

        public IEnumerator GetEnumerator()
        {
            return fields.GetEnumerator();
        }
    }
}
