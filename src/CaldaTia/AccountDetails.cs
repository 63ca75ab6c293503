/*
 * Holds one account record (address text, serial and account strings, alarm and fault strings, and
 * fifteen two-slot communicator settings) and copies it to and from the attributes of a single
 * AccountDetails XML element. The address values are StructuredText objects whose setters cut
 * over-long text. The paired settings live in CommunicatorCollection instances indexed by
 * InternalExternalType, and the constructor gives every pair a starting value. WriteXMLDetails
 * emits each value as an attribute, and ImportDetailsFromXML looks the same names up again,
 * changing a value only when its attribute is present. Un-suffixed pair attributes are written
 * from, and read into, the Int slot, alongside the explicit _Int and _Ext names.
 */
namespace CaldaTia
{
    using System;
    using System.Linq;
    using QuadeTo.Properties;
    using System.Xml;

    /// <summary>
    /// Stores account details information
    /// </summary>
    public class AccountDetails
    {
        /// <summary>
        /// Each address field starts as an empty StructuredText built with the same 25 and
        /// validator arguments that ImportDetailsFromXML uses. Field initializers bypass the
        /// property setters, so no cut is applied here. The setters below enforce a limit of 25
        /// characters, or 13 for PostCode.
        /// </summary>
        private StructuredText _AddressLine1 = new StructuredText("", 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        private StructuredText _AddressLine2 = new StructuredText("", 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        private StructuredText _Town = new StructuredText("", 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        private StructuredText _County = new StructuredText("", 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        private StructuredText _PostCode = new StructuredText("", 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        private StructuredText _Country = new StructuredText("", 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        private StructuredText _Company = new StructuredText("", 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        /// <summary>
        /// Only the two serial strings start from resource defaults; the other plain strings start
        /// empty. None of the string properties check length or content.
        /// </summary>
        private string _IntSPTSerial = Resources.Account_Default_SPTSerial;
        private string _ExtSPTSerial = Resources.Account_Default_ExtSPTSerial;
        private string _IntSPTAccount = "";
        private string _ExtSPTAccount = "";
        private string _IntTransmitterID = "";
        private string _ExtTransmitterID = "";
        /// <summary>
        /// These four alarm and fault strings are written and read under names without the Account_
        /// prefix that every other attribute carries, so both methods must use these exact names.
        /// </summary>
        private string _InAlarmString1 = "";
        private string _InAlarmString2 = "";
        private string _InFaultString1 = "";
        private string _InFaultString2 = "";

        /// <summary>
        /// Each collection holds one value per communicator slot, addressed by
        /// InternalExternalType. They are public, non-readonly fields, so callers can change single
        /// slots or assign a whole new collection.
        /// </summary>
        public CommunicatorCollection<string> InstallerID = new CommunicatorCollection<string>();
        /// <summary>
        /// These three collections hold StructuredText rather than string. ImportDetailsFromXML
        /// edits their slots in place with SetString instead of assigning new values, so a null
        /// slot would make that import throw NullReferenceException.
        /// </summary>
        public CommunicatorCollection<StructuredText> IP_Address_CIE = new CommunicatorCollection<StructuredText>();
        public CommunicatorCollection<StructuredText> Default_Gateway = new CommunicatorCollection<StructuredText>();
        public CommunicatorCollection<StructuredText> Netmask = new CommunicatorCollection<StructuredText>();
        public CommunicatorCollection<string> IP_Addresses_via_IP = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> IP_Ports_via_IP = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> GPRS_Accesspoint = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> IP_Addresses_via_GPRS = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> IP_Ports_via_GPRS = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> PathsList = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> ARCConfig = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> MAC_Address = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> PanelType = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> SIM_GSM_Number = new CommunicatorCollection<string>();
        public CommunicatorCollection<string> ProtocolVersion = new CommunicatorCollection<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountDetails"/> class.
        /// </summary>
        public AccountDetails() 
        {
            // The two-argument Add fills both slots with the same value. InstallerID starts as "1"
            // for both communicators.
            this.InstallerID.Add("1", "1");
            // Each slot gets its own newly constructed StructuredText built from the same resource
            // default, rather than one object stored twice. The pair therefore starts equal, and a
            // later SetString through one slot acts only on that slot's object.
            this.IP_Address_CIE.Add(new StructuredText(Resources.Account_Default_CIE_Address, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), new StructuredText(Resources.Account_Default_CIE_Address, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters));
            this.Default_Gateway.Add(new StructuredText(Resources.Account_Default_Gateway, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), new StructuredText(Resources.Account_Default_Gateway, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters));
            this.Netmask.Add(new StructuredText(Resources.Account_Default_Netmask, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), new StructuredText(Resources.Account_Default_Netmask, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters));
            // The remaining defaulted pairs take the same resource string for both slots, so
            // before any import the Int and Ext values are identical.
            this.IP_Addresses_via_IP.Add(Resources.Account_Default_IP_Add_IP, Resources.Account_Default_IP_Add_IP);
            this.IP_Ports_via_IP.Add(Resources.Account_Default_IP_Port_IP, Resources.Account_Default_IP_Port_IP);
            this.GPRS_Accesspoint.Add(Resources.Account_Default_GPRS_Access, Resources.Account_Default_GPRS_Access);
            this.IP_Addresses_via_GPRS.Add(Resources.Account_Default_IP_Add_GPRS, Resources.Account_Default_IP_Add_GPRS);
            this.IP_Ports_via_GPRS.Add(Resources.Account_Default_IP_Port_GPRS, Resources.Account_Default_IP_Port_GPRS);
            this.PathsList.Add(Resources.Account_Default_Paths, Resources.Account_Default_Paths);
            this.ARCConfig.Add(Resources.Account_Default_Misc, Resources.Account_Default_Misc);
            // These four have no resource default and start as empty strings in both slots, so
            // every slot holds a non-null string before anything is written out.
            this.MAC_Address.Add("", "");
            this.PanelType.Add("", "");
            this.SIM_GSM_Number.Add("", "");
            this.ProtocolVersion.Add("", "");
        }

        /// <summary>
        /// Gets or sets AddressLine1
        /// </summary>
        public StructuredText AddressLine1
        {
            get { return this._AddressLine1; }
            set
            {
                this._AddressLine1 = value;
                // The new value is stored first. If it is longer than 25, it is then cut in place
                // to its first 25 characters with SetString, so a 30-character line keeps
                // characters 0 to 24. A null value makes the Length check throw
                // NullReferenceException after the field has already been replaced.
                if (this._AddressLine1.Length > 25)
                {
                    this._AddressLine1.SetString(this._AddressLine1.SubString(0, 25));
                }
            }
        }

        /// <summary>
        /// Gets or sets AddressLine2
        /// </summary>
        public StructuredText AddressLine2
        {
            get { return this._AddressLine2; }
            set
            {
                this._AddressLine2 = value;
                // Same store-then-cut rule as AddressLine1, with the same 25-character limit.
                if (this._AddressLine2.Length > 25)
                {
                    this._AddressLine2.SetString(this._AddressLine2.SubString(0, 25));
                }
            }
        }

        /// <summary>
        /// Gets or sets Town
        /// </summary>
        public StructuredText Town
        {
            get { return this._Town; }
            set
            {
                this._Town = value;
                // Same store-then-cut rule, limit 25.
                if (this._Town.Length > 25)
                {
                    // This reads back through the Town getter, which returns the field just
                    // assigned, so the effect is the same in-place cut as the other address
                    // setters.
                    this._Town.SetString(this.Town.SubString(0, 25));
                }
            }
        }

        /// <summary>
        /// Gets or sets PostCode
        /// </summary>
        public StructuredText PostCode
        {
            get { return this._PostCode; }
            set
            {
                this._PostCode = value;
                // PostCode alone is limited to 13 characters. ImportDetailsFromXML builds it with
                // the usual 25, and this setter then trims it: a 16-character input keeps its
                // first 13.
                if (this._PostCode.Length > 13)
                {
                    this._PostCode.SetString(this.PostCode.SubString(0, 13));
                }
            }
        }

        /// <summary>
        /// Gets or sets County
        /// </summary>
        public StructuredText County
        {
            get { return this._County; }
            set
            {
                this._County = value;
                // Same store-then-cut rule, limit 25.
                if (this._County.Length > 25)
                {
                    this._County.SetString(this._County.SubString(0, 25));
                }
            }
        }

        /// <summary>
        /// Gets or sets Country
        /// </summary>
        public StructuredText Country
        {
            get { return this._Country; }
            set
            {
                this._Country = value;
                // Same store-then-cut rule, limit 25.
                if (this._Country.Length > 25)
                {
                    this._Country.SetString(this._Country.SubString(0, 25));
                }
            }
        }

        /// <summary>
        /// Gets or sets Company
        /// </summary>
        public StructuredText Company
        {
            get { return this._Company; }
            set
            {
                this._Company = value;
                // Same store-then-cut rule, limit 25.
                if (this._Company.Length > 25)
                {
                    this._Company.SetString(this._Company.SubString(0, 25));
                }
            }
        }

        /// <summary>
        /// Gets or sets IntSPTSerial
        /// </summary>
        public string IntSPTSerial
        {
            // Unlike the address properties, the string properties store whatever they are given,
            // with no length limit and no null check.
            get { return this._IntSPTSerial; }
            set { this._IntSPTSerial = value; }
        }

        /// <summary>
        /// Gets or sets ExtSPTSerial
        /// </summary>
        public string ExtSPTSerial
        {
            get { return this._ExtSPTSerial; }
            set { this._ExtSPTSerial = value; }
        }

        /// <summary>
        /// Gets or sets IntSPTAccount
        /// </summary>
        public string IntSPTAccount
        {
            get { return this._IntSPTAccount; }
            set { this._IntSPTAccount = value; }
        }

        /// <summary>
        /// Gets or sets ExtSPTAccount
        /// </summary>
        public string ExtSPTAccount
        {
            get { return this._ExtSPTAccount; }
            set { this._ExtSPTAccount = value; }
        }

        /// <summary>
        /// Gets or sets IntTransmitterID
        /// </summary>
        public string IntTransmitterID
        {
            get { return this._IntTransmitterID; }
            set { this._IntTransmitterID = value; }
        }

        /// <summary>
        /// Gets or sets ExtTransmitterID
        /// </summary>
        public string ExtTransmitterID
        {
            get { return this._ExtTransmitterID; }
            set { this._ExtTransmitterID = value; }
        }

        /// <summary>
        /// Gets or sets InAlarmString1
        /// </summary>
        public string InAlarmString1
        {
            get { return this._InAlarmString1; }
            set { this._InAlarmString1 = value; }
        }

        /// <summary>
        /// Gets or sets InAlarmString2
        /// </summary>
        public string InAlarmString2
        {
            get { return this._InAlarmString2; }
            set { this._InAlarmString2 = value; }
        }

        /// <summary>
        /// Gets or sets InFaultString1
        /// </summary>
        public string InFaultString1
        {
            get { return this._InFaultString1; }
            set { this._InFaultString1 = value; }
        }

        /// <summary>
        /// Gets or sets InFaultString2
        /// </summary>
        public string InFaultString2
        {
            get { return this._InFaultString2; }
            set { this._InFaultString2 = value; }
        }

        /// <summary>
        /// A fixed pair container used for every per-communicator setting in this class. It wraps a
        /// two-element array that never grows. Slots are filled by sequential single-value Add
        /// calls, all at once by the two-value Add, or by indexing with an InternalExternalType
        /// cast to int.
        /// </summary>
        public class CommunicatorCollection<T>
        {
            /// <summary>
            /// The array is created with two elements, and its slots hold default(T) until filled.
            /// For string that default is null.
            /// </summary>
            private readonly T[] arr = new T[2];
            /// <summary>
            /// Counts only the slots filled by the single-value Add. The two-value Add and the
            /// indexer setter write slots without changing it.
            /// </summary>
            private int nextIndex = 0;

            /// <summary>
            /// Returns the array's capacity (2), not the number of slots filled so far.
            /// </summary>
            public int Length
            {
                get { return this.arr.Length; }
            }

            public void Add(T value)
            {
                // Fills slots in order: the first call writes slot 0, the second writes slot 1,
                // and a third throws IndexOutOfRangeException without changing anything.
                if (this.nextIndex < this.arr.Length)
                {
                    this.arr[this.nextIndex++] = value;
                    return;
                }
                else
                {
                    throw new IndexOutOfRangeException("The collection can hold only " + this.arr.Length.ToString() + " elements.");
                }
            }

            /// <summary>
            /// Replaces both slots at once, whatever earlier calls stored. The AccountDetails
            /// constructor uses this form.
            /// </summary>
            public void Add(T value1, T value2)
            {
                // arr is always created with two elements, so this check passes and both slots are
                // overwritten.
                if (this.arr.Length == 2)
                {
                    this.arr[0] = value1;
                    this.arr[1] = value2;
                    return;
                }
                else
                {
                    throw new IndexOutOfRangeException("The collection can hold only " + this.arr.Length.ToString() + " elements.");
                }
            }

            /// <summary>
            /// The enum value is cast to int to choose the array slot, so only members whose
            /// numeric value is 0 or 1 reach a slot.
            /// </summary>
            public T this[InternalExternalType i]
            {
                get
                {
                    // The getter fails loudly: any cast value below 0 or at or above 2 throws
                    // IndexOutOfRangeException.
                    if ((int)i >= 0 && (int)i < this.arr.Length)
                    {
                        return this.arr[(int)i];
                    }
                    else
                    {
                        throw new IndexOutOfRangeException("The collection can hold only " + this.arr.Length.ToString() + " elements.");
                    }
                }

                set
                {
                    // Unlike the getter, an out-of-range index here is ignored silently: nothing
                    // is stored and no exception is raised.
                    if ((int)i >= 0 && (int)i < this.arr.Length)
                    {
                        this.arr[(int)i] = value;
                        return;
                    }
                }
            }
        }

        #region XML manipulation

        /// <summary>
        /// Write the panel detials to an XML file
        /// </summary>
        /// <param name="XMLOutput">The XML file to write</param>
        public void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            // Write out the details section tag
            XMLOutput.WriteStartElement("AccountDetails");

            // Write out the account details
            XMLOutput.WriteAttributeString("Account_Country", this.Country.ToString());
            // Every value becomes an attribute of the one AccountDetails element, so the caller
            // must invoke this where the writer can start an element. Nothing is written as child
            // content, and the element is closed at the end. Attribute order has no effect on
            // ImportDetailsFromXML, which looks each name up directly.
            XMLOutput.WriteAttributeString("Account_AddressLine1", this.AddressLine1.ToString());
            XMLOutput.WriteAttributeString("Account_AddressLine2", this.AddressLine2.ToString());
            XMLOutput.WriteAttributeString("Account_Town", this.Town.ToString());
            XMLOutput.WriteAttributeString("Account_County", this.County.ToString());
            // PostCode is written as currently held, which after passing through its setter is at
            // most 13 characters.
            XMLOutput.WriteAttributeString("Account_PostCode", this.PostCode.ToString());
            // InstallerID's Int slot is written here under the plain name and again below under
            // the _Int name, so both names carry the same value.
            XMLOutput.WriteAttributeString("Account_InstallerID", this.InstallerID[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_Company", this.Company.ToString());
            // IntSPTSerial is stored under Account_SPTSerial, with no Int in the name.
            // ImportDetailsFromXML reads it back from that same name.
            XMLOutput.WriteAttributeString("Account_SPTSerial", this.IntSPTSerial);
            XMLOutput.WriteAttributeString("Account_ExtSPTSerial", this.ExtSPTSerial);
            XMLOutput.WriteAttributeString("Account_IntSPTAccount", this.IntSPTAccount);
            XMLOutput.WriteAttributeString("Account_ExtSPTAccount", this.ExtSPTAccount);
            XMLOutput.WriteAttributeString("Account_IntTransmitterID", this.IntTransmitterID);
            XMLOutput.WriteAttributeString("Account_ExtTransmitterID", this.ExtTransmitterID);
            XMLOutput.WriteAttributeString("InAlarmString1", this.InAlarmString1);
            XMLOutput.WriteAttributeString("InAlarmString2", this.InAlarmString2);
            XMLOutput.WriteAttributeString("InFaultString1", this.InFaultString1);
            XMLOutput.WriteAttributeString("InFaultString2", this.InFaultString2);

            // This block writes each pair's Int slot under its un-suffixed name. The
            // StructuredText entries go through ToString, and the rest are strings written
            // directly.
            XMLOutput.WriteAttributeString("Account_IP_Address_CIE", this.IP_Address_CIE[InternalExternalType.Int].ToString());
            XMLOutput.WriteAttributeString("Account_Netmask", this.Netmask[InternalExternalType.Int].ToString());
            XMLOutput.WriteAttributeString("Account_Default_Gateway", this.Default_Gateway[InternalExternalType.Int].ToString());
            XMLOutput.WriteAttributeString("Account_GPRS_Accesspoint", this.GPRS_Accesspoint[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Addresses_via_IP", this.IP_Addresses_via_IP[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Addresses_via_GPRS", this.IP_Addresses_via_GPRS[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Ports_via_IP", this.IP_Ports_via_IP[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Ports_via_GPRS", this.IP_Ports_via_GPRS[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_PathsList", this.PathsList[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_ARCConfig", this.ARCConfig[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_MAC_Address", this.MAC_Address[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_PanelType", this.PanelType[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_SIM_GSM_Number", this.SIM_GSM_Number[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_ProtocolVersion", this.ProtocolVersion[InternalExternalType.Int]);

            // The _Int block repeats exactly the values of the un-suffixed block above, read from
            // the same Int slots.
            XMLOutput.WriteAttributeString("Account_InstallerID_Int", this.InstallerID[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Address_CIE_Int", this.IP_Address_CIE[InternalExternalType.Int].ToString());
            XMLOutput.WriteAttributeString("Account_Netmask_Int", this.Netmask[InternalExternalType.Int].ToString());
            XMLOutput.WriteAttributeString("Account_Default_Gateway_Int", this.Default_Gateway[InternalExternalType.Int].ToString());
            XMLOutput.WriteAttributeString("Account_GPRS_Accesspoint_Int", this.GPRS_Accesspoint[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Addresses_via_IP_Int", this.IP_Addresses_via_IP[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Addresses_via_GPRS_Int", this.IP_Addresses_via_GPRS[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Ports_via_IP_Int", this.IP_Ports_via_IP[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_IP_Ports_via_GPRS_Int", this.IP_Ports_via_GPRS[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_PathsList_Int", this.PathsList[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_ARCConfig_Int", this.ARCConfig[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_MAC_Address_Int", this.MAC_Address[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_PanelType_Int", this.PanelType[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_SIM_GSM_Number_Int", this.SIM_GSM_Number[InternalExternalType.Int]);
            XMLOutput.WriteAttributeString("Account_ProtocolVersion_Int", this.ProtocolVersion[InternalExternalType.Int]);

            // The _Ext block is the only place where each pair's second slot is written.
            XMLOutput.WriteAttributeString("Account_InstallerID_Ext", this.InstallerID[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_IP_Address_CIE_Ext", this.IP_Address_CIE[InternalExternalType.Ext].ToString());
            XMLOutput.WriteAttributeString("Account_Netmask_Ext", this.Netmask[InternalExternalType.Ext].ToString());
            XMLOutput.WriteAttributeString("Account_Default_Gateway_Ext", this.Default_Gateway[InternalExternalType.Ext].ToString());
            XMLOutput.WriteAttributeString("Account_GPRS_Accesspoint_Ext", this.GPRS_Accesspoint[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_IP_Addresses_via_IP_Ext", this.IP_Addresses_via_IP[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_IP_Addresses_via_GPRS_Ext", this.IP_Addresses_via_GPRS[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_IP_Ports_via_IP_Ext", this.IP_Ports_via_IP[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_IP_Ports_via_GPRS_Ext", this.IP_Ports_via_GPRS[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_PathsList_Ext", this.PathsList[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_ARCConfig_Ext", this.ARCConfig[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_MAC_Address_Ext", this.MAC_Address[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_PanelType_Ext", this.PanelType[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_SIM_GSM_Number_Ext", this.SIM_GSM_Number[InternalExternalType.Ext]);
            XMLOutput.WriteAttributeString("Account_ProtocolVersion_Ext", this.ProtocolVersion[InternalExternalType.Ext]);

            // Write out the closing tag
            XMLOutput.WriteEndElement();
        }

        /// <summary>
        /// Read the panel detials from an XML file
        /// </summary>
        /// <param name="XMLInput">The XML file to read</param>
        public void ImportDetailsFromXML(XmlTextReader XMLInput)
        {
            // A single local is reused for every lookup. GetAttribute reads from the reader's
            // current node, so the reader must be positioned on the AccountDetails element. It
            // returns null when an attribute is absent, so a missing attribute leaves its value
            // untouched, while an empty attribute still overwrites it with an empty string.
            string InputString;

            InputString = XMLInput.GetAttribute("Account_Country");
            if (InputString != null)
            {
                // Each address field gets a fresh StructuredText, which is then passed through the
                // property setter and its length cut.
                this.Country = new StructuredText(InputString, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            }

            InputString = XMLInput.GetAttribute("Account_AddressLine1");
            if (InputString != null)
            {
                this.AddressLine1 = new StructuredText(InputString, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            }

            InputString = XMLInput.GetAttribute("Account_AddressLine2");
            if (InputString != null)
            {
                this.AddressLine2 = new StructuredText(InputString, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            }

            InputString = XMLInput.GetAttribute("Account_Town");
            if (InputString != null)
            {
                this.Town = new StructuredText(InputString, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            }

            InputString = XMLInput.GetAttribute("Account_County");
            if (InputString != null)
            {
                this.County = new StructuredText(InputString, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            }

            InputString = XMLInput.GetAttribute("Account_PostCode");
            if (InputString != null)
            {
                // Built with the same arguments as the other address fields; the PostCode setter
                // is what applies its shorter 13-character limit.
                this.PostCode = new StructuredText(InputString, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            }

            InputString = XMLInput.GetAttribute("Account_InstallerID");
            if (InputString != null)
            {
                // The plain name is read into the Int slot first. If Account_InstallerID_Int is
                // also present, it is read later and overwrites this value.
                this.InstallerID[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_Company");
            if (InputString != null)
            {
                this.Company = new StructuredText(InputString, 25, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            }

            // The SPT account and transmitter strings are copied as given, with no length check.
            InputString = XMLInput.GetAttribute("Account_IntSPTAccount");
            if (InputString != null)
            {
                this.IntSPTAccount = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ExtSPTAccount");
            if (InputString != null)
            {
                this.ExtSPTAccount = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IntTransmitterID");
            if (InputString != null)
            {
                this.IntTransmitterID = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ExtTransmitterID");
            if (InputString != null)
            {
                this.ExtTransmitterID = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Address_CIE");
            if (InputString != null)
            {
                // The StructuredText pairs are updated in place with SetString on the object
                // already in the slot, not replaced. This class applies no length cut to these
                // values.
                this.IP_Address_CIE[InternalExternalType.Int].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_Netmask");
            if (InputString != null)
            {
                this.Netmask[InternalExternalType.Int].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_Default_Gateway");
            if (InputString != null)
            {
                this.Default_Gateway[InternalExternalType.Int].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_GPRS_Accesspoint");
            if (InputString != null)
            {
                this.GPRS_Accesspoint[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Addresses_via_IP");
            if (InputString != null)
            {
                this.IP_Addresses_via_IP[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Addresses_via_GPRS");
            if (InputString != null)
            {
                this.IP_Addresses_via_GPRS[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Ports_via_IP");
            if (InputString != null)
            {
                this.IP_Ports_via_IP[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Ports_via_GPRS");
            if (InputString != null)
            {
                this.IP_Ports_via_GPRS[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_PathsList");
            if (InputString != null)
            {
                this.PathsList[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ARCConfig");
            if (InputString != null)
            {
                this.ARCConfig[InternalExternalType.Int] = InputString;
            }

            // Serial numbers are read from Account_SPTSerial and Account_ExtSPTSerial, the names
            // the writer uses, and overwrite the resource defaults only when present.
            InputString = XMLInput.GetAttribute("Account_SPTSerial");
            if (InputString != null)
            {
                this.IntSPTSerial = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ExtSPTSerial");
            if (InputString != null)
            {
                this.ExtSPTSerial = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_MAC_Address");
            if (InputString != null)
            {
                this.MAC_Address[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_PanelType");
            if (InputString != null)
            {
                this.PanelType[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_SIM_GSM_Number");
            if (InputString != null)
            {
                this.SIM_GSM_Number[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ProtocolVersion");
            if (InputString != null)
            {
                this.ProtocolVersion[InternalExternalType.Int] = InputString;
            }

            // The _Int names are read after the un-suffixed ones, so when a file has both, the
            // _Int value is kept. For example, Account_PathsList="A" with
            // Account_PathsList_Int="B" leaves the Int slot holding B.
            InputString = XMLInput.GetAttribute("Account_InstallerID_Int");
            if (InputString != null)
            {
                this.InstallerID[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Address_CIE_Int");
            if (InputString != null)
            {
                // Same in-place SetString update as the un-suffixed CIE address above, so the
                // later _Int value replaces it in the same object.
                this.IP_Address_CIE[InternalExternalType.Int].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_Netmask_Int");
            if (InputString != null)
            {
                this.Netmask[InternalExternalType.Int].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_Default_Gateway_Int");
            if (InputString != null)
            {
                this.Default_Gateway[InternalExternalType.Int].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_GPRS_Accesspoint_Int");
            if (InputString != null)
            {
                this.GPRS_Accesspoint[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Addresses_via_IP_Int");
            if (InputString != null)
            {
                this.IP_Addresses_via_IP[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Addresses_via_GPRS_Int");
            if (InputString != null)
            {
                this.IP_Addresses_via_GPRS[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Ports_via_IP_Int");
            if (InputString != null)
            {
                this.IP_Ports_via_IP[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Ports_via_GPRS_Int");
            if (InputString != null)
            {
                this.IP_Ports_via_GPRS[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_PathsList_Int");
            if (InputString != null)
            {
                this.PathsList[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ARCConfig_Int");
            if (InputString != null)
            {
                this.ARCConfig[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_MAC_Address_Int");
            if (InputString != null)
            {
                this.MAC_Address[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_PanelType_Int");
            if (InputString != null)
            {
                this.PanelType[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_SIM_GSM_Number_Int");
            if (InputString != null)
            {
                this.SIM_GSM_Number[InternalExternalType.Int] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ProtocolVersion_Int");
            if (InputString != null)
            {
                this.ProtocolVersion[InternalExternalType.Int] = InputString;
            }

            // The _Ext names are the only source for each second slot. If one is absent, that slot
            // keeps the value set by the constructor.
            InputString = XMLInput.GetAttribute("Account_InstallerID_Ext");
            if (InputString != null)
            {
                this.InstallerID[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Address_CIE_Ext");
            if (InputString != null)
            {
                // The Ext StructuredText slots are also updated in place with SetString, acting on
                // the constructor's separate second object.
                this.IP_Address_CIE[InternalExternalType.Ext].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_Netmask_Ext");
            if (InputString != null)
            {
                this.Netmask[InternalExternalType.Ext].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_Default_Gateway_Ext");
            if (InputString != null)
            {
                this.Default_Gateway[InternalExternalType.Ext].SetString(InputString);
            }

            InputString = XMLInput.GetAttribute("Account_GPRS_Accesspoint_Ext");
            if (InputString != null)
            {
                this.GPRS_Accesspoint[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Addresses_via_IP_Ext");
            if (InputString != null)
            {
                this.IP_Addresses_via_IP[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Addresses_via_GPRS_Ext");
            if (InputString != null)
            {
                this.IP_Addresses_via_GPRS[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Ports_via_IP_Ext");
            if (InputString != null)
            {
                this.IP_Ports_via_IP[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_IP_Ports_via_GPRS_Ext");
            if (InputString != null)
            {
                this.IP_Ports_via_GPRS[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_PathsList_Ext");
            if (InputString != null)
            {
                this.PathsList[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ARCConfig_Ext");
            if (InputString != null)
            {
                this.ARCConfig[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_MAC_Address_Ext");
            if (InputString != null)
            {
                this.MAC_Address[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_PanelType_Ext");
            if (InputString != null)
            {
                this.PanelType[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_SIM_GSM_Number_Ext");
            if (InputString != null)
            {
                this.SIM_GSM_Number[InternalExternalType.Ext] = InputString;
            }

            InputString = XMLInput.GetAttribute("Account_ProtocolVersion_Ext");
            if (InputString != null)
            {
                this.ProtocolVersion[InternalExternalType.Ext] = InputString;
            }

            // The alarm and fault strings are read last. Because every lookup is by name, this
            // position does not change the result.
            InputString = XMLInput.GetAttribute("InAlarmString1");
            if (InputString != null)
            {
                this.InAlarmString1 = InputString;
            }

            InputString = XMLInput.GetAttribute("InAlarmString2");
            if (InputString != null)
            {
                this.InAlarmString2 = InputString;
            }

            InputString = XMLInput.GetAttribute("InFaultString1");
            if (InputString != null)
            {
                this.InFaultString1 = InputString;
            }

            InputString = XMLInput.GetAttribute("InFaultString2");
            if (InputString != null)
            {
                this.InFaultString2 = InputString;
            }
        }

        #endregion
    }
}
