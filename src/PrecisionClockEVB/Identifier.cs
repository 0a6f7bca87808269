using PrecisionClock;
using FrequencyPlanner;
using MCUInterface;

namespace PrecisionClockEVB
{
    /// <summary>
    /// Constants fixed for this board, plus a helper that reads version and identity strings from
    /// it. EEPROM_ADDRESS and EVB_SERIAL_NUMBER_ADDRESS are the values Query passes to the EEPROM
    /// and serial number readers.
    /// </summary>
    public class Identifier
    {
        //these are defined here, instead of constants file for now because this class will be reused
        //and we want to enforce the identifier for this particular DST board
        public const string MCU_IDENTIFIER = "Precision Clock EVB";

        //EEPROM Identifier
        public const byte EEPROM_ADDRESS = 0;

        //Serial number identifiers
        public const byte DUT_SERIAL_NUMBER_ADDRESS = 1;     //DUT serial number
        public const byte EVB_SERIAL_NUMBER_ADDRESS = 2;     //EVB serial number

        //miscellaneous chip related identifiers
        public const byte JIST_ADDRESS = 3;        //JIST Si534x EEPROM
        public const byte Si530_1_ADDRESS = 4;     //Si530 1 device
        public const byte Si530_2_ADDRESS = 5;     //Si530 2 device
        public const byte Si5365_1_ADDRESS = 6;    //Si5365 1 device
        public const byte Si5365_2_ADDRESS = 7;    //Si5365 2 device


        //release information
        public const string GLOBAL_BUILD_DATE = "November 9, 2009";
        public const string GLOBAL_RELEASE_NUM = "4.0.4";

        //user interface settings
        public const string XML_FILE_FILTER = "XML files (*.xml)|*.xml|Text files (*.txt)|*.txt|All files (*.*)|*.*";
        /// <summary>
        /// Each filter is a display text and pattern pair separated by '|'. A dialog's FilterIndex
        /// counts these pairs from 1, so reordering them changes which filter an index selects.
        /// </summary>
        public const string REG_FILE_FILTER = "Text files (*.txt)|*.txt|All files (*.*)|*.*";

        public const string UPDATE_LINK = "https://www.clockvendor.example/products/clocksoscillators/pages/default.aspx";

        /// <summary>
        /// Values start at 1, so default(QueryTypeOption), which is 0, matches no branch and Query
        /// returns an empty string.
        /// </summary>
        public enum QueryTypeOption { EVB = 1, CPLD = 2, MCU = 3, EEPROM = 4 }


        /// <summary>
        /// MCU and CPLD queries open a USB connection and close it in finally, so it is released
        /// even when the read throws. CommunicationException still reaches the caller.
        /// </summary>
        public static string Query(string mcuIdentifier, QueryTypeOption queryType)
        {
            string version = "";
            if (queryType == QueryTypeOption.MCU)
            {
                PrecisionClkLowLevel precisionClk = new PrecisionClkLowLevel(); 
                try
                {
                    precisionClk.Open(mcuIdentifier);
                    version = precisionClk.QueryMCUFirmwareVersion();
                }
                catch (MCUInterface.CommunicationException ex)
                {
                    throw ex;
                }
                finally
                {
                    precisionClk.Close();            //close out usb connection
                }
            }
            else if (queryType == QueryTypeOption.CPLD)
            {
                CPLD cpld = new CPLD();
                try
                {
                    cpld.Open(mcuIdentifier);
                    version =  cpld.ReadBuildInfo();
                }
                catch (MCUInterface.CommunicationException exc)
                {
                    throw exc;
                }
                finally
                {
                    cpld.Close();            //close out usb connection
                }
            }
            else if (queryType == QueryTypeOption.EVB)
            {
                // The serial number is formatted as upper-case hex, zero-padded to at least 12
                // digits, so 0x1A2B becomes "000000001A2B". PadLeft never shortens a longer value.
                version = SerialNumberDevice.ReadSerialNumberDevice(mcuIdentifier,Identifier.EVB_SERIAL_NUMBER_ADDRESS).ToString("X").PadLeft(12, '0');

            }
            else if (queryType == QueryTypeOption.EEPROM)
            {
                EEPROM eeprom;
                try
                {
                    // Unlike the MCU and CPLD branches, no Open or Close is called here; the
                    // EEPROM object takes the identifier and address directly.
                    eeprom = new EEPROM(mcuIdentifier, Identifier.EEPROM_ADDRESS);
                    version = eeprom.ReadVersion();
                }
                catch (MCUInterface.CommunicationException ex)
                {
                    throw ex;
                }
            }
            return version;
        }
    }
}
