/*
 * Holds five user-scoped values that place the add-in's command bar, all read and written through
 * one shared Default instance. Unset values give msoBarTop, 0, 0, 0 and visible.
 */
using System.Configuration;
using Microsoft.Office.Core;

namespace PelriRia.FixBrokenLinksAddin.Properties
{
    /// <summary>
    /// The user's settings: where the add-in's command bar stood when Excel closed.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("msoBarTop")]
        public MsoBarPosition CmdBarPosition
        {
            // Values come back boxed and are unboxed to the property's type. The default string
            // msoBarTop is converted to the enum member of that name.
            get { return (MsoBarPosition)this["CmdBarPosition"]; }
            set { this["CmdBarPosition"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CmdBarLeft
        {
            get { return (int)this["CmdBarLeft"]; }
            set { this["CmdBarLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CmdBarTop
        {
            get { return (int)this["CmdBarTop"]; }
            set { this["CmdBarTop"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int CmdBarRowIndex
        {
            get { return (int)this["CmdBarRowIndex"]; }
            set { this["CmdBarRowIndex"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CmdBarVisible
        {
            get { return (bool)this["CmdBarVisible"]; }
            set { this["CmdBarVisible"] = value; }
        }
    }
}
