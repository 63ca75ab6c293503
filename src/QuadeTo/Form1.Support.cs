/*
 * Holds support types for the main window. SystemRegistration keeps the user's registration record
 * and moves it to and from one UserRegistration XML element. When the stored record looks
 * incomplete or belongs to another version, it falls back to an installer details file for the
 * name and company. CursorWait shows the Windows Forms wait cursor for the span of a using block
 * and restores the default on Dispose. The rest declares the completion-result enum, a user32
 * import for the system double-click time, and the delegate signatures the window's callbacks use.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Json;
using System.Runtime.Remoting.Messaging;
using System.Net.Http;
using System.Runtime.Serialization.Json;


using SELTETIA;
using System.Windows.Forms;

using System.Windows.Input;

using USBClassLibrary;
using TalvoMex;

using System.Reflection;
using System.Xml;


using MessageBox = System.Windows.Forms.MessageBox;
using System.Diagnostics.PerformanceData;
using System.IO;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using CaldaTia;
using System.Threading;

using Panel = System.Windows.Controls.Panel;
using TextBox = System.Windows.Controls.TextBox;

using Label = System.Windows.Controls.Label;
using EllipseGeometry = System.Windows.Media.EllipseGeometry;
using Window = System.Windows.Window;
using Image = System.Windows.Controls.Image;

using static QuadeTo.Form1.SystemRegistration;

namespace QuadeTo
{
	public partial class Form1 : Window, IDisposable
    {
        #region Support Classes
        /// <summary>
        /// Registration record for the installed program. A new instance has only InstallationDate
        /// filled from disk; the other values come from ReadXML or are set directly, and WriteXML
        /// saves them. ReadXML and WriteXML use the same attribute names, so a written element
        /// reads back into the same values.
        /// </summary>
        public class SystemRegistration
        {
            public bool HasRegistered { get; set; }

            /// <summary>
            /// InstallationDate is never written by WriteXML nor read by ReadXML, so it always
            /// reflects the folder on disk at construction time.
            /// </summary>
            public DateTime InstallationDate { get; set; }
            public DateTime RegistrationDate { get; set; }
            public DateTime CheckinDate { get; set; }

            /// <summary>
            /// Strings start empty rather than null, so ReadXML's fallback test against "" works
            /// even when the stored element lacks these attributes.
            /// </summary>
            public string UserName { get; set; } = "";
            public string UserCompany { get; set; } = "";
            public string UserEmail { get; set; } = "";
            public bool RequiresUpdates { get; set; } = true;
            public string InstalledVersion { get; set; } = "";
            public string Hashtag { get; set; } = "";

            public SystemRegistration()
            {
                // The path passed in is the folder that holds the running assembly, so the date is
                // the creation time FileInfo reports for that folder.
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                InstallationDate = fileInfo.CreationTime;
            }

            //
            // <UserRegistration UserName="" UserCompany="" UserEmail="" RequiresUpdates="True" InstalledVersion="" RegistrationDate="" CheckinDate="" HasRegistered="" Hashtag=""/>
            //
            public void WriteXML(XmlTextWriter objXmlTextWriter)
            {
                // The writer must be open and at a point where an element may start. Exactly one
                // UserRegistration element is written, with all attributes on it and no child
                // content.
                objXmlTextWriter.WriteStartElement("UserRegistration");

                objXmlTextWriter.WriteAttributeString("UserName", UserName);
                objXmlTextWriter.WriteAttributeString("UserCompany", UserCompany);
                objXmlTextWriter.WriteAttributeString("UserEmail", UserEmail);
                // bool.ToString gives "True" or "False", which bool.TryParse in ReadXML accepts
                // back.
                objXmlTextWriter.WriteAttributeString("RequiresUpdates", RequiresUpdates.ToString());
                objXmlTextWriter.WriteAttributeString("InstalledVersion", InstalledVersion);
                // Only the date part is kept, in the current culture's short date format. ReadXML
                // parses it with DateTime.TryParse under the current culture, so a saved date read
                // back always has midnight as its time.
                objXmlTextWriter.WriteAttributeString("RegistrationDate", RegistrationDate.ToShortDateString());
                objXmlTextWriter.WriteAttributeString("CheckinDate", CheckinDate.ToShortDateString());
                objXmlTextWriter.WriteAttributeString("HasRegistered", HasRegistered.ToString());
                objXmlTextWriter.WriteAttributeString("Hashtag", Hashtag.ToString());

                objXmlTextWriter.WriteEndElement();
            }

            /// <summary>
            /// The reader must already be positioned on the UserRegistration element, because
            /// GetAttribute reads from the current node. String attributes that are absent leave
            /// the current value alone. Absent or unparsable booleans and dates are reset to
            /// defaults: RequiresUpdates true, HasRegistered false, dates DateTime.MinValue.
            /// </summary>
            public void ReadXML(XmlTextReader objXmlTextReader)
            {
                string sUserName = objXmlTextReader.GetAttribute("UserName");
                if (sUserName != null)
                {
                    UserName = sUserName;
                }

                string sUserCompany = objXmlTextReader.GetAttribute("UserCompany");
                if (sUserCompany != null)
                {
                    UserCompany = sUserCompany;
                }

                string sUserEmail = objXmlTextReader.GetAttribute("UserEmail");
                if (sUserEmail != null)
                {
                    UserEmail = sUserEmail;
                }

                string sRequiresUpdates = objXmlTextReader.GetAttribute("RequiresUpdates");
                // Both a missing attribute and text such as "yes" that bool.TryParse rejects fall
                // to the else branch and give true.
                if ((sRequiresUpdates != null) && (bool.TryParse(sRequiresUpdates, out bool bRequiresUpdate)))
                {
                    RequiresUpdates = bRequiresUpdate;
                }
                else
                {
                    RequiresUpdates = true;
                }

                string sInstalledVersion = objXmlTextReader.GetAttribute("InstalledVersion");
                if (sInstalledVersion != null)
                {
                    InstalledVersion = sInstalledVersion;
                }

                string sRegistrationDate = objXmlTextReader.GetAttribute("RegistrationDate");
                // A value of DateTime.MinValue after this block means no usable date was stored.
                if ((sRegistrationDate != null) && (DateTime.TryParse(sRegistrationDate, out DateTime sRegDate)))
                {
                    RegistrationDate = sRegDate;
                }
                else
                {
                    RegistrationDate = DateTime.MinValue;
                }

                string sCheckinDate = objXmlTextReader.GetAttribute("CheckinDate");
                if ((sCheckinDate != null) && (DateTime.TryParse(sCheckinDate, out DateTime sCheckDate)))
                {
                    CheckinDate = sCheckDate;
                }
                else
                {
                    CheckinDate = DateTime.MinValue;
                }

                string sHasRegistered = objXmlTextReader.GetAttribute("HasRegistered");
                if ((sHasRegistered != null) && (bool.TryParse(sHasRegistered, out bool hasReg)))
                {
                    HasRegistered = hasReg;
                }
                else
                {
                    HasRegistered = false;
                }

                string sHashtag = objXmlTextReader.GetAttribute("Hashtag");
                if (sHashtag != null)
                {
                    Hashtag = sHashtag;
                }

                // If we have never registered then attempt to read the initial details from the XML file included with the installation
                if ((!HasRegistered) || (UserName == "") || (UserCompany == "") || (InstalledVersion != Helpers.GetRunningVersion()))
                {
                    // The file is looked up in a Resources folder beside the running assembly, not
                    // in the current working directory.
                    string Filename = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Resources\InstallerDetails.xml";

                    try
                    {
                        XmlTextReader objXmlTextReader1 = new XmlTextReader(Filename);
                        // A null XmlResolver keeps the reader from fetching external DTDs or
                        // entities referenced by the file.
                        objXmlTextReader1.XmlResolver = null;

                        while (objXmlTextReader1.Read())
                        {
                            // Name matches both the start and end tags of InstallerDetails. An end
                            // tag has no attributes, so GetAttribute returns null there and
                            // nothing changes. If several InstallerDetails elements exist, the
                            // last one's attributes win.
                            if (objXmlTextReader1.Name == "InstallerDetails")
                            {
                                sUserName = objXmlTextReader1.GetAttribute("UserName");
                                if (sUserName != null)
                                {
                                    UserName = sUserName;
                                }

                                sUserCompany = objXmlTextReader1.GetAttribute("UserCompany");
                                if (sUserCompany != null)
                                {
                                    UserCompany = sUserCompany;
                                }
                            }
                        }

                        objXmlTextReader1.Close();
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as a missing file, is logged and swallowed. The values
                        // read from the stored element, including any installer values already
                        // applied before the failure, are kept.
                        Helpers.WriteErrorLog(ex, "");
                    }
                }
            }
        }

        /// <summary>
        /// Switches the Windows Forms cursor to the wait cursor while it exists. Wrapping work in a
        /// using block restores it when the block ends, even if the work throws.
        /// </summary>
        public class CursorWait : IDisposable
        {
            public CursorWait(bool appStarting = false, bool applicationCursor = false)
            {
                // Wait
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // With applicationCursor set, every open form also shows the wait cursor until
                // Dispose clears UseWaitCursor.
                if (applicationCursor) System.Windows.Forms.Application.UseWaitCursor = true;
            }

            public void Dispose()
            {
                Dispose(true);
                // ReSharper disable once GCSuppressFinalizeForTypeWithoutDestructor
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Cleanup runs only on the disposing path. It clears UseWaitCursor and resets the
            /// cursor whatever the constructor arguments were, so a nested CursorWait ending early
            /// also ends the outer one's wait cursor.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    System.Windows.Forms.Application.UseWaitCursor = false;
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }
        #endregion

        private delegate void AutoSaveDelegate();
        private delegate void BeginEventLog(Configuration theConfig, string ident, DateTime timestamp);
        private delegate void ClearCurrentConfig();
        public delegate void CommPortConnectedDelegate(TalvoMex.ICommsStream ThePort);

        /// <summary>
        /// Members have explicit values 0 to 10, so an integer stored or passed for a result keeps
        /// its meaning even if members are reordered.
        /// </summary>
        public enum CompletionType
        {
            UploadSuccess = 0,
            UploadFailed = 1,
            UploadCancelled = 2,
            UploadAborted = 3,
            DownloadSuccess = 4,
            DownloadFailed = 5,
            DownloadAborted = 6,
            DownloadStopped = 7,
            UserCancelled = 8,
            Timeout = 9,
            FireCondition = 10,
        }

        public delegate void DoNextJobDelegate(TalvoMex.ICommsStream TheComms, TalvoMex.CIEComms.EventTypeCodes TheEvent);
        private delegate void GetConfigDelegate(int PackNumber, int MaxFire, int MaxDetectors, int MaxInfo, int MaxFireZone, int MaxInfoZone, CaldaTia.FirmwareLevelType FirmwareLevel);
        private delegate void LoginCompletionDelegate(TalvoMex.GetConfigLoginProgress.LoginProgress LoginProgress);

        internal static class NativeMethods
        {
            /// <summary>
            /// GetDoubleClickTime returns the system double-click interval in milliseconds as an
            /// unsigned 32-bit value.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "GetDoubleClickTime", CharSet = CharSet.Auto)]
            [return: MarshalAs(UnmanagedType.U4)]
            internal static extern uint GetDoubleClickTime();
        }

        public delegate void OnGoHome();
        public delegate void OnGoNext();
        public delegate void OnGoPrior();
        public delegate void OnInformCIE(string CIENumber);
        public delegate void OpenDialogDoneDelegate();
        private delegate void ProcessNextMenuEvent(MenuStructure.MenuEvents nextEvent);
        public delegate void RefreshCurrentView(string additional_text);
        private delegate void RequestRefreshDelegate();
        private delegate void SetConfigDelegate();
        private delegate void SetConfigDelegate2(int PacketCount, int EventCount);
        public delegate void ShowModalDialogDelegate2(string message, string header);
        public delegate void ShowModalDialogDelegate3(string Message, ModalDialog.MessageBoxButtons Buttons, string Header);
        public delegate void ShowProgressBarDelegate(Configuration TheConfig, string header, string message, bool use_timer, int timeouttime, TELLERAProgressBarNew.ProgressCompletionDelegate OnCompletion, OpenDialogDoneDelegate OnOpen);
        public delegate void ShowProgressBarDualDelegate(Configuration TheConfig, string header, bool use_timer, int timeouttime, TELLERAProgressBarDual.ProgressCompletionDelegate OnCompletion);
        public delegate void ShowProgressBarTripleDelegate(Configuration TheConfig, string header, bool use_timer, int timeouttime, TELLERAProgressBarTriple.ProgressCompletionDelegate OnCompletion);
        public delegate void TerminateProgressDelegate();
        private delegate void UpdateBrowserWidth();
        public delegate void UpdateConnectButton(string TheText, bool IsConnected, int Timeout);
        public delegate void UpdateConnectionTimeout(bool IsConnected, int Timeout);
        public delegate void UpdateTreeDelegate(Configuration TheConfig, double TheWidth, CaldaTia.DiffType TheDiffType, int ExpandLevel, bool PopulateZones);
        public delegate void UpdateVersionNumber(CaldaTia.FirmwareLevelType ConnectedPanelFirmwareVersion);
    }
}
