/*
 * Keeps one user-scoped Windows Forms key setting named Key and exposes it through one shared
 * synchronized instance reached via Default.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace DLCTraffic.My
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance, so reads and writes through Default are thread-safe.
        /// </summary>
        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));

        public MySettings()
        {
        }

        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public global::System.Windows.Forms.Keys Key
        {
            get
            {
                // The stored value is converted to an integer and then cast to Keys. The attribute
                // above gives its default as None.
                return ((global::System.Windows.Forms.Keys)(Conversions.ToInteger(this["Key"])));
            }
            set
            {
                this["Key"] = value;
            }
        }
    }
} 
