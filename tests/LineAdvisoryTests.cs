using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel.AppClient;
using Kernel.Tag;
using Kernel.Tag.ValueTypes;
using SmartView.CustomLogic;
using Xunit;

namespace LineAdvisoryTests
{
    // The stand-ins keep their runtime tags and service client runs in static state,
    // so these tests stay in one class, which xunit runs one test at a time.
    public class LineAdvisoryTests
    {
        /// <summary>
        /// These are the screen tags the screen knows; sText5 stands for a name it does not know.
        /// </summary>
        private static readonly string[] s_ScreenTags = { "sText2", "sText3", "sText4", "iIcon1", "iIcon2", "iBack" };

        /// <summary>
        /// xunit builds a new class instance per test, so each test gets objects that have not been
        /// disposed.
        /// </summary>
        private readonly ScriptObject[] m_Objects = new[] { "Rectangle1", "Image1", "Image2", "Label2", "Label3", "Label4" }
            .Select(name => new ScriptObject(name)).ToArray();
        private readonly IDocumentLogic m_Logic = new LineAdvisory();
        private readonly List<string> m_Events = new List<string>();

        public LineAdvisoryTests()
        {
            m_Logic.Document = new GDocumentWrapper(new GWindow(), m_Objects);
        }

        private void Bind(string screenTag, object value)
        {
            // The path ends in the screen tag's name, so value lookups by that name reach this
            // runtime tag.
            m_Logic.setScreenTag(screenTag, new ScriptTagWrapper("Line1/Advisory/" + screenTag, value));
        }

        [Fact]
        public void DisposeDisposesTheGraphicObjectsTakenFromTheDocument()
        {
            Assert.DoesNotContain(m_Objects, o => o.IsDisposed);
            ((IDisposable)m_Logic).Dispose();
            Assert.All(m_Objects, o => Assert.True(o.IsDisposed));
        }

        [Fact]
        public void BindingAScreenTagRaisesChangingThenChangedOnce()
        {
            m_Logic.RegisterOnScreenTagChanging(name => m_Events.Add("Changing " + name));
            m_Logic.RegisterOnScreenTagChanged(name => m_Events.Add("Changed " + name));
            // Each tag is first bound under its upper-case name and then again through Bind. The
            // test expects lookup to ignore case, the first binding to stay, and events to carry
            // the screen's own casing once per tag.
            foreach (string screenTag in s_ScreenTags)
            {
                ScriptTagWrapper tag = new ScriptTagWrapper("Line1/Advisory/" + screenTag, 1);
                m_Logic.setScreenTag(screenTag.ToUpper(), tag);
                Bind(screenTag, 2);
                Assert.Same(tag, m_Logic.getScreenTag(screenTag.ToLower()));
            }
            // Binding an unknown screen tag is expected to leave it unbound and raise no event.
            Bind("sText5", 1);

            Assert.Null(m_Logic.getScreenTag("sText5"));
            Assert.Equal(s_ScreenTags.SelectMany(name => new[] { "Changing " + name, "Changed " + name }), m_Events);
        }

        [Fact]
        public void AHandlerRegisteredTwiceIsCalledOnceUntilUnregistered()
        {
            // The delegates are held in variables so the same instances can be unregistered.
            ScreenTagChangingHandler changing = name => m_Events.Add("Changing " + name);
            ScreenTagChangedHandler changed = name => m_Events.Add("Changed " + name);
            m_Logic.RegisterOnScreenTagChanging(changing);
            m_Logic.RegisterOnScreenTagChanging(changing);
            m_Logic.RegisterOnScreenTagChanged(changed);
            m_Logic.RegisterOnScreenTagChanged(changed);
            Bind("sText2", 1);
            m_Logic.UnregisterOnScreenTagChanging(changing);
            m_Logic.UnregisterOnScreenTagChanged(changed);
            Bind("sText3", 1);

            // Both handlers were registered twice but are expected to fire once, and after a
            // single unregister the sText3 binding raises nothing.
            Assert.Equal(new[] { "Changing sText2", "Changed sText2" }, m_Events);
        }

        [Fact]
        public void ScreenTagValueIsTheBoundTagsValue()
        {
            Bind("sText2", "Pump 3 tripped");

            Assert.Equal("Pump 3 tripped", m_Logic.getScreenTagValue("#sText2"));
            Assert.Equal("Pump 3 tripped", m_Logic.getScreenTagValue("sText2.Value"));
            // Only the Value property resolves, and any other property gives null.
            Assert.Null(m_Logic.getScreenTagValue("sText2.Quality"));
            Assert.Null(m_Logic.getScreenTagValue("#sText3"));
            Assert.Null(m_Logic.getScreenTagValue("#sText5"));
        }

        [Fact]
        public void EachAnimationGivesItsScreenTagsValueAndSubscribesToIt()
        {
            foreach (string screenTag in s_ScreenTags)
            {
                // Each tag's value is its own name, so an animation's result names the screen tag
                // it read.
                Bind(screenTag, screenTag);
            }
            Type type = m_Logic.GetType();
            List<string> values = new List<string>();
            foreach (MethodInfo func in type.GetMethods().Where(m => m.Name.StartsWith("Func____")))
            {
                string id = func.Name.Substring("Func____".Length);
                string value = (string)func.Invoke(m_Logic, new[] { type.GetMethod("GetTags" + id).Invoke(m_Logic, null) });
                ITagProperty[] screenTags = (ITagProperty[])type.GetMethod("GetScreenTags" + id).Invoke(m_Logic, null);
                // The subscribed property must be the very instance held by that screen tag's
                // binding.
                Assert.Same(m_Logic.getScreenTag(value).GetSubscribedProperty(0), Assert.Single(screenTags));
                values.Add(value);
            }

            // Both lists are sorted because GetMethods returns methods in no fixed order; one
            // animation per screen tag is expected.
            Assert.Equal(s_ScreenTags.OrderBy(name => name), values.OrderBy(name => name));
        }

        [Fact]
        public void StartupRunsTheStartupServiceClient()
        {
            // RunNames is static and shared across tests, so it is cleared first.
            RunServiceClientHelper.RunNames.Clear();
            m_Logic.Startup(null);

            Assert.Equal(new[] { "Startup" }, RunServiceClientHelper.RunNames);
        }
    }
}
