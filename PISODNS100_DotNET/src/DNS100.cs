/*
 * Declares the status codes, connection kinds and platform-invoke entry points through which
 * managed code drives boards served by DNS100.dll. Each function is a static extern that the
 * runtime binds to the named export on first call, so a missing DLL or export only shows up then,
 * as DllNotFoundException or EntryPointNotFoundException. All take the board number as the first
 * byte argument except TotalDNS100Board and GetDLLVersion, and every one returns a uint. Buffers
 * are managed arrays the caller allocates beforehand; the marshaller copies into them but never
 * resizes them.
 */
using System;
using System.Runtime.InteropServices;		// extern Method

namespace PISODNS100_DotNET	// remember Project->Properties->Library->Root namespace
{
    public class DNS100
    {
        // DNS100 Error Code
        public static uint NoError = 0;
        /// <summary>
        /// Board and driver codes sit in the 10000s while the DNSXS codes below sit in the 1000s,
        /// so one returned uint can be compared against both sets without overlap.
        /// </summary>
        public static uint DriverError = 10001;
        public static uint ActiveBoardError = 10002;
        public static uint BoardNumberError = 10003;
        public static uint PortNumberError = 10004;
        public static uint InitError = 10007;
        public static uint SoftBufferIsEmpty = 10021;
        public static uint SoftBufferIsFull = 10022;
        public static uint TimeOut = 10023;
        public static uint SetCyclicMsgFailure = 10024;
        public static uint DpramOverRange = 10025;
        public static uint NoDpramCmd = 10026;
        public static uint ModeError = 10027;
        public static uint NoFileInside = 10030;
        public static uint DownloadFailure = 10031;
        public static uint EEPROMDamage = 10032;
        public static uint NotEnoughSpace = 10033;
        public static uint StillDownloading = 10034;
        public static uint BoardModeError = 10035;
        public static uint CardTypeError = 10036;


        /// <summary>
        /// The DNSXS codes are grouped by hundreds: 1000s, 1100s, 1200s and 1400s.
        /// </summary>
        public static uint DNSXS_MACIDError = 1000;
        public static uint DNSXS_SlaveStandby = 1001;
        public static uint DNSXS_BaudRateError = 1002;
        public static uint DNSXS_ExceedMaxDevice = 1003;
        public static uint DNSXS_ConnectionTypeError = 1004;
        public static uint DNSXS_BoardNotActive = 1005;
        public static uint DNSXS_SlaveError = 1006;

        public static uint DNSXS_DeviceAlreadyExist = 1101;
        public static uint DNSXS_DeviceNotExist = 1102;
        public static uint DNSXS_ScanListEmpty = 1104;
        public static uint DNSXS_ConnectionNotAllocate = 1107;
        public static uint DNSXS_ReadEEPROMError = 1400;
        public static uint DNSXS_WriteEEPROMError = 1401;

        public static uint DNSXS_DataLengthError = 1201;
        public static uint DNSXS_FirmwareStop = 1202;

        // Connection Type
        public enum ConType
        {
            /// <summary>
            /// The enum keeps the default int underlying type, so a value needs an explicit cast to
            /// byte for the Type parameters of the connection and IO calls, for example
            /// (byte)ConType.ConType_Poll gives 1.
            /// </summary>
            ConType_Explicit = 0,
            ConType_Poll = 1,
            ConType_BitStrobe = 2,
            ConType_COS = 3,
            ConType_Cyclic = 4
        }

        // CIP & IO
        // Open Library, Change Active Board, Status of Slave 
        [DllImport("DNS100.dll", EntryPoint = "DNS100_GetBoardInf")]
        public static extern uint DNS100_GetBoardInf(byte BoardNo, ref uint dwVID, ref uint dwDID,
                                               ref uint dwSVID, ref uint dwSDID, ref uint dwSAuxID, ref uint dwIrqNo);

        /// <summary>
        /// TotalBoards is written back through its reference. BoardIDList must already have room
        /// for every ID the library may write, because the copy-back goes into the existing array
        /// and cannot grow it.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_TotalDNS100Board")]
        public static extern uint DNS100_TotalDNS100Board(ref byte TotalBoards, [In, Out] byte[] BoardIDList);

        [DllImport("DNS100.dll", EntryPoint = "DNS100_ActiveBoard")]
        public static extern uint DNS100_ActiveBoard(byte BoardNo);

        [DllImport("DNS100.dll", EntryPoint = "DNS100_CloseBoard")]
        public static extern uint DNS100_CloseBoard(byte BoardNo);

        /// <summary>
        /// Takes no board number and no out parameters, so the version arrives only as the returned
        /// uint.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_GetDLLVersion")]
        public static extern uint DNS100_GetDLLVersion();

        [DllImport("DNS100.dll", EntryPoint = "DNS100_GetFirmwareVersion")]
        public static extern uint DNS100_GetFirmwareVersion(byte BoardNo);

        [DllImport("DNS100.dll", EntryPoint = "DNS100_ResetFirmware")]
        public static extern uint DNS100_ResetFirmware(byte BoardNo);

        /// <summary>
        /// The status comes back as the return value alone; there is no out parameter for it.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_GetSlaveStatus")]
        public static extern uint DNS100_GetSlaveStatus(byte BoardNo, byte SlaveID);

        // ChangeBaudRate, AddNewSlave, RemoveSlave
        [DllImport("DNS100.dll", EntryPoint = "DNS100_GetBaudRate")]
        public static extern uint DNS100_GetBaudRate(byte BoardNo);

        /// <summary>
        /// The baud rate is passed as a single byte, not as a bit rate.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_SetBaudRate")]
        public static extern uint DNS100_SetBaudRate(byte BoardNo, byte BaudRate);

        [DllImport("DNS100.dll", EntryPoint = "DNS100_AddDevice")]
        public static extern uint DNS100_AddDevice(byte BoardNo, byte SlaveID);

        [DllImport("DNS100.dll", EntryPoint = "DNS100_RemoveDevice")]
        public static extern uint DNS100_RemoveDevice(byte BoardNo, byte SlaveID);

        // Add/Remove Connections
        [DllImport("DNS100.dll", EntryPoint = "DNS100_AddIOConnection")]
        public static extern uint DNS100_AddIOConnection(byte BoardNo, byte SlaveID,
                                        byte Type, ushort DeviceInputLen, ushort DeviceOutputLen);

        /// <summary>
        /// The connection is identified only by slave and Type; unlike AddIOConnection, no lengths
        /// are passed.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_RemoveIOConnection")]
        public static extern uint DNS100_RemoveIOConnection(byte BoardNo, byte SlaveID, byte Type);

        // IO Communicate if Connection Active
        [DllImport("DNS100.dll", EntryPoint = "DNS100_ReadIOInputData")]
        public static extern uint DNS100_ReadIOInputData(byte BoardNo, byte SlaveID, byte Type,
                                                        [In, Out] byte[] IOInputData, ref ushort InputDataLen);

        /// <summary>
        /// Unlike the read calls, InputDataLen goes by value, so no length comes back through it;
        /// [In, Out] still copies any change to the array back to the caller.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_WriteIOInputData")]
        public static extern uint DNS100_WriteIOInputData(byte BoardNo, byte SlaveID, byte Type,
                                                        [In, Out] byte[] IOInputData, ushort InputDataLen);

        /// <summary>
        /// IOOutputDataLen goes by reference, so the value the caller sets is visible to the
        /// library and whatever it writes replaces it. The array must already be large enough.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_ReadIOOutputData")]
        public static extern uint DNS100_ReadIOOutputData(byte BoardNo, byte SlaveID, byte Type,
                                                       [In, Out] byte[] IOOutputData, ref ushort IOOutputDataLen);

        // Offline Settings
        [DllImport("DNS100.dll", EntryPoint = "DNS100_ClearAllConfig")]
        public static extern uint DNS100_ClearAllConfig(byte BoardNo);

        /// <summary>
        /// TotalDevices comes back by reference, and the four arrays are filled in place, so each
        /// must be allocated large enough beforehand.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_ExportEEPROM")]
        public static extern uint DNS100_ExportEEPROM(byte BoardNo, ref ushort TotalDevices,
                                [In, Out] byte[] SlaveIDList, [In, Out] byte[] TypeList, [In, Out] ushort[] InputDataLenList,
                                [In, Out] ushort[] OutputDataLenList);

        /// <summary>
        /// Takes the same arrays as ExportEEPROM, but TotalDevices is passed by value, so nothing
        /// is written back through it.
        /// </summary>
        [DllImport("DNS100.dll", EntryPoint = "DNS100_ImportEEPROM")]
        public static extern uint DNS100_ImportEEPROM(byte BoardNo, ushort TotalDevices,
                                [In, Out] byte[] SlaveIDList, [In, Out] byte[] TypeList, [In, Out] ushort[] InputDataLenList,
                                [In, Out] ushort[] OutputDataLenList);
    }
}
