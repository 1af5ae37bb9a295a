/*
 * Acts as a slave on the first slave board: it takes a MAC ID and data bytes from the command line
 * and configures that slave with a Poll connection whose input and output lengths both equal the
 * byte count. It then writes the input, reads the output, and prints the slave's status. The board
 * must be active before configuration, and the connection must exist before its data moves.
 * Finally it lists the stored configuration and closes the board.
 */
using System;
using System.Linq;
using PISODNS100_DotNET;

namespace PISODNS100_Example
{
    /// <summary>
    /// Finds the slave board, adds the slave given on the command line with a Poll connection,
    /// writes the bytes given as its input data, reads the master's output data back and lists
    /// the EEPROM entries. Usage: MACID byte...
    /// </summary>
    class Program
    {
        /// <summary>
        /// Never returns on failure: any result other than NoError prints the call name and code to
        /// standard error and exits with code 1.
        /// </summary>
        static void Check(string call, uint result)
        {
            if (result == DNS100.NoError) return;
            Console.Error.WriteLine(call + " failed with code " + result);
            Environment.Exit(1);
        }

        static int Main(string[] args)
        {
            // At least the MAC ID and one data byte are required, so the connection length is
            // never zero.
            if (args.Length < 2) { Console.Error.WriteLine("Usage: MACID byte..."); return 1; }
            byte slave = byte.Parse(args[0]);
            // byte.Parse throws on any value outside 0 to 255 or on text that is not a number.
            byte[] input = args.Skip(1).Select(byte.Parse).ToArray();
            byte total = 0;
            byte[] boardIDs = new byte[16];
            Check("DNS100_TotalDNS100Board", DNS100.DNS100_TotalDNS100Board(ref total, boardIDs));
            if (total == 0) { Console.Error.WriteLine("No slave board found"); return 1; }
            byte board = boardIDs[0];
            Check("DNS100_ActiveBoard", DNS100.DNS100_ActiveBoard(board));

            uint added = DNS100.DNS100_AddDevice(board, slave);
            // DNSXS_DeviceAlreadyExist lets the run go on with the existing slave, and any other
            // non-NoError result exits.
            if (added != DNS100.DNSXS_DeviceAlreadyExist) Check("DNS100_AddDevice", added);
            byte poll = (byte)DNS100.ConType.ConType_Poll;
            ushort length = (ushort)input.Length;
            // Both lengths equal the byte count; for example, arguments 7 1 2 3 give slave 7 a
            // 3-byte input and a 3-byte output.
            Check("DNS100_AddIOConnection", DNS100.DNS100_AddIOConnection(board, slave, poll, length, length));
            Check("DNS100_WriteIOInputData", DNS100.DNS100_WriteIOInputData(board, slave, poll, input, length));
            byte[] output = new byte[length];
            // length is the buffer size going in and, through ref, the number of bytes read coming
            // out, and only that many are printed.
            Check("DNS100_ReadIOOutputData", DNS100.DNS100_ReadIOOutputData(board, slave, poll, output, ref length));
            uint status = DNS100.DNS100_GetSlaveStatus(board, slave);
            // Names only NoError and DNSXS_SlaveStandby and prints any other status as its number.
            Console.WriteLine("Slave " + slave + " status: " + (status == DNS100.NoError ? "NoError"
                              : status == DNS100.DNSXS_SlaveStandby ? "SlaveStandby" : "code " + status));
            Console.WriteLine("Wrote input " + string.Join(" ", input) + ", read output " + string.Join(" ", output.Take(length)));

            ushort entries = 0;
            // Up to 256 entries, one per connection, so a slave with two connections fills two;
            // entries says how many are filled.
            byte[] slaveIDs = new byte[256], types = new byte[256];
            ushort[] inputLens = new ushort[256], outputLens = new ushort[256];
            Check("DNS100_ExportEEPROM", DNS100.DNS100_ExportEEPROM(board, ref entries, slaveIDs, types, inputLens, outputLens));
            for (int i = 0; i < entries; i++)
                Console.WriteLine("EEPROM: slave " + slaveIDs[i] + ", " + (DNS100.ConType)types[i] + ", input " + inputLens[i] + ", output " + outputLens[i]);
            Check("DNS100_CloseBoard", DNS100.DNS100_CloseBoard(board));
            return 0;
        }
    }
}
