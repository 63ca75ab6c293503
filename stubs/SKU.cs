// Stand-in for the product code (SKU) catalogue library the tool used; the library and its product table are not
// available. Its catalogue holds only the product codes the device classes themselves set, with what those classes
// say of each (device type, colour, beacon flash, language of the panel codes). Software package codes are unknown:
// a package has no product code here, as packs 1 and 2 have none in CIE.Software_Package.
using System.Collections.Generic;
using System.Linq;

namespace CaldaTia
{
    public enum SoftwarePackage
    {
        NA,
        SW_Package1,
        SW_Package2
    }

    /// <summary>
    /// The software package a product code stands for.
    /// </summary>
    public class SoftwarePackageSetting : BasicDescriptionLookup<SoftwarePackage>
    {
        public SoftwarePackageSetting(SoftwarePackage Val)
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { SoftwarePackage.NA, "Package_NA" },
                    { SoftwarePackage.SW_Package1, "Package1_Name" },
                    { SoftwarePackage.SW_Package2, "Package2_Name" },
                };
            }
            _Value = Val;
        }

        public static bool operator ==(SoftwarePackageSetting Setting, SoftwarePackage Val)
        {
            return Setting is object && Setting.Value == Val;
        }

        public static bool operator !=(SoftwarePackageSetting Setting, SoftwarePackage Val)
        {
            return !(Setting == Val);
        }

        public override bool Equals(object obj)
        {
            return obj is SoftwarePackageSetting other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }

    /// <summary>
    /// Whether a panel product has a comms card.
    /// </summary>
    public class CommsCardSetting : BasicDescriptionLookup<CommsCardSettings>
    {
        public CommsCardSetting(CommsCardSettings Val)
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { CommsCardSettings.Yes, "CommsCard_Yes" },
                    { CommsCardSettings.No, "CommsCard_No" },
                    { CommsCardSettings.NA, "CommsCard_NA" },
                };
            }
            _Value = Val;
        }
    }

    /// <summary>
    /// One product code and the product it stands for.
    /// </summary>
    public class SKU_NumberType
    {
        public string SKUNumber;
        public string Description;
        public DeviceTypeSetting DeviceType;
        public BrandSetting Brand = CaldaTia.Brand.Generic;
        public ColourSetting Colour = Colours.NA;
        public MountingSetting Mounting = CaldaTia.Mounting.NA;
        public VADSetting Flash = VAD.NA;
        public VoltageSetting Voltage = Voltages.NA;
        public LanguageSetting Language = Languages.EN;
        public CommsCardSetting HasCommsCard = new CommsCardSetting(CommsCardSettings.NA);
        public SoftwarePackageSetting SW_Pack = new SoftwarePackageSetting(SoftwarePackage.NA);
        // The source names no product's firmware level: each is offered from the lowest panel firmware the tool knows (5.00).
        public FirmwareLevelType FirmwareLevel = new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE);
        public int Phase;

        public SKU_NumberType(string Number, DeviceTypeSettings Type)
        {
            SKUNumber = Number;
            DeviceType = new DeviceTypeSetting(Type);
            Description = DeviceType.Description;
        }

        /// <summary>
        /// This product as the answer to a choice: each option it leaves open (NA) carries the option asked for.
        /// </summary>
        public SKU_NumberType Answer(Voltages voltage, Mounting mount, Colours colour, VAD flash)
        {
            var Copy = (SKU_NumberType)MemberwiseClone();
            if (Voltage.Value == Voltages.NA) Copy.Voltage = voltage;
            if (Mounting.Value == CaldaTia.Mounting.NA) Copy.Mounting = mount;
            if (Colour.Value == Colours.NA) Copy.Colour = colour;
            if (Flash.Value == VAD.NA) Copy.Flash = flash;
            return Copy;
        }
    }

    /// <summary>
    /// A product code that a software package allows, in its display order.
    /// </summary>
    public class SKUNumberPackage
    {
        public SKU_NumberType SKUNumber;
        public Software_Package_State Package;
        public int DisplayOrder;
    }

    /// <summary>
    /// Finds product codes by number, by device and by the options chosen for a device.
    /// </summary>
    public class SKUManager
    {
        private readonly List<SKU_NumberType> Catalogue = new List<SKU_NumberType>();

        public SKUManager()
        {
            Add("SC-11-1200-0001-99", DeviceTypeSettings.CIE, Voltages.V230, Languages.EN);
            Add("SC-11-1201-0001-04", DeviceTypeSettings.CIE, Voltages.V230, Languages.DE);
            Add("SC-11-1201-0001-05", DeviceTypeSettings.CIE, Voltages.V230, Languages.NN);
            Add("SC-11-1201-0001-06", DeviceTypeSettings.CIE, Voltages.V230, Languages.SV);
            Add("SC-11-1201-0001-07", DeviceTypeSettings.CIE, Voltages.V230, Languages.DA);
            Add("SC-11-1201-0001-09", DeviceTypeSettings.CIE, Voltages.V230, Languages.ES);
            Add("SC-11-1201-0001-10", DeviceTypeSettings.CIE, Voltages.V230, Languages.IT);
            Add("SC-11-1201-0001-11", DeviceTypeSettings.CIE, Voltages.V230, Languages.NL);
            Add("SC-11-1201-0001-18", DeviceTypeSettings.CIE, Voltages.V230, Languages.PL);
            Add("SC-11-1201-0001-21", DeviceTypeSettings.CIE, Voltages.V230, Languages.PT);
            Add("SC-11-1201-0001-28", DeviceTypeSettings.CIE, Voltages.V230, Languages.FI);
            Add("SC-11-1201-0001-32", DeviceTypeSettings.CIE, Voltages.V230, Languages.FR_BE);
            Add("SC-12-1100-0001-99", DeviceTypeSettings.RangeExtender, Voltages.V230);
            Add("SC-21-0200-0001-99", DeviceTypeSettings.DualDetector);
            Add("SC-22-0200-0001-99", DeviceTypeSettings.DualDetectorSounder);
            Add("SC-23-0220-0001-99", DeviceTypeSettings.DualDetectorSounderBeacon, flash: VAD.White);
            Add("SC-23-0210-0001-99", DeviceTypeSettings.DualDetectorSounderBeacon, flash: VAD.Red);
            // The sounder's colour is left open: the editor offers red and white for its one product code.
            Add("SC-31-0100-0001-99", DeviceTypeSettings.Sounder);
            Add("SC-33-0120-0001-99", DeviceTypeSettings.SounderBeacon, flash: VAD.White);
            Add("SC-33-0210-0001-99", DeviceTypeSettings.SounderBeacon, flash: VAD.Red);
            Add("SC-33-0230-0001-99", DeviceTypeSettings.InfoSounderBeacon, flash: VAD.Blue);
            Add("SC-41-0200-0001-99", DeviceTypeSettings.DualIOUnit);
            Add("SC-43-0200-0001-99", DeviceTypeSettings.InfoSingleIOUnit);
            Add("SC-44-0200-0001-99", DeviceTypeSettings.SmartDoor, colour: Colours.WHITE);
            Add("SC-44-0300-0001-99", DeviceTypeSettings.SmartDoor, colour: Colours.BLACK);
            Add("SC-51-0100-0001-99", DeviceTypeSettings.Callpoint, colour: Colours.RED);
            Add("SC-51-0300-0001-04", DeviceTypeSettings.Callpoint, colour: Colours.BLUE);
            Add("SC-52-0200-0001-99", DeviceTypeSettings.InfoCallpoint);
            Add("SC-62-0210-0001-99", DeviceTypeSettings.RemoteIndicator);
        }

        private void Add(string Number, DeviceTypeSettings Type, Voltages voltage = Voltages.NA, Languages language = Languages.EN, Colours colour = Colours.NA, VAD flash = VAD.NA)
        {
            // The source names no comms-card variant of a panel product: the panel codes have none (No).
            Catalogue.Add(new SKU_NumberType(Number, Type) { Voltage = voltage, Language = language, Colour = colour, Flash = flash,
                HasCommsCard = new CommsCardSetting(Type == DeviceTypeSettings.CIE ? CommsCardSettings.No : CommsCardSettings.NA) });
        }

        /// <summary>
        /// Options the catalogue leaves open (NA) match any choice (and GetValidSKU's answer carries the choice).
        /// </summary>
        private static bool Fits<T>(T Have, T Wanted, T NA)
        {
            return EqualityComparer<T>.Default.Equals(Have, NA) || EqualityComparer<T>.Default.Equals(Have, Wanted);
        }

        public SKU_NumberType GetValidSKUbySKU_Number(string Number)
        {
            return Catalogue.FirstOrDefault(sku => sku.SKUNumber == Number);
        }

        public SKU_NumberType GetValidSKU(TELLERABasicDevice Device, Voltages Voltage, Languages Language, Mounting Mount, Colours Colour, VAD Flash)
        {
            return GetValidSKUnumberByDevice(Device).FirstOrDefault(sku =>
                Fits(sku.Voltage.Value, Voltage, Voltages.NA) && sku.Language.Value == Language
                && Fits(sku.Mounting.Value, Mount, Mounting.NA) && Fits(sku.Colour.Value, Colour, Colours.NA) && Fits(sku.Flash.Value, Flash, VAD.NA))
                ?.Answer(Voltage, Mount, Colour, Flash);
        }

        public SKU_NumberType GetValidSKU(TELLERABasicDevice Device, Voltages Voltage, Languages Language)
        {
            return GetValidSKUnumberByDevice(Device).FirstOrDefault(sku => Fits(sku.Voltage.Value, Voltage, Voltages.NA) && sku.Language.Value == Language);
        }

        public SKU_NumberType GetValidSKU(TELLERABasicDevice Device, Voltages Voltage, Languages Language, CommsCardSettings CommsCard, Brand TheBrand)
        {
            return GetValidSKUnumberByDevice(Device, null, TheBrand).FirstOrDefault(sku =>
                Fits(sku.Voltage.Value, Voltage, Voltages.NA) && sku.Language.Value == Language && Fits(sku.HasCommsCard.Value, CommsCard, CommsCardSettings.NA));
        }

        /// <summary>
        /// The product code of a software package for the panel; none is known.
        /// </summary>
        public SKU_NumberType GetValidSKU(TELLERABasicDevice Device, SoftwarePackages Package)
        {
            return new SKU_NumberType("", Device.DeviceType.Value);
        }

        /// <summary>
        /// The product codes of the device's type, of the given brand or the generic ones, that
        /// the given firmware (if any) supports.
        /// </summary>
        public List<SKU_NumberType> GetValidSKUnumberByDevice(TELLERABasicDevice Device, FirmwareLevelType Firmware = null, Brand TheBrand = Brand.Generic)
        {
            return Catalogue.Where(sku => sku.DeviceType.Value == Device.DeviceType.Value
                && (sku.Brand.Value == TheBrand || sku.Brand.Value == Brand.Generic)
                && (Firmware == null || sku.FirmwareLevel <= Firmware)).ToList();
        }

        /// <summary>
        /// The product codes of the software packages; none is known.
        /// </summary>
        public List<SKU_NumberType> GetValidPackageSKUNumber()
        {
            return Catalogue.Where(sku => sku.SW_Pack.Value != SoftwarePackage.NA).ToList();
        }
    }
}
