using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using BrabeTra;
using CaldaTia;
using SELTETIA;
using TELLERA_System.TELLERA_System_Structure;

namespace QuadeTo
{
    /// <summary>
    /// Reading back the configuration file SaveConfig writes: a TELLERAConfig element holding the
    /// time, package and description, the zones and groups, one Device element per device
    /// (parents first) with its points, the backup paths and the view settings.
    /// </summary>
    public partial class Configuration : DependencyObject, IDisposable
    {
        /// <summary>
        /// Writes the configuration to its own file, FilePath\ConfigFilename.
        /// </summary>
        public bool SaveConfig()
        {
            return SaveConfig(Path.Combine(FilePath, ConfigFilename));
        }

        /// <summary>
        /// Reads a configuration file into this configuration. A file that is missing or is no
        /// configuration file leaves the configuration as it was and gives false.
        /// </summary>
        public bool LoadStandard(string Filename)
        {
            XmlTextReader Reader = null;
            try
            {
                // The whole file is parsed once before anything is changed, so a damaged file
                // stops here.
                XmlDocument Check = new XmlDocument();
                Check.Load(Filename);
                if (Check.DocumentElement.Name != "TELLERAConfig")
                    throw new TELLERAError(ResultCode.ERROR_INVALID_PROJECT, Filename, "");

                DeleteAll();
                Zones = new ZoneCollection(Project.CurrentPackage.MAXIMUM_FIRE_ZONES, Project.CurrentPackage.MAXIMUM_INFO_ZONES);
                Groups = new GroupCollection(Project.CurrentPackage.MAXIMUM_FIRE_ZONES, Project.CurrentPackage.MAXIMUM_INFO_ZONES);
                ViewSettings = new GenericViewSettings();
                PlanViewSettings = new TELLERAPlanViewSettings();
                MatrixViewSettings = new MatrixViewSettings();
                ConfigurationDescription = "";

                Reader = new XmlTextReader(Filename);
                TELLERABasicDevice Current = null;
                while (Reader.Read())
                {
                    if (Reader.NodeType != XmlNodeType.Element)
                        continue;
                    switch (Reader.Name)
                    {
                        case "SystemTime":
                            SystemTimeZone = Reader.GetAttribute("TimeZoneName") ?? SystemTimeZone;
                            int.TryParse(Reader.GetAttribute("TimeZoneIndex"), out TimeZoneIndex);
                            TimeSpan.TryParse(Reader.GetAttribute("SystemTimeOffset"), out SystemTimeOffset);
                            break;
                        case "Pack":
                            SelectedPackType = (SoftwarePackages)Enum.Parse(typeof(SoftwarePackages), Reader.GetAttribute("Type"));
                            break;
                        case "Description":
                            ConfigurationDescription = Reader.GetAttribute("UserText") ?? "";
                            break;
                        case "Zone":
                            Zones.ParticularZone((Zone.ZoneType)Enum.Parse(typeof(Zone.ZoneType), Reader.GetAttribute("Type")), uint.Parse(Reader.GetAttribute("ID")))?.ImportDetailsFromXML(Reader);
                            break;
                        case "Group":
                            Groups.ParticularGroup((Group.GroupType)Enum.Parse(typeof(Group.GroupType), Reader.GetAttribute("Type")), uint.Parse(Reader.GetAttribute("ID")))?.ImportDetailsFromXML(Reader);
                            break;
                        case "Device":
                            Current = ReadDevice(Reader);
                            break;
                        case "Location":
                        case "Input":
                        case "Output":
                            Current?.ImportPointFromXML(this, Reader);
                            break;
                        case "AccountDetails":
                            (Current as CIE)?.AccountSettings.ImportDetailsFromXML(Reader);
                            break;
                        case "CommsSettings":
                            (Current as CIE)?.CommsSettings.ImportDetailsFromXML(Reader);
                            break;
                        case "User":
                            if (Current is CIE UserPanel)
                            {
                                User TheUser = new User(Reader.GetAttribute("UserNumber"));
                                TheUser.ImportDetailsFromXML(this, Reader);
                                UserPanel.UserList.Add(TheUser);
                                UserPanel.AvailableUserList.RemoveAll(usr => usr.UserIndex == TheUser.UserIndex);
                            }
                            break;
                        case "BackupPath":
                            ReadBackupPath(Reader);
                            break;
                        case "PlanView":
                            PlanViewSettings.ImportDetailsFromXML(Reader);
                            break;
                    }
                }

                if (TheCIEDevice == null)
                    throw new TELLERAError(ResultCode.ERROR_INVALID_PROJECT, Filename, "");
                MAXIMUM_CONFIG_FIRE_DEVICES = Project.CurrentPackage.MAXIMUM_FIRE_DEVICES;
                MAXIMUM_CONFIG_INFO_DEVICES = Project.CurrentPackage.MAXIMUM_INFO_DEVICES;
                _Updated = false;
                IsDirty = false;
                foreach (TELLERABasicDevice Device in AllDevices.ToList())
                    onDeviceAdded?.Invoke(Device);
                return true;
            }
            catch (Exception e)
            {
                Helpers.WriteErrorLog(e, Filename);
                return false;
            }
            finally
            {
                Reader?.Close();
            }
        }

        /// <summary>
        /// Makes the device a Device element names, reads its attributes and hangs it on its
        /// parent, which the file holds before it.
        /// </summary>
        private TELLERABasicDevice ReadDevice(XmlTextReader Reader)
        {
            Type DeviceClass = typeof(TELLERABasicDevice).Assembly.GetType("CaldaTia." + Reader.GetAttribute("Class"), true);
            TELLERABasicDevice TheDevice = (TELLERABasicDevice)Activator.CreateInstance(DeviceClass);
            // The panel reads some settings through the configuration it belongs to, so it gets
            // it first.
            if (TheDevice is CIE TheCIE)
            {
                TheCIEDevice = TheCIE;
                TheCIE.SetConfig(this);
            }
            TheDevice.ImportDetailsFromXML(this, Reader);
            if (!(TheDevice is CIE))
            {
                string Parent = Reader.GetAttribute("Parent");
                TheDevice.SetParentDevice(AllDevices.FirstOrDefault(d => d.GetTypeAddress() == Parent) ?? TheCIEDevice);
            }
            AllDevices.Add(TheDevice);
            return TheDevice;
        }

        private void ReadBackupPath(XmlTextReader Reader)
        {
            TELLERABasicDevice Reporter = AllDevices.FirstOrDefault(d => d.GetTypeAddress() == Reader.GetAttribute("Device"));
            if (Reporter == null)
                return;
            TELLERABasicDevice Backup = AllDevices.FirstOrDefault(d => d.GetTypeAddress() == Reader.GetAttribute("BackupDevice"));
            int Level;
            int.TryParse(Reader.GetAttribute("SignalLevel"), out Level);
            if (Backup != null)
                Reporter.BackupPaths.Add(new TELLERABackupPath(Reporter, Backup, SignalSetting.Invalid, Level));
        }

        /// <summary>
        /// The ident and name of the panel a configuration file holds, for the project browser;
        /// both are left as they are when the file cannot be read.
        /// </summary>
        public void LoadCIEDetail(string Filename, ref string Ident, ref string PanelName)
        {
            try
            {
                using (XmlTextReader Reader = new XmlTextReader(Filename))
                {
                    while (Reader.Read())
                    {
                        if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "Device" && Reader.GetAttribute("Class") == nameof(CIE))
                        {
                            Ident = Reader.GetAttribute("Ident") ?? Ident;
                            PanelName = Reader.GetAttribute("PanelVersionNumbersPanelName") ?? PanelName;
                            return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WriteErrorLog(e, Filename);
            }
        }

        /// <summary>
        /// Puts a device back where the saved file has it on the plan view. False when the file
        /// holds no such device.
        /// </summary>
        public bool LoadDevicePosition(string Filename, TELLERABasicDevice TheDevice)
        {
            using (XmlTextReader Reader = new XmlTextReader(Filename))
            {
                while (Reader.Read())
                {
                    if (Reader.NodeType == XmlNodeType.Element && Reader.Name == "Device"
                        && Reader.GetAttribute("Class") == TheDevice.GetType().Name
                        && Reader.GetAttribute("Address") == TheDevice.GetAddress().ToString()
                        && Reader.GetAttribute("FireInfoType") == TheDevice.FireInfoType.Value.ToString())
                    {
                        int.TryParse(Reader.GetAttribute("PlanFloor"), out int Floor);
                        double.TryParse(Reader.GetAttribute("PlanX"), NumberStyles.Float, CultureInfo.InvariantCulture, out double X);
                        double.TryParse(Reader.GetAttribute("PlanY"), NumberStyles.Float, CultureInfo.InvariantCulture, out double Y);
                        TheDevice.PlanCoords.Floor = Floor;
                        TheDevice.PlanCoords.Xposition = X;
                        TheDevice.PlanCoords.Yposition = Y;
                        bool Set;
                        if (bool.TryParse(Reader.GetAttribute("PlanSet"), out Set))
                            TheDevice.PlanCoords.PointInitialized = TheDevice.PlanCoords.FloorInitialised = Set;
                        return true;
                    }
                }
            }
            return false;
        }

        // The raw (.SCR) import and export carry the same configuration file.
        private bool SaveRawFormat(string Extension, string Filename)
        {
            return SaveConfig(Filename);
        }

        // An imported configuration belongs to the folder it came from, under the project name
        // Import took from that folder.
        private bool LoadRawFormat(string Extension, string Filename)
        {
            if (!LoadStandard(Filename))
                return false;
            FilePath = NewFilePath;
            ProjectName = NewProjectName;
            return true;
        }

        public partial class TELLERAPlanViewSettings
        {
            /// <summary>
            /// Reads the PlanView element WriteXMLDetails writes; the image names are the files in
            /// the project's Image Files folder.
            /// </summary>
            public void ImportDetailsFromXML(XmlTextReader XMLInput)
            {
                bool.TryParse(XMLInput.GetAttribute("BackGroundLocked"), out _BackGroundLocked);
                bool.TryParse(XMLInput.GetAttribute("CanMoveDevices"), out _CanMoveDevices);
                for (int i = 0; i < 4; i++)
                {
                    string n = (i + 1).ToString();
                    double.TryParse(XMLInput.GetAttribute("XOff" + n), out XOffset[i]);
                    double.TryParse(XMLInput.GetAttribute("YOff" + n), out YOffset[i]);
                    double.TryParse(XMLInput.GetAttribute("ZoomFactor" + n), out ZoomFactor[i]);
                    _BackgroundImageNames[i] = XMLInput.GetAttribute("BackgroundImage" + n);
                    FloorName[i] = XMLInput.GetAttribute("FloorName" + n) ?? FloorName[i];
                    double.TryParse(XMLInput.GetAttribute("FloorScale" + n), out FloorScale[i]);
                    double.TryParse(XMLInput.GetAttribute("PixelScale" + n), out PixelScale[i]);
                    double.TryParse(XMLInput.GetAttribute("ScaleXPos" + n), out ScaleXPos[i]);
                    bool.TryParse(XMLInput.GetAttribute("IsDefault" + n), out IsDefaultScale[i]);
                    double.TryParse(XMLInput.GetAttribute("XPos" + n), out BackgroundSetting[i].BG_XOffset);
                    double.TryParse(XMLInput.GetAttribute("YPos" + n), out BackgroundSetting[i].BG_YOffset);
                    double.TryParse(XMLInput.GetAttribute("ZoomBG" + n), out BackgroundSetting[i].ZoomFactor);
                    double.TryParse(XMLInput.GetAttribute("ZoomRatio" + n), out BackgroundSetting[i].ZoomRatio);
                }
                bool.TryParse(XMLInput.GetAttribute("BackgroundImageEnabled"), out _BackgroundImageEnabled);
            }
        }
    }
}
