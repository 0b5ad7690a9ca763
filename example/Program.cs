// Does the HMI runtime's part for the LineAdvisory screen: each argument binds a
// screen tag to a runtime tag, as screenTag=tagPath=value.
using System;
using System.Linq;
using System.Reflection;
using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel.AppClient;
using Kernel.Tag;
using Kernel.Tag.ValueTypes;
using SmartView.CustomLogic;

// The six graphic objects are kept in an array so that, after disposal, the last line can report
// which of them the logic disposed.
ScriptObject[] objects = new[] { "Rectangle1", "Image1", "Image2", "Label2", "Label3", "Label4" }
    .Select(name => new ScriptObject(name)).ToArray();
IDocumentLogic logic = new LineAdvisory();
logic.Document = new GDocumentWrapper(new GWindow { Title = "LineAdvisory" }, objects);
logic.RegisterOnScreenTagChanging(screenTag => Console.WriteLine("changing: " + screenTag));
logic.RegisterOnScreenTagChanged(screenTag => Console.WriteLine("changed: " + screenTag));

foreach (string arg in args)
{
    // A split count of 3 keeps any further '=' inside the value, so
    // "sText2=Line1/Advisory/sText2=a=b" binds sText2 to path Line1/Advisory/sText2 with the
    // string value "a=b"; an argument with fewer than two '=' throws at parts[1] or parts[2].
    string[] parts = arg.Split('=', 3);
    logic.setScreenTag(parts[0], new ScriptTagWrapper(parts[1], parts[2]));
}

Type type = logic.GetType();
// Each Func____<id> method is called with what GetTags<id> returns, and its screen tags come from
// GetScreenTags<id>, so every such method needs both partners or the reflected call fails.
foreach (MethodInfo func in type.GetMethods().Where(m => m.Name.StartsWith("Func____")))
{
    string id = func.Name.Substring("Func____".Length);
    object value = func.Invoke(logic, new[] { type.GetMethod("GetTags" + id).Invoke(logic, null) });
    // Only the first screen tag property is printed, and a null one counts as unbound.
    ITagProperty property = ((ITagProperty[])type.GetMethod("GetScreenTags" + id).Invoke(logic, null))[0];
    Console.WriteLine("animation " + id + ": " + (property == null ? "unbound" : property.Name) + " = " + value);
}

foreach (string arg in args)
{
    // Without a split count, the first segment is the screen tag, which gets a '#' prefix to ask
    // for its value.
    string screenTag = arg.Split('=')[0];
    Console.WriteLine("#" + screenTag + " = " + logic.getScreenTagValue("#" + screenTag));
}

// No logical unit is passed, and RunNames then shows which service clients startup asked for.
logic.Startup(null);
Console.WriteLine("service clients run: " + string.Join(", ", RunServiceClientHelper.RunNames));

((IDisposable)logic).Dispose();
Console.WriteLine("disposed: " + string.Join(", ", objects.Where(o => o.IsDisposed).Select(o => o.Name)));
