// Stand-in for the HMI runtime's kernel types (namespaces Kernel...): the runtime
// that loads screen logic can't be had, so these keep the runtime tags that were
// created, look them up by name, and record the service clients asked to run.
using System.Collections.Generic;
using System.Linq;
using Kernel.Tag.ValueTypes;

namespace Kernel.Tag
{
    public delegate void ScreenTagChangingHandler(string screenTag);

    public delegate void ScreenTagChangedHandler(string screenTag);

    // A screen tag's binding to a runtime tag; creating one with a path creates that runtime tag.
    public class ScriptTagWrapper
    {
        public static readonly ScriptTagWrapper Default = new ScriptTagWrapper();

        private readonly ITagProperty[] m_Properties = new ITagProperty[1];

        private ScriptTagWrapper()
        {
        }

        public ScriptTagWrapper(string name, object value)
        {
            _Name = name;
            m_Properties[0] = new TagProperty(name + "." + ScreenTagItem.ValueProperty, value);
            ScreenTagItem.Add(this);
        }

        public string _Name { get; private set; }

        public object Value
        {
            get { return m_Properties[0] == null ? null : m_Properties[0].Value; }
        }

        public ITagProperty GetSubscribedProperty(int index)
        {
            return m_Properties[index];
        }
    }

    public static class ScreenTagItem
    {
        public const string ValueProperty = "Value";

        private static readonly Dictionary<string, ScriptTagWrapper> s_Tags = new Dictionary<string, ScriptTagWrapper>();

        internal static void Add(ScriptTagWrapper tag)
        {
            s_Tags[tag._Name.Split('/').Last()] = tag;
        }

        // "Tag" or "Tag.Property", where Tag is the last segment of a runtime tag's path.
        public static object NormalizeRuntimeCall(string expression)
        {
            string[] parts = expression.Split('.', 2);
            ScriptTagWrapper tag;
            if (!s_Tags.TryGetValue(parts[0], out tag) || (parts.Length > 1 && parts[1] != ValueProperty))
            {
                return null;
            }

            return tag.Value;
        }
    }
}

namespace Kernel.Tag.ValueTypes
{
    public interface ITagProperty
    {
        string Name { get; }

        object Value { get; }
    }

    public class TagProperty : ITagProperty
    {
        public TagProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}

namespace Kernel.AppClient
{
    public static class RunServiceClientHelper
    {
        // The names of the service clients asked to run, in order.
        public static readonly List<string> RunNames = new List<string>();

        public static void RunServiceClient(string name)
        {
            RunNames.Add(name);
        }
    }
}

namespace Kernel.Logic
{
    // The logical unit that starts a screen's logic.
    public interface ILogicalUnit
    {
    }
}
