// Stand-in for the Mixpanel analytics SDK (mixpanel.Value, mixpanel.detail.Value): a property value, or a set of named ones.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace mixpanel
{
    public class Value
    {
        private readonly object scalar;
        private readonly Dictionary<string, detail.Value> properties = new Dictionary<string, detail.Value>();

        public Value()
        {
        }

        public Value(string value) { scalar = value; }
        public Value(int value) { scalar = value; }
        public Value(float value) { scalar = value; }
        public Value(double value) { scalar = value; }
        public Value(bool value) { scalar = value; }

        public detail.Value this[string key]
        {
            get => properties[key];
            set => properties[key] = value;
        }

        public override string ToString()
        {
            return properties.Count == 0 && scalar != null
                ? JsonConvert.SerializeObject(scalar)
                : JsonConvert.SerializeObject(properties.ToDictionary(p => p.Key, p => p.Value.value));
        }
    }
}

namespace mixpanel.detail
{
    public class Value
    {
        internal readonly object value;

        public Value(string value) { this.value = value; }
        public Value(int value) { this.value = value; }
        public Value(float value) { this.value = value; }
        public Value(double value) { this.value = value; }
        public Value(bool value) { this.value = value; }

        public static implicit operator Value(int value) => new Value(value);

        public override string ToString() => JsonConvert.SerializeObject(value);
    }
}
