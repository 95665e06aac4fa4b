/*
 * Typed settings: each property reads or writes the base class's indexer under its own name. When
 * no stored value exists, the DefaultSettingValue string is converted to the property's type.
 * Default is the only instance and is wrapped so that access from several threads is serialized.
 * Changes stay in memory until Save() is called, as Form2.recalculate does, and application-scoped
 * values have no setter.
 */
using System.Configuration;

namespace WindowsFormsApplication.Properties
{
    // The user's settings, kept per user by the framework's settings provider.
    // button17's two captions are application-scoped: only read, and so not emptied by Mono's Upgrade().
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Created once at type initialization; every Settings.Default call returns this same
        /// wrapper, so a value set anywhere is seen everywhere.
        /// </summary>
        static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// firststart defaults to True, so a fresh settings file reads as a first start until code
        /// sets it to False and saves.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool firststart { get { return (bool)this["firststart"]; } set { this["firststart"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool cnoti { get { return (bool)this["cnoti"]; } set { this["cnoti"] = value; } }
        /// <summary>
        /// dnsl backs Form2's checkBox6.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool dnsl { get { return (bool)this["dnsl"]; } set { this["dnsl"] = value; } }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool detdef { get { return (bool)this["detdef"]; } set { this["detdef"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool stop { get { return (bool)this["stop"]; } set { this["stop"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool autostarttask { get { return (bool)this["autostarttask"]; } set { this["autostarttask"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool autostartnet { get { return (bool)this["autostartnet"]; } set { this["autostartnet"] = value; } }
        /// <summary>
        /// CallUpgrade is also True in a fresh settings file and stays True until code clears it
        /// and saves. The framework keeps user settings per program version, so a new version
        /// starts from these defaults.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool CallUpgrade { get { return (bool)this["CallUpgrade"]; } set { this["CallUpgrade"] = value; } }
        /// <summary>
        /// ras selects which stored credential pair Form2 shows: user and password when True,
        /// vpnuser and vpnpass when False.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ras { get { return (bool)this["ras"]; } set { this["ras"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool customvpnb { get { return (bool)this["customvpnb"]; } set { this["customvpnb"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool idstartup { get { return (bool)this["idstartup"]; } set { this["idstartup"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool localipverify { get { return (bool)this["localipverify"]; } set { this["localipverify"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool localipstart { get { return (bool)this["localipstart"]; } set { this["localipstart"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool reminder { get { return (bool)this["reminder"]; } set { this["reminder"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool networkoff { get { return (bool)this["networkoff"]; } set { this["networkoff"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ping { get { return (bool)this["ping"]; } set { this["ping"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool autoupdate { get { return (bool)this["autoupdate"]; } set { this["autoupdate"] = value; } }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool notifywindow { get { return (bool)this["notifywindow"]; } set { this["notifywindow"] = value; } }
        /// <summary>
        /// alarmsound and xlayer back Form2's checkBox16 and checkBox17.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool alarmsound { get { return (bool)this["alarmsound"]; } set { this["alarmsound"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool xlayer { get { return (bool)this["xlayer"]; } set { this["xlayer"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool extovpngui { get { return (bool)this["extovpngui"]; } set { this["extovpngui"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool openvguic { get { return (bool)this["openvguic"]; } set { this["openvguic"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool configupdate { get { return (bool)this["configupdate"]; } set { this["configupdate"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool adminc { get { return (bool)this["adminc"]; } set { this["adminc"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool dnsresetd { get { return (bool)this["dnsresetd"]; } set { this["dnsresetd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool reverse { get { return (bool)this["reverse"]; } set { this["reverse"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool minimizestart { get { return (bool)this["minimizestart"]; } set { this["minimizestart"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool minimizeclose { get { return (bool)this["minimizeclose"]; } set { this["minimizeclose"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool autoid { get { return (bool)this["autoid"]; } set { this["autoid"] = value; } }
        /// <summary>
        /// String settings default to the empty string, never null, and callers test their Length;
        /// for example, whether nadapter is empty decides how Form2.MainAdapter picks an adapter.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string vpnip { get { return (string)this["vpnip"]; } set { this["vpnip"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string vpnip2 { get { return (string)this["vpnip2"]; } set { this["vpnip2"] = value; } }
        /// <summary>
        /// config is the OpenVPN config path: user.dat is written into its folder, newid rewrites
        /// its lladdr line and writeconfig appends to it. newid does nothing while config names no
        /// existing file.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string config { get { return (string)this["config"]; } set { this["config"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string localipsaved { get { return (string)this["localipsaved"]; } set { this["localipsaved"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string protectIP { get { return (string)this["protectIP"]; } set { this["protectIP"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string vpn { get { return (string)this["vpn"]; } set { this["vpn"] = value; } }
        /// <summary>
        /// user, password, vpnuser and vpnpass hold encrypted text; Form2 decrypts them and shows
        /// an empty box when that fails.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string user { get { return (string)this["user"]; } set { this["user"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string password { get { return (string)this["password"]; } set { this["password"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string vpnuser { get { return (string)this["vpnuser"]; } set { this["vpnuser"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string vpnpass { get { return (string)this["vpnpass"]; } set { this["vpnpass"] = value; } }
        /// <summary>
        /// filename must name an existing file before newid changes the config.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string filename { get { return (string)this["filename"]; } set { this["filename"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string netfilter { get { return (string)this["netfilter"]; } set { this["netfilter"] = value; } }
        /// <summary>
        /// nadapter is an adapter name: when set, only that adapter is used; when empty, the first
        /// adapter that is up and has a gateway is used.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string nadapter { get { return (string)this["nadapter"]; } set { this["nadapter"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string predns { get { return (string)this["predns"]; } set { this["predns"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string predns2 { get { return (string)this["predns2"]; } set { this["predns2"] = value; } }
        /// <summary>
        /// altdns, verurl1 and verurl2 fill Form2's textBox3, textBox9 and textBox10.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string altdns { get { return (string)this["altdns"]; } set { this["altdns"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string verurl1 { get { return (string)this["verurl1"]; } set { this["verurl1"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string verurl2 { get { return (string)this["verurl2"]; } set { this["verurl2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string vpnpingurl { get { return (string)this["vpnpingurl"]; } set { this["vpnpingurl"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ignip { get { return (string)this["ignip"]; } set { this["ignip"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ovpnlog { get { return (string)this["ovpnlog"]; } set { this["ovpnlog"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string vpntl { get { return (string)this["vpntl"]; } set { this["vpntl"] = value; } }
        /// <summary>
        /// These captions come from the defaults below unless the application's config file
        /// overrides them, and the program can't change them while running.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("OpenVPN (own connection)")]
        public string locofvpn { get { return (string)this["locofvpn"]; } }
        [ApplicationScopedSetting, DefaultSettingValue("OpenVPN GUI (external)")]
        public string extinsttextb { get { return (string)this["extinsttextb"]; } }
        /// <summary>
        /// interval is in milliseconds; Form2 shows the default of 1000 as 1 second.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1000")]
        public int interval { get { return (int)this["interval"]; } set { this["interval"] = value; } }
        /// <summary>
        /// recalculate reduces days when the year changes, so after a long gap it can reach zero or
        /// go below.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int days { get { return (int)this["days"]; } set { this["days"] = value; } }
        [UserScopedSetting, DefaultSettingValue("30")]
        public int ldays { get { return (int)this["ldays"]; } set { this["ldays"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int hour { get { return (int)this["hour"]; } set { this["hour"] = value; } }
        /// <summary>
        /// year is the year recalculate last saw; 0 means none yet, and the first call only records
        /// the current year.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int year { get { return (int)this["year"]; } set { this["year"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int dayst { get { return (int)this["dayst"]; } set { this["dayst"] = value; } }
    }
}
