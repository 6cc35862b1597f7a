#pragma warning disable 1591

namespace PelroLor {
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Globalization;
    using System.Linq;
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Animation;
    using forms = System.Windows.Forms;
    using wpf = System.Windows;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Interop;
    
    
    [GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class App : System.Windows.Application {
        #region Private Field
        public static byte Version = 0;
        public static byte CustomVersion = 1;
        public static bool[] FuncEnable = { true, true, false, true, true };
        public static string iniPath = @"Config.ini";
        public static string iniFolder;
        public static string lang;
        public static string startupPath;
        public static double uiScale = 1.0;
        public static List<Dictionary<string, string>> ConfigCam;
        public static Dictionary<string, string> ConfigMain;
        public static string MainFolder;
        private MainWindow main;
        private bool _contentLoaded;
        #endregion Private Field

        public enum ZHSeries
        { ZH101, ZH102 }

        public static  ZHSeries zhType = ZHSeries.ZH102;
        public static string ZhVid = "05a9"; 

        public static string VersionName
        {
            get
            {
                switch (Version)
                {
                    case 3:
                        return "VideoBriefing";
                    default:
                        return "ImageCenter";
                }
            }
            set 
            {
                try
                {
                    Version = Convert.ToByte(value);
                }
                catch { }
            }
        }
        public static string ZhPid 
        { get {
            switch (zhType)
            {
                case ZHSeries.ZH102: return "2102";
                default: return "2101";
            }
        } }

        #region Event
        protected override void OnStartup(StartupEventArgs e)
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process p in Process.GetProcessesByName(current.ProcessName))
            {
                if (p.Id != current.Id)
                {
                    if ((p.StartTime - current.StartTime).TotalMilliseconds <= 0)
                    {
                        this.Shutdown();
                        return;
                    }
                }
            }
            base.OnStartup(e);
            
        }
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            lang = System.Globalization.CultureInfo.CurrentCulture.Name;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            startupPath = AppDomain.CurrentDomain.BaseDirectory;
            ParseArgument(e.Args);
            iniFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), VersionName);
            iniPath = Path.Combine(iniFolder, App.iniPath);
            LoadINI();

            this.main = new MainWindow();
            this.main.Show();

            if (Version != 3)
            {
                this.Activated += App_Activated;
                this.Deactivated += App_Deactivated;
            }
        }
        private void App_Activated(object sender, EventArgs e)
        {
            if(this.main.winViewer != null && this.main.winViewer.IsVisible)
                this.main.winViewer.Activate();
            if (RadioCams.currentIndex >= 0)
            if (this.main.radioCams[RadioCams.currentIndex].videoChannel != null && this.main.radioCams[RadioCams.currentIndex].videoChannel.IsVisible)
                this.main.radioCams[RadioCams.currentIndex].videoChannel.Activate();
            if(this.main != null)
                this.main.Activate();
        }
        private void App_Deactivated(object sender, EventArgs e)
        {
            if (this.main.LayoutMode == 1 || this.main.LayoutMode == 2)
            (this.main.Resources[@"hide"] as Storyboard).Begin();
        }
        #endregion Event

        #region Public Method

        /// <summary>
        /// Parses the argument.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private static void ParseArgument(string[] argument)
        {
            foreach(var arg in argument)
            {
                if(arg.Length < 2 || arg[0] != '/')
                    break;

                switch(arg[1])
                {
                    case 'p':
                    string[] path = arg.Split(new char[] { '=' });
                    if (path.Length > 1)
                        iniPath = path[1];
                    continue;
                    case 'l':
                        string[] hl = arg.Split(new char[] { '=' });
                        if (hl.Length > 1)
                            lang = hl[1];
                    continue;
                    case 'v':
                        string[] hv = arg.Split(new char[] { '=' });
                        if (hv.Length > 1)
                            VersionName = hv[1];
                    continue;
                }
            }
        }

        /// <summary>
        /// Loads the language.
        /// </summary>
        /// <param name="w">The Window</param>
        public static void LoadLanguage(Window w)
        {
            ResourceDictionary rd = null;
            try
            {
                rd = LoadComponent(new Uri(string.Format("Language\\{0}.xaml", lang), UriKind.Relative)) as ResourceDictionary;
            }
            catch { }
            if (rd != null)
            {
                if (w.Resources.MergedDictionaries.Count > 0)
                    w.Resources.MergedDictionaries.Clear();
                w.Resources.MergedDictionaries.Add(rd);
            }
        }

        #region Page 'Config'
        /// <summary>
        /// Inis the config.
        /// </summary>
        private static void InitializeConfigMain()
        {
            ConfigMain = new Dictionary<string, string>();
            ConfigMain.Add("Top", (SystemParameters.PrimaryScreenHeight / 3.0).ToString());
            ConfigMain.Add("Left", (0).ToString());
            ConfigMain.Add("Path", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
            ConfigMain.Add("NICMD", @"C:\SharedCmd\NICMD.txt");
            ConfigMain.Add("NumOfDevice", "0");
            ConfigMain.Add("NICapUsbName", "AlnoNia DocCam");
            ConfigMain.Add("LayoutMode", Version < 3 ? "0": "3");
            ConfigMain.Add("DpiMode", Version < 3 ? "1": "0");
            ConfigMain.Add("StartCam", "0");
            ConfigMain.Add("CustomVersion", CustomVersion.ToString());
            ConfigMain.Add("UiScale", Version < 3 ? "1.0" : "1.0");          
            ConfigMain.Add("ViewerItemMode", "3");
            ConfigMain.Add("ViewerHeight", (SystemParameters.FullPrimaryScreenHeight / 2).ToString());
            ConfigMain.Add("ViewerWidth", (SystemParameters.FullPrimaryScreenWidth / 3).ToString());
        }

        /// <summary>
        /// Loads the INI.
        /// </summary>
        private static void LoadINI()
        {
            InitializeConfigMain();
            ConfigCam = new List<Dictionary<string, string>>();

            if (!File.Exists(iniPath))
                SaveINI();

            string section, value;
            foreach (string s in ConfigMain.Keys.ToArray())
            {
                value = IniTool.Read("MainWindow", s, iniPath);
                if (value != string.Empty)
                    ConfigMain[s] = value;
            }
            CustomMain();

            int counter = 0;
            try
            {
                counter = Convert.ToInt16(ConfigMain["NumOfDevice"]);
                if (counter <= 0)
                    return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ConfigMain["NumOfDevice"] = "-1";
                return;
            }

            for (int i = 0; i < counter; i++)
            {
                AddCam();
                section = string.Format("Cam{0}", i + 1);
                foreach (string s in ConfigCam[i].Keys.ToArray())
                {
                    value = IniTool.Read(section, s, iniPath);
                    if (value != string.Empty)
                        ConfigCam[i][s] = value;
                }
            }
            CustomCam();

        }

        public static void SaveINI()
        {
            if (!Directory.Exists(iniPath))
                Directory.CreateDirectory(Path.GetDirectoryName(iniPath));
            foreach (string key in ConfigMain.Keys.ToArray())
                IniTool.Write("MainWindow", key, ConfigMain[key], iniPath);
            if(ConfigCam == null)
            return;
            for (int i = 0; i < ConfigCam.Count; i++)
                foreach (string key in ConfigCam[i].Keys.ToArray())
                    IniTool.Write(string.Format("Cam{0}", i + 1), key, ConfigCam[i][key], iniPath);
        }

        /// <summary>
        /// Adds the cam.
        /// </summary>
        public static void AddCam()
        {
            int pipes = Environment.ProcessorCount;
            if (pipes < 1)
                pipes = 1;
            else if (pipes > 2)
                pipes = 2;

            Dictionary<string, string> NewCam = new Dictionary<string, string>();
            int cc = ConfigCam.Count;
            NewCam.Add("Name", string.Format("Cam{0}", cc + 1));
            NewCam.Add("ClientImagePath", string.Format("Cam{0}", cc + 1));
            NewCam.Add("DeviceType", VideoProperty.DeviceType.DirectShow.ToString());
            NewCam.Add("DeviceName", "");
            NewCam.Add("VID", "");
            NewCam.Add("PID", "");
            NewCam.Add("ResolutionIndex", "0");
            NewCam.Add("ColorMode", "0");
            NewCam.Add("ImageFormat", "0");
            NewCam.Add("GrabInterval", "3");
            NewCam.Add("Deskew", "0");
            NewCam.Add("Pipes", pipes.ToString());
            NewCam.Add("Negative", "0");
            NewCam.Add("SaveName", "P");
            NewCam.Add("SaveDigital", "4");
            NewCam.Add("FitMode", Version == 3? "1":"0");
            NewCam.Add("CamIndex", cc.ToString());
            NewCam.Add("GrabAndAdd", "1");
            NewCam.Add("RotateAngle", Version == 3 ? "90" : "0");
            NewCam.Add("DeskewMethod", "0");
            NewCam.Add("DebugMode", "0");
            NewCam.Add("MergingVertical", "0");
            NewCam.Add("Height", (SystemParameters.FullPrimaryScreenHeight / 2).ToString());
            NewCam.Add("Width", (SystemParameters.FullPrimaryScreenWidth / 3).ToString());
            NewCam.Add("BookMode", "0");
            NewCam.Add("BookFolder", "");
            NewCam.Add("BookPage", "0");
            NewCam.Add("MarkEnable", "0");
            NewCam.Add("OCRLang", "-1");

            switch (CustomVersion)
            {
                case 1:
                    switch (zhType)
                    {
                        case ZHSeries.ZH102:
                            NewCam["ResolutionIndex"] = (Version < 3 ? "3": "2");
                            break;
                        default:
                            NewCam["ResolutionIndex"] = Version < 3 ? "3" : "0";
                            break;
                    }
                    break;
            }
            ConfigCam.Add(NewCam);
        }
        #endregion Page 'Config'

        #region Restart Software
        public static void RestartApp()
        {
            forms::Application.ExitThread();
            forms::Application.Exit();
            forms::Application.Restart();
            Process.GetCurrentProcess().Kill();
        }
        #endregion Restart Software

        #region Version/Customer
        private static void CustomMain()
        {
            switch (CustomVersion)
            {
                case 0: break;
                case 1:
                    ConfigMain["NumOfDevice"] = "1";
                    for (int i = 0; i < FuncEnable.Length; i++)
                        FuncEnable[i] = false;
                    break;
                case 2:
                    ConfigMain["NICapUsbName"] = "----------------";
                    
                    for (int i = 0; i < FuncEnable.Length; i++)
                        FuncEnable[i] = false;
                    break;
                case 3:
                    FuncEnable[2] = true;
                    break;
                case 4:
                    ConfigMain["NumOfDevice"] = "1";
                    for (int i = 0; i < FuncEnable.Length; i++)
                        FuncEnable[i] = false;
                    break;
            }
        }
        private static void CustomCam()
        {
            switch (CustomVersion)
            {
                case 1:
                    ConfigCam[0]["DeviceType"] = VideoProperty.DeviceType.DirectShow.ToString();
                    ConfigCam[0]["Name"] = zhType.ToString();
                    ConfigCam[0]["DeviceName"] = "USB2.0 Camera";
                    ConfigCam[0]["PID"] = ZhPid;
                    ConfigCam[0]["VID"] = App.ZhVid;
                    break;
                case 4:
                    ConfigCam[0]["DeviceType"] = VideoProperty.DeviceType.DirectShow.ToString();
                    ConfigCam[0]["Name"] = "Camera";
                    ConfigCam[0]["DeviceName"] = "USB2.0 Camera";
                    ConfigCam[0]["PID"] = "0822";
                    ConfigCam[0]["VID"] = "1a3c";
                    break;
            }
        }
        #endregion Version/Customer

        #endregion Public Method


        /// <summary>
        /// 從指定路徑之INI檔,依Section Key讀回STRING值
        /// </summary>
        /// <param name="section">上層</param>
        /// <param name="key">鍵值</param>
        /// <returns>回傳之STRING字串值</returns>
        public static string Read(string section, string key)
        {
            return IniTool.Read(section, key, iniPath);
        }

        #region IComponentConnector Members

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            
            #line 5 "..\..\App.xaml"
            this.Startup += new System.Windows.StartupEventHandler(this.Application_Startup);
            
            #line default
            #line hidden
            System.Uri resourceLocater = new System.Uri("/PelroLor;component/app.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\App.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        #endregion

        [STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            System.Windows.SplashScreen sp = new System.Windows.SplashScreen(@"images/loading.png");
            sp.Show(true);
            PelroLor.App app = new PelroLor.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
