/*
 * Wraps a hardware access object to drive pluggable transceiver modules. QSFP-style calls select a
 * memory page and then read or write single registers, while SFP-style calls read byte pairs from
 * the second device address and scale them into voltage, temperature, power and bias current.
 * Higher helpers build on GetRegister and SetRegister to test bits, change single bits by
 * read-modify-write, decode identity bytes into text and sum byte ranges into checksums. Every
 * paged access passes through SetPage, which keeps a per-module cache in CurrentPage so register
 * 0x7F is written only when the page really changes. Many methods share the scratch fields
 * tempReadBuff1, tempReadBuff2, tempInt and ReadString, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRORA;

namespace IXRORA
{
    public class MSAManager
    {
        private Wrapper wrapper;
        private int tempPort;
        /// <summary>
        /// Shared 32-byte scratch buffers; any method that reads more than 32 bytes into them
        /// throws IndexOutOfRangeException.
        /// </summary>
        private byte[] tempReadBuff1 = new byte[32];
        private byte[] tempReadBuff2 = new byte[32];
        private string tempReadString;
        private string ReadString = "";
        private string asciiResult = "";
        private int tempInterval = 0;
        /// <summary>
        /// Scratch values shared by many methods and overwritten on every call, so they carry no
        /// meaning between calls.
        /// </summary>
        private float tempFloat = 0;
        private int tempInt = 0;

        /// <summary>
        /// Last page written to each module, indexed by Module, so Module must be 0 to 3. Every
        /// entry starts as LowMemory, which means a first SetPage(LowMemory) writes nothing.
        /// </summary>
        QSFPI2cPage[] CurrentPage = Enumerable.Repeat(QSFPI2cPage.LowMemory, 4).ToArray<QSFPI2cPage>();        

        public MSAManager(Wrapper wrapper)
        {
            this.wrapper = wrapper;
        }

        //--------Page selecting-----

        public void SetPage(int Module,QSFPI2cPage Page)
        {
            // Each branch writes the page register only when the cache says a different page is
            // selected. This avoids one bus write per register read in loops. A Page value outside
            // the four named ones matches no branch and does nothing.
            if (Page == ((QSFPI2cPage.LowMemory)))
            {
                if (CurrentPage[Module] != QSFPI2cPage.LowMemory)
                {
                    CurrentPage[Module] = QSFPI2cPage.LowMemory;
                    SelectI2cPage(Module,QSFPI2cPage.LowMemory);
                }
            }
            else if (Page == (QSFPI2cPage.Page1))
            {
                if (CurrentPage[Module] != QSFPI2cPage.Page1)
                {
                    CurrentPage[Module] = QSFPI2cPage.Page1;
                    SelectI2cPage(Module,QSFPI2cPage.Page1);
                }
            }
            else if (Page == (QSFPI2cPage.Page2))
            {
                if (CurrentPage[Module] != QSFPI2cPage.Page2)
                {
                    CurrentPage[Module] = QSFPI2cPage.Page2;
                    SelectI2cPage(Module,QSFPI2cPage.Page2);
                }
            }
            else if (Page == (QSFPI2cPage.Page3))
            {
                if (CurrentPage[Module] != QSFPI2cPage.Page3)
                {
                    CurrentPage[Module] = QSFPI2cPage.Page3;
                    SelectI2cPage(Module,QSFPI2cPage.Page3);
                }
            }
        }

        //--------Set_Get Register------------

        public bool SetRegister(int Module, byte Register, UInt16 value)
        {
            // Writes to whichever page is selected now; it neither reads nor changes CurrentPage.
            return wrapper.QSFP_SetRegister(Module, Register, value);
        }

        /// <summary>
        /// Selects the page through the cache first, so the write lands on Page.
        /// </summary>
        public bool SetRegister(int Module,QSFPI2cPage Page,byte Register, UInt16 value)
        {
            SetPage(Module,Page);
            return wrapper.QSFP_SetRegister(Module, Register, value);
        }

        public byte GetRegister(int Module, UInt16 Register)
        {
            // The wrapper fills this through its ref argument; the cast below keeps only its low 8
            // bits, e.g. 0x01A5 becomes 0xA5.
            ushort value = 0;
            wrapper.QSFP_GetRegister(Module, Register, ref value);
            return (byte)value;
        }

        public byte GetRegister(int Module, QSFPI2cPage Page, UInt16 Register)
        {
            ushort value = 0;
            // Page selection must come before the read, or the byte comes from the previously
            // selected page.
            SetPage(Module, Page);
            wrapper.QSFP_GetRegister(Module, Register, ref value);
            return (byte)value;
        }

        public bool QSFP_Block_Read(int Module, QSFPI2cPage Page, byte length, byte address, ref byte[] tempReadBuff1)
        {
            // The caller's array is replaced by a new one of exactly length bytes; a length of 0
            // yields an empty array.
            tempReadBuff1 = new byte[length];

            // One register at a time. SetPage runs on every pass but writes the page only once.
            // Because address is a byte, it wraps from 255 to 0.
            for (int i = 0; i < length; i++)
            {
                tempReadBuff1[i] = GetRegister(Module, Page, address);
                address++;
            }
            return true;
        }

        public bool QSFP_Block_Write(int Module,QSFPI2cPage Page,byte length, byte address, byte[] tempReadBuff1)
        {
            // Selects the page before handing the whole block to the wrapper in one call.
            SetPage(Module,Page);
            return wrapper.QSFP_Block_Write(Module, length, address, tempReadBuff1);
        }

        public bool SetPower(int Module, QSFPPowerRate rate)
        {
            // Passes the numeric value of the rate enum.
            return wrapper.QSFP_SetPower(Module, (int)rate);
        }

        public bool QSFP_P3V3_Current_Monitor(int Module, ref double data)
        {
            return wrapper.QSFP_P3V3_Current_Monitor( Module, ref  data);
        }

        public bool QSFP_MODPRS(int Module, ref bool status)
        {
            return wrapper.QSFP_MODPRS(Module, ref  status);
        }

        public bool QSFP_LPMODE(int Module,bool asserted)
        {
            return wrapper.QSFP_LPMODE(Module , asserted);
        }

        public bool QSFP_RESET(int Module, bool asserted)
        {
            return wrapper.QSFP_RESET(Module, asserted);
        }

        public bool QSFP_MODSEL(int Module,bool asserted)
        {
            return wrapper.QSFP_MODSEL(Module, asserted);
        }

        public  bool QSFP_IntL(int Module, ref bool status)
        {
            return wrapper.QSFP_IntL(Module, ref  status);
        }

        public bool QSFP_GetVCC(int Module, ref double Data)
        {
            return wrapper.QSFP_GetVCC(Module, ref  Data);
        }

        public bool QSFP_Get_VCCTX(int Module, ref double Data)
        {
            return wrapper.QSFP_Get_VCCTX(Module, ref  Data);
        }

        public bool QSFP_Get_VCCRX(int Module, ref double Data)
        {
            return wrapper.QSFP_Get_VCCRX(Module, ref  Data);
        }

        public bool Get_temperature(int Module,ref double Temp)
        {
            Temp = wrapper.TempRead(Module);
            return true;
        }

        public bool QSFP_Get_TX_Current(int Module, ref double Current)
        {
            return wrapper.QSFP_Get_TX_Current(Module, ref  Current);
        }

        public bool QSFP_Get_RX_Current(int Module, ref double Current)
        {
            return wrapper.QSFP_Get_RX_Current(Module, ref  Current);
        }

        //------------------SFP functions------

        public bool SFP_GetRegister(UInt16 Register, int module, ref  UInt16 Value, SFPI2CAddress SlaveAddress)
        {
               return wrapper.SFP_GetRegister(Register, module, ref  Value, (UInt16)SlaveAddress);
        }

        public bool SFP_SetRegister(UInt16 Register, int module, UInt16 Value, SFPI2CAddress SlaveAddress)
        {
            return wrapper.SFP_SetRegister(Register, module, Value, (UInt16)SlaveAddress);
        }

        public bool SFP_MODPRS(int module)
        {
            return wrapper.SFP_MODPRS(module);
        }

        public bool SFP_TXFAULT(int module)
        {
            return wrapper.SFP_TXFAULT(module);
        }

        public bool SFP_RXLOS(int module)
        {
            return wrapper.SFP_RXLOS(module);
        }

        public bool SFP_TXDISABLED(int module)
        {
            return wrapper.SFP_TXDISABLED(module);
        }

        public bool SFP_RS0HIGH(int module)
        {
            return wrapper.SFP_RS0HIGH(module);
        }

        public bool SFP_RS1HIGH(int module)
        {
            return wrapper.SFP_RS1HIGH(module);
        }

        public bool SFP_TXDISABLE(bool mode, int module)
        {
            // The wrapper takes the line state as 1 for true and 0 for false; the two methods
            // below do the same.
            int tempmode = mode ? 1 : 0;
            return wrapper.SFP_TXDisable(tempmode, module);
        }

        public bool SFP_RS0(bool mode, int module)
        {
            int tempmode = mode ? 1 : 0;
            return wrapper.SFP_RS0RateSelect(tempmode, module);
        }

        public bool SFP_RS1(bool mode, int module)
        {
            int tempmode = mode ? 1 : 0;
            return wrapper.SFP_RS1RateSelect(tempmode, module);
        }

        public bool SFP_GetVCC(int Module, ref double VCC)
        {
            bool result = true;
            // The value sits in registers 0x62 (high byte) and 0x63 (low byte) at the second
            // device address. The result is true only if both reads report success.
            ushort address = 0x0062;
            UInt16 returnval = 0;
            ushort msbByte1, lsbByte2;
            double tempVCC = 0;
            result &= SFP_GetRegister(address, Module, ref returnval,SFPI2CAddress.SecondAddress);
            msbByte1 = returnval;
            address++;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            lsbByte2 = returnval;
            // Big-endian combine, then divide by 10000. Example: bytes 0x80 and 0xE8 give 33000,
            // so VCC is 3.3.
            tempVCC = (msbByte1 << 8) + lsbByte2;
            VCC = tempVCC / 10000;
            return result;
        }

        //-----------Added because 2nd address is the only address working------------

        public bool SFP_Get_temperature(int Module, ref double Temp)
        {
            bool result = true;
            // Temperature bytes at 0x60 (high) and 0x61 (low). The combined value is signed and
            // divided by 256, e.g. 0x19 and 0x00 give 6400 and Temp 25, 0xFF and 0x80 give -0.5.
            ushort address = 0x0060;
            UInt16 returnval = 0;
            ushort msbByte1, lsbByte2;
            int tempTemp = 0;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            msbByte1 = returnval;
            address++;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            lsbByte2 = returnval;
            tempTemp = (short)(lsbByte2 + (msbByte1 << 8));
            Temp = (tempTemp) / 256.0;
            return result;
        }

        public bool SFP_Get_TX_Power(int Module, ref double Power)
        {
            bool result = true;
            // TX power bytes at 0x66 and 0x67. Example: 0x27 and 0x10 give 10000, so Power is 1.0.
            ushort address = 0x0066;
            UInt16 returnval = 0;
            ushort msbByte1, lsbByte2;
            double tempPower = 0;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            msbByte1 = returnval;
            address++;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            lsbByte2 = returnval;
            tempPower = (lsbByte2 + (msbByte1 << 8));
            Power = tempPower / 10000;
            return result;
        }

        public bool SFP_Get_RX_Power(int Module, ref double Power)
        {
            bool result = true;
            // RX power bytes at 0x68 and 0x69, scaled like TX power: a raw value of 5000 gives
            // 0.5.
            ushort address = 0x0068;
            UInt16 returnval = 0;
            ushort msbByte1, lsbByte2;
            double tempPower = 0;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            msbByte1 = returnval;
            address++;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            lsbByte2 = returnval;
            tempPower = (lsbByte2 + (msbByte1 << 8));
            Power = tempPower / 10000;
            return result;
        }

        public bool SFP_Get_bias_Curr(int Module, ref double Current)
        {
            bool result = true;
            // Bias current bytes at 0x64 and 0x65. The raw value is doubled and divided by
            // 1,000,000, so raw 3000 gives 0.006.
            ushort address = 0x0064;
            UInt16 returnval = 0;
            ushort msbByte1, lsbByte2;
            double tempCurrent = 0;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            msbByte1 = returnval;
            address++;
            result &= SFP_GetRegister(address, Module, ref returnval, SFPI2CAddress.SecondAddress);
            lsbByte2 = returnval;
            tempCurrent = (lsbByte2 + (msbByte1 << 8));
            Current = (tempCurrent * 2) / 1000000;
            return result;
        }

        public int ReadBuffer(byte[] tempReadBuff, int index)
        {
            // Formats the byte as two hex digits and parses them back, so the result is the byte
            // value itself, 0 to 255. An index past the buffer's end throws.
            tempReadString = tempReadBuff[index].ToString("X2");
            return StringIntoValue(tempReadString);
        }

        public int StringIntoValue(string textvalue)
        {
            // Throws FormatException when the text is not hex digits.
            return int.Parse(textvalue, System.Globalization.NumberStyles.HexNumber);
        }

        public void SetBit(ref int val, BITS bitToSet)
        {
            // Only the low 8 bits of the BITS value are used.
            val |= (byte)bitToSet;
        }

        public void ClearBit(ref int val, BITS bitToClr)
        {
            val &= ~(byte)bitToClr;
        }

        public bool IsBitSet(int val, BITS bitToCheck)
        {
            // True only when every bit in the mask is set in val.
            if ((val & (byte)bitToCheck) == (byte)bitToCheck)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //--------convert a string hex value into binary format-------

        public string hex2binary(string hexvalue)
        {
            tempReadString = "";
            // Gives binary digits without leading zeros, e.g. "0A" becomes "1010". Text that is
            // not hex throws FormatException.
            tempReadString = Convert.ToString(Convert.ToInt32(hexvalue, 16), 2);
            return tempReadString;
        }

        public bool VerifyAddress(ref string textEntry)
        {
            // A local that hides the tempInt field, so this method leaves the shared scratch value
            // alone.
            int tempInt = 0;

            if (textEntry.Length < 1)
            {
                return false;
            }

            // Parses the text as decimal, not hex; text that is not a number returns false.
            if (!int.TryParse(textEntry, out tempInt))
            {
                return false;
            }
            // Accepts 0 to 255 inclusive, the range of a one-byte register address.
            if (tempInt < 0 || tempInt > 0xFF)
            {
                return false;
            }
            return true;
        }

        //-----return a string of a specific length-------
        public string ReturnStringWithSpecificLength(string str, int length)
        {
            if (str.Length > length)
            {
                // Keeps the leftmost length characters, e.g. "ABC" with length 2 becomes "AB".
                str = str.Remove(length, str.Length - length);
            }
            else if (str.Length < length)
            {

                // Pads on the left with zeros, e.g. "A" with length 2 becomes "0A".
                for (int i = str.Length; i < length; i++)
                {
                    str = str.Insert(0, "0");
                }
            }
            return str;
        }

        public string HexString(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                // Any character that is not a hex digit becomes '0'. Replace changes every
                // occurrence of that character, e.g. "x5" becomes "05".
                if (!Uri.IsHexDigit(str[i]))
                    str = str.Replace(str[i], '0');
            }
            return str;
        }

        //---------Paging Selecting------

        public void SelectI2cPage(int Module, QSFPI2cPage Page)
        {
            // Writes the page number to register 0x7F through the overload that takes no page, so
            // SetPage is not re-entered. Calling this directly leaves CurrentPage unchanged, and a
            // later SetPage may then skip a write it needs.
            SetRegister(Module, 0x7f, (byte)Page);
        }

        public bool IsModulePresent(int Module)
        {
            return SFP_MODPRS(Module);
        }

        public bool IsModuleIntL(int Module)
        {
            bool result = false;
            // The success flag of the wrapper call is not checked; the result stays false unless
            // the wrapper sets it.
            QSFP_IntL(Module, ref result);
            return result;
        }

        public void SelectModule(int Module)
        {
           // Drives the select line asserted only; nothing here ever deasserts it.
           QSFP_MODSEL(Module, true);
           
        }

        public bool SWInterrupt(int Module)
        {
            bool result = false;
            QSFP_IntL(Module, ref result);
            return result;
        }

        public bool HWInterrupt(int Module)
        {
            // Reads lower-page byte 2 and reports bit 1.
            byte register = GetRegister(Module, QSFPI2cPage.LowMemory, 0x02);
            if (IsBitSet(register, BITS.BIT1))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool NoRateSelected(Int32 Module)
        {
            // Reports bit 5 of lower-page byte 195.
            byte register = GetRegister(Module, QSFPI2cPage.LowMemory, 195);
            if (IsBitSet(register, BITS.BIT5))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool ExtendedRateSelected(Int32 Module)
        {
            // True only when byte 221 has bit 2 clear and bit 3 set, and byte 141 has bit 0 set.
            // Byte 221 is read twice.
            if (!IsBitSet(GetRegister(Module, QSFPI2cPage.LowMemory, 221), BITS.BIT2) && IsBitSet(GetRegister(Module, QSFPI2cPage.LowMemory, 221), BITS.BIT3) && IsBitSet(GetRegister(Module, QSFPI2cPage.LowMemory, 141), BITS.BIT0))
            {
                return true;
            }
            else
            {        
                return false;
            }
        }

        public bool RateByApplicationSelected(Int32 Module)
        {
            // The opposite pattern on byte 221: bit 2 set and bit 3 clear. Both this and
            // ExtendedRateSelected can be false, but never both true.
            if (IsBitSet(GetRegister(Module, QSFPI2cPage.LowMemory, 221), BITS.BIT2) && (!IsBitSet(GetRegister(Module, QSFPI2cPage.LowMemory, 221), BITS.BIT3)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int ReadAddress(int Module, QSFPI2cPage Page, int address)
        {
            return GetRegister(Module, Page, (UInt16)address);
        }

        public UInt16 ReadXBuffer(int Module, QSFPI2cPage Page, int address, int length)
        {
            byte lsb = 0, msb = 0;
            // The fresh 32-byte buffer limits length to 32. With length below 2, the missing bytes
            // stay 0 in the combined value.
            tempReadBuff1 = new byte[32];
            for (int i = 0; i < (length); i++)
            {
                // The address is cast to byte, so a read that runs past 255 wraps to 0.
                tempReadBuff1[i] = GetRegister(Module, Page, (byte)address);
                address++;
            }
            lsb = tempReadBuff1[1];
            msb = tempReadBuff1[0];
            // The first byte read is the high byte. Example: 0x01 then 0x2C gives 300.
            UInt16 value = (UInt16)((msb << 8) | lsb);
            return value;
        }

        public float TemperatureMeasurement(int Module)
        {
            // Bytes 22 and 23 of the lower page; the leading zero in 022 does not change the
            // decimal value.
            tempInt = ReadXBuffer(Module,QSFPI2cPage.LowMemory, 022, 2);
            // The 16-bit value is signed and divided by 256, e.g. 0xFF80 becomes -128 and then
            // -0.5.
            return (Calculate2sComplement16((UInt16)tempInt) / 256.0f);
        }

        public int Calculate2sComplement16(ushort value)
        {
            bool isNegative = ((value & 0x8000) == 0x0000) ? false : true;

            if (isNegative)
            {
                // ~value is computed as an int, and the ushort cast keeps the low 16 bits of the
                // magnitude. Example: 0xFF80 gives 0x0080, so the result is -128.
                return -(ushort)((~value) + 1);
            }
            else
            {
                return value;
            }
        }

        public float SuplyVoltageMeasurements(int Module)
        {
            // Bytes 26 and 27 combined big-endian and divided by 10000, e.g. 0x80E8 gives 3.3.
            tempInt = ReadXBuffer(Module,QSFPI2cPage.LowMemory, 026, 2);
            return (tempInt / 10000.0f);
        }

        public int ReadSquelch(int Module, int address)
        {
            return GetRegister(Module, QSFPI2cPage.LowMemory, (byte)address);
        }

        public void RxTxTempVccCheckBox(int Module, int Address, BITS bit, bool cbChecked)
        {
            // Read-modify-write of one bit: read the byte, change only that bit, write it back.
            // The other bits keep their values.
            tempInt = ReadAddress(Module, QSFPI2cPage.LowMemory, Address);
            if (cbChecked)
            {
                SetBit(ref tempInt, bit);
                SetRegister(Module, QSFPI2cPage.LowMemory, (byte)Address, (UInt16)tempInt);
            }
            else
            {
                ClearBit(ref tempInt, bit);
                SetRegister(Module, QSFPI2cPage.LowMemory, (byte)Address, (UInt16)tempInt);
            }
        }

        public void RxTxTempVccCheckBox(int Module, int Address, BITS bit, bool cbChecked, QSFPI2cPage page)
        {
            // The same bit update as the overload above, on the given page instead of the lower
            // page.
            tempInt = ReadAddress(Module, page, Address);
            if (cbChecked)
            {
                SetBit(ref tempInt, bit);
                SetRegister(Module, page, (byte)Address, (UInt16)tempInt);
            }
            else
            {
                ClearBit(ref tempInt, bit);
                SetRegister(Module, page, (byte)Address, (UInt16)tempInt);
            }
        }

        public void LimitedPower(int Module, int Address, BITS bit1, BITS bit2, bool cbChecked)
        {
            tempInt = ReadAddress(Module, QSFPI2cPage.LowMemory, Address);
            //write the desired bit
            if (cbChecked)
            {
                // Checked sets both bits; unchecked clears bit1 but still sets bit2.
                SetBit(ref tempInt, bit1);
                SetBit(ref tempInt, bit2);
            }
            else
            {
                ClearBit(ref tempInt, bit1);
                SetBit(ref tempInt, bit2);
            }
            SetRegister(Module, QSFPI2cPage.LowMemory, (byte)Address, (UInt16)tempInt);
        }

        public void FullPower(int Module, int Address, BITS bit1, BITS bit2, bool cbChecked)
        {
            tempInt = ReadAddress(Module, QSFPI2cPage.LowMemory, Address);
            //write the desired bit
            if (cbChecked)
            {

                // Checked sets bit1 and clears bit2; unchecked sets both, the same pattern as a
                // checked LimitedPower.
                SetBit(ref tempInt, bit1);
                ClearBit(ref tempInt, bit2);
            }
            else
            {
                SetBit(ref tempInt, bit1);
                SetBit(ref tempInt, bit2);
            }
            SetRegister(Module, QSFPI2cPage.LowMemory, (byte)Address, (UInt16)tempInt);
        }

        public void RxApplicationSelect(int Module, int Address, string str)
        {

            // Forces two characters and replaces stray characters before parsing as hex, e.g. "7"
            // becomes "07", value 0x07.
            str = ReturnStringWithSpecificLength(str, 2);
            str = HexString(str);
            SetRegister(Module, QSFPI2cPage.LowMemory, (byte)Address, UInt16.Parse(str, System.Globalization.NumberStyles.HexNumber));
        }

        public string AscciiDisplay(int Module, int Address, int length, QSFPI2cPage page)
        {
            ReadString = "";
            asciiResult = "";
            // Reads length bytes, at most 32, into a fresh buffer; Address is cast to byte, so it
            // wraps past 255.
            tempReadBuff1 = new byte[32];
            for (int i = 0; i < (length); i++)
            {
                tempReadBuff1[i] = GetRegister(Module, page, (byte)Address);
                Address++;
            }

            for (int i = 0; i < (length); i++)
            {
                ReadString += tempReadBuff1[i].ToString("X2");
                tempInt = StringIntoValue(tempReadBuff1[i].ToString("X2"));
                // Each byte becomes the character with that code, e.g. 0x41 gives 'A'. ReadString
                // collects the same bytes as hex as a side effect.
                asciiResult += Convert.ToChar(tempInt);
            }
            return asciiResult; 
        }

        public string vendorOUI(int Module)
        {

            ReadString = "";
            // Bytes 165 to 167 become six hex digits, e.g. 0x12, 0x34, 0x56 give "123456".
            tempReadBuff1[0] = GetRegister(Module, QSFPI2cPage.LowMemory, 165);
            tempReadBuff1[1] = GetRegister(Module, QSFPI2cPage.LowMemory, 166);
            tempReadBuff1[2] = GetRegister(Module, QSFPI2cPage.LowMemory, 167);

            for (int j = 0; j < 3; j++)
            {
                ReadString += tempReadBuff1[j].ToString("X2");
            }
            return ReadString;
        }

        public string CenteredWavelength(int Module)
        {
            ReadString = "";
            // Two bytes form a big-endian value, and integer division by 20 drops the fraction:
            // 0x7A6C is 31340, which gives "1567".
            tempReadBuff1[0] = GetRegister(Module, QSFPI2cPage.LowMemory, 186); // 186 = 0xBA
            tempReadBuff1[1] = GetRegister(Module, QSFPI2cPage.LowMemory, 187);// 187 = 0xBB

            for (int j = 0; j < (2); j++)
            {
                ReadString += tempReadBuff1[j].ToString("X2");
            }
            tempInt = StringIntoValue(ReadString);
            tempInt = tempInt / 20;
            return tempInt.ToString();
        }

        public string WavelengthTolerance(int Module)
        {
            ReadString = "";
            // Same decoding as CenteredWavelength but divided by 200, e.g. 0x0BB8 is 3000, which
            // gives "15".
            tempReadBuff1[0] = GetRegister(Module, QSFPI2cPage.LowMemory, 188);
            tempReadBuff1[1] = GetRegister(Module, QSFPI2cPage.LowMemory, 189);

            for (int j = 0; j < (2); j++)
            {
                ReadString += tempReadBuff1[j].ToString("X2");
            }
            tempInt = StringIntoValue(ReadString);
            tempInt = tempInt / 200;
            return tempInt.ToString();
        }

        public string CheckSum128190Val(int Module)
        {
            int checkSum = 0;
            string str = "";

            tempInt = 0; tempInterval = 0;
            //Address 128 tempReadBuff1
            for (int j = 0; j < 32; j++)
            {
                tempReadBuff1[j] = GetRegister(Module, QSFPI2cPage.LowMemory, (UInt16)(128 + j));
                tempInt += StringIntoValue(tempReadBuff1[j].ToString("X2"));
            }
            //Address 160 tempReadBuff2
            for (int i = 0; i < 31; i++)
            {
                tempReadBuff2[i] = GetRegister(Module, QSFPI2cPage.LowMemory, (UInt16)(160 + i));
                tempInterval += StringIntoValue(tempReadBuff2[i].ToString("X2"));
            }
            checkSum = tempInterval + tempInt;
            // The last two of four hex digits are the low byte of the sum, e.g. 0x1F3A gives "3A".
            str = checkSum.ToString("X4");
            return str.Substring(2, 2);
        }

        public string VendorSpecific(int Module)
        {
            ReadString = "";
            // Bytes 224 to 255 become a 64-character hex string.
            for (int i = 0; i < (32); i++)
            {
                tempReadBuff1[i] = GetRegister(Module, QSFPI2cPage.LowMemory, (UInt16)(224 + i));
                ReadString += tempReadBuff1[i].ToString("X2");
            }
            return ReadString;
        }

        public string CheckSum192222val(int Module)
        {
            //Displaying checksum
            string str = "";

            tempInt = 0;
            // Sums bytes 192 to 222. The largest sum, 31 × 255 = 7905, fits in four hex digits, so
            // the last two digits are the low byte.
            for (int i = 0; i < 31; i++)
            {
                tempReadBuff1[i] = GetRegister(Module, QSFPI2cPage.LowMemory, (UInt16)(192 + i));
                tempInt += StringIntoValue(tempReadBuff1[i].ToString("X2"));
            }
            str = tempInt.ToString("X4");
            return str.Substring(2, 2);
        }

        public string ModuleID(int Module)
        {
            tempInt = ReadAddress(Module, QSFPI2cPage.LowMemory, 128);
            Identifier x = (Identifier)((byte)tempInt);
            // Byte 128 decides: 0x0E to 0x7F give the RESERVED name and 0x80 to 0xFF the
            // VENDOR_SPECIFIC name. Other values give the enum name, or the number if no member
            // matches.
            if (tempInt >= 0x0E && tempInt <= 0x7F)
            {
                return Identifier.RESERVED.ToString();
            }
            else if (tempInt >= 0x80 && tempInt <= 0xFF)
            {
                return Identifier.VENDOR_SPECIFIC.ToString();
            }
            else
            { 
                return x.ToString(); 
            }
        }

        public string ConnectorID(int Module)
        {
            tempInt = ReadAddress(Module, QSFPI2cPage.LowMemory, 130);
            Connector x = (Connector)((byte)tempInt);

            // Byte 130 values 0x0D to 0x1F and 0x24 to 0x7F give the Reserved name, 0x80 to 0xFF
            // the Vendor_specific name, and the rest the matching Connector member.
            if ((tempInt >= 0xD && tempInt <= 0x1f) || (tempInt >= 0x24 && tempInt <= 0x7f))
            {
                return Connector.Reserved.ToString();
            }
            if (tempInt >= 0x80 && tempInt <= 0xFF)
            {
                return Connector.Vendor_specific.ToString();
            }
            else
            {
                return x.ToString();
            }
        }

        public string BitrateVal(int Module)
        {
            tempInt = ReadAddress(Module, QSFPI2cPage.LowMemory, 140);
            // Byte 140 divided by 10, e.g. 103 gives "10.3"; the float text follows the current
            // culture.
            tempFloat = tempInt / 10.0f;
            return tempFloat.ToString();
        }

        public string ReadxByte(int Module, int address, QSFPI2cPage page, int bytenumber)
        {
            // The result is the first four characters of ReadString, and Substring throws if
            // fewer than four exist.
            ReadString = "";
            for (int j = 0; j < bytenumber; j++)
            {
                tempReadBuff1[j] = GetRegister(Module, page, (UInt16)(address + j));
                ReadString += tempReadBuff1[j].ToString("X2");
            }
            return ReadString.Substring(0, 2) + ReadString.Substring(2, 2);
        }

        public bool IsTxFault(int Module)
        {
            return SFP_TXFAULT(Module);
        }

        public bool IsRxLos(int Module)
        {
            return SFP_RXLOS(Module);
        }

        public bool IsTxDisabled(int Module)
        {
            return SFP_TXDISABLED(Module);
        }

        public bool IsRS0High(int Module)
        {
            return SFP_RS0HIGH(Module);
        }

        public bool IsRS1High(int Module)
        {
            return SFP_RS1HIGH(Module);
        }

    }
}
