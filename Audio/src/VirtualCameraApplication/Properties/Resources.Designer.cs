using App;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace VirtualCameraApplication.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager m_cResourceManager;

        private static CultureInfo m_cResourceCulture;

        internal Resources()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager Manager
        {
            get
            {
                if (m_cResourceManager == null)
                {
                    m_cResourceManager = new ResourceManager("VirtualCameraApplication.Properties.Resources", typeof(Resources).Assembly);
                }
                return m_cResourceManager;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return m_cResourceCulture;
            }
            set
            {
                m_cResourceCulture = value;
            }
        }

        internal static Bitmap BitmapAsset01()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString562(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset02()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString563(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset03()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString564(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset04()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString565(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset05()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString566(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset06()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString567(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset07()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString568(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset08()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString569(), m_cResourceCulture);
        }

        internal static Bitmap BitmapAsset09()
        {
            return (Bitmap)Manager.GetObject(StringTable.GetString570(), m_cResourceCulture);
        }

        internal static Icon IconAsset01()
        {
            return (Icon)Manager.GetObject(StringTable.GetString571(), m_cResourceCulture);
        }

        internal static Icon IconAsset02()
        {
            return (Icon)Manager.GetObject(StringTable.GetString572(), m_cResourceCulture);
        }

        internal static Icon IconAsset03()
        {
            return (Icon)Manager.GetObject(StringTable.GetString573(), m_cResourceCulture);
        }

        internal static Icon IconAsset04()
        {
            return (Icon)Manager.GetObject(StringTable.GetString574(), m_cResourceCulture);
        }
    }
}
