/* Stand-in for DNS100.dll, the DeviceNet slave board driver, with one board (ID 0) and a simulated
   master on its bus that polls every allocated connection and echoes each slave's input data back
   as its output data. The configuration stands for the board's EEPROM; all of it lives in memory. */
#include <string.h>
typedef unsigned char u8; typedef unsigned short u16; typedef unsigned int u32;

enum { NoError = 0, BoardNumberError = 10003, MACIDError = 1000, SlaveStandby = 1001, BaudRateError = 1002,
       ConnectionTypeError = 1004, BoardNotActive = 1005, DeviceAlreadyExist = 1101, DeviceNotExist = 1102,
       ScanListEmpty = 1104, ConnectionNotAllocate = 1107, DataLengthError = 1201 };
enum { MAXLEN = 64 };

typedef struct { int on; u16 in, out; u8 data[MAXLEN]; } Conn;   /* data: the slave's input data */
typedef struct { int on; Conn c[5]; } Slave;
static struct { int active; u8 baud; Slave slave[64]; } board;

#define BOARD if (BoardNo != 0) return BoardNumberError; if (!board.active) return BoardNotActive
/* the slave, or its status code */
#define SLAVE BOARD; if (SlaveID > 63 || !board.slave[SlaveID].on) return DeviceNotExist; \
    Slave *S = &board.slave[SlaveID]
/* the allocated connection, or its status code */
#define CONN SLAVE; if (Type > 4 || !S->c[Type].on) return ConnectionNotAllocate; Conn *C = &S->c[Type]

u32 DNS100_GetBoardInf(u8 BoardNo, u32 *dwVID, u32 *dwDID, u32 *dwSVID, u32 *dwSDID, u32 *dwSAuxID, u32 *dwIrqNo)
{
    if (BoardNo != 0) return BoardNumberError;
    *dwVID = 0x5354; *dwDID = 0x4453; *dwSVID = 0x5354; *dwSDID = 0x0100; *dwSAuxID = 0; *dwIrqNo = 0;
    return NoError;
}

u32 DNS100_TotalDNS100Board(u8 *TotalBoards, u8 *BoardIDList) { *TotalBoards = 1; BoardIDList[0] = 0; return NoError; }

u32 DNS100_ActiveBoard(u8 BoardNo) { if (BoardNo != 0) return BoardNumberError; board.active = 1; return NoError; }
u32 DNS100_CloseBoard(u8 BoardNo) { if (BoardNo != 0) return BoardNumberError; board.active = 0; return NoError; }

u32 DNS100_GetDLLVersion(void) { return 0x0100; }
u32 DNS100_GetFirmwareVersion(u8 BoardNo) { BOARD; return 0x0100; }

u32 DNS100_ResetFirmware(u8 BoardNo)
{
    int s, t;
    BOARD;
    for (s = 0; s < 64; s++)
        for (t = 0; t < 5; t++) memset(board.slave[s].c[t].data, 0, MAXLEN);
    return NoError;
}

u32 DNS100_GetSlaveStatus(u8 BoardNo, u8 SlaveID)
{
    int t;
    SLAVE;
    for (t = 1; t < 5; t++) if (S->c[t].on) return NoError;
    return SlaveStandby;
}

u32 DNS100_GetBaudRate(u8 BoardNo) { BOARD; return board.baud; }

u32 DNS100_SetBaudRate(u8 BoardNo, u8 BaudRate)
{
    BOARD;
    if (BaudRate > 2) return BaudRateError;
    board.baud = BaudRate;
    return NoError;
}

u32 DNS100_AddDevice(u8 BoardNo, u8 SlaveID)
{
    BOARD;
    if (SlaveID > 63) return MACIDError;
    if (board.slave[SlaveID].on) return DeviceAlreadyExist;
    memset(&board.slave[SlaveID], 0, sizeof(Slave));
    board.slave[SlaveID].on = 1;
    return NoError;
}

u32 DNS100_RemoveDevice(u8 BoardNo, u8 SlaveID) { SLAVE; S->on = 0; return NoError; }

u32 DNS100_AddIOConnection(u8 BoardNo, u8 SlaveID, u8 Type, u16 DeviceInputLen, u16 DeviceOutputLen)
{
    SLAVE;
    if (Type < 1 || Type > 4) return ConnectionTypeError;
    if (DeviceInputLen > MAXLEN || DeviceOutputLen > MAXLEN) return DataLengthError;
    S->c[Type].on = 1; S->c[Type].in = DeviceInputLen; S->c[Type].out = DeviceOutputLen;
    return NoError;
}

u32 DNS100_RemoveIOConnection(u8 BoardNo, u8 SlaveID, u8 Type) { CONN; C->on = 0; return NoError; }

u32 DNS100_ReadIOInputData(u8 BoardNo, u8 SlaveID, u8 Type, u8 *IOInputData, u16 *InputDataLen)
{
    CONN;
    memcpy(IOInputData, C->data, C->in);
    *InputDataLen = C->in;
    return NoError;
}

u32 DNS100_WriteIOInputData(u8 BoardNo, u8 SlaveID, u8 Type, u8 *IOInputData, u16 InputDataLen)
{
    CONN;
    if (InputDataLen != C->in) return DataLengthError;
    memcpy(C->data, IOInputData, InputDataLen);
    return NoError;
}

u32 DNS100_ReadIOOutputData(u8 BoardNo, u8 SlaveID, u8 Type, u8 *IOOutputData, u16 *IOOutputDataLen)
{
    u16 n;
    CONN;
    n = C->in < C->out ? C->in : C->out;
    memset(IOOutputData, 0, C->out);
    memcpy(IOOutputData, C->data, n);
    *IOOutputDataLen = C->out;
    return NoError;
}

u32 DNS100_ClearAllConfig(u8 BoardNo) { BOARD; memset(board.slave, 0, sizeof board.slave); return NoError; }

u32 DNS100_ExportEEPROM(u8 BoardNo, u16 *TotalDevices, u8 *SlaveIDList, u8 *TypeList, u16 *InputDataLenList, u16 *OutputDataLenList)
{
    u16 n = 0; int s, t;
    BOARD;
    for (s = 0; s < 64; s++)
        for (t = 1; t < 5; t++)
            if (board.slave[s].on && board.slave[s].c[t].on) {
                SlaveIDList[n] = (u8)s; TypeList[n] = (u8)t;
                InputDataLenList[n] = board.slave[s].c[t].in; OutputDataLenList[n] = board.slave[s].c[t].out;
                n++;
            }
    *TotalDevices = n;
    return n ? NoError : ScanListEmpty;
}

u32 DNS100_ImportEEPROM(u8 BoardNo, u16 TotalDevices, u8 *SlaveIDList, u8 *TypeList, u16 *InputDataLenList, u16 *OutputDataLenList)
{
    int i;
    BOARD;
    for (i = 0; i < TotalDevices; i++) {
        if (SlaveIDList[i] > 63) return MACIDError;
        if (TypeList[i] < 1 || TypeList[i] > 4) return ConnectionTypeError;
        if (InputDataLenList[i] > MAXLEN || OutputDataLenList[i] > MAXLEN) return DataLengthError;
    }
    memset(board.slave, 0, sizeof board.slave);
    for (i = 0; i < TotalDevices; i++) {
        Slave *S = &board.slave[SlaveIDList[i]];
        S->on = 1; S->c[TypeList[i]].on = 1;
        S->c[TypeList[i]].in = InputDataLenList[i]; S->c[TypeList[i]].out = OutputDataLenList[i];
    }
    return NoError;
}
