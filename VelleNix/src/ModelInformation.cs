/*
 * Holds a device's model, revision, subtype and memory size, and converts between those values and
 * a packed 4-byte form in which byte 0 is the model, byte 1 the major revision and letter, byte 2
 * the subtype and byte 3 the memory layout. The value constructor fills the fields and then calls
 * AssignProtocolGroup and TranslateModelInfoToBytes. The byte constructor stores the array and
 * then calls ValidateByteLength, AssignProtocolGroup and TranslateModelInfo. These methods are
 * virtual and run inside the base constructor, so ModelInformation2000 overrides run before its
 * own constructor body. Static factories build instances from a byte array, from revision and
 * memory text, from per-model defaults, or from plain values, and pick the subclass by array
 * length or model number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Reflection;
using MTCommon.Extensions;
using VelleNix.Properties;

namespace VelleNix
{
    internal class ModelInformation
    {
        #region Protocol/Group

        /// <summary>
        /// Only TranslateModelInfo sets an architecture in this class, and there it is always
        /// Standard.
        /// </summary>
        internal enum DeviceArchitectures
        {
            None = -1,
            Reduced,
            Standard,
            Custom = 255
        }

        internal enum DeviceGroups
        {
            None = -1,
            Version1,
            Version2,
            Version3,
            Custom = 255
        }

        internal enum DeviceProtocols
        {
            None = -1,
            Revision1,
            Revision2,
            Revision3,
            Custom = 255
        }

        #endregion

        #region Fields

        /// <summary>
        /// Packed form. It is built by TranslateModelInfoToBytes on the value path, and it is the
        /// source that TranslateModelInfo reads on the byte path.
        /// </summary>
        private byte[] _bytes;
        private Device.DeviceModel _model;
        private DeviceArchitectures _architecture;
        private DeviceGroups _group;
        private DeviceProtocols _protocol;
        private ModelRevision _revision;
        private uint _subtype;
        private uint _memory;
        /// <summary>
        /// This field and _memoryBlockSize are set only when decoding bytes; the value constructor
        /// leaves both at 0.
        /// </summary>
        private uint _memoryBlocks;
        private uint _memoryBlockSize;

        #endregion 

        #region Constructors

        /// <summary>
        /// Memory is in bytes here. Revision minor and subtype bits above the low byte are kept in
        /// the fields but cannot survive the 4-byte encoding.
        /// </summary>
        internal ModelInformation(Device.DeviceModel model, ModelRevision revision, uint subtype, uint memory)
        {
            _model = model;
            _revision = revision;
            _subtype = subtype;
            _memory = memory;

            AssignProtocolGroup();
            TranslateModelInfoToBytes();
        }

        /// <summary>
        /// The array is stored as given rather than copied, so later changes by the caller show
        /// through Bytes.
        /// </summary>
        internal ModelInformation(byte[] modelInfoBytes)
        {
            // This is only a placeholder, because TranslateModelInfo always replaces it with the
            // decoded revision.
            _revision = new ModelRevision();

            _bytes = modelInfoBytes;
            // This must follow the assignment of _bytes, because the check reads Bytes.Length.
            ValidateByteLength();

            AssignProtocolGroup();
            TranslateModelInfo();
        }

        #endregion

        #region Properties

        protected internal byte[] Bytes { get { return _bytes; } protected set { _bytes = value; } }
        protected internal Device.DeviceModel Model { get { return _model; } protected set { _model = value; } }
        protected internal DeviceArchitectures Architecture { get { return _architecture; } protected set { _architecture = value; } }
        protected internal DeviceGroups Group { get { return _group; } protected set { _group = value; } }
        protected internal DeviceProtocols Protocol { get { return _protocol; } protected set { _protocol = value; } }
        protected internal ModelRevision Revision { get { return _revision; } protected set { _revision = value; } }
        protected internal uint Subtype { get { return _subtype; } protected set { _subtype = value; } }
        
        /// <summary>
        /// This returns the actual memory the device has in bytes. This is generated from memory blocks and block sizes.
        /// </summary>
        protected internal uint Memory { get { return _memory; } protected set { _memory = value; } }

        protected internal uint MemoryBlocks { get { return _memoryBlocks; } protected set { _memoryBlocks = value; } }
        protected internal uint MemoryBlockSize { get { return _memoryBlockSize; } protected set { _memoryBlockSize = value; } }

        #endregion

        #region Public Methods
        /// <summary>
        /// Parses a ModelInformationField property. Determines which version of model information format, 1 or 2, by checking its length.
        /// </summary>
        /// <param name="modelInfoBytes">Byte array to parse.</param>
        /// <returns>ModelInformation object.</returns>
        internal static ModelInformation ParseModelInformation(byte[] modelInfoBytes)
        {
            // A 4-byte array uses the short layout and a 16-byte array uses ModelInformation2000.
            // Any other length throws, and a null array fails on .Length before the switch.
            switch (modelInfoBytes.Length)
            {
                case 4:
                    return new ModelInformation(modelInfoBytes);
                case 16:
                    return new ModelInformation2000(modelInfoBytes);
                default:
                    throw new ArgumentException(ExceptionsRes.InvalidModelInformation, "modelInfoBytes");
            }
        }

        /// <summary>
        /// Memory in this table is in KB and is multiplied by 1024 at the end. For example, Temp100
        /// gives revision 2.0 with no letter, subtype 7 and 65536 bytes. Models with no memory
        /// case, such as the Quad/Oct non-2000 units, get 0 bytes.
        /// </summary>
        internal static ModelInformation CreateDefaultModelInfo(Device.DeviceModel model)
        {
            uint subtype = 0, memory = 0; // memory in KB
            RevisionLetter rev = RevisionLetter.Nil;
            int major = 0;
            int minor = 0;

            // Any model not listed falls to the default of major 3, subtype 7 and no memory.
            switch (model)
            {
                case Device.DeviceModel.Temp100:
                case Device.DeviceModel.Temp101:
                case Device.DeviceModel.RHTemp101:
                case Device.DeviceModel.TC4000:
                case Device.DeviceModel.Temp1000:
                case Device.DeviceModel.RHTemp1000:
                case Device.DeviceModel.TCTemp1000:
                case Device.DeviceModel.Temp110:
                case Device.DeviceModel.RHTemp110:
                case Device.DeviceModel.TC110:
                case Device.DeviceModel.MicroTemp:
                case Device.DeviceModel.Temp1000IS:
                case Device.DeviceModel.RHTemp1000IS:
                    major = 2;
                    subtype = 7;
                    memory = 64;
                    break;
                case Device.DeviceModel.Volt101:
                case Device.DeviceModel.Process101:
                case Device.DeviceModel.Pulse101:
                case Device.DeviceModel.Volt110:
                case Device.DeviceModel.Pulse110:
                    major = 2;
                    memory = 64;
                    break;
                case Device.DeviceModel.Event101:
                case Device.DeviceModel.State101:
                case Device.DeviceModel.Event110:
                case Device.DeviceModel.State110:
                    major = 2;
                    memory = 64;
                    rev = RevisionLetter.A;
                    break;
                case Device.DeviceModel.PRHTemp101:
                case Device.DeviceModel.PRTemp110:
                case Device.DeviceModel.PRHTemp110:
                    major = 2;
                    rev = RevisionLetter.A;
                    subtype = 232;
                    memory = 64;
                    break;
                case Device.DeviceModel.pHTemp101:
                case Device.DeviceModel.RTDTemp101:
                case Device.DeviceModel.CryoTemp:
                case Device.DeviceModel.RTDTemp110:
                    major = 2;
                    rev = RevisionLetter.A;
                    memory = 16;
                    break;
                case Device.DeviceModel.PRTemp1000:
                    major = 2;
                    rev = RevisionLetter.C;
                    subtype = 232;
                    memory = 64;
                    break;
                case Device.DeviceModel.PRTemp1000IS:
                    major = 2;
                    rev = RevisionLetter.C;
                    subtype = 233;
                    memory = 64;
                    break;
                case Device.DeviceModel.TempRetriever:
                    major = 2;
                    rev = RevisionLetter.B;
                    subtype = 7;
                    memory = 32;
                    break;
                case Device.DeviceModel.TempRetrieverRH:
                    major = 2;
                    rev = RevisionLetter.B;
                    subtype = 7;
                    memory = 64;
                    break;
                case Device.DeviceModel.SergeantTemp:
                    major = 2;
                    rev = RevisionLetter.C;
                    subtype = 7;
                    memory = 32;
                    break;
                case Device.DeviceModel.RHSergeantTemp:
                    major = 2;
                    rev = RevisionLetter.C;
                    subtype = 7;
                    memory = 64;
                    break;
                case Device.DeviceModel.Level1000:
                    major = 2;
                    rev = RevisionLetter.B;
                    subtype = 232;
                    memory = 64;
                    break;
                case Device.DeviceModel.Temp1000P:
                case Device.DeviceModel.Temp1000FP:
                    major = 2;
                    rev = RevisionLetter.B;
                    subtype = 97;
                    memory = 64;
                    break;
                case Device.DeviceModel.PRTemp1000P:
                    major = 2;
                    subtype = 8;
                    memory = 64;
                    break;
                case Device.DeviceModel.Process110:
                    major = 2;
                    subtype = 10;
                    memory = 64;
                    break;
                case Device.DeviceModel.Bridge110:
                case Device.DeviceModel.Bridge120:
                    major = 2;
                    subtype = 5;
                    memory = 64;
                    break;
                case Device.DeviceModel.PRTC110:
                case Device.DeviceModel.PRTC210:
                    major = 2;
                    subtype = 16;
                    memory = 64;
                    break;
                case Device.DeviceModel.Shock101:
                case Device.DeviceModel.Shock101EB:
                case Device.DeviceModel.TSR101:
                case Device.DeviceModel.TSR101EB:
                    major = 2;
                    rev = RevisionLetter.B;
                    subtype = 3;
                    memory = 2048;
                    break;
                case Device.DeviceModel.UltraShock:
                case Device.DeviceModel.UltraShockEB:
                    major = 2;
                    rev = RevisionLetter.A;
                    subtype = 67;
                    memory = 2048;
                    break;
                case Device.DeviceModel.MicroRHTemp:
                    major = 2;
                    rev = RevisionLetter.A;
                    subtype = 7;
                    memory = 64;
                    break;
                case Device.DeviceModel.PRTrans1000:
                case Device.DeviceModel.PRTrans1000IS:
                    major = 2;
                    subtype = 8;
                    memory = 512;
                    break;
                case Device.DeviceModel.TransiTempEC:
                    major = 2;
                    rev = RevisionLetter.A;
                    subtype = 7;
                    memory = 16;
                    break;
                case Device.DeviceModel.HiTemp150:
                case Device.DeviceModel.HiTemp150FP:
                    major = 2;
                    rev = RevisionLetter.B;
                    subtype = 224;
                    memory = 64;
                    break;
                case Device.DeviceModel.EVVIRIO:
                    major = 2;
                    subtype = 7;
                    memory = 16;
                    break;
                case Device.DeviceModel.EVVIRIORH:
                    major = 2;
                    subtype = 7;
                    memory = 32;
                    break;
                case Device.DeviceModel.TransiTempII:
                case Device.DeviceModel.TransiTempIIRH:
                    major = 2;
                    subtype = 23;
                    memory = 64;
                    break;
                case Device.DeviceModel.TC110XM:
                    major = 2;
                    subtype = 7;
                    memory = 2048;
                    break;
                case Device.DeviceModel.QuadRTD:
                case Device.DeviceModel.OctRTD:
                    subtype = 96;
                    break;
                case Device.DeviceModel.QuadProcess:
                case Device.DeviceModel.OctProcess:
                    subtype = 10;
                    break;
                case Device.DeviceModel.QuadVolt:
                case Device.DeviceModel.OctVolt:
                    break;
                case Device.DeviceModel.RHTemp2000:
                    major = 3;
                    minor = 1;
                    subtype = 7;
                    memory = 512;
                    break;
                case Device.DeviceModel.PRHTemp2000:
                case Device.DeviceModel.PR2000:
                case Device.DeviceModel.TCTemp2000:
                case Device.DeviceModel.pHTemp2000:
                    major = 3;
                    minor = 1;
                    subtype = 16;
                    memory = 512;
                    break;
                case Device.DeviceModel.RTDTemp2000:
                    major = 3;
                    minor = 1;
                    memory = 512;
                    break;
                case Device.DeviceModel.QuadTemp2000:
                case Device.DeviceModel.OctTemp2000:
                    major = 4;
                    subtype = 7;
                    memory = 8192;
                    break;
                case Device.DeviceModel.QuadRTD2000:
                case Device.DeviceModel.OctRTD2000:
                case Device.DeviceModel.QuadVolt2000:
                case Device.DeviceModel.OctVolt2000:
                case Device.DeviceModel.QuadProcess2000:
                case Device.DeviceModel.OctProcess2000:
                case Device.DeviceModel.QuadTCTemp2000V2:
                case Device.DeviceModel.OctTCTemp2000V2:
                    major = 4;
                    minor = 2;
                    subtype = 7;
                    memory = 8192;
                    break;
                case Device.DeviceModel.RHTemp101A:
                    major = 4;
                    minor = 2;
                    rev = RevisionLetter.F;
                    subtype = 4;
                    break;
                case Device.DeviceModel.TC101A:
                    major = 3;
                    minor = 1;
                    rev = RevisionLetter.C;
                    subtype = 4;
                    break;
                case Device.DeviceModel.Temp101A:
                    major = 3;
                    minor = 2;
                    rev = RevisionLetter.G;
                    subtype = 4;
                    break;
                case Device.DeviceModel.Volt101A:
                case Device.DeviceModel.Process101A:
                case Device.DeviceModel.Bridge101A:
                    major = 3;
                    minor = 1;
                    subtype = 4;
                    break;
                case Device.DeviceModel.RTDTemp101A:
                case Device.DeviceModel.Pulse101A:
                    major = 3;
                    subtype = 4;
                    break;
                case Device.DeviceModel.PRHTemp101A:
                    major = 4;
                    subtype = 7;
                    break;
                case Device.DeviceModel.RFC1000:
                    // These two models skip the shared tail so that they can pass
                    // DeviceProtocols.Revision1 to the five-argument ModelInformation2000
                    // constructor.
                    return new ModelInformation2000(Device.DeviceModel.RFC1000, new ModelRevision(3, 0, RevisionLetter.Nil), 0, 0, DeviceProtocols.Revision1);
                case Device.DeviceModel.LoRaModule:
                    return new ModelInformation2000(Device.DeviceModel.LoRaModule, new ModelRevision(4, 0, RevisionLetter.Nil), 0, 0, DeviceProtocols.Revision1);
                case Device.DeviceModel.TCTempX4:
                case Device.DeviceModel.TCTempX8:
                case Device.DeviceModel.TCTempX12:
                case Device.DeviceModel.TCTempX16:
                case Device.DeviceModel.RTDTempX4:
                case Device.DeviceModel.RTDTempX8:
                case Device.DeviceModel.RTDTempX12:
                case Device.DeviceModel.RTDTempX16:
                case Device.DeviceModel.CurrentX4:
                case Device.DeviceModel.CurrentX8:
                case Device.DeviceModel.CurrentX12:
                case Device.DeviceModel.CurrentX16:
                case Device.DeviceModel.VoltX4:
                case Device.DeviceModel.VoltX8:
                case Device.DeviceModel.VoltX12:
                case Device.DeviceModel.VoltX16:
                    major = 5;
                    break;
                case Device.DeviceModel.PRTemp1001:
                case Device.DeviceModel.PRTemp1001IS:
                case Device.DeviceModel.PRTemp1001Ex:
                    major = 4;
                    subtype = 2048;
                    break;
                case Device.DeviceModel.RFOTMiWi:
                case Device.DeviceModel.Therm_A_Lert:
                case Device.DeviceModel.Therm_A_LertRH:                
                    major = 5;
                    memory = 63;
                    break;
                case Device.DeviceModel.LCS140:
                    major = 4;
                    minor = 1;
                    break;
                case Device.DeviceModel.BTemp:
                case Device.DeviceModel.BTempRH:
                case Device.DeviceModel.BTempRTD:
                case Device.DeviceModel.BTTempLCD:
                case Device.DeviceModel.BTTempRHLCD:
                case Device.DeviceModel.BTTempRTDLCD:
                    major = 1;
                    subtype = 4;
                    break;
                case Device.DeviceModel.Light101A:
                case Device.DeviceModel.HiTemp140M12TC:
                case Device.DeviceModel.HiTemp140TC:
                case Device.DeviceModel.HiTemp140Mini:
                    major = 1;
                    rev = RevisionLetter.A;
                    break;
                case Device.DeviceModel.OctProAnalog:
                case Device.DeviceModel.DAQXP8:
                case Device.DeviceModel.DAQXP16:
                    major = 1;
                    memory = 1024;
                    break;
                case Device.DeviceModel.RFOTR2:
                    major = 6;
                    memory = 63;
                    break;
                case Device.DeviceModel.MicroTempR4:
                    major = 4;
                    rev = RevisionLetter.A;
                    break;
                case Device.DeviceModel.MicroRHTempR3:
                    major = 3;
                    rev = RevisionLetter.A;
                    break;
                default:
                    major = 3;
                    subtype = 7;
                    break;
            }

            // The model number, not the table entry, decides between the 4-byte class and
            // ModelInformation2000.
            return ParseModelInformation(model, new ModelRevision(major, minor, rev), subtype, memory * 1024);
        }

        /// <summary>
        /// Parses ModelInformation without a byte array.
        /// </summary>
        /// <param name="model">Model.</param>
        /// <param name="revision">ASCII revision.</param>
        /// <param name="subtype">Subtype.</param>
        /// <param name="memory">Memory in KB.</param>
        /// <returns>ModelInformation</returns>
        internal static ModelInformation ParseModelInformation(int model, string revision, int subtype, string memory)
        {
            // The revision must look like "REV<major>[.<minor>][letter]"; for example, "REV2.1B"
            // gives major 2 and minor 1, and "B" must name a RevisionLetter member. Memory is
            // either a packed byte value with bit 7 set or text like "MEM64K".
            int blocks, memoryB, major, minor;
            uint sub;
            ModelRevision modRev;
            minor = 0;
            sub = (uint)subtype;
            memoryB = 0;
            if (sub < 0)
                sub = 0;            

            int m = model;

            // A revision shorter than three characters makes Substring throw
            // ArgumentOutOfRangeException rather than ArgumentException.
            if (revision.Substring(0, 3) != "REV")
                throw new ArgumentException(ExceptionsRes.InvalidRevision, "revision");

            revision = revision.Substring(3);
            // After this call, revision holds whatever follows the major number, such as ".1B" or
            // "B", or an empty string for "REV3".
            revision = ParseRevision(revision, out major);
            // A minor number is read only when a dot directly follows the major; otherwise minor
            // stays 0.
            if (!String.IsNullOrEmpty(revision) && revision[0] == '.')
            {
                revision = revision.Substring(1);
                revision = ParseRevision(revision, out minor);
            }
            
            if (String.IsNullOrEmpty(revision))
                modRev = new ModelRevision(major, minor, RevisionLetter.Nil);
            else
            {
                // The check is by member name and is case-sensitive, so any trailing text that is
                // not exactly a RevisionLetter name is rejected.
                if (!Enum.IsDefined(typeof(RevisionLetter), revision))
                    throw new ArgumentException(ExceptionsRes.InvalidRevision, "revision"); // revision char not allowed

                modRev = new ModelRevision(major, minor, (RevisionLetter)Enum.Parse(typeof(RevisionLetter), revision));
            }

            int mem = 0;
            blocks = 0;
            // A number with bit 7 set is decoded like byte 3 of the packed form, and bits above
            // bit 7 are ignored. A plain number such as "64" has bit 7 clear and therefore goes to
            // the text branch, where it fails the "MEM" check.
            if (int.TryParse(memory, NumberStyles.Integer, CultureInfo.CurrentUICulture, out mem) && ((mem & 0x0080) == 0x0080))
            {
                blocks = (mem & 0x0078) >> 3; // Mask off # of memory blocks
                mem &= 0x0007; // Mask off block size
                // The result is (count + 1) * 2^(exponent + 11) bytes. For example, "133" (0x85)
                // gives 1 * 2^16 = 65536, and "157" (0x9D) gives 4 * 2^16 = 262144.
                blocks = (blocks + 1) * (1 << (mem + 11));

                if (blocks < 0)
                    memoryB = 64 * 1024;
                else
                    memoryB = blocks;
            }
            else
            {
                // The text must start with "MEM" and end with 'K'. A string shorter than three
                // characters throws from Substring first.
                if (memory.Substring(0, 3) != "MEM" || memory[memory.Length - 1] != 'K')
                    throw new ArgumentException(ExceptionsRes.InvalidMemorySize, "memory");

                // This removes the three-letter prefix and the trailing 'K', so "MEM512K" leaves
                // "512".
                memory = memory.Substring(3, memory.Length - 4);
                if (!int.TryParse(memory, out blocks) || blocks > 256 * 1024)
                    throw new ArgumentException(ExceptionsRes.InvalidMemorySize, "memory");

                // A negative KB count such as "MEM-1K" is replaced by 64 KB. A count above 262144
                // KB is already rejected above.
                if (blocks < 0)
                    memoryB = 64 * 1024;
                else
                    memoryB = (blocks * 1024);
            }

            // The int model is cast without checking that it is defined, so unknown numbers still
            // produce an instance that ToString reports as unknown.
            return ParseModelInformation((Device.DeviceModel)m, modRev, sub, (uint)memoryB);
        }

        /// <summary>
        /// Model numbers below 0x100 fit the single model byte of the 4-byte layout; all others
        /// need ModelInformation2000.
        /// </summary>
        internal static ModelInformation ParseModelInformation(Device.DeviceModel model, ModelRevision revision, uint subtype, uint memory)
        {
            if ((int)model < 0x0100)
                return new ModelInformation(model, revision, subtype, memory);
            else
                return new ModelInformation2000(model, revision, subtype, memory);
        }

        /// <summary>
        /// Reads the leading number of the revision text and returns the remaining text.
        /// </summary>
        /// <param name="revision"></param>
        /// <param name="rev"></param>
        /// <returns></returns>
        private static string ParseRevision(string revision, out int rev)
        {
            int num;
            int i = 1;
            // This grows the prefix one character at a time while it still parses as an int. For
            // "12B", "1" and "12" parse but "12B" does not, so the loop stops with i = 3.
            while (revision.Length >= i && int.TryParse(revision.Substring(0, i), out num))
                i++;

            // The parsed number is the longest numeric prefix, i - 1 characters long. Text that
            // does not start with a digit leaves an empty prefix, and int.Parse then throws
            // FormatException.
            rev = int.Parse(revision.Substring(0, i-1));
            if (rev < 0)
                rev = 0;
            return revision.Substring(i-1);
        }

        /// <summary>
        /// Overridden by ModelInformation2000 for its longer layout; UpdateRevision also calls this
        /// to rebuild the bytes.
        /// </summary>
        protected virtual void TranslateModelInfoToBytes()
        {
            byte[] bytes = new byte[4];

            bytes[0] = (byte)_model;
            // Major minus one goes in bits 3–7 and the letter's value goes in bits 0–2, so major 2
            // puts 0x08 in the upper bits. The minor revision is not stored, and
            // TranslateModelInfo decodes it as 0.
            bytes[1] = (byte)(((_revision.Major - 1) << 3) | (byte)(_revision.Letter));
            // Only the low 8 bits of the subtype are kept.
            bytes[2] = (byte)(_subtype);
            bytes[3] = TranslateMemoryToByte();

            _bytes = bytes;
        }

        /// <summary>
        /// Produces the byte-3 form: bit 7 means memory is present, bits 3–6 hold the block count
        /// minus one, and bits 0–2 hold an exponent such that each block is 2^(exponent + 1) KB.
        /// </summary>
        private byte TranslateMemoryToByte()
        {
            byte memByte = 0x00;
            int memKBSize = (int)(_memory / 1024);
            int blockSize;
            // The listed sizes use a fixed exponent, and other sizes derive it from
            // floor(log2(KB)) - 5. For example, 2048 KB gives exponent 6, 15 extra blocks and byte
            // 0xFE, which decodes back to 16 * 128 KB.
            switch (memKBSize)
            {
                case 8:
                case 16:
                    blockSize = 2;
                    break;
                case 32:
                    blockSize = 3;
                    break;
                case 64:
                case 256:
                case 512:
                    blockSize = 5;
                    break;
                default:
                    blockSize = (int)(Math.Log(memKBSize) / Math.Log(2)) - 5;
                    break;
            }

            if (blockSize < 0) blockSize = 0;

            // For 64 KB this is 64 / 64 - 1 = 0, giving 0x85, and for 512 KB it is 7, giving 0xBD.
            // With memory under 1 KB, KB is 0, this comes out as -1 and the byte stays 0x00.
            int memBlocks = memKBSize / (1 << (blockSize + 1)) - 1;
            if (memBlocks >= 0)
            {
                memByte = (byte)((1 << 7) | (memBlocks << 3) | blockSize);
            }
            return memByte;
        }

        /// <summary>
        /// This sets protocol and group only; the architecture is left for TranslateModelInfo.
        /// ModelInformation2000 can override it.
        /// </summary>
        protected virtual void AssignProtocolGroup()
        {
            _protocol = DeviceProtocols.Revision2;
            _group = DeviceGroups.Version2;
        }

        /// <summary>
        /// The 4-byte layout requires exactly four bytes. The static byte parser already filters by
        /// length, so this guards direct use of the constructor.
        /// </summary>
        protected virtual void ValidateByteLength()
        {
            if (Bytes.Length != 4)
                throw new ArgumentException(ExceptionsRes.InvalidModelInformation);
        }

        private uint TranslateMemoryByte(byte memByte)
        {
            int memoryPresent = (memByte & 0x80) >> 7; // memory present flag
            int blocksMinusOne = (memByte & 0x78) >> 3; // memory blocks
            int sizeExponent = memByte & 0x07; // block size exponent

            // Bit 7 is the memory-present flag, bits 3-6 hold the block count minus one, and bits
            // 0-2 hold an exponent giving blocks of 2^(sizeExponent+11) bytes. 0x85 gives 1 << 16 =
            // 65536 bytes (64 KB). 0x9D gives 4 << 16 = 256 KB. When bit 7 is clear the result is 0
            // whatever the other bits hold.
            uint memory = (uint)((memoryPresent * (blocksMinusOne + 1)) << (sizeExponent + 11));

            return memory;
        }

        /// <summary>
        /// Decodes _bytes into the fields and fixes the architecture, group and protocol at
        /// Standard, Version2 and Revision2. It overwrites the group and protocol that
        /// AssignProtocolGroup set just before it.
        /// </summary>
        protected virtual void TranslateModelInfo()
        {
            _architecture = DeviceArchitectures.Standard;
            _group = DeviceGroups.Version2;
            _protocol = DeviceProtocols.Revision2;

            // Only one byte is read, so decoded model numbers are always below 256.
            _model = (Device.DeviceModel)Bytes[0];

            byte revision = Bytes[1];
            byte rev = (byte)(revision & 0x07);

            // A 3-bit letter code that is not a defined RevisionLetter value is kept as
            // RevisionLetter.None instead of failing.
            if (!Enum.IsDefined(typeof(RevisionLetter), (int)rev))
            {
                // The top five bits plus one give the major revision, so 0x08 in those bits
                // decodes to major 2. The minor revision is always 0 in this layout.
                _revision = new ModelRevision((byte)((revision & 0xF8) >> 3) + 1, 0, RevisionLetter.None);
            }
            else
            {
                _revision = new ModelRevision((byte)((revision & 0xF8) >> 3) + 1, 0, (RevisionLetter)rev);
            }

            _subtype = Bytes[2];

            byte memByte = Bytes[3];
            _memory = TranslateMemoryByte(memByte);
            // This and the next line decode the count and size fields even when bit 7 is clear.
            // For byte 0x05, Memory is 0 while MemoryBlocks is 1 and MemoryBlockSize is 65536.
            _memoryBlocks = (uint)((memByte & 0x78) >> 3) + 1;
            _memoryBlockSize = (uint)1 << ((memByte & 0x07)) << 11;
        }

        /// <summary>
        /// The letter is reset to Nil, and only Major and Minor of the Version are used.
        /// </summary>
        internal void UpdateRevision(Version revision)
        {
            _revision = new ModelRevision(revision.Major, revision.Minor, RevisionLetter.Nil);
            // The bytes are re-encoded straight away so that Bytes matches the new revision. In
            // the 4-byte layout the new minor is lost.
            TranslateModelInfoToBytes();
        }

        /// <summary>
        /// The model description comes from the GetDescription extension. An undefined model number
        /// such as 300 gives "Unknown model 300", followed by the revision text in either case.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            if (Enum.IsDefined(typeof(Device.DeviceModel), Model))
                result = Model.GetDescription();
            else
                result = "Unknown model " + ((int)Model).ToString();

            result = result + " " + Revision.ToString();
            return result;
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Describes one major revision together with an inclusive range of minor revisions;
        /// ToString renders it as "2:0-3".
        /// </summary>
        internal class SupportedRevision
        {
            internal SupportedRevision(int major, int minor, int max)
            {
                SupportedMajorRevision = major;
                MinSupportedMinor = minor;
                MaxSupportedMinor = max;
            }

            internal int SupportedMajorRevision { get; private set; }
            internal int MinSupportedMinor { get; private set; }
            internal int MaxSupportedMinor { get; private set; }

            public override string ToString()
            {
                return string.Format("{0}:{1}-{2}", SupportedMajorRevision, MinSupportedMinor, MaxSupportedMinor);
            }
        }

        /// <summary>
        /// A list of supported ranges, checked by major revision.
        /// </summary>
        internal class SupportedRevisions : List<SupportedRevision>
        {
            internal SupportedRevisions() : base()
            {
            }

            internal SupportedRevisions(IEnumerable<SupportedRevision> revisions) : base(revisions)
            {
            }

            internal SupportedRevisions(int major, int minor, int max) : base()
            {
                Add(new SupportedRevision(major, minor, max));
            }

            internal bool Supports(ModelRevision revision)
            {
                // Only the first entry whose major matches is consulted, so a second range added
                // for the same major is never used.
                var t = this.FirstOrDefault(r => r.SupportedMajorRevision == revision.Major);
                if (t == null)
                    return false;

                // Both bounds are inclusive. With an entry of (2, 0, 3), revision 2.3 is
                // supported, 2.4 is not, and 3.0 is rejected above because no entry has major 3.
                if (revision.Minor >= t.MinSupportedMinor && revision.Minor <= t.MaxSupportedMinor)
                    return true;

                return false;
            }
        }

        #endregion
    }
}
