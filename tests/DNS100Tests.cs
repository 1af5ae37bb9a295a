/*
 * Checks each DNS100 call on board 0 by its result code, using instance buffers that receive I/O
 * bytes and EEPROM lists, with length carrying each call's returned count. Setup clears the board
 * and adds only the slaves a fact names, so no fact depends on what an earlier one left. Each fact
 * follows a slave or connection through adding, removing, reading, writing, reset or close, and
 * checks the status or data after each step.
 */
using System.Linq;
using Xunit;
using static PISODNS100_DotNET.DNS100;

namespace Tests
{
    /// <summary>
    /// Each job of DNS100 on the stand-in slave board 0.
    /// </summary>
    public class DNS100Tests
    {
        /// <summary>
        /// ConType values narrowed to the byte the API takes as a connection type.
        /// </summary>
        const byte Poll = (byte)ConType.ConType_Poll, COS = (byte)ConType.ConType_COS;
        /// <summary>
        /// xUnit makes a new instance for each fact, so these buffers start zeroed every time.
        /// </summary>
        byte[] data = new byte[64], ids = new byte[64], types = new byte[64];
        ushort[] ins = new ushort[64], outs = new ushort[64];
        ushort length;

        /// <summary>
        /// Fails the fact with the actual code when a call does not return NoError.
        /// </summary>
        static void Ok(uint result) => Assert.Equal(NoError, result);

        /// <summary>
        /// Activates board 0 with only the given slaves, each with a Poll connection of input 4, output 2.
        /// </summary>
        static void Setup(params byte[] slaves)
        {
            Ok(DNS100_ActiveBoard(0));
            // Clearing before adding means the board holds only the given slaves, whatever was
            // configured before.
            Ok(DNS100_ClearAllConfig(0));
            foreach (byte slave in slaves)
            {
                Ok(DNS100_AddDevice(0, slave));
                Ok(DNS100_AddIOConnection(0, slave, Poll, 4, 2));
            }
        }

        /// <summary>
        /// The first length entries of the EEPROM lists, each as SlaveID:Type:InputLen:OutputLen.
        /// </summary>
        string Entries() => string.Join(" ", Enumerable.Range(0, length).Select(i => $"{ids[i]}:{types[i]}:{ins[i]}:{outs[i]}"));

        [Fact]
        public void Boards()
        {
            byte total = 0;
            Ok(DNS100_TotalDNS100Board(ref total, ids));
            // Exactly one board is expected, and its ID is 0.
            Assert.Equal(new byte[] { 1, 0 }, new[] { total, ids[0] });
            uint vid = 0, did = 0, svid = 0, sdid = 0, aux = 0, irq = 0;
            Ok(DNS100_GetBoardInf(0, ref vid, ref did, ref svid, ref sdid, ref aux, ref irq));
            Assert.NotEqual(0u, vid);
            // No board 1 exists, so the call returns BoardNumberError.
            Assert.Equal(BoardNumberError, DNS100_GetBoardInf(1, ref vid, ref did, ref svid, ref sdid, ref aux, ref irq));
        }

        [Fact]
        public void Board()
        {
            Setup(7);
            Assert.NotEqual(0u, DNS100_GetDLLVersion());
            Assert.NotEqual(0u, DNS100_GetFirmwareVersion(0));
            Assert.Equal(BoardNumberError, DNS100_ActiveBoard(1));
            Ok(DNS100_WriteIOInputData(0, 7, Poll, new byte[] { 1, 2, 3, 4 }, 4));
            // After ResetFirmware the bytes just written read back as four zeros, while the
            // connection and its length of 4 remain.
            Ok(DNS100_ResetFirmware(0));
            Ok(DNS100_ReadIOInputData(0, 7, Poll, data, ref length));
            Assert.Equal(new byte[4], data[..length]);
            // A closed board reports DNSXS_BoardNotActive, and reactivating it restores slave 7
            // with its connection, so its status is NoError again.
            Ok(DNS100_CloseBoard(0));
            Assert.Equal(DNSXS_BoardNotActive, DNS100_GetSlaveStatus(0, 7));
            Ok(DNS100_ActiveBoard(0));
            Ok(DNS100_GetSlaveStatus(0, 7));
        }

        [Fact]
        public void BaudRate()
        {
            Setup();
            // Rate 2 is accepted, rate 3 is rejected with DNSXS_BaudRateError, and the stored rate
            // stays 2.
            Ok(DNS100_SetBaudRate(0, 2));
            Assert.Equal(DNSXS_BaudRateError, DNS100_SetBaudRate(0, 3));
            Assert.Equal(2u, DNS100_GetBaudRate(0));
        }

        [Fact]
        public void SlavesAndConnections()
        {
            Setup();
            // Status goes from DNSXS_DeviceNotExist before adding, to DNSXS_SlaveStandby with no
            // connection, to NoError with one, and back to DNSXS_SlaveStandby once its only
            // connection is removed.
            Assert.Equal(DNSXS_DeviceNotExist, DNS100_GetSlaveStatus(0, 7));
            Ok(DNS100_AddDevice(0, 7));
            Assert.Equal(DNSXS_DeviceAlreadyExist, DNS100_AddDevice(0, 7));
            // 64 is past the highest MAC ID the call accepts and is rejected with
            // DNSXS_MACIDError.
            Assert.Equal(DNSXS_MACIDError, DNS100_AddDevice(0, 64));
            Assert.Equal(DNSXS_SlaveStandby, DNS100_GetSlaveStatus(0, 7));
            Ok(DNS100_AddIOConnection(0, 7, Poll, 2, 2));
            // 5 is not an accepted connection type, and 8 is not a configured slave.
            Assert.Equal(DNSXS_ConnectionTypeError, DNS100_AddIOConnection(0, 7, 5, 2, 2));
            Assert.Equal(DNSXS_DeviceNotExist, DNS100_AddIOConnection(0, 8, Poll, 2, 2));
            Ok(DNS100_GetSlaveStatus(0, 7));
            Ok(DNS100_RemoveIOConnection(0, 7, Poll));
            Assert.Equal(DNSXS_ConnectionNotAllocate, DNS100_RemoveIOConnection(0, 7, Poll));
            Assert.Equal(DNSXS_SlaveStandby, DNS100_GetSlaveStatus(0, 7));
            Ok(DNS100_RemoveDevice(0, 7));
            Assert.Equal(DNSXS_DeviceNotExist, DNS100_RemoveDevice(0, 7));
        }

        [Fact]
        public void InputOutput()
        {
            Setup(7);
            Ok(DNS100_AddDevice(0, 8));
            // Slave 8 gets a COS connection with input 2 and output 4, the reverse of the Poll
            // shape Setup uses.
            Ok(DNS100_AddIOConnection(0, 8, COS, 2, 4));
            Ok(DNS100_WriteIOInputData(0, 7, Poll, new byte[] { 1, 2, 3, 4 }, 4));
            Ok(DNS100_WriteIOInputData(0, 8, COS, new byte[] { 5, 6 }, 2));
            // 3 bytes to slave 8's 2-byte input give DNSXS_DataLengthError, and a Poll write to
            // slave 8, which has only COS, gives DNSXS_ConnectionNotAllocate.
            Assert.Equal(DNSXS_DataLengthError, DNS100_WriteIOInputData(0, 8, COS, new byte[] { 5, 6, 7 }, 3));
            Assert.Equal(DNSXS_ConnectionNotAllocate, DNS100_WriteIOInputData(0, 8, Poll, new byte[] { 5, 6 }, 2));
            Ok(DNS100_ReadIOInputData(0, 7, Poll, data, ref length));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, data[..length]);
            // Output reads back the input just written, cut or zero-padded to the output length:
            // slave 7's 1 2 3 4 becomes 1 2, and slave 8's 5 6 becomes 5 6 0 0.
            Ok(DNS100_ReadIOOutputData(0, 7, Poll, data, ref length));
            Assert.Equal(new byte[] { 1, 2 }, data[..length]);
            Ok(DNS100_ReadIOInputData(0, 8, COS, data, ref length));
            Assert.Equal(new byte[] { 5, 6 }, data[..length]);
            Ok(DNS100_ReadIOOutputData(0, 8, COS, data, ref length));
            Assert.Equal(new byte[] { 5, 6, 0, 0 }, data[..length]);
        }

        [Fact]
        public void EEPROM()
        {
            Setup();
            // An empty configuration makes export fail with DNSXS_ScanListEmpty rather than return
            // zero entries.
            Assert.Equal(DNSXS_ScanListEmpty, DNS100_ExportEEPROM(0, ref length, ids, types, ins, outs));
            Setup(9, 7);
            Ok(DNS100_AddIOConnection(0, 7, COS, 3, 4));
            Ok(DNS100_ExportEEPROM(0, ref length, ids, types, ins, outs));
            string before = Entries();
            // Slave 7 comes before 9 although 9 was added first, and each connection is its own
            // entry, with Poll as type 1 and COS as 3.
            Assert.Equal("7:1:4:2 7:3:3:4 9:1:4:2", before);
            Ok(DNS100_ClearAllConfig(0));
            Assert.Equal(DNSXS_DeviceNotExist, DNS100_GetSlaveStatus(0, 7));
            // Import rebuilds the cleared configuration from the exported lists, and exporting
            // again gives the same string.
            Ok(DNS100_ImportEEPROM(0, length, ids, types, ins, outs));
            Ok(DNS100_ExportEEPROM(0, ref length, ids, types, ins, outs));
            Assert.Equal(before, Entries());

            // One bad type in the first entry makes the whole import fail with
            // DNSXS_ConnectionTypeError, and the stored configuration stays exactly as before.
            types[0] = 7;
            Assert.Equal(DNSXS_ConnectionTypeError, DNS100_ImportEEPROM(0, length, ids, types, ins, outs));
            Ok(DNS100_ExportEEPROM(0, ref length, ids, types, ins, outs));
            Assert.Equal(before, Entries());
        }
    }
}
