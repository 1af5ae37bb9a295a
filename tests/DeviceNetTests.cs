/*
 * Checks each master call on port 0 of board 0 by its result code, using instance arrays that
 * receive scan lists, search results and data bytes. Each list call sets count, and Entries turns
 * the first count entries into one string so a whole list can be compared at once. Setup clears
 * the port and sets master MAC ID 0 before adding the devices a fact names, so every fact starts
 * from only those devices. Several facts rely on devices 5 and 10 answering on the bus and on
 * other MAC IDs staying silent.
 */
namespace Tests
{
    using System.Linq;
    using Xunit;
    using static PISOCANDNM_DotNET.DeviceNet;

    /// <summary>
    /// Each job of DeviceNet on port 0 of the stand-in board. The bus (tests.runsettings) holds
    /// device 5 (Type 1, input 4, output 2) and device 10 (Type 3, input 8, output 8).
    /// </summary>
    public class DeviceNetTests
    {
        /// <summary>
        /// ConType values narrowed to the byte the API takes as a connection type.
        /// </summary>
        const byte Poll = (byte)ConType.ConType_Poll, COS = (byte)ConType.ConType_COS;
        byte[] macs = new byte[64], types = new byte[64], data = new byte[64];
        /// <summary>
        /// Calls that take no EPR array leave eprs unchanged, so it stays zero in a fresh instance,
        /// which is why search results show EPR 0.
        /// </summary>
        ushort[] ins = new ushort[64], outs = new ushort[64], eprs = new ushort[64];
        /// <summary>
        /// Entries reads count, so it must follow a call that sets it.
        /// </summary>
        ushort count;

        static void Ok(uint result) => Assert.Equal(DNM_NoError, result);

        /// <summary>
        /// The first count entries of the lists, each as MACID:ConType:InputLen:OutputLen:EPR.
        /// </summary>
        string Entries() => string.Join(" ", Enumerable.Range(0, count).Select(i => $"{macs[i]}:{types[i]}:{ins[i]}:{outs[i]}:{eprs[i]}"));

        /// <summary>
        /// Activates port 0 with master MAC ID 0 and the given devices, each with a Poll connection
        /// of input 4, output 2, where poll is set.
        /// </summary>
        static void Setup(bool poll, params byte[] devices)
        {
            Ok(CANDNM_Active(0, 0));
            Ok(CANDNM_ClearAllConfig(0, 0));
            // The master's MAC ID is set first, because adding a device at the master's MAC ID
            // fails with DNMXS_DuplicMasterMACID.
            Ok(CANDNM_SetMasterMACID(0, 0, 0));
            foreach (byte mac in devices)
            {
                // EPR 100 for the device and 10 for its Poll connection; with poll false, devices
                // get no I/O connection.
                Ok(CANDNM_AddDevice(0, 0, mac, 100));
                if (poll) Ok(CANDNM_AddIOConnection(0, 0, mac, Poll, 4, 2, 10));
            }
        }

        [Fact]
        public void Boards()
        {
            byte total = 0;
            byte[] ids = new byte[8], ports = new byte[8];
            Ok(CANDNM_TotalPISOCANDNMBoard(ref total, ids, ports));
            // One board, ID 0, with 2 ports.
            Assert.Equal(new byte[] { 1, 0, 2 }, new[] { total, ids[0], ports[0] });
            uint vid = 0, did = 0, svid = 0, sdid = 0, aux = 0, irq = 0;
            Ok(CANDNM_GetBoardInf(0, ref vid, ref did, ref svid, ref sdid, ref aux, ref irq));
            Assert.NotEqual(0u, vid);
            Assert.Equal(CAN_BoardNumberError, CANDNM_GetBoardInf(1, ref vid, ref did, ref svid, ref sdid, ref aux, ref irq));
        }

        [Fact]
        public void Port()
        {
            Setup(false);
            Assert.NotEqual(0u, CANDNM_GetDLLVersion());
            Assert.NotEqual(0u, CANDNM_GetDNMXSPCVersion());
            // The board reported 2 ports, so port 2 is out of range and gives CAN_PortNumberError.
            Assert.Equal(CAN_PortNumberError, CANDNM_Active(0, 2));
            Ok(CANDNM_SetBaudRate(0, 0, 2));
            Ok(CANDNM_Close(0, 0));
            // A closed port reports DNMXS_BoardNotActive.
            Assert.Equal(DNMXS_BoardNotActive, CANDNM_GetMasterStatus(0, 0));
            Ok(CANDNM_Active(0, 0));
            // The rate set before Close survives closing and reactivation and reads back as 2.
            Assert.Equal(2u, CANDNM_GetBaudRate(0, 0));
        }

        [Fact]
        public void MasterSettings()
        {
            Setup(false, 5);
            Ok(CANDNM_SetMasterMACID(0, 0, 3));
            Assert.Equal(DNMXS_MACIDError, CANDNM_SetMasterMACID(0, 0, 64));
            // Taking device 5's MAC ID as master, or adding a device at the master's new ID 3,
            // both fail with DNMXS_DuplicMasterMACID, and the master keeps 3.
            Assert.Equal(DNMXS_DuplicMasterMACID, CANDNM_SetMasterMACID(0, 0, 5));
            Assert.Equal(DNMXS_DuplicMasterMACID, CANDNM_AddDevice(0, 0, 3, 0));
            Assert.Equal(3u, CANDNM_GetMasterMACID(0, 0));
            Ok(CANDNM_SetBaudRate(0, 0, 1));
            // Rate 3 is rejected with DNMXS_BaudRateError, and the rate stays 1.
            Assert.Equal(DNMXS_BaudRateError, CANDNM_SetBaudRate(0, 0, 3));
            Assert.Equal(1u, CANDNM_GetBaudRate(0, 0));
            Ok(CANDNM_GetMasterStatus(0, 0));
        }

        [Fact]
        public void ScanList()
        {
            Setup(true, 5);
            Assert.Equal(DNMXS_DeviceExist, CANDNM_AddDevice(0, 0, 5, 100));
            // A second Poll connection gives DNMXS_PollAlreadyExist, but a COS connection is
            // accepted beside it.
            Assert.Equal(DNMXS_PollAlreadyExist, CANDNM_AddIOConnection(0, 0, 5, Poll, 4, 2, 10));
            Assert.Equal(DNMXS_DeviceNotExist, CANDNM_AddIOConnection(0, 0, 6, Poll, 4, 2, 10));
            Assert.Equal(DNMXS_ConnectionTypeError, CANDNM_AddIOConnection(0, 0, 5, 5, 4, 2, 10));
            Ok(CANDNM_AddIOConnection(0, 0, 5, COS, 8, 8, 20));
            // The device entry comes first as type 0 with zero lengths and EPR 100, then one entry
            // per connection with its own EPR; the MAC ID column is 0 because this call does not
            // fill macs.
            Ok(CANDNM_GetDeviceInfoFromScanList(0, 0, 5, ref count, types, ins, outs, eprs));
            Assert.Equal("0:0:0:0:100 0:1:4:2:10 0:3:8:8:20", Entries());

            Ok(CANDNM_RemoveIOConnection(0, 0, 5, COS));
            // Removing the same COS connection twice gives DNMXS_COSNotAllocate the second time.
            Assert.Equal(DNMXS_COSNotAllocate, CANDNM_RemoveIOConnection(0, 0, 5, COS));
            Ok(CANDNM_AddDevice(0, 0, 10, 50));
            Ok(CANDNM_GetScanList(0, 0, ref count, macs, types, ins, outs, eprs));
            // Each device entry is followed by its connections, and device 10 has none yet.
            Assert.Equal("5:0:0:0:100 5:1:4:2:10 10:0:0:0:50", Entries());
            Ok(CANDNM_RemoveDevice(0, 0, 10));
            Assert.Equal(DNMXS_DeviceNotExist, CANDNM_RemoveDevice(0, 0, 10));
            Ok(CANDNM_ClearAllConfig(0, 0));
            Ok(CANDNM_GetScanList(0, 0, ref count, macs, types, ins, outs, eprs));
            // A cleared port returns NoError with count 0 rather than an error.
            Assert.Equal(0, count);
        }

        [Fact]
        public void Import()
        {
            Setup(true, 10, 5);
            Ok(CANDNM_GetScanList(0, 0, ref count, macs, types, ins, outs, eprs));
            string before = Entries();
            // Devices added as 10 then 5 come back ordered by MAC ID.
            Assert.Equal("5:0:0:0:100 5:1:4:2:10 10:0:0:0:100 10:1:4:2:10", before);
            Ok(CANDNM_ClearAllConfig(0, 0));
            Ok(CANDNM_ImportScanList(0, 0, count, macs, types, ins, outs, eprs));
            Ok(CANDNM_GetScanList(0, 0, ref count, macs, types, ins, outs, eprs));
            Assert.Equal(before, Entries());

            // Type 5 in the second entry makes the whole import fail with DNMXS_ScanListError, and
            // the scan list stays as before.
            types[1] = 5;
            Assert.Equal(DNMXS_ScanListError, CANDNM_ImportScanList(0, 0, count, macs, types, ins, outs, eprs));
            Ok(CANDNM_GetScanList(0, 0, ref count, macs, types, ins, outs, eprs));
            Assert.Equal(before, Entries());
        }

        [Fact]
        public void Search()
        {
            Setup(false);
            Ok(CANDNM_SearchAllDevices(0, 0));
            // One IsSearchOK call is expected to give NoError here, with no polling through
            // DNMXS_NowScanning.
            Ok(CANDNM_IsSearchOK(0, 0));
            Ok(CANDNM_GetSearchedDevices(0, 0, ref count, macs, types, ins, outs));
            Assert.Equal("5:1:4:2:0 10:3:8:8:0", Entries());

            // Only the first 2 MAC IDs of the array, 10 and 7, are searched; 7 does not answer, so
            // only 10 is found and 5 is never asked.
            Ok(CANDNM_SearchSpecificDevice(0, 0, 2, new byte[] { 10, 7, 5 }));
            Ok(CANDNM_GetSearchedDevices(0, 0, ref count, macs, types, ins, outs));
            Assert.Equal(new byte[] { 10 }, macs[..count]);
        }

        [Fact]
        public void StartStop()
        {
            Setup(false, 5, 10, 20);
            // Added devices stay in DNMXS_CommunicationPause until started; StartDevice starts one
            // device, and StartAllDevice starts the rest.
            Assert.Equal(DNMXS_CommunicationPause, CANDNM_GetSlaveStatus(0, 0, 5));
            Ok(CANDNM_StartDevice(0, 0, 5));
            Ok(CANDNM_GetSlaveStatus(0, 0, 5));
            Assert.Equal(DNMXS_CommunicationPause, CANDNM_GetSlaveStatus(0, 0, 10));
            Ok(CANDNM_StartAllDevice(0, 0));
            Ok(CANDNM_StopDevice(0, 0, 5));
            Assert.Equal(DNMXS_CommunicationPause, CANDNM_GetSlaveStatus(0, 0, 5));
            Ok(CANDNM_GetSlaveStatus(0, 0, 10));
            Ok(CANDNM_StopAllDevice(0, 0));
            Assert.Equal(DNMXS_CommunicationPause, CANDNM_GetSlaveStatus(0, 0, 10));
            // Device 20 is configured but absent from the bus and reports DNMXS_SlaveNoResp even
            // after StopAllDevice, while 30, never added, reports DNMXS_DeviceNotExist.
            Assert.Equal(DNMXS_SlaveNoResp, CANDNM_GetSlaveStatus(0, 0, 20));
            Assert.Equal(DNMXS_DeviceNotExist, CANDNM_GetSlaveStatus(0, 0, 30));
        }

        [Fact]
        public void Attributes()
        {
            Setup(false, 5);
            // The three numbers after the MAC ID select the attribute for both set and get, so a
            // get with the same 1, 1, 7 returns the 3 bytes just set, once each request's Is...OK
            // call reports NoError.
            Ok(CANDNM_SetAttribute(0, 0, 5, 1, 1, 7, 3, new byte[] { 1, 2, 3 }));
            Ok(CANDNM_IsSetAttributeOK(0, 0, 5));
            Ok(CANDNM_GetAttribute(0, 0, 5, 1, 1, 7));
            Ok(CANDNM_IsGetAttributeOK(0, 0, 5));
            Ok(CANDNM_GetAttributeValue(0, 0, 5, data, ref count));
            Assert.Equal(new byte[] { 1, 2, 3 }, data[..count]);

            Ok(CANDNM_GetAttribute(0, 0, 5, 1, 1, 8));
            // The request with 8 is accepted but its completion check returns
            // DNMXS_SlaveRespError, while device 10, not configured here, is refused at once.
            Assert.Equal(DNMXS_SlaveRespError, CANDNM_IsGetAttributeOK(0, 0, 5));
            Assert.Equal(DNMXS_DeviceNotExist, CANDNM_GetAttribute(0, 0, 10, 1, 1, 7));
        }

        [Fact]
        public void InputOutput()
        {
            Setup(true, 5, 10);
            // Writes are refused with DNMXS_CommunicationPause until the devices are started.
            Assert.Equal(DNMXS_CommunicationPause, CANDNM_WriteOutputData(0, 0, 5, Poll, 2, new byte[] { 17, 34 }));
            Ok(CANDNM_StartAllDevice(0, 0));
            Ok(CANDNM_WriteOutputData(0, 0, 5, Poll, 2, new byte[] { 17, 34 }));
            Ok(CANDNM_WriteOutputData(0, 0, 10, Poll, 2, new byte[] { 7, 8 }));
            // 3 bytes exceed the 2-byte output and give DNMXS_OutputDataLenError, and a COS write
            // to a device with only Poll gives DNMXS_COSNotAllocate.
            Assert.Equal(DNMXS_OutputDataLenError, CANDNM_WriteOutputData(0, 0, 5, Poll, 3, new byte[] { 1, 2, 3 }));
            Assert.Equal(DNMXS_COSNotAllocate, CANDNM_WriteOutputData(0, 0, 5, COS, 2, new byte[] { 1, 2 }));
            Ok(CANDNM_ReadInputData(0, 0, 5, Poll, ref count, data));
            // Each device's input reads back the 2 bytes written as its output, followed by zeros
            // up to the 4-byte input length Setup gave both devices.
            Assert.Equal(new byte[] { 17, 34, 0, 0 }, data[..count]);
            Ok(CANDNM_ReadInputData(0, 0, 10, Poll, ref count, data));
            Assert.Equal(new byte[] { 7, 8, 0, 0 }, data[..count]);
        }
    }
}
