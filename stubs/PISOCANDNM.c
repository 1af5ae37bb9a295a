/* Stand-in for PISOCANDNM.dll, the DeviceNet master driver, with one board (ID 0, ports 0 and 1)
   and a simulated DeviceNet bus behind each port. The slaves on every port's bus come from the
   setting PISOCANDNM_BUS ("MACID:Type:InputLen:OutputLen,..."); each holds the attributes written
   to it and echoes its last output bytes as input. All state lives in memory for the process. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
typedef unsigned char u8; typedef unsigned short u16; typedef unsigned int u32;

enum { NoError = 0, BoardNumberError = 3, PortNumberError = 4, BoardNotActive = 1000,
       MACIDError = 1050, BaudRateError = 1051, ConnectionTypeError = 1052, DuplicMasterMACID = 1053,
       ConfigError = 1054, ScanListError = 1056, DeviceExist = 1057, DeviceNotExist = 1058,
       ExplicitNotAllocate = 1100, PollAlreadyExist = 1105, CommunicationPause = 1109,
       SlaveNoResp = 1150, SlaveRespError = 1152, OutputDataLenError = 1153 };
enum { MAXLEN = 64, MAXATTR = 16, PORTS = 2 };

typedef struct { int on; u16 in, out, epr; u8 data[MAXLEN]; } Conn;   /* data: last output written */
typedef struct { int listed, started; u16 epr; Conn c[5]; } Device;
typedef struct { u8 cls, inst, attr; u16 len; u8 data[MAXLEN]; } Attr;
typedef struct { int on; u8 type; u16 in, out; Attr attr[MAXATTR]; int nattr, setres, got; } Slave;
typedef struct {
    int active; u8 mac, baud; Device dev[64]; Slave bus[64];
    u16 nfound; u8 found[64];
} Port;

static Port ports[PORTS];
static int busread;

static void readbus(void)
{
    const char *s = getenv("PISOCANDNM_BUS");
    int p, m, t, i, o, n;
    busread = 1;
    while (s && sscanf(s, " %d:%d:%d:%d%n", &m, &t, &i, &o, &n) == 4) {
        if (m >= 0 && m < 64 && i >= 0 && i <= MAXLEN && o >= 0 && o <= MAXLEN)
            for (p = 0; p < PORTS; p++) {
                Slave *b = &ports[p].bus[m];
                b->on = 1; b->type = (u8)t; b->in = (u16)i; b->out = (u16)o; b->got = -1;
            }
        s = strchr(s + n, ',');
        if (s) s++;
    }
}

static u32 open_port(u8 BoardNo, u8 PortNo, Port **P)
{
    if (!busread) readbus();
    if (BoardNo != 0) return BoardNumberError;
    if (PortNo >= PORTS) return PortNumberError;
    *P = &ports[PortNo];
    return (*P)->active ? NoError : BoardNotActive;
}
#define PORT Port *P; u32 err = open_port(BoardNo, PortNo, &P); if (err) return err
/* the device in the scan list, or its status code */
#define DEVICE PORT; if (DesMACID > 63 || !P->dev[DesMACID].listed) return DeviceNotExist; \
    Device *D = &P->dev[DesMACID]; Slave *B = &P->bus[DesMACID]
#define ONBUS DEVICE; (void)D; if (!B->on) return SlaveNoResp

u32 CANDNM_GetBoardInf(u8 BoardNo, u32 *dwVID, u32 *dwDID, u32 *dwSVID, u32 *dwSDID, u32 *dwSAuxID, u32 *dwIrqNo)
{
    if (BoardNo != 0) return BoardNumberError;
    *dwVID = 0x5354; *dwDID = 0x444e; *dwSVID = 0x5354; *dwSDID = 0x4d01; *dwSAuxID = 0; *dwIrqNo = 0;
    return NoError;
}

u32 CANDNM_TotalPISOCANDNMBoard(u8 *TotalBoards, u8 *BoardIDList, u8 *PortNumList)
{
    *TotalBoards = 1; BoardIDList[0] = 0; PortNumList[0] = PORTS;
    return NoError;
}

static u32 set_active(u8 BoardNo, u8 PortNo, int active)
{
    Port *P; u32 err = open_port(BoardNo, PortNo, &P);
    if (err && err != BoardNotActive) return err;
    P->active = active;
    return NoError;
}
u32 CANDNM_Active(u8 BoardNo, u8 PortNo) { return set_active(BoardNo, PortNo, 1); }
u32 CANDNM_Close(u8 BoardNo, u8 PortNo) { return set_active(BoardNo, PortNo, 0); }

u32 CANDNM_GetDLLVersion(void) { return 0x0100; }
u32 CANDNM_GetDNMXSPCVersion(void) { return 0x0100; }

u32 CANDNM_GetMasterMACID(u8 BoardNo, u8 PortNo) { PORT; return P->mac; }

u32 CANDNM_SetMasterMACID(u8 BoardNo, u8 PortNo, u8 MasterMACID)
{
    PORT;
    if (MasterMACID > 63) return MACIDError;
    if (P->dev[MasterMACID].listed) return DuplicMasterMACID;
    P->mac = MasterMACID;
    return NoError;
}

u32 CANDNM_GetBaudRate(u8 BoardNo, u8 PortNo) { PORT; return P->baud; }

u32 CANDNM_SetBaudRate(u8 BoardNo, u8 PortNo, u8 BaudRate)
{
    PORT;
    if (BaudRate > 2) return BaudRateError;
    P->baud = BaudRate;
    return NoError;
}

u32 CANDNM_GetMasterStatus(u8 BoardNo, u8 PortNo) { PORT; return NoError; }

u32 CANDNM_GetSlaveStatus(u8 BoardNo, u8 PortNo, u8 DesMACID)
{
    ONBUS;
    return D->started ? NoError : CommunicationPause;
}

u32 CANDNM_StartDevice(u8 BoardNo, u8 PortNo, u8 DesMACID) { DEVICE; (void)B; D->started = 1; return NoError; }
u32 CANDNM_StopDevice(u8 BoardNo, u8 PortNo, u8 DesMACID) { DEVICE; (void)B; D->started = 0; return NoError; }

static u32 start_all(u8 BoardNo, u8 PortNo, int started)
{
    int m;
    PORT;
    for (m = 0; m < 64; m++) if (P->dev[m].listed) P->dev[m].started = started;
    return NoError;
}
u32 CANDNM_StartAllDevice(u8 BoardNo, u8 PortNo) { return start_all(BoardNo, PortNo, 1); }
u32 CANDNM_StopAllDevice(u8 BoardNo, u8 PortNo) { return start_all(BoardNo, PortNo, 0); }

u32 CANDNM_AddDevice(u8 BoardNo, u8 PortNo, u8 DesMACID, u16 Explicit_EPR)
{
    PORT;
    if (DesMACID > 63) return MACIDError;
    if (DesMACID == P->mac) return DuplicMasterMACID;
    if (P->dev[DesMACID].listed) return DeviceExist;
    memset(&P->dev[DesMACID], 0, sizeof(Device));
    P->dev[DesMACID].listed = 1; P->dev[DesMACID].epr = Explicit_EPR;
    return NoError;
}

u32 CANDNM_RemoveDevice(u8 BoardNo, u8 PortNo, u8 DesMACID) { DEVICE; (void)B; D->listed = 0; return NoError; }

u32 CANDNM_AddIOConnection(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 ConType, u16 DeviceInputLen, u16 DeviceOutputLen, u16 EPR)
{
    DEVICE; (void)B;
    if (ConType < 1 || ConType > 4) return ConnectionTypeError;
    if (D->c[ConType].on) return PollAlreadyExist + ConType - 1;
    if (DeviceInputLen > MAXLEN || DeviceOutputLen > MAXLEN) return ConfigError;
    memset(&D->c[ConType], 0, sizeof(Conn));
    D->c[ConType].on = 1; D->c[ConType].in = DeviceInputLen; D->c[ConType].out = DeviceOutputLen; D->c[ConType].epr = EPR;
    return NoError;
}

u32 CANDNM_RemoveIOConnection(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 ConType)
{
    DEVICE; (void)B;
    if (ConType > 4) return ConnectionTypeError;
    if (!D->c[ConType].on) return ExplicitNotAllocate + ConType;
    D->c[ConType].on = 0;
    return NoError;
}

/* one entry for the explicit connection, then one per I/O connection; returns the count */
static u16 entries(Device *D, u8 mac, u8 *MACs, u8 *Types, u16 *Ins, u16 *Outs, u16 *EPRs)
{
    u16 n = 0; int t;
    for (t = 0; t < 5; t++) {
        if (t && !D->c[t].on) continue;
        if (MACs) MACs[n] = mac;
        Types[n] = (u8)t; Ins[n] = D->c[t].in; Outs[n] = D->c[t].out; EPRs[n] = t ? D->c[t].epr : D->epr;
        n++;
    }
    return n;
}

u32 CANDNM_GetDeviceInfoFromScanList(u8 BoardNo, u8 PortNo, u8 DesMACID, u16 *ListCount, u8 *ConnectionTypeList,
                                     u16 *InputDataLenList, u16 *OutputDataLenList, u16 *EPRList)
{
    DEVICE; (void)B;
    *ListCount = entries(D, DesMACID, NULL, ConnectionTypeList, InputDataLenList, OutputDataLenList, EPRList);
    return NoError;
}

u32 CANDNM_GetScanList(u8 BoardNo, u8 PortNo, u16 *TotalDevices, u8 *DesMACIDList, u8 *ConnectionTypeList,
                       u16 *InputDataLenList, u16 *OutputDataLenList, u16 *EPR_List)
{
    u16 n = 0; int m;
    PORT;
    for (m = 0; m < 64; m++)
        if (P->dev[m].listed)
            n += entries(&P->dev[m], (u8)m, DesMACIDList + n, ConnectionTypeList + n, InputDataLenList + n,
                         OutputDataLenList + n, EPR_List + n);
    *TotalDevices = n;
    return NoError;
}

u32 CANDNM_ImportScanList(u8 BoardNo, u8 PortNo, u16 ListCount, u8 *DesMACIDList, u8 *ConnectionTypeList,
                          u16 *InputDataLenList, u16 *OutputDataLenList, u16 *EPR_List)
{
    int i;
    PORT;
    for (i = 0; i < ListCount; i++)
        if (DesMACIDList[i] > 63 || ConnectionTypeList[i] > 4 || InputDataLenList[i] > MAXLEN || OutputDataLenList[i] > MAXLEN)
            return ScanListError;
    memset(P->dev, 0, sizeof P->dev);
    for (i = 0; i < ListCount; i++) {
        Device *D = &P->dev[DesMACIDList[i]];
        Conn *C = &D->c[ConnectionTypeList[i]];
        D->listed = 1;
        if (ConnectionTypeList[i] == 0) { D->epr = EPR_List[i]; continue; }
        C->on = 1; C->in = InputDataLenList[i]; C->out = OutputDataLenList[i]; C->epr = EPR_List[i];
    }
    return NoError;
}

u32 CANDNM_ClearAllConfig(u8 BoardNo, u8 PortNo) { PORT; memset(P->dev, 0, sizeof P->dev); return NoError; }

u32 CANDNM_SearchSpecificDevice(u8 BoardNo, u8 PortNo, u16 ListCount, u8 *DesMACIDList)
{
    int i;
    PORT;
    P->nfound = 0;
    for (i = 0; i < ListCount; i++)
        if (DesMACIDList[i] < 64 && P->bus[DesMACIDList[i]].on) P->found[P->nfound++] = DesMACIDList[i];
    return NoError;
}

u32 CANDNM_SearchAllDevices(u8 BoardNo, u8 PortNo)
{
    u8 all[64]; int m;
    for (m = 0; m < 64; m++) all[m] = (u8)m;
    return CANDNM_SearchSpecificDevice(BoardNo, PortNo, 64, all);
}

u32 CANDNM_IsSearchOK(u8 BoardNo, u8 PortNo) { PORT; return NoError; }

u32 CANDNM_GetSearchedDevices(u8 BoardNo, u8 PortNo, u16 *TotalDevices, u8 *DesMACID, u8 *Type, u16 *DeviceInputLen, u16 *DeviceOutputLen)
{
    int i;
    PORT;
    for (i = 0; i < P->nfound; i++) {
        Slave *B = &P->bus[P->found[i]];
        DesMACID[i] = P->found[i]; Type[i] = B->type; DeviceInputLen[i] = B->in; DeviceOutputLen[i] = B->out;
    }
    *TotalDevices = P->nfound;
    return NoError;
}

static Attr *find_attr(Slave *B, u8 ClassID, u8 InstanceID, u8 AttributeID)
{
    int i;
    for (i = 0; i < B->nattr; i++)
        if (B->attr[i].cls == ClassID && B->attr[i].inst == InstanceID && B->attr[i].attr == AttributeID) return &B->attr[i];
    return NULL;
}

u32 CANDNM_SetAttribute(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 ClassID, u8 InstanceID, u8 AttributeID, u16 DataLen, u8 *DATA)
{
    Attr *A;
    ONBUS;
    A = find_attr(B, ClassID, InstanceID, AttributeID);
    if (!A && B->nattr < MAXATTR && DataLen <= MAXLEN) {
        A = &B->attr[B->nattr++];
        A->cls = ClassID; A->inst = InstanceID; A->attr = AttributeID;
    }
    B->setres = A && DataLen <= MAXLEN ? NoError : SlaveRespError;
    if (B->setres == NoError) { memcpy(A->data, DATA, DataLen); A->len = DataLen; }
    return NoError;
}

u32 CANDNM_IsSetAttributeOK(u8 BoardNo, u8 PortNo, u8 DesMACID) { ONBUS; return B->setres; }

u32 CANDNM_GetAttribute(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 ClassID, u8 InstanceID, u8 AttributeID)
{
    Attr *A;
    ONBUS;
    A = find_attr(B, ClassID, InstanceID, AttributeID);
    B->got = A ? (int)(A - B->attr) : -1;
    return NoError;
}

u32 CANDNM_IsGetAttributeOK(u8 BoardNo, u8 PortNo, u8 DesMACID) { ONBUS; return B->got < 0 ? SlaveRespError : NoError; }

u32 CANDNM_GetAttributeValue(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 *DATA, u16 *DataLen)
{
    ONBUS;
    if (B->got < 0) return SlaveRespError;
    memcpy(DATA, B->attr[B->got].data, B->attr[B->got].len);
    *DataLen = B->attr[B->got].len;
    return NoError;
}

/* the connection, ready for I/O, or its status code */
static u32 io_conn(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 ConType, Conn **C)
{
    DEVICE;
    if (ConType > 4) return ConnectionTypeError;
    *C = &D->c[ConType];
    if (!(*C)->on) return ExplicitNotAllocate + ConType;
    if (!B->on) return SlaveNoResp;
    return D->started ? NoError : CommunicationPause;
}
#define IO Conn *C; u32 err = io_conn(BoardNo, PortNo, DesMACID, ConType, &C); if (err) return err

u32 CANDNM_WriteOutputData(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 ConType, u16 IOLen, u8 *IODATA)
{
    IO;
    if (IOLen != C->out) return OutputDataLenError;
    memcpy(C->data, IODATA, IOLen);
    return NoError;
}

u32 CANDNM_ReadInputData(u8 BoardNo, u8 PortNo, u8 DesMACID, u8 ConType, u16 *IOLen, u8 *IODATA)
{
    IO;
    memcpy(IODATA, C->data, C->in);
    *IOLen = C->in;
    return NoError;
}
