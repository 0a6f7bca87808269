/*
 * Controls the board functions that the CPLD handles: trigger output selection, the trigger 1
 * delay, routing of the MUX to the DUT clock inputs, phase detector sources, the prescaler, the
 * runt clock and reset pulses. Each public call opens the CPLD connection with the stored MCU
 * identifier, changes or reads registers, and closes it in a finally block. Field updates clear
 * the field's bits and then set the new ones, so the other bits in the register keep their values.
 * Communication errors are rethrown with the method name in front.
 */
using System;
using System.Threading;
using MCUInterface;

namespace PrecisionClockEVB 
{
        public class EVB
        {
            /// <summary>
            /// CPLD register numbers; CPLD adds 7 to each of these to get its slave address.
            /// </summary>
            private const byte ADDR_TRIGGER_SELECT1 = 8;
            private const byte ADDR_TRIGGER_SELECT2 = 9;
            private const byte ADDR_PRESCALER       = 10;
            private const byte ADDR_RESETS          = 11;
            private const byte ADDR_RUNT_PHI        = 12;
            private const byte ADDR_MUX_SEL         = 13;
            private const byte ADDR_TRIG_DELAY_CTL  = 16;
            private const byte ADDR_TRIG_DELAY_TIME1 = 17;
            private const byte ADDR_TRIG_DELAY_TIME2 = 18;

            public enum TriggerNumberOption
            {
                Trigger1,
                Trigger2,
                Trigger3
            }

            /// <summary>
            /// Every value fits in 4 bits, because each trigger select field is one nibble wide.
            /// </summary>
            public enum TriggerSelectOption //for use on Trigger1 and Trigger2
            {
                OneMHzForDebug          = 0x00,
                LOL                     = 0x01,
                ExternalTriggerIn1_DUTVoltageLevel      = 0x02,
                ExternalTriggerIn2_3V3Level      = 0x03,
                CommandDone             = 0x04,
                SignalBoardMuxChange_MCUBoard1kHz = 0x05,
                intAlarm                = 0x06,
                CK1_BAD                 = 0x07,
                CK2_BAD                 = 0x08,
                CK3_BAD                 = 0x09,
                CK1_ACTV                = 0x0A,
                CK2_ACTV                = 0x0B,
                CK3_ACTV                = 0x0C,
                CK4_ACTV                = 0x0D,
                SPARE_14                = 0x0E,
                SPARE_15                = 0x0F,
            }

            public enum MUXInputOption
            {
                FirstSi5365Output   = 0,
                SecondSi5365Output  = 1,
                ExternalPECL        = 2,
                ExternalCMOS        = 3
            }

            /// <summary>
            /// Each value is the bit offset of that input's 2-bit field in the MUX select register,
            /// so CLKIN_3 uses bits 4-5.
            /// </summary>
            public enum DUTInputOption
            {
                CLKIN_1 = 0,
                CLKIN_2 = 2,
                CLKIN_3 = 4,
                CLKIN_4 = 6
            }

            public enum SourceOption
            {
                FSYNC = 0,
                SMA = 1
            }

            private CPLD _cpld;
            private string _mcuIdentifier;

            public EVB()
            {
                _cpld = new CPLD();
                _mcuIdentifier = "Precision Clock EVB";
            }

            public EVB(string mcuIdentifer)
                : this()
            {
                _mcuIdentifier = mcuIdentifer;
            }

            #region Trigger Methods

            /// <summary>
            /// Trigger 1 uses the low nibble of register 8, trigger 2 the low nibble of register 9
            /// and trigger 3 the high nibble of register 9. For example, trigger 3 with CK2_BAD
            /// (0x08) clears 0xF0 and sets 0x80 in register 9. Bit 0x10 of register 8 is set on
            /// every call, whichever trigger is chosen.
            /// </summary>
            public void SelectTriggerOutput(TriggerNumberOption number, TriggerSelectOption selection)
            {
                byte value=0;
                byte removeMask=0;
                byte removeAddr=0;
                switch (number)
                {
                    case TriggerNumberOption.Trigger1:
                        removeAddr = ADDR_TRIGGER_SELECT1;
                        removeMask = 0x0F;
                        value = (byte)selection;
                        break;
                    case TriggerNumberOption.Trigger2:
                        removeAddr = ADDR_TRIGGER_SELECT2;
                        removeMask = 0x0F;
                        value = (byte)selection;
                        break;
                    case TriggerNumberOption.Trigger3:
                        removeAddr = ADDR_TRIGGER_SELECT2;
                        removeMask = 0xF0;
                        value = (byte) (((byte)selection) << 4);
                        break;
                }

                // When Open fails, the connection is closed before rethrowing, because the finally
                // block below only covers the register commands.
                try
                {
                    _cpld.Open(_mcuIdentifier);
                }
                catch (CommunicationException coX)
                {
                    _cpld.Close();
                    throw coX;
                }
                try { 
                _cpld.ClearDigitalBits(removeAddr, removeMask);
	            _cpld.SetDigitalBits(removeAddr, value);
                _cpld.SetDigitalBits(ADDR_TRIGGER_SELECT1, 0x10);
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "SelectTriggerOutput error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            /// <summary>
            /// Masks and shifts the same nibbles that SelectTriggerOutput writes. For example, if
            /// register 9 reads 0x85, trigger 3 returns 0x8 (CK2_BAD) and trigger 2 returns 0x5.
            /// </summary>
            public TriggerSelectOption ReadTriggerOutput(TriggerNumberOption number)
            {
                byte retVal = 0;
                byte mask = 0;
                byte addr = 0;
                byte adjust = 0;
                switch(number)
                {
                    case TriggerNumberOption.Trigger1:
                        addr = ADDR_TRIGGER_SELECT1;
                        mask = 0x0F;
                        adjust = 0;
                        break;
                    case TriggerNumberOption.Trigger2:
                        addr = ADDR_TRIGGER_SELECT2;
                        mask = 0x0F;
                        adjust = 0;
                        break;
                    case TriggerNumberOption.Trigger3:
                        addr = ADDR_TRIGGER_SELECT2;
                        mask = 0xF0;                   
                        adjust = 4;
                        break;
                }

                retVal = ReadRegister(addr, "ReadTriggerOutput");
                return (TriggerSelectOption)((retVal & mask) >> adjust);
            }
            
            #endregion

            #region Delay methods

            /// <summary>
            /// A time of 0 only clears enable bit 0x02 of register 16. Otherwise the enable bit is
            /// set and bit 0x01 picks microseconds. In the other mode the time is divided by 10
            /// with truncation, so 12345 is stored as 1234 (0x04D2) and reads back as 12340. The
            /// low byte goes to register 17 and the high byte to register 18. Range checks run
            /// after Open, and their exceptions are rewrapped like communication errors.
            /// </summary>
            public void SetTrigger1Delay(int time, bool use_usec)
            {
                try { 
                    _cpld.Open(_mcuIdentifier);
                } catch (CommunicationException coX)
                {
                    _cpld.Close();
                    throw coX;
                }
                try
                {
                    if (time < 0)
                        throw new CommunicationException("SetTrigger1Delay error. Cannot have a negative time value.");
	                // The return still runs the finally block, so the connection is closed.
	                if (time == 0){
                        _cpld.ClearDigitalBits(ADDR_TRIG_DELAY_CTL, 2);
                        return;
                    }            

                    if (use_usec && (time > 0xFFFF))
                        throw new CommunicationException("SetTrigger1Delay error. The time value cannot be greater than 65535.");
                    if (!use_usec && (time > 655350))
                        throw new CommunicationException("SetTrigger1Delay error. The time value cannot be greater than 655350.");
                
                    _cpld.SetDigitalBits(ADDR_TRIG_DELAY_CTL, 2);
	                if (use_usec)
                        _cpld.SetDigitalBits(ADDR_TRIG_DELAY_CTL, 1);
                    else
                        _cpld.ClearDigitalBits(ADDR_TRIG_DELAY_CTL, 1);

	                if (!use_usec)
                        time /= 10;
	   
	                _cpld.WriteDigitalIOPort(ADDR_TRIG_DELAY_TIME1, (byte)(time & 0xFF)); 
	                _cpld.WriteDigitalIOPort(ADDR_TRIG_DELAY_TIME2, (byte)(time >> 8 & 0xFF));
                
                } catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "SetTrigger1Delay error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            /// <summary>
            /// Bit 0x01 of register 16 is set when the delay counts in microseconds.
            /// </summary>
            public bool IsMicrosecondsEnabledForTrigger1Delay()
            {
                byte retVal = ReadRegister(ADDR_TRIG_DELAY_CTL, "IsMicrosecondsEnabledForTrigger1Delay");
                return ((retVal & 0x01) == 0x01);
}

            /// <summary>
            /// Returns 0 when enable bit 0x02 is clear, whatever the time registers hold. Otherwise
            /// it joins registers 18 (high) and 17 (low) into one value and multiplies by 10 unless
            /// microsecond mode is on. Each of the four reads opens and closes its own connection.
            /// </summary>
            public int ReadTrigger1Delay()
            {
                byte retVal = ReadRegister(ADDR_TRIG_DELAY_CTL, "ReadTrigger1Delay");
                if ((retVal & 0x02) == 0x00)
                    return 0x00;
    
                retVal = ReadRegister(ADDR_TRIG_DELAY_TIME1, "ReadTrigger1Delay");
                byte retVal2 = ReadRegister(ADDR_TRIG_DELAY_TIME2, "ReadTrigger1Delay");
                int delay = (retVal2 << 8) + retVal;
                if (IsMicrosecondsEnabledForTrigger1Delay())
                    return delay;
                
                return delay * 10;
            }

            #endregion

            #region Miscellaneous

            /// <summary>
            /// The MUX choice is shifted into the input's 2-bit field. For example, ExternalPECL
            /// (2) to CLKIN_3 (offset 4) clears 0x30 and then sets 0x20.
            /// </summary>
            public void ConnectMUXInputToCLKIN(MUXInputOption muxInput, DUTInputOption dutInput)
            {
                short mask = (short)((byte)muxInput << (byte)dutInput);
                short muxRegMask = (short) (0x03 << (byte)dutInput);
                
                try 
                {
                    _cpld.Open(_mcuIdentifier);
                }
                catch (CommunicationException coX)
                {
                    _cpld.Close();
                    throw coX;
                }
                try { 
                    _cpld.ClearDigitalBits(ADDR_MUX_SEL,(byte)muxRegMask);
                    _cpld.SetDigitalBits(ADDR_MUX_SEL, (byte)mask);
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "ConnectMUXInputToCLKIN error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            /// <summary>
            /// Shifts the input's field down and keeps 2 bits. For example, a register value of
            /// 0x2C with CLKIN_2 gives 0x2C &gt;&gt; 2 = 0x0B, and 0x0B &amp; 3 = 3 (ExternalCMOS).
            /// </summary>
            public MUXInputOption ReadMUXState(DUTInputOption dutInput)
            {
                byte retVal = ReadRegister(ADDR_MUX_SEL, "ReadMUXState");
                retVal >>= (byte)dutInput;
                retVal &= 0x03;
                return (MUXInputOption) retVal;
            }

            public string ReadCPLDBuildInfo()
            {
                try {
                    _cpld.Open(_mcuIdentifier);
                    return _cpld.ReadBuildInfo(); 
                }
                catch (CommunicationException coX)
                {
                    throw coX;
                }
                finally { _cpld.Close(); }
            }

            /// <summary>
            /// Bit 0x04 of register 12 picks the source: set for SMA, clear for FSYNC.
            /// </summary>
            public void SetPhaseDetectorSource(SourceOption option)
            {
                try
                {
                    _cpld.Open(_mcuIdentifier);
                } catch (CommunicationException coX)
                {
                    _cpld.Close();
                    throw coX;
                }
                try { 
    	            if (option == SourceOption.SMA)
		                _cpld.SetDigitalBits(ADDR_RUNT_PHI, 0x04);
	                else
                        _cpld.ClearDigitalBits(ADDR_RUNT_PHI, 0x04);
    
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "SetPhaseDetectorSource error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            public SourceOption ReadPhaseDetectorSource()
            {
                byte retVal = ReadRegister(ADDR_RUNT_PHI, "ReadPhaseDetectorSource");
                return (retVal & 0x04) == 0 ? SourceOption.FSYNC : SourceOption.SMA;
            }



            /// <summary>
            /// Works like SetPhaseDetectorSource, but uses bit 0x08 of register 12.
            /// </summary>
            public void SetPhaseFrequencyDetectorSource(SourceOption option)
            {
                try
                {
                    _cpld.Open(_mcuIdentifier);
                }
                catch (CommunicationException coX)
                {
                    _cpld.Close();
                    throw coX;
                }
                try { 
                    if (option == SourceOption.SMA)
                        _cpld.SetDigitalBits(ADDR_RUNT_PHI, 0x08);
                    else
                        _cpld.ClearDigitalBits(ADDR_RUNT_PHI, 0x08);
                
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "SetPhaseFrequencyDetectorSource error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            public SourceOption ReadPhaseFrequencyDetectorSource()
            {
                byte retVal = ReadRegister(ADDR_RUNT_PHI, "ReadPhaseFrequencyDetectorSource");
                return (retVal & 0x08) == 0 ? SourceOption.FSYNC : SourceOption.SMA;
            }



            /// <summary>
            /// Only even divisors from 2 to 512 are accepted. A divisor of 2 just clears the enable
            /// bit 0x20 in register 12. Any other divisor sets that bit and writes 256 - divisor /
            /// 2 to register 10: 100 writes 206 (0xCE), and 512 wraps to 0 in the byte cast. Unlike
            /// the other setters, an Open failure here is also rewrapped.
            /// </summary>
            public void SetPrescalerDivisor(short divisorValue)
            {
                if (divisorValue < 2 || divisorValue > 512)
                    throw new ArgumentOutOfRangeException
                            ("dividerValue", "The divisor value in the prescaler cannot be less than 2 or greater than 512. attempted value = " + divisorValue.ToString());
                if (divisorValue % 2 != 0)
                    throw new ArgumentOutOfRangeException
                        ("dividerValue", "The divisor value in the prescaler must be an even number. attempted value = " + divisorValue.ToString());
                        
                try
                {
                    _cpld.Open(_mcuIdentifier);
                    if (divisorValue == 2)
                    {
                        _cpld.ClearDigitalBits(ADDR_RUNT_PHI, 0x20);
                    }
                    else
                    {
                        _cpld.SetDigitalBits(ADDR_RUNT_PHI, 0x20);
                        _cpld.WriteDigitalIOPort(ADDR_PRESCALER, (byte)(0x100 - (byte)(divisorValue / 2)));
                    }
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "SetPrescalerDivisor error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }
            
            /// <summary>
            /// Both registers are read within one connection. With the enable bit clear the result
            /// is 2; otherwise it is (256 - prescaler) * 2, so 0xCE gives 100 and 0 gives 512.
            /// </summary>
            public int ReadPrescalerDivisor()
            {
                byte prescaler;
                byte prescalerEnabled;

                try
                {
                    _cpld.Open(_mcuIdentifier);
                    prescalerEnabled = _cpld.QueryDigitalIOPort(ADDR_RUNT_PHI);
                    prescaler = _cpld.QueryDigitalIOPort(ADDR_PRESCALER);
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "ReadPrescalerDivisor error. " + coX.Message);
                }
                finally { _cpld.Close(); }

                return ( ( prescalerEnabled & 0x20) == 0) ? 2 :  (0x100 - prescaler) * 2; 
            }

            /// <summary>
            /// Bit 0x01 of register 12 is set to disable the runt clock and cleared to enable it.
            /// </summary>
            public void DisableRuntClock(bool disable)
            {
                try
                {
                    _cpld.Open(_mcuIdentifier);
                }
                catch (CommunicationException coX)
                {
                    _cpld.Close();
                    throw coX;
                }
                try { 
                    if (disable)
                        _cpld.SetDigitalBits(ADDR_RUNT_PHI, 0x01);
                    else
                        _cpld.ClearDigitalBits(ADDR_RUNT_PHI, 0x01);
                
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "DisableRuntClock error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            public bool IsRuntClockDisabled()
            {
                byte retVal = ReadRegister(ADDR_RUNT_PHI, "IsRuntClockDisabled");
                return (0x01 & retVal) == 0x01;  // clock is disabled (low) if returns one.
            }

            /// <summary>
            /// Pulses bit 0x02 of register 12 low for the given number of milliseconds through
            /// Reset.
            /// </summary>
            public void CreateRUNT(short timeRuntIsOn_msec)
            {
                if (timeRuntIsOn_msec <= 0)
                    throw new ArgumentOutOfRangeException("timeRuntIsOn_msec","timeRuntIsOn_msec cannot be zero or negative. attempted value = " + timeRuntIsOn_msec.ToString());

                Reset(ADDR_RUNT_PHI, 0x02, timeRuntIsOn_msec);
            }

            /// <summary>
            /// The reset bits sit in register 11: 0x01 and 0x02 for the two on-board chips and 0x04
            /// for the third. Each is held low for 100 ms.
            /// </summary>
            public void ResetSi5365_1st()
            {
                Reset(ADDR_RESETS, 0x01, 100);
            }

            public void ResetSi5365_2nd()
            {
                Reset(ADDR_RESETS, 0x02, 100);
            }

            public void ResetSi5301JIST()
            {
                Reset(ADDR_RESETS, 0x04, 100);
            }

            /// <summary>
            /// Clears the mask bits, waits delayTime milliseconds, then sets them again, all in one
            /// connection. If the set fails, the bits are left cleared.
            /// </summary>
            private void Reset(byte addr, byte mask, short delayTime)
            {
                try
                {
                    _cpld.Open(_mcuIdentifier);
                }
                catch (CommunicationException coX)
                {
                    _cpld.Close();
                    throw coX;
                }

                try { 
	                _cpld.ClearDigitalBits(addr, mask);
	                Thread.Sleep(delayTime);
	                _cpld.SetDigitalBits(addr, mask);
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, "Reset error. CPLD register address = " + addr.ToString() + " mask = 0x" + mask.ToString("X") + " " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            /// <summary>
            /// Opens and closes a connection for each single read and puts the caller's name in
            /// front of any error, so a read in a public method needs no Open of its own.
            /// </summary>
            private byte ReadRegister(byte addr, string methodName)
            {
                try 
                {  
                    _cpld.Open(_mcuIdentifier);
                    return _cpld.QueryDigitalIOPort(addr);
                }
                catch (CommunicationException coX)
                {
                    throw new CommunicationException(coX.Status, methodName + " error. " + coX.Message);
                }
                finally { _cpld.Close(); }
            }

            #endregion
        }
    

}
