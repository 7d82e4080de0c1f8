/*
 * Builds and runs the main window of a configuration tool. The window connects to a terminal
 * through the static SDserver, shows a grid of equipment modules built from rows fetched with
 * DatabaseRow, and opens setup dialogs for those modules. The constructor fixes number formatting
 * and loads the language and saved IP addresses from an XML settings file beside the executable.
 * It then starts a one-shot timer that builds the empty grid; Connect fills it through
 * Load_Grid_Data. Static flags shared with other forms record table changes, so disconnecting,
 * exiting or closing can offer a synchronize trigger first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using System.Data;
using System.IO; //added for File.Exists

namespace Qi_PC_Tool
{
    /// <summary>
    /// The form keeps both per-instance UI state and public static members (sds, the change flags,
    /// licenses, pword) that code outside this class can reach. Main creates the instance the
    /// application runs.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
	{
        //******************************************************
        public static bool EquipmentTableChanged=false;  //If either control or equipment tables change, regenerate grid
        public static bool MaterialPathTableChanged=false;
        /// <summary>
        /// Cleared before a list dialog opens in menuItem_View_Any_Click and checked after it
        /// closes; a true value there reloads the grid.
        /// </summary>
        public static bool AnyTableChanged = false;
        //************************
        public static bool DYNAMIC_WEIGHING_Changed = false; //A dynamic CM, EM, or FM has changed
        /// <summary>
        /// Takes precedence over DYNAMIC_WEIGHING_Changed in synchronizeTables and selects mode 2.
        /// Only an accepted mode 2 synchronize clears it, so declining the prompt leaves it set and
        /// the question returns on the next disconnect or close.
        /// </summary>
        public static bool CM_or_EM_Changed = false;         //A CM or EM (including FM) has changed
        //******************************************************
        public static SDserver sds;
        /// <summary>
        /// Keys have the form button_&lt;equipment&gt;_&lt;row&gt;, for example button_37_5.
        /// Load_Grid_Data builds the same strings to find buttons, so the naming in Create_Grid and
        /// every lookup must stay in step.
        /// </summary>
        private System.Collections.Hashtable gridHT;     //Contains references to the equipment grid buttons
        /// <summary>
        /// Keys have the form label_&lt;equipment&gt;_&lt;row&gt;. Each Label's Tag holds the
        /// numeric string ID that Load_Grid_Text passes to Language.getString.
        /// </summary>
        private System.Collections.Hashtable gridLabelHT;     //Contains references to all the labels ond the grid (to load with language)
        //**********************************************************
        public static int licenses=0;
        /// <summary>
        /// Set by both PassWord overloads to the dialog they create, so PassWordClose can reach it;
        /// it stays non-null once set.
        /// </summary>
        public static Password  pword=null;
        /// <summary>
        /// Upper bound for both grid columns and licenses. With ten rows per column the grid holds
        /// 198 * 10 = 1980 buttons, and Load_Grid_Data skips any equipment shortID outside 1..198.
        /// </summary>
        private int maxEquipmentModules=198;
        //**********************************************************
        private Panel panel1;             //the main container for the equipment module buttons
        private Label label1;
        private System.Windows.Forms.Timer timer1;  //sets up the grid      
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private ComboBox cbIP;
        private Button btnAddIP;
        private Button btnDeleteIP;
        private Button btnConnect;
        private Button btnDisconnect;
        private MainMenu mainMenu1;
        private MenuItem menuItem_File;
        private MenuItem menuItem_EM;
        private MenuItem menuItem_EM_Scale;
        private MenuItem menuItem_EM_ScaleStorage;
        private MenuItem menuItem_EM_FlowMeter;
        private MenuItem menuItem_CM;
        private MenuItem menuItem_CM_Scale;
        private MenuItem menuItem_CM_FlowMeter;
        private MenuItem menuItem_CM_OperatorActions;
        private MenuItem menuItem_MP;
        private MenuItem menuItem_Language;
        private MenuItem menuItem_Lang_English;
        private MenuItem menuItem_Lang_French;
        private MenuItem menuItem_Lang_German;
        private MenuItem menuItem_Lang_Italian;
        private MenuItem menuItem_Lang_Portuguese;
        private MenuItem menuItem_Lang_Russian;
        private MenuItem menuItem_Lang_Spanish;
        private MenuItem menuItem_Lang_Chinese;
        private MenuItem menuItem_Help;
        private MenuItem menuItem_Help_General;
        private CheckBox checkBox_Master;
        private Label lblSelectIPaddr;
        private Label lblTerminalName;
        private Label lblTerminalNameText;
        private Label lblNodeNumberText;
        private Label lblNodeNumber;
        private PictureBox pictureBox1;
        private MenuItem menuItem_File_Exit;
        private MenuItem menuItem_Help_About;
        private MenuItem menuItem_View;
        private MenuItem menuItem_View_MPL;
        //********************************
        private string ConfigPathname = Application.ExecutablePath + ".Settings";  //address list, and based on application exe name
        //********************************
        //********************************
        private PictureBox pictureBox2;
        private ContextMenu contextMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private System.Windows.Forms.Timer timer2;
        private MenuItem menuItem_File_Sync_All;
        private MenuItem menuItem_File_Sync_Dynamic;
        private MenuItem menuItem_View_CML;
        private MenuItem menuItem_View_EML;
        private CheckBox checkBox_ShortFeedEnabled;
        private MenuItem menuItem_MP_MP;
        /// <summary>
        /// Constant false keeps label1, which only shows grid build and load timing, hidden.
        /// </summary>
        internal static readonly bool debug = false;
        //********************************
        //********************************
        private bool formClosing = false;
        //********************************
		public Form1()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //
            // Ensure that a floating point number is sent with a decimal point
            //
            System.Globalization.CultureInfo ci = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
            // The current culture is cloned because the culture object returned by
            // CultureInfo.CurrentCulture can be read-only. With these settings 1234.5 formats as
            // "1234.5" whatever the system's regional settings are, and parsing expects that same
            // form.
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.CurrencyDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = ""; //needed to strip out commas for weight values
            ci.NumberFormat.CurrencyGroupSeparator = ""; //needed to strip out commas for weight values
            //*************************
            Application.CurrentCulture = ci;
            //*************************
            Language.setLanguage(); //query resources and populate language dictionaries
            // The instance is created before anything can use sds. Connecting goes through the
            // static SDserver.ConnectToSD, while reads, writes and disconnect use this instance.
            sds = new SDserver();
            // Fills cbIP from the settings file; with no file the list stays empty.
            load_IP_Addresses();
            //******************
            load_Language();  //This routine will change the Language.currentLanguage variable if it is defined
            //******************
            Load_Menu_Text();
            // Must come after load_Language, because it ticks whichever language load_Language
            // left in Language.currentLanguage.
            PutCheckByCurrentLanguage();
            Load_Other_Text();
            //******************
            Common.PushForm(this); //This allows Setup dialogs to provide help
            //******************
            if(!debug)label1.Visible = false;
            // Enabled last. The 10 ms timer fires from the message loop after Application.Run
            // shows the form, so the grid is built with the window already on screen rather than
            // inside the constructor.
            timer1.Enabled = true;
		}
		/// <summary>
		/// Disposes the designer container, which owns timer1 and timer2 because both were created
		/// with it. base.Dispose then releases the form and its child controls, including the grid
		/// inside panel1.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout that places the IP group, menus, the two pictures and the grid panel and
        /// wires every handler. A nonzero Tag on a control equals the ID that Load_Other_Text
        /// passes to Language.getString, so the designer texts are only initial captions. The
        /// setup, list and sync menus start disabled until a connection succeeds, and pictureBox2
        /// stays hidden until closing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblTerminalName = new System.Windows.Forms.Label();
            this.lblTerminalNameText = new System.Windows.Forms.Label();
            this.lblSelectIPaddr = new System.Windows.Forms.Label();
            this.checkBox_Master = new System.Windows.Forms.CheckBox();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnAddIP = new System.Windows.Forms.Button();
            this.cbIP = new System.Windows.Forms.ComboBox();
            this.lblNodeNumberText = new System.Windows.Forms.Label();
            this.lblNodeNumber = new System.Windows.Forms.Label();
            this.btnDeleteIP = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem_File = new System.Windows.Forms.MenuItem();
            this.menuItem_File_Sync_All = new System.Windows.Forms.MenuItem();
            this.menuItem_File_Sync_Dynamic = new System.Windows.Forms.MenuItem();
            this.menuItem_File_Exit = new System.Windows.Forms.MenuItem();
            this.menuItem_View = new System.Windows.Forms.MenuItem();
            this.menuItem_View_CML = new System.Windows.Forms.MenuItem();
            this.menuItem_View_EML = new System.Windows.Forms.MenuItem();
            this.menuItem_View_MPL = new System.Windows.Forms.MenuItem();
            this.menuItem_CM = new System.Windows.Forms.MenuItem();
            this.menuItem_CM_Scale = new System.Windows.Forms.MenuItem();
            this.menuItem_CM_FlowMeter = new System.Windows.Forms.MenuItem();
            this.menuItem_CM_OperatorActions = new System.Windows.Forms.MenuItem();
            this.menuItem_EM = new System.Windows.Forms.MenuItem();
            this.menuItem_EM_Scale = new System.Windows.Forms.MenuItem();
            this.menuItem_EM_ScaleStorage = new System.Windows.Forms.MenuItem();
            this.menuItem_EM_FlowMeter = new System.Windows.Forms.MenuItem();
            this.menuItem_MP = new System.Windows.Forms.MenuItem();
            this.menuItem_MP_MP = new System.Windows.Forms.MenuItem();
            this.menuItem_Language = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_English = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_French = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_German = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_Italian = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_Portuguese = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_Russian = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_Spanish = new System.Windows.Forms.MenuItem();
            this.menuItem_Lang_Chinese = new System.Windows.Forms.MenuItem();
            this.menuItem_Help = new System.Windows.Forms.MenuItem();
            this.menuItem_Help_General = new System.Windows.Forms.MenuItem();
            this.menuItem_Help_About = new System.Windows.Forms.MenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.checkBox_ShortFeedEnabled = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.AutoScrollMargin = new System.Drawing.Size(20, 20);
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(8, 176);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1008, 589);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(912, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 120);
            this.label1.TabIndex = 2;
            // 
            // timer1
            // 
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox_ShortFeedEnabled);
            this.groupBox1.Controls.Add(this.lblTerminalName);
            this.groupBox1.Controls.Add(this.lblTerminalNameText);
            this.groupBox1.Controls.Add(this.lblSelectIPaddr);
            this.groupBox1.Controls.Add(this.checkBox_Master);
            this.groupBox1.Controls.Add(this.btnDisconnect);
            this.groupBox1.Controls.Add(this.btnConnect);
            this.groupBox1.Controls.Add(this.btnAddIP);
            this.groupBox1.Controls.Add(this.cbIP);
            this.groupBox1.Controls.Add(this.lblNodeNumberText);
            this.groupBox1.Controls.Add(this.lblNodeNumber);
            this.groupBox1.Controls.Add(this.btnDeleteIP);
            this.groupBox1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(712, 152);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "3783";
            this.groupBox1.Text = "Cluster Terminals";
            // 
            // lblTerminalName
            // 
            this.lblTerminalName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTerminalName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTerminalName.Location = new System.Drawing.Point(184, 56);
            this.lblTerminalName.Name = "lblTerminalName";
            this.lblTerminalName.Size = new System.Drawing.Size(160, 23);
            this.lblTerminalName.TabIndex = 0;
            this.lblTerminalName.Tag = "0";
            this.lblTerminalName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTerminalNameText
            // 
            this.lblTerminalNameText.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTerminalNameText.Location = new System.Drawing.Point(16, 56);
            this.lblTerminalNameText.Name = "lblTerminalNameText";
            this.lblTerminalNameText.Size = new System.Drawing.Size(160, 23);
            this.lblTerminalNameText.TabIndex = 0;
            this.lblTerminalNameText.Tag = "3799";
            this.lblTerminalNameText.Text = "Terminal Name";
            this.lblTerminalNameText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSelectIPaddr
            // 
            this.lblSelectIPaddr.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectIPaddr.Location = new System.Drawing.Point(16, 24);
            this.lblSelectIPaddr.Name = "lblSelectIPaddr";
            this.lblSelectIPaddr.Size = new System.Drawing.Size(160, 23);
            this.lblSelectIPaddr.TabIndex = 0;
            this.lblSelectIPaddr.Tag = "3784";
            this.lblSelectIPaddr.Text = "Select IP Address";
            this.lblSelectIPaddr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkBox_Master
            // 
            this.checkBox_Master.Enabled = false;
            this.checkBox_Master.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_Master.Location = new System.Drawing.Point(184, 120);
            this.checkBox_Master.Name = "checkBox_Master";
            this.checkBox_Master.Size = new System.Drawing.Size(160, 24);
            this.checkBox_Master.TabIndex = 7;
            this.checkBox_Master.Tag = "3787";
            this.checkBox_Master.Text = "Master";
            this.checkBox_Master.Click += new System.EventHandler(this.checkBox_Master_Click);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Enabled = false;
            this.btnDisconnect.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDisconnect.Location = new System.Drawing.Point(360, 56);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Size = new System.Drawing.Size(160, 24);
            this.btnDisconnect.TabIndex = 4;
            this.btnDisconnect.Tag = "3789";
            this.btnDisconnect.Text = "Disconnect";
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // btnConnect
            // 
            this.btnConnect.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConnect.Location = new System.Drawing.Point(360, 24);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(160, 24);
            this.btnConnect.TabIndex = 3;
            this.btnConnect.Tag = "3788";
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnAddIP
            // 
            this.btnAddIP.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddIP.Location = new System.Drawing.Point(536, 24);
            this.btnAddIP.Name = "btnAddIP";
            this.btnAddIP.Size = new System.Drawing.Size(160, 24);
            this.btnAddIP.TabIndex = 5;
            this.btnAddIP.Tag = "3785";
            this.btnAddIP.Text = "Add IP Address";
            this.btnAddIP.Click += new System.EventHandler(this.btnAddIP_Click);
            // 
            // cbIP
            // 
            this.cbIP.Location = new System.Drawing.Point(184, 24);
            this.cbIP.Name = "cbIP";
            this.cbIP.Size = new System.Drawing.Size(160, 24);
            this.cbIP.TabIndex = 2;
            this.cbIP.Tag = "0";
            // 
            // lblNodeNumberText
            // 
            this.lblNodeNumberText.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNodeNumberText.Location = new System.Drawing.Point(16, 88);
            this.lblNodeNumberText.Name = "lblNodeNumberText";
            this.lblNodeNumberText.Size = new System.Drawing.Size(160, 23);
            this.lblNodeNumberText.TabIndex = 0;
            this.lblNodeNumberText.Tag = "2617";
            this.lblNodeNumberText.Text = "Node Number";
            this.lblNodeNumberText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblNodeNumber
            // 
            this.lblNodeNumber.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblNodeNumber.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNodeNumber.Location = new System.Drawing.Point(184, 88);
            this.lblNodeNumber.Name = "lblNodeNumber";
            this.lblNodeNumber.Size = new System.Drawing.Size(40, 23);
            this.lblNodeNumber.TabIndex = 0;
            this.lblNodeNumber.Tag = "0";
            this.lblNodeNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDeleteIP
            // 
            this.btnDeleteIP.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteIP.Location = new System.Drawing.Point(536, 56);
            this.btnDeleteIP.Name = "btnDeleteIP";
            this.btnDeleteIP.Size = new System.Drawing.Size(160, 24);
            this.btnDeleteIP.TabIndex = 6;
            this.btnDeleteIP.Tag = "3786";
            this.btnDeleteIP.Text = "Delete IP Address";
            this.btnDeleteIP.Click += new System.EventHandler(this.btnDeleteIP_Click);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_File,
            this.menuItem_View,
            this.menuItem_CM,
            this.menuItem_EM,
            this.menuItem_MP,
            this.menuItem_Language,
            this.menuItem_Help});
            // 
            // menuItem_File
            // 
            this.menuItem_File.Index = 0;
            this.menuItem_File.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_File_Sync_All,
            this.menuItem_File_Sync_Dynamic,
            this.menuItem_File_Exit});
            this.menuItem_File.Text = "File";
            // 
            // menuItem_File_Sync_All
            // 
            this.menuItem_File_Sync_All.Enabled = false;
            this.menuItem_File_Sync_All.Index = 0;
            this.menuItem_File_Sync_All.Text = "Synchronize All";
            this.menuItem_File_Sync_All.Click += new System.EventHandler(this.menuItem_File_Sync_Click);
            // 
            // menuItem_File_Sync_Dynamic
            // 
            this.menuItem_File_Sync_Dynamic.Enabled = false;
            this.menuItem_File_Sync_Dynamic.Index = 1;
            this.menuItem_File_Sync_Dynamic.Text = "Synchronize Dynamic";
            this.menuItem_File_Sync_Dynamic.Click += new System.EventHandler(this.menuItem_File_Sync_Click);
            // 
            // menuItem_File_Exit
            // 
            this.menuItem_File_Exit.Index = 2;
            this.menuItem_File_Exit.Text = "Exit";
            this.menuItem_File_Exit.Click += new System.EventHandler(this.menuItem_File_Exit_Click);
            // 
            // menuItem_View
            // 
            this.menuItem_View.Index = 1;
            this.menuItem_View.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_View_CML,
            this.menuItem_View_EML,
            this.menuItem_View_MPL});
            this.menuItem_View.Text = "View";
            // 
            // menuItem_View_CML
            // 
            this.menuItem_View_CML.Enabled = false;
            this.menuItem_View_CML.Index = 0;
            this.menuItem_View_CML.Text = "Control I/O Module List";
            this.menuItem_View_CML.Click += new System.EventHandler(this.menuItem_View_Any_Click);
            // 
            // menuItem_View_EML
            // 
            this.menuItem_View_EML.Index = 1;
            this.menuItem_View_EML.Text = "Equipment Channel Module List";
            this.menuItem_View_EML.Click += new System.EventHandler(this.menuItem_View_Any_Click);
            // 
            // menuItem_View_MPL
            // 
            this.menuItem_View_MPL.Enabled = false;
            this.menuItem_View_MPL.Index = 2;
            this.menuItem_View_MPL.Text = "Material Path List";
            this.menuItem_View_MPL.Click += new System.EventHandler(this.menuItem_View_Any_Click);
            // 
            // menuItem_CM
            // 
            this.menuItem_CM.Enabled = false;
            this.menuItem_CM.Index = 2;
            this.menuItem_CM.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_CM_Scale,
            this.menuItem_CM_FlowMeter,
            this.menuItem_CM_OperatorActions});
            this.menuItem_CM.Text = "Control Module";
            // 
            // menuItem_CM_Scale
            // 
            this.menuItem_CM_Scale.Index = 0;
            this.menuItem_CM_Scale.Text = "Scale";
            this.menuItem_CM_Scale.Click += new System.EventHandler(this.menuItem_SetupPage_Click);
            // 
            // menuItem_CM_FlowMeter
            // 
            this.menuItem_CM_FlowMeter.Index = 1;
            this.menuItem_CM_FlowMeter.Text = "Flow Meter";
            this.menuItem_CM_FlowMeter.Click += new System.EventHandler(this.menuItem_SetupPage_Click);
            // 
            // menuItem_CM_OperatorActions
            // 
            this.menuItem_CM_OperatorActions.Index = 2;
            this.menuItem_CM_OperatorActions.Text = "Operator Actions";
            this.menuItem_CM_OperatorActions.Click += new System.EventHandler(this.menuItem_SetupPage_Click);
            // 
            // menuItem_EM
            // 
            this.menuItem_EM.Enabled = false;
            this.menuItem_EM.Index = 3;
            this.menuItem_EM.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_EM_Scale,
            this.menuItem_EM_ScaleStorage,
            this.menuItem_EM_FlowMeter});
            this.menuItem_EM.Text = "Equipment Module";
            // 
            // menuItem_EM_Scale
            // 
            this.menuItem_EM_Scale.Index = 0;
            this.menuItem_EM_Scale.Text = "Scale";
            this.menuItem_EM_Scale.Click += new System.EventHandler(this.menuItem_SetupPage_Click);
            // 
            // menuItem_EM_ScaleStorage
            // 
            this.menuItem_EM_ScaleStorage.Index = 1;
            this.menuItem_EM_ScaleStorage.Text = "Storage Scale";
            this.menuItem_EM_ScaleStorage.Click += new System.EventHandler(this.menuItem_SetupPage_Click);
            // 
            // menuItem_EM_FlowMeter
            // 
            this.menuItem_EM_FlowMeter.Index = 2;
            this.menuItem_EM_FlowMeter.Text = "Flow Meter";
            this.menuItem_EM_FlowMeter.Click += new System.EventHandler(this.menuItem_SetupPage_Click);
            // 
            // menuItem_MP
            // 
            this.menuItem_MP.Enabled = false;
            this.menuItem_MP.Index = 4;
            this.menuItem_MP.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_MP_MP});
            this.menuItem_MP.Text = "Material Path";
            // 
            // menuItem_MP_MP
            // 
            this.menuItem_MP_MP.Index = 0;
            this.menuItem_MP_MP.Text = "Material Path";
            this.menuItem_MP_MP.Click += new System.EventHandler(this.menuItem_SetupPage_Click);
            // 
            // menuItem_Language
            // 
            this.menuItem_Language.Index = 5;
            this.menuItem_Language.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_Lang_English,
            this.menuItem_Lang_French,
            this.menuItem_Lang_German,
            this.menuItem_Lang_Italian,
            this.menuItem_Lang_Portuguese,
            this.menuItem_Lang_Russian,
            this.menuItem_Lang_Spanish,
            this.menuItem_Lang_Chinese});
            this.menuItem_Language.Text = "Language";
            // 
            // menuItem_Lang_English
            // 
            this.menuItem_Lang_English.Index = 0;
            this.menuItem_Lang_English.Text = "English";
            this.menuItem_Lang_English.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Lang_French
            // 
            this.menuItem_Lang_French.Index = 1;
            this.menuItem_Lang_French.Text = "French";
            this.menuItem_Lang_French.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Lang_German
            // 
            this.menuItem_Lang_German.Index = 2;
            this.menuItem_Lang_German.Text = "German";
            this.menuItem_Lang_German.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Lang_Italian
            // 
            this.menuItem_Lang_Italian.Index = 3;
            this.menuItem_Lang_Italian.Text = "Italian";
            this.menuItem_Lang_Italian.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Lang_Portuguese
            // 
            this.menuItem_Lang_Portuguese.Index = 4;
            this.menuItem_Lang_Portuguese.Text = "Portuguese";
            this.menuItem_Lang_Portuguese.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Lang_Russian
            // 
            this.menuItem_Lang_Russian.Index = 5;
            this.menuItem_Lang_Russian.Text = "Russian";
            this.menuItem_Lang_Russian.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Lang_Spanish
            // 
            this.menuItem_Lang_Spanish.Index = 6;
            this.menuItem_Lang_Spanish.Text = "Spanish";
            this.menuItem_Lang_Spanish.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Lang_Chinese
            // 
            this.menuItem_Lang_Chinese.Index = 7;
            this.menuItem_Lang_Chinese.Text = "Chinese";
            this.menuItem_Lang_Chinese.Click += new System.EventHandler(this.menuItem_Lang_Any_Click);
            // 
            // menuItem_Help
            // 
            this.menuItem_Help.Index = 6;
            this.menuItem_Help.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem_Help_General,
            this.menuItem_Help_About});
            this.menuItem_Help.Text = "Help";
            // 
            // menuItem_Help_General
            // 
            this.menuItem_Help_General.Index = 0;
            this.menuItem_Help_General.Text = "General";
            this.menuItem_Help_General.Click += new System.EventHandler(this.menuItem_Help_General_Click);
            // 
            // menuItem_Help_About
            // 
            this.menuItem_Help_About.Index = 1;
            this.menuItem_Help_About.Text = "About IND780 Q.i Configuration Tool";
            this.menuItem_Help_About.Click += new System.EventHandler(this.menuItem_Help_About_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(800, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(96, 152);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(800, 8);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(96, 152);
            this.pictureBox2.TabIndex = 5;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Scale";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Storage Scale";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "Flow Meter";
            // 
            // timer2
            // 
            this.timer2.Interval = 2000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // checkBox_ShortFeedEnabled
            // 
            this.checkBox_ShortFeedEnabled.Enabled = false;
            this.checkBox_ShortFeedEnabled.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_ShortFeedEnabled.Location = new System.Drawing.Point(360, 120);
            this.checkBox_ShortFeedEnabled.Name = "checkBox_ShortFeedEnabled";
            this.checkBox_ShortFeedEnabled.Size = new System.Drawing.Size(160, 24);
            this.checkBox_ShortFeedEnabled.TabIndex = 8;
            this.checkBox_ShortFeedEnabled.Tag = "3853";
            this.checkBox_ShortFeedEnabled.Text = "Short Feed Enabled";
            this.checkBox_ShortFeedEnabled.Click += new System.EventHandler(this.checkBox_ShortFeedEnabled_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1024, 775);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "3792";
            this.Text = "IND780 Q.i Configuration Tool";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion 

        /// <summary> The main entry point for the application. </summary>
        [STAThread]
		static void Main() 
		{
			// Runs the message loop on an STA thread, which Windows Forms needs for its modal
			// dialogs; Run returns when this form closes.
			Application.Run(new Form1());
		}
        
        /// <summary>
        /// One-shot handler, because only the constructor enables timer1.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabled first so the 10 ms timer cannot fire again while the grid is being built.
            timer1.Enabled = false;
            Create_Grid();
            // Create_Grid fills the row captions with English placeholders, so they are translated
            // right after creation.
            Load_Grid_Text();
        }
        //******************************
        private void Create_Grid()
        {
            // Builds 198 columns of ten disabled buttons each. Only row 1 has text (the equipment
            // number); Load_Grid_Data later enables and fills columns that have equipment rows.
            this.Cursor = Cursors.WaitCursor;
            System.DateTime StartTime = System.DateTime.Now;    //Used to measure grid generation duration
            // Layout is suspended while 1980 buttons and 100 caption labels are added, and resumed
            // once at the end.
            panel1.SuspendLayout();
            //******************
            gridHT = new System.Collections.Hashtable();
            gridLabelHT = new System.Collections.Hashtable();
            Button buttonEquipmentNumber;
            Label label;
            //*****************
            int buttonWidth = 37; int buttonHeight = 26;
            int buttonStartLeft = 20, buttonStartTop = 20;
            int buttonLeft = buttonStartLeft, buttonTop = buttonStartTop;
            int tabIndex = 1;
            int labelWidth = 200;
            // Equipment numbers run from 1 to maxEquipmentModules inclusive. Each pass adds one
            // column of ten buttons at buttonTop + buttonHeight * (row - 1).
            for (int equipmentNumber = 1; equipmentNumber <= maxEquipmentModules; equipmentNumber++)
            {
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop);
                // Clear_Grid_Data and Grid_Button_Click split this Name on '_' and expect exactly
                // three parts: prefix, equipment number and row.
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_1";     //_1, _2, _3, _4, _5, _6, _7, _8, _9, _10
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                // TabIndex climbs from 1 to 1980 column by column, so Tab moves down a column
                // before it moves right.
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = equipmentNumber.ToString();
                // All buttons share one Click handler, which recovers the button's position from
                // its Name.
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_2";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 2);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_3";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 3);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_4";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 4);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_5";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 5);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_6";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 6);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_7";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 7);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_8";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 8);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_9";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                //******************************************
                buttonEquipmentNumber = new Button();
                buttonEquipmentNumber.Location = new System.Drawing.Point(buttonLeft, buttonTop + buttonHeight * 9);
                buttonEquipmentNumber.Name = "button_" + equipmentNumber.ToString() + "_10";
                buttonEquipmentNumber.Size = new System.Drawing.Size(buttonWidth, buttonHeight);
                buttonEquipmentNumber.TabIndex = tabIndex++;
                buttonEquipmentNumber.Text = "";
                buttonEquipmentNumber.Click += new System.EventHandler(this.Grid_Button_Click);
                buttonEquipmentNumber.Enabled = false;
                panel1.Controls.Add(buttonEquipmentNumber);
                gridHT.Add(buttonEquipmentNumber.Name, buttonEquipmentNumber);
                // Captions are placed once per block: after columns 20, 40, … 180, and after 198
                // for the final block of 18 columns. For column 198, buttonTop is 20 + 9 * 286 =
                // 2594 and the captions start at x = 20 + 8 + 740 = 768.
                if (equipmentNumber % 20 == 0 || equipmentNumber == maxEquipmentModules)
                {
                    ContentAlignment al = ContentAlignment.MiddleLeft;
                    label = new Label();
                    // x is fixed at the right edge of a full 20-column block, even in the last,
                    // shorter block.
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop);
                    label.Name = "label_" + equipmentNumber.ToString() + "_1";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Equipment Module";
                    // Load_Grid_Text parses this Tag as an integer string ID; the Text is only a
                    // placeholder until then.
                    label.Tag = "3363";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight);
                    label.Name = "label_" + equipmentNumber.ToString() + "_2";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Equipment Type";
                    label.Tag = "3365";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 2);
                    label.Name = "label_" + equipmentNumber.ToString() + "_3";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Device Number";
                    label.Tag = "3368";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 3);
                    label.Name = "label_" + equipmentNumber.ToString() + "_4";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Terminal Node Number";
                    label.Tag = "3475";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 4);
                    label.Name = "label_" + equipmentNumber.ToString() + "_5";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Auto Weigh-In CM";
                    label.Tag = "3371";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 5);
                    label.Name = "label_" + equipmentNumber.ToString() + "_6";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Auto Weigh-Out CM";
                    label.Tag = "3372";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 6);
                    label.Name = "label_" + equipmentNumber.ToString() + "_7";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Man. Weigh-In CM";
                    label.Tag = "3373";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 7);
                    label.Name = "label_" + equipmentNumber.ToString() + "_8";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Man. Weigh-Out CM";
                    label.Tag = "3374";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 8);
                    label.Name = "label_" + equipmentNumber.ToString() + "_9";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Bridge Terminal Number";
                    label.Tag = "3369";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                    //*****************************************
                    label = new Label();
                    label.Location = new System.Drawing.Point(buttonStartLeft + 8 + (buttonWidth * 20), buttonTop + buttonHeight * 9);
                    label.Name = "label_" + equipmentNumber.ToString() + "_10";
                    label.Size = new System.Drawing.Size(labelWidth, buttonHeight);
                    label.Text = "Bridge Slot Number";
                    label.Tag = "3370";
                    label.TextAlign = al;
                    panel1.Controls.Add(label);
                    gridLabelHT.Add(label.Name, label);
                }
                // After every 20th column, the next column wraps to the left and moves down 11
                // rows: ten button rows plus one spacing row. Column 21 therefore starts at (20,
                // 20 + 26 * 11 = 306).
                if (equipmentNumber % 20 == 0)
                {
                    buttonLeft = buttonStartLeft;
                    buttonTop += (buttonHeight * 11);
                }
                else
                {
                    buttonLeft += buttonWidth;
                }
            }
            panel1.ResumeLayout();
            System.TimeSpan timeSpan = System.DateTime.Now - StartTime;                         //test
            // TimeSpan.Seconds is only the seconds component, so a 1.8 s build shows "1 seconds".
            label1.Text = timeSpan.Seconds.ToString() + " seconds";              //test
            this.Cursor = Cursors.Default;
        }
        //***********************************
        public void Load_Grid_Text()    //on language change
        {
            Control control;
            // Walks only the row caption labels, because the grid buttons carry no translated
            // text.
            foreach (object obj in gridLabelHT.Values)
            {
                try
                {
                    control = (Control)obj;
                    // A null or non-numeric Tag makes int.Parse throw, so that label, or any label
                    // whose lookup fails, keeps its current text and the loop goes on.
                    control.Text = Language.getString(int.Parse((string)control.Tag));
                }
                catch
                {
                    continue;
                }
            }
        }
        //***********************************
        public void Clear_Grid_Data()
        {
            string[] Address;
            // Returns every grid button to its state after Create_Grid, choosing the reset by the
            // row in the third part of its Name. The Button test skips the caption labels that
            // also sit in panel1.
            foreach (Control control in panel1.Controls)
            {
                if (control is Button)
                {
                    Address = control.Name.Split('_');
                    //****************************
                    if (Address[2] == "1")
                    {
                        control.BackColor = SystemColors.Control;
                        control.ForeColor = SystemColors.ControlText;
                    }
                    else if (Address[2] == "2")
                    {
                        // The symbol was opened from file for this button alone.
                        if (((Button)control).Image != null) ((Button)control).Image.Dispose();
                        ((Button)control).Image = null;
                    }
                    else
                    {
                        // Rows 3 to 10 carry only text, so emptying it is enough.
                        control.Text = "";
                    }
                    // Everything is disabled here; Load_Grid_Data re-enables only the columns that
                    // have an equipment row.
                    control.Enabled = false;
                }
            }
        }
        //***********************************
        public void Load_Grid_Data()
        {
            // Rebuilds the grid contents from scratch in four steps: clear, color licensed
            // columns, fill equipment rows, then fill bridge rows.
            System.DateTime StartTime = System.DateTime.Now;                                    //test
            //*************************
            Clear_Grid_Data();
            //*************************
            int equipmentNumber;
            string columnPrefix, tAddress;
            Control control;
            //***********************************
            string type, typeAbbrv, typeImage;
            //***********************************
            //Load button/number, and button/color
            try
            {
                // The value read at xt0102 is parsed as the count of licensed columns, and columns
                // 1..licenses get green row-1 buttons. The clamp keeps lookups within the 198
                // built columns. If the read or parse throws, the catch swallows it, licenses
                // keeps its previous value and nothing is colored. A count of 0 or less also
                // colors nothing.
                licenses = int.Parse(sds.ReadSharedData("xt0102", true));
                if (licenses > maxEquipmentModules) licenses = maxEquipmentModules;
                for (int i = 1; i <= licenses; i++)
                {
                    tAddress = "button_" + i.ToString() + "_1";
                    control = (Control)gridHT[tAddress];
                    control.BackColor = Color.Green;
                    control.ForeColor = Color.White;
                }
            }
            catch
            {
                //exceptions (e.g. sds not connected)
            }
            //********************************
            DatabaseRow dbRow = new DatabaseRow();
            // Fetches every row whose Data1 is one of the three equipment types, sorted by
            // shortID, and walks them with getNextRow until end is set.
            dbRow.GetFirstRow(4, "(Data1='SCALE_UNIT') OR (Data1='STORAGE_SCALE') OR (Data1='FLOW_METER')", "shortID ASC"); //Obtain one group of rows
            while (!dbRow.end)
            {
                // A shortID that is not a number from 1 to 198 has no column, so the row is
                // skipped; for example "0", "199" and "A1" are passed over.
                if (!int.TryParse(dbRow.shortID, out equipmentNumber) || equipmentNumber < 1 || equipmentNumber > maxEquipmentModules)
                {
                    dbRow.getNextRow();
                    continue;
                }
                // Prefix for this column's button keys, for example "button_12_" for shortID 12.
                columnPrefix = "button_" + dbRow.shortID + "_"; //Set up indexer for row/column pairs
                //*************** type, shortID
                for (int i = 1; i < 11; i++)
                {
                    // Enables all ten rows of the column, including rows that this equipment type
                    // leaves blank.
                    tAddress = columnPrefix + i.ToString();
                    control = (Control)gridHT[tAddress];
                    control.Enabled = true;
                }
                //*************** type
                tAddress = columnPrefix + "2";
                // Row 2 shows a symbol image instead of text, from the file beside the program;
                // Image.FromFile throws if the file is not there.
                control = (Control)gridHT[tAddress];
                // The filter limits Data1 to three values; anything that is neither SCALE_UNIT nor
                // STORAGE_SCALE takes the flow meter branch.
                type = dbRow[DatabaseRow.StandardColumn.data1];
                if (type == "SCALE_UNIT")
                {
                    typeAbbrv = "SU";
                    typeImage = "scaleUnitSymbol.gif";
                }
                else if (type == "STORAGE_SCALE")
                {
                    typeAbbrv = "SS";
                    typeImage = "storageScaleSymbol.gif";
                }
                else
                {
                    typeAbbrv = "FM";
                    typeImage = "flowMeterSymbol.gif";
                }
                ((Button)control).Image = Image.FromFile(Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), typeImage));
                ((Button)control).ImageAlign = ContentAlignment.MiddleCenter;

                //*************** shortID
                //*************** 
                tAddress = columnPrefix + "3";
                control = (Control)gridHT[tAddress];
                // Row 3 (the Device Number caption) takes data3 for every type.
                control.Text = dbRow[DatabaseRow.StandardColumn.data3];

                //*************** NodeSet

                //*************** 
                tAddress = columnPrefix + "4";
                control = (Control)gridHT[tAddress];
                // Row 4 (Terminal Node Number) takes data2 for every type.
                control.Text = dbRow[DatabaseRow.StandardColumn.data2];

                //*************** 
                if (typeAbbrv == "SU")
                {
                    // Row 5 (Auto Weigh-In CM) is filled only for scale units, from data4.
                    tAddress = columnPrefix + "5";
                    control = (Control)gridHT[tAddress];
                    control.Text = dbRow[DatabaseRow.StandardColumn.data4];
                }
                //*************** 
                if (typeAbbrv == "SU")
                {
                    // Row 6 (Auto Weigh-Out CM) takes data6 for scale units but data4 for storage
                    // scales and flow meters. The same data column therefore lands on different
                    // rows depending on type.
                    tAddress = columnPrefix + "6";
                    control = (Control)gridHT[tAddress];
                    control.Text = dbRow[DatabaseRow.StandardColumn.data6];
                }
                else
                {
                    tAddress = columnPrefix + "6";
                    control = (Control)gridHT[tAddress];
                    control.Text = dbRow[DatabaseRow.StandardColumn.data4];
                }
                //*************** 
                if (typeAbbrv == "SU")
                {
                    // Row 7 (Man. Weigh-In CM) is filled only for scale units, from data12.
                    tAddress = columnPrefix + "7";
                    control = (Control)gridHT[tAddress];
                    control.Text = dbRow[DatabaseRow.StandardColumn.data12];
                }
                //*************** 
                if (typeAbbrv == "SU" || typeAbbrv == "SS")
                {
                    // Row 8 (Man. Weigh-Out CM) takes data13 for scale units and storage scales,
                    // and data6 for flow meters. For example, a storage scale fills rows 3, 4, 6
                    // and 8 and leaves rows 5 and 7 blank.
                    tAddress = columnPrefix + "8";
                    control = (Control)gridHT[tAddress];
                    control.Text = dbRow[DatabaseRow.StandardColumn.data13];
                }
                else
                {
                    tAddress = columnPrefix + "8";
                    control = (Control)gridHT[tAddress];
                    control.Text = dbRow[DatabaseRow.StandardColumn.data6];
                }
                // Advances the cursor before the next end test; without this call the loop would
                // repeat the same row forever.
                dbRow.getNextRow();
            }
            //***********************************
            DatabaseRow dbRow4Bridges = new DatabaseRow();
            // Bridge rows fill rows 9 and 10 of the column whose number matches their shortID.
            // These buttons are not enabled here, so they stay disabled unless the same column
            // also has an equipment row.
            dbRow4Bridges.GetFirstRow(4, "Data1='PLC_BRIDGE_SLOT'", "shortID ASC"); //Obtain one group of rows
            while (!dbRow4Bridges.end)
            {
                columnPrefix = "button_" + dbRow4Bridges.shortID + "_"; //Set up indexer for row/column pairs
                //*************** 
                tAddress = columnPrefix + "9";
                control = (Control)gridHT[tAddress];
                // Row 9 (Bridge Terminal Number) takes data2; row 10 (Bridge Slot Number) takes
                // data3 below.
                control.Text = dbRow4Bridges[DatabaseRow.StandardColumn.data2];
                //*************** 
                tAddress = columnPrefix + "10";
                control = (Control)gridHT[tAddress];
                control.Text = dbRow4Bridges[DatabaseRow.StandardColumn.data3];
                //************************************
                dbRow4Bridges.getNextRow();
            }
            //*************** 
            System.TimeSpan timeSpan = System.DateTime.Now - StartTime;                        //test
            label1.Text = timeSpan.Seconds.ToString() + " seconds";              //test
        }
        //***********************************
        private void Grid_Button_Click(object sender, System.EventArgs e)
        {
            Button button = (Button)sender;
            // Recovers the position from the Name, so button_37_6 gives equipment 37, row 6. A
            // Name that does not split into three parts is ignored.
            string[] address = button.Name.Split('_');
            if (address.Length != 3) return;
            //***********************************
            int equipmentNumber=0,rowNumber = 0;
            try
            {
                equipmentNumber = int.Parse(address[1]);
                rowNumber = int.Parse(address[2]);
            }
            catch
            {
                return;
            }
            //***********************************
            DatabaseRow dbRow;
            // Rows 5 to 8 hold control module IDs, so a non-empty one opens that CM's page. If no
            // CM row matches, the click falls through to the equipment module of the column.
            if (rowNumber >= 5 && rowNumber <= 8 && button.Text!= "")
            {
                dbRow = new DatabaseRow();
                // Looks up a control module by the button's text among the three CM types. Single
                // quotes are doubled so the text stays inside the quoted filter value.
                dbRow.GetFirstRow(5, "shortID='" + button.Text.Replace("'", "''") + "' AND ((Data1='SCALE_CONTROL') OR (Data1='FLOW_METER') OR (Data1='OPERATOR_ACTION'))", "");
                //******************
                if (!dbRow.end)
                {
                    if (dbRow[DatabaseRow.StandardColumn.data1] == "SCALE_CONTROL")
                    {
                        openSetupPage(menuItem_CM_Scale, button.Text);
                    }
                    else if (dbRow[DatabaseRow.StandardColumn.data1] == "FLOW_METER")
                    {
                        openSetupPage(menuItem_CM_FlowMeter, button.Text);
                    }
                    else if (dbRow[DatabaseRow.StandardColumn.data1] == "OPERATOR_ACTION")
                    {
                        openSetupPage(menuItem_CM_OperatorActions, button.Text);
                    }
                    // Once a CM row is found, the handler stops here, so the equipment page is not
                    // opened as well.
                    return;
                }
            }
            dbRow = new DatabaseRow();
            // Otherwise opens the column's equipment module; a column with no equipment row of
            // these types does nothing.
            dbRow.GetFirstRow(4, "shortID='" + equipmentNumber.ToString() + "' AND ((Data1='SCALE_UNIT') OR (Data1='STORAGE_SCALE') OR (Data1='FLOW_METER'))", "");
            if (dbRow.end) return;
            if (dbRow[DatabaseRow.StandardColumn.data1] == "SCALE_UNIT")
            {
                // The equipment number is passed as the ID, so the dialog opens on that module
                // rather than with no selection.
                openSetupPage(menuItem_EM_Scale, equipmentNumber.ToString());
            }
            else if (dbRow[DatabaseRow.StandardColumn.data1] == "STORAGE_SCALE")
            {
                openSetupPage(menuItem_EM_ScaleStorage, equipmentNumber.ToString());
            }
            else if (dbRow[DatabaseRow.StandardColumn.data1] == "FLOW_METER")
            {
                openSetupPage(menuItem_EM_FlowMeter, equipmentNumber.ToString());
            }
        }
        //***********************************
        private void load_IP_Addresses()
        {
            // Settings is a typed DataSet. Each Main row adds its IPaddress to cbIP in file order.
            Settings dataSet = new Settings();          //class generated by wizard from Settings.xsd
            // With no settings file yet, cbIP stays empty.
            if (!File.Exists(ConfigPathname)) return;
            dataSet.ReadXml(ConfigPathname, XmlReadMode.IgnoreSchema);     //Initializes internal dataset implementation only
            foreach (Settings.MainRow a in dataSet.Main.Rows)
            {
                cbIP.Items.Add(a.IPaddress);
            }
        }
        //***********************************
        private void load_Language()
        {
            Settings dataSet = new Settings();          //class generated by wizard from Settings.xsd
            if (!File.Exists(ConfigPathname)) return;
            dataSet.ReadXml(ConfigPathname, XmlReadMode.IgnoreSchema);     //Initializes internal dataset implementation only
            // Only the first Language row is read, and save_Language keeps exactly one. A missing
            // file, no row or a null LangVal leaves Language.currentLanguage unchanged.
            if (dataSet.Language.Rows.Count > 0)
            {
                Settings.LanguageRow nRow = dataSet.Language[0];
                if (nRow.IsLangValNull() == false)
                {
                    // The stored integer is cast straight to the Language.lang enum, reversing the
                    // (int) cast in save_Language.
                    Language.currentLanguage = (Language.lang)nRow.LangVal;
                }
            }
        }
        //***********************************
        private void save_Language()
        {
            Settings dataSet = new Settings();          //class generated by wizard from Settings.xsd
            //**********************
            if (File.Exists(ConfigPathname))            //Do not lose existing settings
            {
                dataSet.ReadXml(ConfigPathname, XmlReadMode.IgnoreSchema);     //Initializes internal dataset implementation only
            }
            //***********************
            dataSet.Language.Clear();
            Settings.LanguageRow nRow = dataSet.Language.NewLanguageRow();
            nRow.LangVal = (int)Language.currentLanguage;
            dataSet.Language.AddLanguageRow(nRow);
            // Rewrites the whole file, including the Main address rows read above.
            dataSet.WriteXml(ConfigPathname, XmlWriteMode.IgnoreSchema);
        }
        //***********************************
        private void btnAddIP_Click(object sender, System.EventArgs e)
        {
            string sname = cbIP.Text.Trim();
            // validateIPAddressFormat shows its own message on failure, so the handler just
            // returns.
            if (validateIPAddressFormat(sname) == false) return;
            //*****************
            addIP(sname, true);
        }
        //***********************************
        private void addIP(string IP, bool showErrorMsg)
        {
            Settings dataSet = new Settings();          //class generated by wizard from Settings.xsd
            if (File.Exists(ConfigPathname))
            {
                dataSet.ReadXml(ConfigPathname, XmlReadMode.IgnoreSchema);     //Initializes internal dataset implementation only
            }
            // The file is read first so that addresses already saved survive the rewrite.
            Settings.MainRow nRow = dataSet.Main.NewMainRow();
            nRow.IPaddress = IP;
            //*******************
            try
            {
                // AddMainRow throws ConstraintException when the address is already a key in Main,
                // the same key that Rows.Find searches on delete. In that case nothing is written
                // and cbIP is left unchanged.
                dataSet.Main.AddMainRow(nRow);
                dataSet.WriteXml(ConfigPathname, XmlWriteMode.IgnoreSchema);
            }
            catch (Exception ee)
            {
                // btnConnect_Click passes false, so connecting to an address that is already saved
                // adds nothing and shows no message.
                if (showErrorMsg)
                {
                    if (ee is System.Data.ConstraintException)
                    {
                        MessageBox.Show(Language.getString(3820), Language.getString(728));
                    }
                    else
                    {
                        MessageBox.Show(ee.Message);
                    }
                }
                return;
            }
            //************************
            cbIP.Items.Add(IP);
        }
        //***********************************
        private void btnDeleteIP_Click(object sender, System.EventArgs e)
        {
            string sname = cbIP.Text.Trim();
            Settings dataSet = new Settings();          //class generated by wizard from Settings.xsd
            //************************
            if (!File.Exists(ConfigPathname))
            {
                MessageBox.Show(Language.getString(2777));       //Setting does not exist
                return;
            }
            //************************
            dataSet.ReadXml(ConfigPathname, XmlReadMode.IgnoreSchema);     //Initializes internal dataset implementation only
            // Find searches Main's primary key, so the trimmed text must match a saved address
            // exactly.
            DataRow deleteRow = dataSet.Main.Rows.Find(sname);
            //***********************
            if (deleteRow == null)
            {
                MessageBox.Show(Language.getString(3821), Language.getString(728));
                return;
            }
            dataSet.Main.Rows.Remove(deleteRow);
            dataSet.WriteXml(ConfigPathname, XmlWriteMode.IgnoreSchema);
            // The file and the combo box are updated together; Remove finds the combo item by
            // value.
            cbIP.Items.Remove(sname);
            cbIP.Text = "";
        }
        //***********************************
        private void btnConnect_Click(object sender, System.EventArgs e)
        {
            string sname = cbIP.Text.Trim();
            if (validateIPAddressFormat(sname) == false) return;
            //*****************
            this.Cursor = Cursors.WaitCursor;
            // When ConnectToSD returns false, nothing changes except the cursor.
            if (SDserver.ConnectToSD(sname))
            {
                btnConnect.Enabled = false;
                btnDisconnect.Enabled = true;
                menuItem_EM.Enabled = true;
                menuItem_CM.Enabled = true;
                menuItem_MP.Enabled = true;
                menuItem_View_MPL.Enabled = true;
                menuItem_View_CML.Enabled = true;
                cbIP.Enabled = false;
                btnAddIP.Enabled = false;
                btnDeleteIP.Enabled = false;
                // Terminal details come first, then master state, then the short feed box. The
                // short feed box reads BaseForm.master, which LoadMasterCheckBox sets, so swapping
                // those two calls would apply the previous connection's master state.
                LoadTerminalInformation();
                LoadMasterCheckBox();
                LoadShortFeedEnabledCheckBox();
                // The grid is filled only after the master state is known.
                Load_Grid_Data();
                // The sync menus are enabled only for a master terminal, matching the state just
                // read.
                if (BaseForm.master)
                {
                    menuItem_File_Sync_All.Enabled = true;
                    menuItem_File_Sync_Dynamic.Enabled = true;
                }
                else
                {
                    menuItem_File_Sync_All.Enabled = false;
                    menuItem_File_Sync_Dynamic.Enabled = false;
                }
                // Records the connected address in the settings file; an address that is already
                // there is ignored silently.
                addIP(sname, false);
                //***************************
                timer2.Enabled = true;
            }
            this.Cursor = Cursors.Default;
        }
        //***********************************
        private bool validateIPAddressFormat(string ipAddr)
        {
            bool valid = true;
            string[] octets = ipAddr.Split('.');
            if (octets.Length == 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    try
                    {
                        if (int.Parse(octets[i]) < 0 || int.Parse(octets[i]) > 255)
                        {
                            valid = false;
                            break;
                        }
                    }
                    catch
                    {
                        valid = false;
                        break;
                    }
                }
            }
            else
            {
                valid = false;
            }
            //***************************
            if (valid == false)
            {
                // The message and the focus change happen here, so callers only need to return on
                // false.
                MessageBox.Show(Language.getString(1383), Language.getString(728));
                this.cbIP.Focus();
            }
            return valid;
        }
        //***********************************
        private void btnDisconnect_Click(object sender, System.EventArgs e)
        {
            // The form is disabled before synchronizeTables, so nothing can be clicked while the
            // prompt and any trigger run. The lines below then re-enable what the disconnected
            // state allows.
            disableControls();
            synchronizeTables();
            //********************************
            this.Enabled = true;
            menuItem_File.Enabled = true;
            menuItem_View.Enabled = true;
            menuItem_Help.Enabled = true;
            menuItem_Language.Enabled = true;
            cbIP.Enabled = true;
            btnAddIP.Enabled = true;
            btnDeleteIP.Enabled = true;
            // Stopped before the disconnect so the periodic read no longer goes to the terminal.
            timer2.Enabled = false;
            //***********************
            sds.DisconnectFromRemoteSDserver();
            btnConnect.Enabled = true;
            btnDisconnect.Enabled = false;
            // Cleared last so no stale module data stays on screen once disconnected.
            Clear_Grid_Data();
            //***********************
        }
        //***********************************
        private void menuItem_Lang_Any_Click(object sender, System.EventArgs e)
        {
            // sender is compared by reference with each language menu item.
            if (sender == menuItem_Lang_English)
            {
                Language.currentLanguage = Language.lang.ENGLISH;
            }
            else if (sender == menuItem_Lang_French)
            {
                Language.currentLanguage = Language.lang.FRENCH;
            }
            else if (sender == menuItem_Lang_German)
            {
                Language.currentLanguage = Language.lang.GERMAN;
            }
            else if (sender == menuItem_Lang_Italian)
            {
                Language.currentLanguage = Language.lang.ITALIAN;
            }
            else if (sender == menuItem_Lang_Portuguese)
            {
                Language.currentLanguage = Language.lang.PORTUGUESE;
            }
            else if (sender == menuItem_Lang_Russian)
            {
                Language.currentLanguage = Language.lang.RUSSIAN;
            }
            else if (sender == menuItem_Lang_Spanish)
            {
                Language.currentLanguage = Language.lang.SPANISH;
            }
            else if (sender == menuItem_Lang_Chinese)
            {
                Language.currentLanguage = Language.lang.CHINESE;
            }
            //******************************
            save_Language();
            PutCheckByCurrentLanguage();
            Load_Menu_Text();
            Load_Other_Text();
            Load_Grid_Text();
        }
        //***********************************
        private void PutCheckByCurrentLanguage()
        {
            // Clears all eight checks, then checks the one matching the current language; a value
            // outside the eight cases leaves none checked.
            menuItem_Lang_English.Checked = false;
            menuItem_Lang_French.Checked = false;
            menuItem_Lang_German.Checked = false;
            menuItem_Lang_Italian.Checked = false;
            menuItem_Lang_Portuguese.Checked = false;
            menuItem_Lang_Russian.Checked = false;
            menuItem_Lang_Spanish.Checked = false;
            menuItem_Lang_Chinese.Checked = false;
            switch (Language.currentLanguage)
            {
                case Language.lang.ENGLISH:
                    menuItem_Lang_English.Checked = true;
                    break;
                case Language.lang.FRENCH:
                    menuItem_Lang_French.Checked = true;
                    break;
                case Language.lang.GERMAN:
                    menuItem_Lang_German.Checked = true;
                    break;
                case Language.lang.ITALIAN:
                    menuItem_Lang_Italian.Checked = true;
                    break;
                case Language.lang.PORTUGUESE:
                    menuItem_Lang_Portuguese.Checked = true;
                    break;
                case Language.lang.RUSSIAN:
                    menuItem_Lang_Russian.Checked = true;
                    break;
                case Language.lang.SPANISH:
                    menuItem_Lang_Spanish.Checked = true;
                    break;
                case Language.lang.CHINESE:
                    menuItem_Lang_Chinese.Checked = true;
                    break;
            }
        }
        //***********************************
        public void Load_Menu_Text()
        {
            // Each caption comes from Language.getString by numeric ID. An ID is reused where
            // captions match, such as 603 for both Scale items and 3158 for both Flow Meter items.
            menuItem_File.Text = Language.getString(3800);
            menuItem_File_Exit.Text = Language.getString(1839);
            menuItem_File_Sync_All.Text = Language.getString(3832);
            menuItem_File_Sync_Dynamic.Text = Language.getString(3843);
            //************************
            menuItem_View.Text = Language.getString(1519);
            menuItem_View_CML.Text = Language.getString(3847);              
            menuItem_View_EML.Text = Language.getString(3848);              
            menuItem_View_MPL.Text = Language.getString(3823);              
            //************************
            menuItem_EM.Text = Language.getString(3363);
            menuItem_EM_Scale.Text = Language.getString(603);
            menuItem_EM_ScaleStorage.Text = Language.getString(3367);
            menuItem_EM_FlowMeter.Text = Language.getString(3158);
            //************************
            menuItem_CM.Text = Language.getString(3354);
            menuItem_CM_Scale.Text = Language.getString(603);
            menuItem_CM_FlowMeter.Text = Language.getString(3158);
            menuItem_CM_OperatorActions.Text = Language.getString(3781);
            //************************
            menuItem_MP.Text = Language.getString(3385);
            menuItem_MP_MP.Text = Language.getString(3385);
            //************************
            menuItem_Language.Text = Language.getString(617);
            menuItem_Lang_English.Text = Language.getString(199);
            menuItem_Lang_French.Text = Language.getString(200);
            menuItem_Lang_German.Text = Language.getString(201);
            menuItem_Lang_Italian.Text = Language.getString(204);
            menuItem_Lang_Portuguese.Text = Language.getString(3109);
            menuItem_Lang_Russian.Text = Language.getString(3110);
            menuItem_Lang_Spanish.Text = Language.getString(202);
            menuItem_Lang_Chinese.Text = Language.getString(198);
            //************************
            menuItem_Help.Text = Language.getString(1533);
            menuItem_Help_General.Text = Language.getString(1757);
            menuItem_Help_About.Text = Language.getString(3825);
        }
        //***********************************
        public void Load_Other_Text()
        {
            // Uses the same IDs as the designer Tags, so every caption translates on language
            // change.
            this.Text = Language.getString(3792);
            groupBox1.Text = Language.getString(3783);
            lblSelectIPaddr.Text = Language.getString(3784);
            btnAddIP.Text = Language.getString(3785);
            btnDeleteIP.Text = Language.getString(3786);
            btnConnect.Text = Language.getString(3788);
            btnDisconnect.Text = Language.getString(3789);
            lblTerminalNameText.Text = Language.getString(3799);
            lblNodeNumberText.Text = Language.getString(2617);
            checkBox_Master.Text = Language.getString(3787);
            checkBox_ShortFeedEnabled.Text = Language.getString(3853);
            //********************************
            Common.MAKE_SELECTION = Language.getString(3822);
        }
        //***********************************
        public void LoadTerminalInformation()
        {
            // Shows the values read at xs0106 and nc0124 exactly as returned.
            string terminalName = sds.ReadSharedData("xs0106", true);
            string nodeNumber = sds.ReadSharedData("nc0124", true);
            lblTerminalName.Text = terminalName;
            lblNodeNumber.Text = nodeNumber;
        }
        //***********************************
        public void LoadMasterCheckBox()
        {
            // Compares this terminal's node number (nc0124) with the master number at bx0111. Node
            // "0" is master and its box is locked checked. A node equal to bx0111 is master and
            // may uncheck. bx0111 "0" leaves the box free. Otherwise the box is locked only while
            // the ns01 entry for that master reads "1".
            string nodeNumber = sds.ReadSharedData("nc0124", true);
            string masterNum = sds.ReadSharedData("bx0111", true);
            // Reset first so a previous connection's master state never carries over.
            BaseForm.master = false;
            if (nodeNumber == "0") //this is master terminal
            {
                BaseForm.master = true;
                checkBox_Master.Checked = true;
                checkBox_Master.Enabled = false;
            }
            else if (nodeNumber == masterNum) //This is us
            {
                BaseForm.master = true;
                checkBox_Master.Checked = true;
                checkBox_Master.Enabled = true;
            }
            else if (masterNum == "0") //There is no master yet
            {
                checkBox_Master.Checked = false;
                checkBox_Master.Enabled = true;
            }
            else
            {
                // The entry name is "ns01" plus the master number padded to two digits; master 3
                // reads ns0103 and master 12 reads ns0112.
                string status = sds.ReadSharedData("ns01" + masterNum.PadLeft(2, '0'), true);
                if (status == "1")
                {
                    checkBox_Master.Checked = false;
                    checkBox_Master.Enabled = false;
                }
                else
                {
                    checkBox_Master.Checked = false;
                    checkBox_Master.Enabled = true;
                }
            }
        }
        //***********************************
        private void checkBox_Master_Click(object sender, System.EventArgs e)
        {
            // Checking writes this terminal's node number into bx0111. Unchecking writes "0",
            // which LoadMasterCheckBox reads as no master. Short feed editing follows the new
            // master state.
            if (checkBox_Master.Checked)
            {
                string nodeNumber = sds.ReadSharedData("nc0124", true);
                sds.SetSharedData("bx0111", nodeNumber);
                BaseForm.master = true;
                checkBox_ShortFeedEnabled.Enabled = true;
            }
            else
            {
                sds.SetSharedData("bx0111", "0");
                BaseForm.master = false;
                checkBox_ShortFeedEnabled.Enabled = false;
            }
        }
        //***********************************
        public void LoadShortFeedEnabledCheckBox()
        {
            // Only "1" checks the box; any other value, including an empty one, leaves it
            // unchecked.
            string checkShortFeedEnabled = sds.ReadSharedData("bx0165", true);
            if (checkShortFeedEnabled == "1")
            {
                checkBox_ShortFeedEnabled.Checked = true;
            }
            else
            {
                checkBox_ShortFeedEnabled.Checked = false;
            }
            // Editable only on a master terminal, so LoadMasterCheckBox must run first.
            if (BaseForm.master)
                checkBox_ShortFeedEnabled.Enabled = true;
            else
                checkBox_ShortFeedEnabled.Enabled = false;
        }
        //***********************************
        private void checkBox_ShortFeedEnabled_Click(object sender, System.EventArgs e)
        {
            // Writes "1" or "0" to bx0165, the same encoding LoadShortFeedEnabledCheckBox reads.
            if (checkBox_ShortFeedEnabled.Checked)
            {
                sds.SetSharedData("bx0165", "1");
            }
            else
            {
                sds.SetSharedData("bx0165", "0");
            }
        }
        //***********************************
        private void menuItem_SetupPage_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // An empty ID opens the dialog with no module preselected.
            openSetupPage((MenuItem)sender, "");
            this.Cursor = Cursors.Default;
        }
        //***********************************
        private void openSetupPage(MenuItem menuItem, string ID)
        {
            // Cleared before the dialog so only a change made while it is open triggers the reload
            // below. The flag is public and static, so code outside this form can set it.
            EquipmentTableChanged = false;
            if (menuItem == menuItem_CM_Scale)
            {
                ScaleCM fClass;
                // Each branch builds the dialog, shows it modally and disposes it once it closes;
                // a non-empty ID uses the constructor that takes that ID.
                if (ID == "") fClass = new ScaleCM(); else fClass = new ScaleCM(ID);
                fClass.ShowDialog();
                fClass.Dispose();
            }
            else if (menuItem == menuItem_CM_FlowMeter)
            {
                FlowMeterCM fClass;
                if (ID == "") fClass = new FlowMeterCM(); else fClass = new FlowMeterCM(ID);
                fClass.ShowDialog();
                fClass.Dispose();
            }
            else if (menuItem == menuItem_CM_OperatorActions)
            {
                OperatorActionsCM fClass;
                if (ID == "") fClass = new OperatorActionsCM(); else fClass = new OperatorActionsCM(ID);
                fClass.ShowDialog();
                fClass.Dispose();
            }
            else if (menuItem == menuItem_EM_Scale)
            {
                ScaleEM fClass;
                if (ID == "") fClass = new ScaleEM(); else fClass = new ScaleEM(ID);
                fClass.ShowDialog();
                fClass.Dispose();
            }
            else if (menuItem == menuItem_EM_ScaleStorage)
            {
                StorageScaleEM fClass;
                if (ID == "") fClass = new StorageScaleEM(); else fClass = new StorageScaleEM(ID);
                fClass.ShowDialog();
                fClass.Dispose();
            }
            else if (menuItem == menuItem_EM_FlowMeter)
            {
                FlowMeterEM fClass;
                if (ID == "") fClass = new FlowMeterEM(); else fClass = new FlowMeterEM(ID);
                fClass.ShowDialog();
                fClass.Dispose();
            }
            else if (menuItem == menuItem_MP_MP)
            {
                MaterialPath fClass;
                if (ID == "") fClass = new MaterialPath(); else fClass = new MaterialPath(ID);
                fClass.ShowDialog();
                fClass.Dispose();
            }
            // The whole grid is reloaded only after the modal dialog has returned.
            if (EquipmentTableChanged)
            {
                Load_Grid_Data();
            }
        }
        //***********************************
        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Pops the form from Common's stack on every close, before the early return.
            Common.PopForm(sender);
            // Exit has already disabled the controls and run synchronizeTables, so returning here
            // avoids a second prompt.
            if (formClosing) return;
            //********************
            pictureBox1.Visible = false;
            // The visible picture is swapped while the synchronize prompt and trigger run.
            pictureBox2.Visible = true;
            disableControls();
            // The close is never cancelled; any synchronize happens before the window goes away.
            synchronizeTables();
        }
        //***********************************
        private void menuItem_File_Exit_Click(object sender, System.EventArgs e)
        {
            // Set before Close so Form1_Closing skips its own synchronize.
            formClosing = true;
            pictureBox1.Visible = false;
            pictureBox2.Visible = true;
            disableControls();
            synchronizeTables();
            // Mono ignores Close on a disabled form, which disableControls leaves behind.
            this.Enabled = true;
            Close();
        }
        //***********************************
        private void disableControls()
        {
            // Locks every menu, clears the terminal details and both checkboxes, and finally
            // disables the whole form. Callers re-enable what they need afterwards.
            menuItem_File.Enabled = false;
            menuItem_File_Sync_All.Enabled = false;
            menuItem_File_Sync_Dynamic.Enabled = false;
            menuItem_View.Enabled = false;
            menuItem_View_MPL.Enabled = false;
            menuItem_View_CML.Enabled = false;
            menuItem_CM.Enabled = false;
            menuItem_EM.Enabled = false;
            menuItem_MP.Enabled = false;
            menuItem_Language.Enabled = false;
            menuItem_Help.Enabled = false;
            // An index of -1 clears the selection in the address box.
            cbIP.SelectedIndex = -1;
            lblTerminalName.Text = "";
            lblNodeNumber.Text = "";
            checkBox_Master.Checked = false;
            checkBox_Master.Enabled = false;
            checkBox_ShortFeedEnabled.Checked = false;
            checkBox_ShortFeedEnabled.Enabled = false;
            this.Enabled = false;
        }
        //***********************************
        private void synchronizeTables()
        {
            // Asks at most once. A CM or EM change offers the full synchronize (mode 2); otherwise
            // a dynamic-only change offers mode 1. With neither flag set, no prompt appears.
            if (CM_or_EM_Changed)
            {
                synchronize(true, 2);
            }
            else if (DYNAMIC_WEIGHING_Changed)
            {
                synchronize(true, 1);
            }
        }
        //***********************************
        private void synchronize(bool changesDetected, int mode)      //mode = 1 DYNAMIC only, mode = 2 ALL equipment CMs/EMs
        {
            DialogResult result;
            string message = "";
            // changesDetected is true from synchronizeTables and false from the File menu. For
            // example, true with mode 2 builds getString(3814) + " " + getString(3815) + newline +
            // getString(3830) + " " + getString(2196).
            if (changesDetected)
            {
                message += Language.getString(3814) + " "; //Changes were detected to the
            }
            message += Language.getString(3815) + "\n";    //Control/Equipment Module tables
            if (mode == 2)
            {
                message += Language.getString(3830) + " "; //Would you like to synchronize all the 
            }
            message += Language.getString(2196); //'Would you like to send them to the scale now?'
            result = MessageBox.Show(message, Language.getString(3792), MessageBoxButtons.YesNo);
            // Declining changes nothing: the flags stay set and the prompt returns on the next
            // disconnect or close.
            if (result == DialogResult.Yes)
            {
                // Set the Cursor to a Hourglass during the syncronize.
                int status = 0;
                this.Cursor = Cursors.WaitCursor;
                // Refresh paints the wait cursor before the synchronous SetTriggerGetStatus call.
                this.Refresh();
                if (mode == 1)
                {
                    // Mode 1 sets trigger xg0106 and mode 2 sets xg0101. Each call returns a
                    // status that is compared with 999 below.
                    status = sds.SetTriggerGetStatus("xg0106", "xg0106"); //trigger CM/EM synch
                }
                else
                {
                    status = sds.SetTriggerGetStatus("xg0101", "xg0101"); //trigger CM/EM/MP synch
                }
                this.Cursor = Cursors.Default;
                Thread.Sleep(250);
                // A status of 999 only produces a warning; the flags below are cleared regardless.
                if (status == 999)
                {
                    MessageBox.Show("Synchronize may not have completed.", "Warning");
                }
                // Re-enables the form and the File, Language and Help menus, which disableControls
                // turns off on the disconnect and close paths.
                this.Enabled = true;
                menuItem_File.Enabled = true;
                menuItem_Language.Enabled = true;
                menuItem_Help.Enabled = true;
                if (mode == 1)
                {
                    DYNAMIC_WEIGHING_Changed = false;
                }
                else
                {
                    // Mode 2 clears both flags because it covers all equipment CMs and EMs; mode 1
                    // clears only the dynamic flag.
                    CM_or_EM_Changed = false;
                    DYNAMIC_WEIGHING_Changed = false;
                }
            }
        }
        //***********************************
        private void menuItem_View_Any_Click(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // Cleared before the list dialog opens so only changes made from it trigger the
            // reload.
            AnyTableChanged = false;
            if (sender == menuItem_View_MPL)
            {
                MaterialPathTable table = new MaterialPathTable();
                // Each list dialog is modal and is disposed when it returns.
                table.ShowDialog();
                table.Dispose();
            }
            else if (sender == menuItem_View_CML)
            {
                ControlModuleTable table = new ControlModuleTable();
                table.ShowDialog();
                table.Dispose();
            }
            else if (sender == menuItem_View_EML)
            {
                EquipmentModuleTable table = new EquipmentModuleTable();
                table.ShowDialog();
                table.Dispose();
            }
            // Pages opened from a list may have changed the modules the grid shows.
            if (AnyTableChanged)
            {
                Load_Grid_Data();
            }
            this.Cursor = Cursors.Default;
        }
        //***********************************
        private void menuItem_Help_General_Click(object sender, System.EventArgs e)
        {
            // Opens help under the "Home" key through Common.getHelp.
            Common.getHelp("Home");
        }
        //***********************************
        private void menuItem_Help_About_Click(object sender, System.EventArgs e)
        {
            About dialog = new About();
            // Modal; disposed once closed.
            dialog.ShowDialog();
            dialog.Dispose();
        }
        //***********************************
        private void menuItem_File_Sync_Click(object sender, System.EventArgs e)
        {
            // A menu-driven synchronize passes changesDetected false, so the prompt omits the
            // changes-detected text. Sync All uses mode 2 and Sync Dynamic uses mode 1.
            if (sender == menuItem_File_Sync_All)
            {
                synchronize(false, 2);
            }
            else
            {
                synchronize(false, 1);

            }
        }
        //************************************
        private void timer2_Tick(object sender, System.EventArgs e)
        {
            // Stopped during the read so a slow ReadSharedData cannot let ticks queue up.
            // Restarting it afterwards gives roughly one read of xd0131 every 2000 ms while
            // connected.
            timer2.Enabled = false;
            sds.ReadSharedData("xd0131", true);  //Does not matter if it succeeds or not
            timer2.Enabled = true;
        }
        //************************************
        public static string PassWord() //return username and password string
        {
            // Shows the Password dialog modally, then joins the static Password.user and
            // Password.pass; user "op" and pass "x" give "op,x".
            pword = new Password();
            pword.ShowDialog();
            pword.Dispose();
            return PassWordGet();
        }
        //************************************
        public static string PassWord(string username, string password) //return username and password string
        {
            // Same as the parameterless overload, but the dialog is built with the given username
            // and password.
            pword = new Password(username, password);
            pword.ShowDialog();
            pword.Dispose();
            return PassWordGet();
        }
        //************************************
        public static string PassWordGet() //return username and password string
        {
            // Reads the static fields without showing a dialog, so it returns whatever the last
            // dialog left there.
            return Password.user + "," + Password.pass;
        }
        //************************************
        public static void PassWordClose()
        {
            // Closes the dialog most recently created by PassWord, if one has been created; being
            // public and static, it can be called from outside this form.
            if (pword != null)
            {
                pword.Close();
            }
        }
    }
}
