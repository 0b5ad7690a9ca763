/*
 * Connects a screen document to six named graphic objects and six switchable screen tags, and
 * exposes each tag's value through paired evaluation methods. Setting Document caches the window
 * and the graphics, and the window wrappers and Dispose depend on that cache. setScreenTag and
 * getScreenTag map case-insensitive names onto the tag properties. The property setters raise
 * ScreenTagChanging before a swap and ScreenTagChanged after it, and only when the tag name
 * differs. getScreenTagValue rewrites a dotted expression so that it starts from the bound tag's
 * short name. The window field is static, so every instance shares the most recently assigned
 * window.
 */
using System;
using System.Linq;
using Kernel.Tag;
using Kernel.Tag.ValueTypes;
using Kernel.AppClient;
using Graphics;
using Graphics.Objects.ScriptObjects;

namespace SmartView.CustomLogic
{
    public class LineAdvisory : IDocumentLogic, IDisposable
    {


        /// <summary>
        /// Write-only, and it must run before any window wrapper or Dispose touches the cached
        /// objects. Until it runs, every graphic field is null and the window is whatever another
        /// instance last stored.
        /// </summary>
        public IGDocumentWrapper Document
        {
            set
            {
                // The field is static, so assigning a document on one instance replaces the window
                // for all instances.
                m_oWindow = value.getWindow();

                // These are direct casts. A name that is not found gives null only if the lookup
                // returns null. An object of another type throws InvalidCastException, which
                // leaves the fields after it unassigned.
                m_Rectangle1 = (IRectangle)value.getScriptGraphicObjectByName("Rectangle1");
                m_Image1 = (IBitmap)value.getScriptGraphicObjectByName("Image1");
                m_Image2 = (IBitmap)value.getScriptGraphicObjectByName("Image2");
                m_Label2 = (ILabel)value.getScriptGraphicObjectByName("Label2");
                m_Label3 = (ILabel)value.getScriptGraphicObjectByName("Label3");
                m_Label4 = (ILabel)value.getScriptGraphicObjectByName("Label4");
            }
        }

        private static IGWindow m_oWindow = null;

        private static bool IsRunningWeb = false;

        #region Document object methods and properites Setup

        /// <summary>
        /// Each wrapper below forwards straight to m_oWindow and throws NullReferenceException if
        /// Document was never set or Dispose has already nulled the window.
        /// </summary>
        private static IGWindow Window
        {
            get
            {
                return m_oWindow;
            }
        }

        private static double Width
        {
            get
            {
                return m_oWindow.Width;
            }

            set
            {
                m_oWindow.Width = value;
            }
        }

        private static double Height
        {
            get
            {
                return m_oWindow.Height;
            }

            set
            {
                m_oWindow.Height = value;
            }
        }


        private static double Left
        {
            get
            {
                return m_oWindow.Left;
            }

            set
            {
                m_oWindow.Left = value;
            }
        }

        private static double Top
        {
            get
            {
                return m_oWindow.Top;
            }

            set
            {
                m_oWindow.Top = value;
            }
        }

        private static string Title
        {
            get
            {
                return m_oWindow.Title;
            }

            set
            {
                m_oWindow.Title = value;
            }
        }

        private static void Maximize()
        {
            m_oWindow.Maximize();
        }

        private static void Minimize()
        {
            m_oWindow.Minimize();
        }

        private static void Restore()
        {
            m_oWindow.Restore();
        }

        private static void Close()
        {
            m_oWindow.Close();
        }

        private static void Print(string title)
        {
            m_oWindow.Print(title);
        }


        private IRectangle m_Rectangle1;
        private IRectangle Rectangle1
        {
            get
            {
                return m_Rectangle1;
            }
        }

        private IBitmap m_Image1;
        private IBitmap Image1
        {
            get
            {
                return m_Image1;
            }
        }

        private IBitmap m_Image2;
        private IBitmap Image2
        {
            get
            {
                return m_Image2;
            }
        }

        private ILabel m_Label2;
        private ILabel Label2
        {
            get
            {
                return m_Label2;
            }
        }

        private ILabel m_Label3;
        private ILabel Label3
        {
            get
            {
                return m_Label3;
            }
        }

        private ILabel m_Label4;
        private ILabel Label4
        {
            get
            {
                return m_Label4;
            }
        }

        #endregion

        #region ScreenTag Methods

        /// <summary>
        /// Each slot starts as ScriptTagWrapper.Default. Because the setters compare only _Name,
        /// assigning a wrapper whose name equals Default's raises no events and does not replace
        /// the slot.
        /// </summary>
        ScriptTagWrapper m_sText2 = ScriptTagWrapper.Default;
        ScriptTagWrapper m_sText3 = ScriptTagWrapper.Default;
        ScriptTagWrapper m_sText4 = ScriptTagWrapper.Default;
        ScriptTagWrapper m_iIcon1 = ScriptTagWrapper.Default;
        ScriptTagWrapper m_iIcon2 = ScriptTagWrapper.Default;
        ScriptTagWrapper m_iBack = ScriptTagWrapper.Default;

        private ScriptTagWrapper sText2
        {
            get { return m_sText2; }
            set
            {
                // Define Change event on Script Tag Only
                if (m_sText2._Name != value._Name)
                {
                    // Changing fires while the old wrapper is still stored and Changed fires after
                    // the swap, so handlers can read the before and after state through
                    // getScreenTag. A new wrapper with the same _Name is discarded, and a null
                    // value throws on value._Name.
                    OnScreenTagChanging("sText2");
                    m_sText2 = value;
                    OnScreenTagChanged("sText2");
                }
            }
        }

        private ScriptTagWrapper sText3
        {
            get { return m_sText3; }
            set
            {
                // Define Change event on Script Tag Only
                if (m_sText3._Name != value._Name)
                {
                    // Same swap-and-notify sequence as sText2: no events and no replacement when
                    // the names match.
                    OnScreenTagChanging("sText3");
                    m_sText3 = value;
                    OnScreenTagChanged("sText3");
                }
            }
        }

        private ScriptTagWrapper sText4
        {
            get { return m_sText4; }
            set
            {
                // Define Change event on Script Tag Only
                if (m_sText4._Name != value._Name)
                {
                    // Same swap-and-notify sequence as sText2.
                    OnScreenTagChanging("sText4");
                    m_sText4 = value;
                    OnScreenTagChanged("sText4");
                }
            }
        }

        private ScriptTagWrapper iIcon1
        {
            get { return m_iIcon1; }
            set
            {
                // Define Change event on Script Tag Only
                if (m_iIcon1._Name != value._Name)
                {
                    // Same swap-and-notify sequence as sText2, with "iIcon1" as the reported name.
                    OnScreenTagChanging("iIcon1");
                    m_iIcon1 = value;
                    OnScreenTagChanged("iIcon1");
                }
            }
        }

        private ScriptTagWrapper iIcon2
        {
            get { return m_iIcon2; }
            set
            {
                // Define Change event on Script Tag Only
                if (m_iIcon2._Name != value._Name)
                {
                    // Same swap-and-notify sequence as sText2, with "iIcon2" as the reported name.
                    OnScreenTagChanging("iIcon2");
                    m_iIcon2 = value;
                    OnScreenTagChanged("iIcon2");
                }
            }
        }

        private ScriptTagWrapper iBack
        {
            get { return m_iBack; }
            set
            {
                // Define Change event on Script Tag Only
                if (m_iBack._Name != value._Name)
                {
                    // Same swap-and-notify sequence as sText2, with "iBack" as the reported name.
                    OnScreenTagChanging("iBack");
                    m_iBack = value;
                    OnScreenTagChanged("iBack");
                }
            }
        }


        /// <summary>
        /// The match is case-insensitive through ToUpper, so "stext2" and "STEXT2" both reach
        /// sText2. An unknown name is ignored without error, and a null varName throws.
        /// </summary>
        public void setScreenTag(string varName, ScriptTagWrapper tag)
        {
            switch (varName.ToUpper())
            {
                case "STEXT2":
                    sText2 = tag;
                    break;
                case "STEXT3":
                    sText3 = tag;
                    break;
                case "STEXT4":
                    sText4 = tag;
                    break;
                case "IICON1":
                    iIcon1 = tag;
                    break;
                case "IICON2":
                    iIcon2 = tag;
                    break;
                case "IBACK":
                    iBack = tag;
                    break;
            }
        }

        /// <summary>
        /// Returns null for any name outside the six slots. Callers that dereference the result, as
        /// getScreenTagValue does, then fail.
        /// </summary>
        public ScriptTagWrapper getScreenTag(string varName)
        {
            switch (varName.ToUpper())
            {
                case "STEXT2":
                    return sText2;
                case "STEXT3":
                    return sText3;
                case "STEXT4":
                    return sText4;
                case "IICON1":
                    return iIcon1;
                case "IICON2":
                    return iIcon2;
                case "IBACK":
                    return iBack;
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Example: "#sText2.Value" splits into ["#sText2", "Value"]. Removing every '#' gives
        /// "sText2", whose wrapper name "A/B/Tag" reduces to "Tag" after the last '/'. The rebuilt
        /// "Tag.Value" goes to NormalizeRuntimeCall. Any exception, including an unknown slot name,
        /// is swallowed and yields null.
        /// </summary>
        public object getScreenTagValue(string screenTagExpr)
        {
            try
            {
                string[] exprs = new string[] { screenTagExpr };
                if (screenTagExpr.Contains('.'))
                    exprs = screenTagExpr.Split('.');

                // Only the first segment is swapped for the tag's short name. Without a '/', Split
                // returns the whole _Name as the last element.
                string strTag = getScreenTag(exprs[0].Replace("#", ""))._Name.Split('/').Last();
                if (exprs.Length > 1)
                {
                    // Re-joins the remaining segments with dots, so member access after the tag
                    // name is kept unchanged.
                    for (int i = 1; i < exprs.Length; i++)
                    {
                        strTag = strTag + "." + exprs[i];
                    }
                }

                return ScreenTagItem.NormalizeRuntimeCall(strTag);
            }
            catch { }
            return null;
        }


        #endregion

        public event ScreenTagChangingHandler ScreenTagChanging;

        /// <summary>
        /// After this call the handler is in the list exactly once. Any copies that match on Method
        /// and Target are removed first. Adding directly with += on the public event bypasses this
        /// and can create duplicates.
        /// </summary>
        public void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler)
        {
            if (ScreenTagChanging == null) // Avoid duplicates
            {
                ScreenTagChanging += handler;
            }
            else
            {
                UnregisterOnScreenTagChanging(handler);
                ScreenTagChanging += handler;
            }
        }

        public void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler)
        {
            if (ScreenTagChanging != null)
            {
                // GetInvocationList returns a separate array, so removing entries inside the loop
                // does not disturb the iteration. Matching on Method and Target also catches
                // delegates that are equivalent but were created separately, and it removes every
                // such copy.
                foreach (Delegate existingHandler in ScreenTagChanging.GetInvocationList())
                {
                    if (existingHandler.Method == handler.Method && existingHandler.Target == handler.Target)
                    {
                        ScreenTagChanging -= existingHandler as ScreenTagChangingHandler;
                    }
                }
            }
        }

        private void OnScreenTagChanging(string screenTag)
        {
            if (ScreenTagChanging != null)
            {
                // Handlers receive the property name, such as "sText2", not the tag's own name.
                ScreenTagChanging(screenTag);
            }
        }

        public event ScreenTagChangedHandler ScreenTagChanged;

        /// <summary>
        /// Same de-duplicating registration as RegisterOnScreenTagChanging, applied to the Changed
        /// event.
        /// </summary>
        public void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler)
        {
            if (ScreenTagChanged == null) // Avoid duplicates
            {
                ScreenTagChanged += handler;
            }
            else
            {
                UnregisterOnScreenTagChanged(handler);
                ScreenTagChanged += handler;
            }
        }

        public void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler)
        {
            if (ScreenTagChanged != null)
            {
                // Same snapshot iteration and Method-plus-Target matching as the Changing
                // unregister.
                foreach (Delegate existingHandler in ScreenTagChanged.GetInvocationList())
                {
                    if (existingHandler.Method == handler.Method && existingHandler.Target == handler.Target)
                    {
                        ScreenTagChanged -= existingHandler as ScreenTagChangedHandler;
                    }
                }
            }
        }

        private void OnScreenTagChanged(string screenTag)
        {
            if (ScreenTagChanged != null)
            {
                // Runs after the new wrapper is stored, so getScreenTag called from a handler
                // already returns it.
                ScreenTagChanged(screenTag);
            }
        }

        public void Dispose()
        {
            // Each graphic is checked for null because a failed or missing lookup in the Document
            // setter leaves it unset.
            if (Rectangle1 != null)
            {
                Rectangle1.Dispose();
            }

            if (Image1 != null)
            {
                Image1.Dispose();
            }

            if (Image2 != null)
            {
                Image2.Dispose();
            }

            if (Label2 != null)
            {
                Label2.Dispose();
            }

            if (Label3 != null)
            {
                Label3.Dispose();
            }

            if (Label4 != null)
            {
                Label4.Dispose();
            }

            // Nulling the shared static window affects every instance. Later calls to Width, Close
            // and the other wrappers throw until a Document is assigned again.
            m_oWindow = null;

        }
               
        /// <summary>
        /// Each identifier below has a triple. Func returns the current value of one tag and
        /// ignores its parameter, GetTags lists no ordinary tags, and GetScreenTags supplies that
        /// tag's subscribed property at index 0. This triple serves iBack.
        /// </summary>
        public object Func____885dd992_002b_4040_ba7c_21ab649531f7(ITagProperty[] Dynamic_Tag_Var_For_Script)
{
 return iBack.Value;
}
public ITagProperty[] GetTags885dd992_002b_4040_ba7c_21ab649531f7()
{
return new ITagProperty[]{};
}
/// <summary>
/// Reads the tag in use at call time, so after a tag swap this must be called again to pick up the
/// new wrapper's property.
/// </summary>
public ITagProperty[] GetScreenTags885dd992_002b_4040_ba7c_21ab649531f7()
{
return new ITagProperty[]{ iBack.GetSubscribedProperty(0) };
}

/// <summary>
/// Same triple pattern, bound to iIcon1.
/// </summary>
public object Func____7bb33a99_49c5_45a7_bf3d_b06de0c3429b(ITagProperty[] Dynamic_Tag_Var_For_Script)
{
 return iIcon1.Value;
}
public ITagProperty[] GetTags7bb33a99_49c5_45a7_bf3d_b06de0c3429b()
{
return new ITagProperty[]{};
}
public ITagProperty[] GetScreenTags7bb33a99_49c5_45a7_bf3d_b06de0c3429b()
{
return new ITagProperty[]{ iIcon1.GetSubscribedProperty(0) };
}

/// <summary>
/// Same triple pattern, bound to iIcon2.
/// </summary>
public object Func____706b81a9_c34e_4e32_beaa_79394dbe2d93(ITagProperty[] Dynamic_Tag_Var_For_Script)
{
 return iIcon2.Value;
}
public ITagProperty[] GetTags706b81a9_c34e_4e32_beaa_79394dbe2d93()
{
return new ITagProperty[]{};
}
public ITagProperty[] GetScreenTags706b81a9_c34e_4e32_beaa_79394dbe2d93()
{
return new ITagProperty[]{ iIcon2.GetSubscribedProperty(0) };
}

/// <summary>
/// Same triple pattern, bound to sText2.
/// </summary>
public object Func____949668f2_52b6_41f7_b446_1f47cc0e38ef(ITagProperty[] Dynamic_Tag_Var_For_Script)
{
 return sText2.Value;
}
public ITagProperty[] GetTags949668f2_52b6_41f7_b446_1f47cc0e38ef()
{
return new ITagProperty[]{};
}
public ITagProperty[] GetScreenTags949668f2_52b6_41f7_b446_1f47cc0e38ef()
{
return new ITagProperty[]{ sText2.GetSubscribedProperty(0) };
}

/// <summary>
/// Same triple pattern, bound to sText3.
/// </summary>
public object Func____46d17fdc_1f77_45fe_a678_78e74a656486(ITagProperty[] Dynamic_Tag_Var_For_Script)
{
 return sText3.Value;
}
public ITagProperty[] GetTags46d17fdc_1f77_45fe_a678_78e74a656486()
{
return new ITagProperty[]{};
}
public ITagProperty[] GetScreenTags46d17fdc_1f77_45fe_a678_78e74a656486()
{
return new ITagProperty[]{ sText3.GetSubscribedProperty(0) };
}

/// <summary>
/// Same triple pattern, bound to sText4. Each Func reads the slot's current wrapper, so it follows
/// tag swaps made through setScreenTag.
/// </summary>
public object Func____1e74450e_dc59_4c38_bac4_4cffd5970ed1(ITagProperty[] Dynamic_Tag_Var_For_Script)
{
 return sText4.Value;
}
public ITagProperty[] GetTags1e74450e_dc59_4c38_bac4_4cffd5970ed1()
{
return new ITagProperty[]{};
}
public ITagProperty[] GetScreenTags1e74450e_dc59_4c38_bac4_4cffd5970ed1()
{
return new ITagProperty[]{ sText4.GetSubscribedProperty(0) };
}


        //Not a screen event
        public void Startup(Kernel.Logic.ILogicalUnit sender)
        {
            // Passes only the literal "Startup" to RunServiceClientHelper. The sender argument is
            // not used.
            RunServiceClientHelper.RunServiceClient("Startup");
        }

    }

}
