/*
 * Packs per-pin and GPIO option bits from the configuration image into three-byte structs whose
 * properties each read or write one bit of one byte through the BitTest and BitSet extensions.
 * Both structs are fields of CP2102NConfig, so their field order and size are part of that image,
 * and one byte in each is carried along untouched. The port struct is generic so the same bit
 * positions can be read as pin modes, power modes or latch levels, each bit converted to and from
 * an enum member.
 */
using System;
using MTCommon.Extensions;

namespace VelleNix.Communications.CP2102N
{
    /// <summary>
    /// Without a StructLayout attribute a C# struct is still laid out sequentially, and three bytes
    /// need no padding, so these fields sit in declaration order inside the outer image.
    /// </summary>
    internal struct CP2102NGpioControl
    {
        /// <summary>
        /// No property reads or writes this byte.
        /// </summary>
        byte cfgGPIO_;
        byte cfg6D_;
        byte cfg6E_;

        /// <summary>
        /// BitSet returns the changed byte instead of altering the field, so each setter assigns
        /// the result back.
        /// </summary>
        internal bool GPIO0_TxToggle
        {
            get
            {
                return cfg6D_.BitTest(2);
            }

            set
            {
                cfg6D_ = cfg6D_.BitSet(2, value);
            }
        }

        internal bool GPIO1_RxToggle
        {
            get
            {
                return cfg6D_.BitTest(3);
            }

            set
            {
                cfg6D_ = cfg6D_.BitSet(3, value);
            }
        }

        internal bool GPIO2_RS485
        {
            get
            {
                return cfg6D_.BitTest(4);
            }

            set
            {
                cfg6D_ = cfg6D_.BitSet(4, value);
            }
        }

        internal bool GPIO3_RemoteWakeup
        {
            get
            {
                return cfg6D_.BitTest(5);
            }

            set
            {
                cfg6D_ = cfg6D_.BitSet(5, value);
            }
        }

        internal bool RI_ClockOutput
        {
            get
            {
                return cfg6D_.BitTest(6);
            }

            set
            {
                cfg6D_ = cfg6D_.BitSet(6, value);
            }
        }

        /// <summary>
        /// From here the options use bits 0 to 4 of the third byte; bits 0, 1 and 7 of the second
        /// byte and bits 5 to 7 of the third have no property.
        /// </summary>
        internal bool RS485ActiveHigh
        {
            get
            {
                return cfg6E_.BitTest(0);
            }

            set
            {
                cfg6E_ = cfg6E_.BitSet(0, value);
            }
        }

        internal bool EnableWeakPullupsOnReset
        {
            get
            {
                return cfg6E_.BitTest(1);
            }

            set
            {
                cfg6E_ = cfg6E_.BitSet(1, value);
            }
        }

        internal bool EnableWeakPullupsDuringSuspend
        {
            get
            {
                return cfg6E_.BitTest(2);
            }

            set
            {
                cfg6E_ = cfg6E_.BitSet(2, value);
            }
        }

        internal bool EnableSerialDynamicSuspend
        {
            get
            {
                return cfg6E_.BitTest(3);
            }

            set
            {
                cfg6E_ = cfg6E_.BitSet(3, value);
            }
        }

        internal bool EnableGPIODynamicSuspend
        {
            get
            {
                return cfg6E_.BitTest(4);
            }

            set
            {
                cfg6E_ = cfg6E_.BitSet(4, value);
            }
        }
    }

    /// <summary>
    /// The constraint admits any such value type, but BitToValue calls Enum.ToObject, which throws
    /// ArgumentException unless T is an enum.
    /// </summary>
    internal struct CP2102NPortConfig<T> where T : struct, IComparable, IFormattable, IConvertible
    {
        byte cfgInput_x55_0x5C_;
        /// <summary>
        /// SUSPEND, SUSPENDb and GPIO0 to GPIO3 use bits 0 and 2 to 6; bits 1 and 7 have no
        /// property.
        /// </summary>
        byte cfgOutput_x55_0x5C_;
        /// <summary>
        /// Never read or written by the properties.
        /// </summary>
        byte val_x55_0x5C_;


        internal T RI
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(0)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(0, ValueToBit(value)); }
        }

        internal T DCD
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(1)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(1, ValueToBit(value)); }
        }

        internal T DTR
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(2)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(2, ValueToBit(value)); }
        }

        internal T DSR
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(3)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(3, ValueToBit(value)); }
        }
        internal T TXD
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(4)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(4, ValueToBit(value)); }
        }

        internal T RXD
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(5)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(5, ValueToBit(value)); }
        }

        internal T RTS
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(6)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(6, ValueToBit(value)); }
        }
        internal T CTS
        {
            get { return BitToValue(cfgInput_x55_0x5C_.BitTest(7)); }
            set { cfgInput_x55_0x5C_ = cfgInput_x55_0x5C_.BitSet(7, ValueToBit(value)); }
        }
        internal T SUSPEND
        {
            get { return BitToValue(cfgOutput_x55_0x5C_.BitTest(0)); }
            set { cfgOutput_x55_0x5C_ = cfgOutput_x55_0x5C_.BitSet(0, ValueToBit(value)); }
        }

        internal T SUSPENDb
        {
            get { return BitToValue(cfgOutput_x55_0x5C_.BitTest(2)); }
            set { cfgOutput_x55_0x5C_ = cfgOutput_x55_0x5C_.BitSet(2, ValueToBit(value)); }
        }

        internal T GPIO0
        {
            get { return BitToValue(cfgOutput_x55_0x5C_.BitTest(3)); }
            set { cfgOutput_x55_0x5C_ = cfgOutput_x55_0x5C_.BitSet(3, ValueToBit(value)); }
        }
        internal T GPIO1
        {
            get { return BitToValue(cfgOutput_x55_0x5C_.BitTest(4)); }
            set { cfgOutput_x55_0x5C_ = cfgOutput_x55_0x5C_.BitSet(4, ValueToBit(value)); }
        }

        internal T GPIO2
        {
            get { return BitToValue(cfgOutput_x55_0x5C_.BitTest(5)); }
            set { cfgOutput_x55_0x5C_ = cfgOutput_x55_0x5C_.BitSet(5, ValueToBit(value)); }
        }

        internal T GPIO3
        {
            get { return BitToValue(cfgOutput_x55_0x5C_.BitTest(6)); }
            set { cfgOutput_x55_0x5C_ = cfgOutput_x55_0x5C_.BitSet(6, ValueToBit(value)); }
        }

        /// <summary>
        /// False becomes the enum value 0 and true the value 1, even if T declares no member with
        /// that number.
        /// </summary>
        private T BitToValue(bool b)
        {
            return (T)Enum.ToObject(typeof(T), b);
        }

        /// <summary>
        /// Goes through the enum's underlying number, so any nonzero member sets the bit: a member
        /// valued 2 is stored as 1 and reads back as the value 1.
        /// </summary>
        private bool ValueToBit(T b)
        {
            return Convert.ToBoolean(b);
        }
    }
}
