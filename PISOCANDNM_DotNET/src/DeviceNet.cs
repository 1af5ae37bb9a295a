/*
 * Declares managed entry points into the native PISOCANDNM.dll library, along with numeric code
 * values and a connection-type enum used with those calls. Every import is static and returns a
 * uint. Most imports address a port with a (BoardNo, PortNo) byte pair on each call, and the class
 * keeps no state of its own between calls. Some operations have one call that takes only
 * addressing bytes and a companion call that carries the data buffer. Results come back either in
 * the return value or through ref arguments and caller-allocated arrays.
 */
namespace PISOCANDNM_DotNET
{
    using System;

    /// <summary>
    /// Holds only static members. None of the imports sets CallingConvention or CharSet, so the
    /// platform defaults apply (stdcall on 32-bit Windows). The DLL is located by the normal native
    /// library search when one of its functions is first called.
    /// </summary>
    public class DeviceNet
    {
        /// <summary>
        /// Every argument after BoardNo is ref. C# therefore requires each variable to be
        /// definitely assigned before the call, for example uint vid = 0. Any value the native code
        /// stores is visible in that variable afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetBoardInf(byte BoardNo, ref uint dwVID, ref uint dwDID, ref uint dwSVID, ref uint dwSDID, ref uint dwSAuxID, ref uint dwIrqNo);

        /// <summary>
        /// The signature gives no length for BoardIDList or PortNumList, so their capacity depends
        /// only on how the caller sizes them. Byte arrays are blittable, so they are pinned and
        /// native writes land directly in them; [In, Out] makes the two-way copy explicit.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_TotalPISOCANDNMBoard(ref byte TotalBoards, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] BoardIDList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] PortNumList);

        /// <summary>
        /// Takes the (BoardNo, PortNo) pair that addresses a port in most of the calls below.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_Active(byte BoardNo, byte PortNo);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_Close(byte BoardNo, byte PortNo);

        /// <summary>
        /// Neither version query takes arguments, so whatever they report comes through the uint
        /// return value alone.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetDLLVersion();

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetDNMXSPCVersion();

        /// <summary>
        /// The getter returns a uint while SetMasterMACID takes a byte. Passing a value read here
        /// back to the setter needs an explicit (byte) cast, which keeps only the low 8 bits, so
        /// 256 would become 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetMasterMACID(byte BoardNo, byte PortNo);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_SetMasterMACID(byte BoardNo, byte PortNo, byte MasterMACID);

        /// <summary>
        /// Same shape as the MAC ID pair: the setter takes a byte and the getter returns a uint.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetBaudRate(byte BoardNo, byte PortNo);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_SetBaudRate(byte BoardNo, byte PortNo, byte BaudRate);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetMasterStatus(byte BoardNo, byte PortNo);

        /// <summary>
        /// DesMACID is a single byte selecting one device. StartAllDevice and StopAllDevice drop
        /// this argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetSlaveStatus(byte BoardNo, byte PortNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_StartDevice(byte BoardNo, byte PortNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_StopDevice(byte BoardNo, byte PortNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_StartAllDevice(byte BoardNo, byte PortNo);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_StopAllDevice(byte BoardNo, byte PortNo);

        /// <summary>
        /// Explicit_EPR is a ushort, so it ranges from 0 to 65535.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_AddDevice(byte BoardNo, byte PortNo, byte DesMACID, ushort Explicit_EPR);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_RemoveDevice(byte BoardNo, byte PortNo, byte DesMACID);

        /// <summary>
        /// ConType is a raw byte rather than the ConType enum below, so callers cast it; for
        /// example, (byte)DeviceNet.ConType.ConType_Poll passes 1. DeviceInputLen, DeviceOutputLen
        /// and EPR are ushort, capping each at 65535.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_AddIOConnection(byte BoardNo, byte PortNo, byte DesMACID, byte ConType, ushort DeviceInputLen, ushort DeviceOutputLen, ushort EPR);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_RemoveIOConnection(byte BoardNo, byte PortNo, byte DesMACID, byte ConType);

        /// <summary>
        /// Takes only addressing bytes and no buffer, so any attribute data has to come back
        /// through GetAttributeValue, which supplies DATA and a ref DataLen.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetAttribute(byte BoardNo, byte PortNo, byte DesMACID, byte ClassID, byte InstanceID, byte AttributeID);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_IsGetAttributeOK(byte BoardNo, byte PortNo, byte DesMACID);

        /// <summary>
        /// DataLen is ref, so a value the native code stores there replaces the caller's. DATA must
        /// be allocated before the call, since DataLen is the only size information in the
        /// signature.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetAttributeValue(byte BoardNo, byte PortNo, byte DesMACID, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] DATA, ref ushort DataLen);

        /// <summary>
        /// Here DataLen is passed by value alongside DATA, unlike the ref length on
        /// GetAttributeValue.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_SetAttribute(byte BoardNo, byte PortNo, byte DesMACID,
                                                      byte ClassID, byte InstanceID, byte AttributeID,
                                                      ushort DataLen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] DATA);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_IsSetAttributeOK(byte BoardNo, byte PortNo, byte DesMACID);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_ClearAllConfig(byte BoardNo, byte PortNo);

        /// <summary>
        /// Takes no output arguments; searched results come through the ref count and four arrays
        /// of GetSearchedDevices.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_SearchAllDevices(byte BoardNo, byte PortNo);

        /// <summary>
        /// The count and the array are passed separately, so keeping ListCount consistent with the
        /// length of DesMACIDList is up to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_SearchSpecificDevice(byte BoardNo, byte PortNo, ushort ListCount, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] DesMACIDList);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_IsSearchOK(byte BoardNo, byte PortNo);

        /// <summary>
        /// TotalDevices is ref and none of the four arrays has a length argument, so all four must
        /// be allocated before the call. DesMACID and Type are byte arrays, while the two length
        /// arrays are ushort.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetSearchedDevices(byte BoardNo, byte PortNo, ref ushort TotalDevices, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] DesMACID, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] Type, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] DeviceInputLen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] DeviceOutputLen);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetDeviceInfoFromScanList(byte BoardNo, byte PortNo, byte DesMACID,
                                                                   ref ushort ListCount, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] ConnectionTypeList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] InputDataLenList,
                                                                   [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] OutputDataLenList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] EPRList);

        /// <summary>
        /// Mirrors ImportScanList, except that the count is passed by ref instead of by value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_GetScanList(byte BoardNo, byte PortNo, ref ushort TotalDevices,
                                                     [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] DesMACIDList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] ConnectionTypeList,
                                                     [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] InputDataLenList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] OutputDataLenList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] EPR_List);

        /// <summary>
        /// ListCount goes in by value with five arrays, so one count describes all of them.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_ImportScanList(byte BoardNo, byte PortNo, ushort ListCount,
                                                        [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] DesMACIDList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] ConnectionTypeList,
                                                        [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] InputDataLenList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] OutputDataLenList, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ushort[] EPR_List);

        /// <summary>
        /// IOLen is ref here but by value on WriteOutputData. In both, IODATA is a byte array with
        /// no other size information in the signature.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_ReadInputData(byte BoardNo, byte PortNo, byte DesMACID, byte ConType, ref ushort IOLen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] IODATA);

        [System.Runtime.InteropServices.DllImport("PISOCANDNM.dll")]
        public static extern uint CANDNM_WriteOutputData(byte BoardNo, byte PortNo, byte DesMACID, byte ConType, ushort IOLen, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] IODATA);


        /// <summary>
        /// These are public static fields rather than const, so they cannot serve as case labels in
        /// a switch; compare with == instead.
        /// </summary>
        public static uint DNM_NoError = 0;

		/// <summary>
		/// This group runs from 1 to 24 in steps of one, directly after 0 in DNM_NoError.
		/// </summary>
		public static uint CAN_DriverError          =1;
		public static uint CAN_ActiveBoardError     =2;
		public static uint CAN_BoardNumberError     =3;
		public static uint CAN_PortNumberError      =4;
		public static uint CAN_ResetError           =5;
		public static uint CAN_SoftResetError       =6;
		public static uint CAN_InitError            =7;
		public static uint CAN_ConfigError          =8;
		public static uint CAN_SetACRError          =9;
		public static uint CAN_SetAMRError          =10;
		public static uint CAN_SetBaudRateError     =11;
		public static uint CAN_EnableRxIrqFailure   =12;
		public static uint CAN_DisableRxIrqFailure  =13;
		public static uint CAN_InstallIrqFailure    =14;
		public static uint CAN_RemoveIrqFailure     =15;
		public static uint CAN_TransmitBufferLocked =16;
		public static uint CAN_TransmitIncomplete   =17;
		public static uint CAN_ReceiveBufferEmpty   =18;
		public static uint CAN_DataOverrun          =19;
		public static uint CAN_ReceiveError         =20;
		public static uint CAN_SoftBufferIsEmpty    =21;
		public static uint CAN_SoftBufferIsFull     =22;
		public static uint CAN_TimeOut              =23;
		public static uint CAN_InstallIsrError      =24;

        /// <summary>
        /// DNMXS_UnKnowError is declared first in its group but holds 5000, above every other code.
        /// The remaining groups start at 1000, 1050, 1100 and 1150.
        /// </summary>
        public static uint DNMXS_UnKnowError       =5000;
        public static uint DNMXS_BoardNotActive    =1000;
        public static uint DNMXS_OnlineError       =1001;
        public static uint DNMXS_CANBusError       =1002;
        public static uint DNMXS_Booting           =1003;

        public static uint DNMXS_MACIDError        =1050;
        public static uint DNMXS_BaudRateError     =1051;
        public static uint DNMXS_ConnectionTypeError =1052;
        public static uint DNMXS_DuplicMasterMACID   =1053;
        public static uint DNMXS_ConfigError         =1054;

        public static uint DNMXS_NowScanning         =1055;
        public static uint DNMXS_ScanListError       =1056;
        public static uint DNMXS_DeviceExist         =1057;
        public static uint DNMXS_DeviceNotExist      =1058;
        public static uint DNMXS_MapTableError       =1059;

        /// <summary>
        /// These codes line up with the ConType enum: each equals 1100 plus the value of the
        /// same-named connection type, so Poll (1) gives 1101 and Cyclic (4) gives 1104.
        /// </summary>
        public static uint DNMXS_ExplicitNotAllocate =1100;
        public static uint DNMXS_PollNotAllocate     =1101;
        public static uint DNMXS_BitStrobeNotAllocate=1102;
        public static uint DNMXS_COSNotAllocate      =1103;
        public static uint DNMXS_CyclicNotAllocate   =1104;

        /// <summary>
        /// Here each code equals 1104 plus the ConType value, so Poll (1) gives 1105 and Cyclic (4)
        /// gives 1108. Explicit has no entry in this group.
        /// </summary>
        public static uint DNMXS_PollAlreadyExist      =1105;
        public static uint DNMXS_BitStrobeAlreadyExist =1106;
        public static uint DNMXS_COSAlreadyExist       =1107;
        public static uint DNMXS_CyclicAlreadyExist    =1108;
        public static uint DNMXS_CommunicationPause    =1109;

		/// <summary>
		/// This last group runs from 1150 to 1154.
		/// </summary>
		public static uint DNMXS_SlaveNoResp         =1150;
		public static uint DNMXS_WaitForSlaveResp    =1151;
		public static uint DNMXS_SlaveRespError      =1152;
		public static uint DNMXS_OutputDataLenError  =1153;
		public static uint DNMXS_InputDataLenError   =1154;
		//for Device ConType
		public enum ConType
		{
			/// <summary>
			/// The enum's underlying type is int, while the imports take byte, so each value needs
			/// a (byte) cast. All five values, 0 through 4, fit without loss.
			/// </summary>
			ConType_Explicit =0,
			ConType_Poll     =1,
			ConType_BitStrobe=2,
			ConType_COS      =3,
			ConType_Cyclic   =4,
		}
    }
}
