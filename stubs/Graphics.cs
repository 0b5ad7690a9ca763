// Stand-in for the HMI runtime's graphics types (namespaces Graphics...): the runtime
// that loads screen logic can't be had, so these hold a screen's window and graphic
// objects as the runtime hands them in, and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Graphics.Objects.ScriptObjects;
using Kernel.Logic;
using Kernel.Tag;

namespace Graphics
{
    public interface IDocumentLogic
    {
        IGDocumentWrapper Document { set; }

        void setScreenTag(string varName, ScriptTagWrapper tag);

        ScriptTagWrapper getScreenTag(string varName);

        object getScreenTagValue(string screenTagExpr);

        void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler);

        void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler);

        void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler);

        void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler);

        void Startup(ILogicalUnit sender);
    }

    public interface IGDocumentWrapper
    {
        IGWindow getWindow();

        object getScriptGraphicObjectByName(string name);
    }

    public interface IGWindow
    {
        double Width { get; set; }

        double Height { get; set; }

        double Left { get; set; }

        double Top { get; set; }

        string Title { get; set; }

        void Maximize();

        void Minimize();

        void Restore();

        void Close();

        void Print(string title);
    }

    // A screen document: its window and its graphic objects by name.
    public class GDocumentWrapper : IGDocumentWrapper
    {
        private readonly IGWindow m_oWindow;
        private readonly Dictionary<string, ScriptObject> m_Objects;

        public GDocumentWrapper(IGWindow window, params ScriptObject[] objects)
        {
            m_oWindow = window;
            m_Objects = objects.ToDictionary(o => o.Name);
        }

        public IGWindow getWindow()
        {
            return m_oWindow;
        }

        public object getScriptGraphicObjectByName(string name)
        {
            return m_Objects.GetValueOrDefault(name);
        }
    }

    // A window with its size, place and title; there is no screen to show it on,
    // so the window commands do nothing.
    public class GWindow : IGWindow
    {
        public double Width { get; set; }

        public double Height { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public string Title { get; set; }

        public void Maximize()
        {
        }

        public void Minimize()
        {
        }

        public void Restore()
        {
        }

        public void Close()
        {
        }

        public void Print(string title)
        {
        }
    }
}

namespace Graphics.Objects.ScriptObjects
{
    public interface IRectangle : IDisposable
    {
    }

    public interface IBitmap : IDisposable
    {
    }

    public interface ILabel : IDisposable
    {
    }

    // One graphic object of the screen, under its name; it stands for a rectangle,
    // a bitmap or a label alike.
    public class ScriptObject : IRectangle, IBitmap, ILabel
    {
        public ScriptObject(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
