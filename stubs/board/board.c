/*
 * Stand-in for the board's native libraries (IXRORA-API.dll and ML-Shared-API.dll): a plain
 * in-memory model of the board and its plugged modules, no network. Per channel a register file
 * (pins and supply are views of it), per module SFP A0h/A2h memories and a paged QSFP memory,
 * real-time BER counters, and eye, bathtub and jitter from one Gaussian jitter/noise model.
 * Modules 0 and 1 are present, module 2 is absent; the TX output is looped back to RX.
 * Build: gcc -shared -fPIC -O2 -o stubs/board/build/libboardstub.so stubs/board/board.c -lm
 */
#include <math.h>
#include <stdio.h>
#include <stdint.h>
#include <string.h>
#include <time.h>

#define NMOD 3
#define NCH 16
#define NREG 1024
#define TXDIS 0x10
#define RS0 0x14
#define RS1 0x15
#define LBW 0x21
#define POWER 0x30
#define TXPAT 0x100
#define RXPAT 0x101
#define TXINV 0x102
#define RXINV 0x103
#define AMPL 0x104
#define UI_PS 100.0   /* 10 Gb/s */
#define MV_LEVEL 5.0  /* mV per vertical level */
#define SCAN_BER 1e-10 /* smallest BER an eye scan point can see */

typedef struct {
    int index, connected, sel, powerDown[NMOD], enabled[NMOD], lpmode[NMOD], reset[NMOD], modsel[NMOD];
    int noiseCap, extSource, i2cExternal, noiseAmp;
    double noiseGHz, vcoIn;
    uint16_t reg[NCH][NREG];
    uint8_t a0[NMOD][256], a2[NMOD][256], low[NMOD][128], up[NMOD][256][128];
    int berOn[NCH];
    double berT0[NCH], berMs[NCH];
    uint64_t berErr[NCH];
} Board;

static Board board;

static int local(const char *ip)
{
    return ip && (strncmp(ip, "127.", 4) == 0 || strcmp(ip, "localhost") == 0);
}

int ReadBoardID(const char *ip) { return local(ip) ? 0x103B : -1; }
int ReadModelNumber(const char *ip) { return local(ip) ? 1 : -1; }

static double nowMs(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1e3 + t.tv_nsec / 1e6;
}

static void put16(uint8_t *p, int v) { p[0] = (uint8_t)(v >> 8); p[1] = (uint8_t)v; }
static void text(uint8_t *p, const char *s, int n)
{
    memset(p, ' ', n);
    memcpy(p, s, strlen(s) < (size_t)n ? strlen(s) : (size_t)n);
}
static uint8_t sum(const uint8_t *p, int n)
{
    int s = 0;
    while (n--) s += *p++;
    return (uint8_t)s;
}

static void init(Board *b, int index)
{
    char s[17];
    memset(b, 0, sizeof *b);
    b->index = index;
    for (int c = 0; c < NCH; c++) {
        b->reg[c][POWER] = 330;
        b->reg[c][AMPL] = 500;
    }
    for (int m = 0; m < 2; m++) {
        uint8_t *a0 = b->a0[m], *a2 = b->a2[m], *u = b->up[m][0];
        static const int th[5][4] = { /* high alarm, low alarm, high warning, low warning */
            { 80 * 256, -10 * 256, 75 * 256, -5 * 256 }, { 36000, 30000, 35000, 31000 },
            { 6000, 500, 5000, 1000 }, { 10000, 1000, 8000, 1500 }, { 10000, 500, 8000, 800 } };
        a0[0] = 0x03; a0[1] = 0x04; a0[2] = 0x07; a0[12] = 103; a0[92] = 0x68;
        text(a0 + 20, "STANDIN", 16);
        sprintf(s, "SFP-10G-M%d", m); text(a0 + 40, s, 16);
        sprintf(s, "SN000%d", m + 1); text(a0 + 68, s, 16);
        a0[63] = sum(a0, 63); a0[95] = sum(a0 + 64, 31);
        for (int i = 0; i < 5; i++)
            for (int k = 0; k < 4; k++) put16(a2 + 8 * i + 2 * k, th[i][k]);
        put16(a2 + 96, (25 + m) << 8); put16(a2 + 100, 3000); put16(a2 + 102, 5000); put16(a2 + 104, 4000);
        u[0] = 0x0D; u[2] = 0x07; u[12] = 103;
        text(u + 20, "STANDIN", 16);
        u[37] = 0x12; u[38] = 0x34; u[39] = 0x56;
        sprintf(s, "QSFP-40G-M%d", m); text(u + 40, s, 16);
        put16(u + 58, 1310 * 20); put16(u + 60, 10 * 200);
        u[63] = sum(u, 63);
        sprintf(s, "QSN000%d", m + 1); text(u + 68, s, 16);
        text(u + 84, "240101", 8);
        u[95] = sum(u + 64, 31);
        put16(b->low[m] + 22, (25 + m) << 8); put16(b->low[m] + 26, 33000);
        b->enabled[m] = 1;
    }
    b->enabled[2] = 1;
}

void *apiCreateBoard(int index)
{
    static int made;
    if (!made++) init(&board, index);
    return &board;
}

int apiConnect(Board *b, const char *ip) { return b->connected = local(ip); }
int apiDisconnect(Board *b) { b->connected = 0; return 1; }

static int okCh(Board *b, int c) { return b->connected && c >= 0 && c < NCH; }
static int okMod(Board *b, int m) { return b->connected && m >= 0 && m < NMOD; }
static int present(Board *b, int m) { return okMod(b, m) && m < 2; }
static int txOff(Board *b, int c) { return b->reg[c][TXDIS] == 1; }

int apiAccessBoardRegister(Board *b, uint16_t rw, uint16_t c, uint16_t addr, uint16_t *data)
{
    if (!okCh(b, c) || addr >= NREG) return -1;
    if (rw == 1) b->reg[c][addr] = *data;
    else *data = b->reg[c][addr];
    return 0;
}

/* ---- pins and supply ---- */
static int setReg(Board *b, int c, int addr, int v) { if (!okCh(b, c)) return 0; b->reg[c][addr] = (uint16_t)v; return 1; }
int apiSFP_TXDisable(Board *b, int mode, int m) { return setReg(b, m, TXDIS, mode != 0); }
int apiSFP_RS0RateSelect(Board *b, int mode, int m) { return setReg(b, m, RS0, mode != 0); }
int apiSFP_RS1RateSelect(Board *b, int mode, int m) { return setReg(b, m, RS1, mode != 0); }
int APISFP_TXDISABLED(Board *b, int m) { return okMod(b, m) && txOff(b, m); }
int APISFP_RS0HIGH(Board *b, int m) { return okMod(b, m) && b->reg[m][RS0] == 1; }
int APISFP_RS1HIGH(Board *b, int m) { return okMod(b, m) && b->reg[m][RS1] == 1; }
int APISFP_MODPRS(Board *b, int m) { return present(b, m); }
int APISFP_TXFAULT(Board *b, int m) { return present(b, m) && b->reg[m][POWER] < 300; }
int APISFP_RXLOS(Board *b, int m) { return okMod(b, m) && (!present(b, m) || txOff(b, m)); }
int apiPower_SetVoltage(Board *b, int m, double v) { return v >= 0 && v < 6 && setReg(b, m, POWER, (int)lround(v * 100)); }
int APIQSFP_SetPower(Board *b, int m, int rate)
{
    static const int mv[3] = { 315, 333, 345 };
    return rate >= 0 && rate < 3 && okMod(b, m) && setReg(b, m, POWER, mv[rate]);
}
static double volts(Board *b, int m) { return b->reg[m][POWER] / 100.0; }
static double supplyMa(Board *b, int m)
{
    return present(b, m) && b->enabled[m] && !b->reset[m] ? (txOff(b, m) || b->lpmode[m] ? 120 : 250) * volts(b, m) / 3.3 : 0;
}
int apiPower_ReadVoltage(Board *b, int m, double *v1, double *vtx, double *vrx)
{
    if (!okMod(b, m)) return 0;
    *v1 = *vtx = *vrx = b->enabled[m] ? volts(b, m) : 0;
    return 1;
}
int apiPower_ReadCurrent(Board *b, int m, double *i) { if (!okMod(b, m)) return 0; *i = supplyMa(b, m); return 1; }
int apiSFP_GetCurrent_sens(Board *b, int m, double *i) { return apiPower_ReadCurrent(b, m, i); }
int apiPower_GetEnabled(Board *b, int m, int *on) { if (!okMod(b, m)) return 0; *on = b->enabled[m]; return 1; }
int apiPower_SetEnabled(Board *b, int m, int on) { if (!okMod(b, m)) return 0; b->enabled[m] = on != 0; return 1; }
int apiPower_EnableNoiseFilteringCapacitor(Board *b, int on) { b->noiseCap = on; return b->connected; }
int apiPower_SetNoiseFrequency_Amplitude(Board *b, double ghz, uint8_t amp) { b->noiseGHz = ghz; b->noiseAmp = amp; return b->connected; }
int apiPower_SetSource(Board *b, int ext) { b->extSource = ext; return b->connected; }
int apiCDR_SetLBW(Board *b, int m, uint16_t bw) { return bw <= 31 && setReg(b, m, LBW, bw); }
int apiCDR_GetLBW(Board *b, int m, uint16_t *bw) { if (!okCh(b, m)) return 0; *bw = b->reg[m][LBW]; return 1; }
double apiTempRead(Board *b, int m) { return okMod(b, m) ? 30.0 + m + supplyMa(b, m) / 100 : 0; }
int apiSetVCOFrequencyIn(Board *b, double f) { b->vcoIn = f; return b->connected && f > 0; }
int apiSetPAM4UserDefinedPattern(Board *b, int c, const char *pattern, int format)
{
    return pattern && *pattern && format >= 0 && format <= 2 && setReg(b, c, TXPAT, 5);
}

/* ---- SFP memories: A2h diagnostics follow the pins and the supply ---- */
static int diag(Board *b, int m, int addr)
{
    uint8_t *a2 = b->a2[m];
    if (addr == 98 || addr == 99) { uint8_t v[2]; put16(v, (int)(volts(b, m) * 10000)); return v[addr - 98]; }
    if (addr >= 102 && addr <= 105 && txOff(b, m)) return 0;
    if (addr == 0x70 || addr == 0x71 || addr == 0x74 || addr == 0x75) {
        int flags = 0, warn = addr >= 0x74;
        for (int i = 0; i < 5; i++) {
            int hi = (diag(b, m, 96 + 2 * i) << 8) | diag(b, m, 97 + 2 * i);
            int thHi = (a2[8 * i + 4 * warn] << 8) | a2[8 * i + 4 * warn + 1];
            int thLo = (a2[8 * i + 4 * warn + 2] << 8) | a2[8 * i + 4 * warn + 3];
            if (i == 0) { hi = (int16_t)hi; thHi = (int16_t)thHi; thLo = (int16_t)thLo; }
            int bit = i == 4 ? 7 : 7 - 2 * i, v = (hi > thHi) << bit | (hi < thLo) << (bit - 1);
            if ((i == 4) == ((addr & 3) == 1)) flags |= v;
        }
        return flags;
    }
    return a2[addr];
}
int apiSFP_GetRegister(Board *b, uint16_t addr, int m, uint16_t *v, uint16_t slave)
{
    if (!present(b, m) || addr > 255 || (slave != 0xA0 && slave != 0xA2)) return 0;
    *v = slave == 0xA0 ? b->a0[m][addr] : (uint16_t)diag(b, m, addr);
    return 1;
}
int apiSFP_SetRegister(Board *b, uint16_t addr, int m, uint16_t v, uint16_t slave)
{
    if (!present(b, m) || addr > 255 || (slave != 0xA0 && slave != 0xA2)) return 0;
    (slave == 0xA0 ? b->a0[m] : b->a2[m])[addr] = (uint8_t)v;
    return 1;
}
int APISFP_GET_TEMPERATURE(Board *b, double *t, int m)
{
    if (!present(b, m)) return 0;
    *t = (int16_t)((b->a2[m][96] << 8) | b->a2[m][97]) / 256.0;
    return 1;
}

/* ---- QSFP memory: lower page plus upper pages selected by byte 127 ---- */
static uint8_t *qsfp(Board *b, int m, int addr) { return addr < 128 ? &b->low[m][addr] : &b->up[m][b->low[m][127]][addr - 128]; }
int APIQSFP_GetRegister(Board *b, int m, uint16_t addr, uint16_t *v)
{
    if (!present(b, m) || addr > 255) return 0;
    *v = *qsfp(b, m, addr);
    return 1;
}
int APIQSFP_SetRegister(Board *b, int m, uint16_t addr, uint16_t v)
{
    if (!present(b, m) || addr > 255) return 0;
    *qsfp(b, m, addr) = (uint8_t)v;
    return 1;
}
int APIQSFP_Block_Read(Board *b, int m, uint8_t len, uint8_t addr, uint8_t *buf)
{
    if (!present(b, m)) return 0;
    for (int i = 0; i < len; i++) buf[i] = *qsfp(b, m, (uint8_t)(addr + i));
    return 1;
}
int APIQSFP_Block_Write(Board *b, int m, uint8_t len, uint8_t addr, uint8_t *buf)
{
    if (!present(b, m)) return 0;
    for (int i = 0; i < len; i++) *qsfp(b, m, (uint8_t)(addr + i)) = buf[i];
    return 1;
}
int APIQSFP_Get_temperature(Board *b, int m, double *t)
{
    if (!present(b, m)) return 0;
    *t = (int16_t)((b->low[m][22] << 8) | b->low[m][23]) / 256.0;
    return 1;
}
static int rail(Board *b, int m, double *d, double k) /* k < 0: voltage, else share of the supply current */
{
    if (!okMod(b, m)) return 0;
    *d = k < 0 ? (b->enabled[m] ? volts(b, m) : 0) : supplyMa(b, m) * k;
    return 1;
}
int APIQSFP_GetVCC(Board *b, int m, double *d) { return rail(b, m, d, -1); }
int APIQSFP_Get_VCCTX(Board *b, int m, double *d) { return rail(b, m, d, -1); }
int APIQSFP_Get_VCCRX(Board *b, int m, double *d) { return rail(b, m, d, -1); }
int APIQSFP_P3V3_Current_Monitor(Board *b, int m, double *d) { return rail(b, m, d, 1); }
int APIQSFP_Get_TX_Current(Board *b, int m, double *d) { return rail(b, m, d, 0.6); }
int APIQSFP_Get_RX_Current(Board *b, int m, double *d) { return rail(b, m, d, 0.4); }
int APIQSFP_MODPRS(Board *b, int m, int *s) { if (!okMod(b, m)) return 0; *s = present(b, m); return 1; }
int APIQSFP_IntL(Board *b, int m, int *s) { if (!present(b, m)) return 0; *s = (b->low[m][2] >> 1) & 1; return 1; }
int APIQSFP_LPMODE(Board *b, int m, int on) { if (!okMod(b, m)) return 0; b->lpmode[m] = on; return 1; }
int APIQSFP_RESET(Board *b, int m, int on) { if (!okMod(b, m)) return 0; b->reset[m] = on; return 1; }
int APIQSFP_MODSEL(Board *b, int m, int on) { if (!okMod(b, m)) return 0; b->modsel[m] = on; return 1; }
int APISetQsfpI2cControlExternal(Board *b, int ext) { b->i2cExternal = ext; return b->connected; }

/* ---- XFP calls act on the module picked by XFP_ModuleSelection ---- */
int apiXFP_ModuleSelection(Board *b, int m) { if (!okMod(b, m)) return 0; b->sel = m; return 1; }
int apiXFP_ModulePresent(Board *b) { return present(b, b->sel); }
int apiXFP_RXLOSStatus(Board *b) { return APISFP_RXLOS(b, b->sel); }
int apiXFP_TXDisable(Board *b, int mode) { return apiSFP_TXDisable(b, mode, b->sel); }
int apiXFP_PowerDown(Board *b, int mode) { if (!b->connected) return 0; b->powerDown[b->sel] = mode; return 1; }
int apiXFP_GetVolt_sens(Board *b, int mode, double *v)
{
    if (!b->connected) return 0;
    v[0] = b->powerDown[b->sel] || !mode ? 0 : volts(b, b->sel);
    return 1;
}

/* ---- BER: counters run while enabled; errors are the inserted ones ---- */
static int lock(Board *b, int c)
{
    uint16_t *r = b->reg[c];
    return c < NMOD && present(b, c) && !txOff(b, c) && r[TXPAT] == r[RXPAT] && r[TXINV] == r[RXINV];
}
int apiPRBSVerfication(Board *b, int c) { return okCh(b, c) && lock(b, c); }
int apiSignalPresent_noLOS(Board *b, int c) { return okMod(b, c) && !APISFP_RXLOS(b, c); }
int apiSyncPresent_noLOSync(Board *b, int c) { return apiSignalPresent_noLOS(b, c) && b->reg[c][TXPAT] == b->reg[c][RXPAT]; }
static void berEnable(Board *b, int c, int on)
{
    double t = nowMs();
    if (on && !b->berOn[c]) b->berT0[c] = t;
    if (!on && b->berOn[c]) b->berMs[c] += t - b->berT0[c];
    b->berOn[c] = on != 0;
}
int apiDoBERRealTime(Board *b, int on)
{
    for (int c = 0; c < NMOD; c++) berEnable(b, c, on);
    return b->connected;
}
int apiRealTimeBEREnableByQSFP(Board *b, int m, int on) { if (!okMod(b, m)) return 0; berEnable(b, m, on); return 1; }
int apiRealTimeBEREnableByChannel(Board *b, int c, int on) { if (!okMod(b, c)) return 0; berEnable(b, c, on); return 1; }
int apiReadBERRealTime(Board *b, uint64_t *err, uint32_t *ms)
{
    double t = nowMs();
    if (!b->connected) return 0;
    for (int c = 0; c < NMOD; c++) {
        err[c] = b->berErr[c];
        ms[c] = (uint32_t)(b->berMs[c] + (b->berOn[c] ? t - b->berT0[c] : 0));
    }
    return 1;
}
int apiBERClearErrorCounters(Board *b, int c)
{
    if (!b->connected || !(c == 20 || (c >= 0 && c < NMOD))) return 0;
    for (int i = 0; i < NMOD; i++)
        if (c == 20 || c == i) { b->berErr[i] = 0; b->berMs[i] = 0; b->berT0[i] = nowMs(); }
    return 1;
}
int apiErrorInsertion(Board *b, int c, int n)
{
    if (!okMod(b, c) || n < 0) return 0;
    if (b->berOn[c]) b->berErr[c] += n;
    return 1;
}

/* ---- eye model: dual-Dirac jitter plus Gaussian jitter and noise; amplitude sets the opening ---- */
static double sigT(Board *b, int c) { return 0.01 + 5.0 / (b->reg[c][AMPL] > 50 ? b->reg[c][AMPL] : 50); } /* UI */
#define DJ 0.05     /* UI */
#define NOISE 12.0  /* mV */
static double pErr(double d, double s) { return 0.25 * erfc(d / (M_SQRT2 * s)); }
static double ber(Board *b, int c, double x, double mv)
{
    double p = x / 128, a = b->reg[c][AMPL] / 2.0, s = sigT(b, c);
    double pt = pErr(p - DJ, s) + pErr(1 - p - DJ, s), pv = pErr(a - mv, NOISE) + pErr(a + mv, NOISE);
    double r = pt + pv - pt * pv;
    return r > 0.5 ? 0.5 : r;
}
static double qOf(double target) /* Q with 0.5*erfc(Q/sqrt2) = target */
{
    double lo = 0, hi = 40;
    for (int i = 0; i < 100; i++) {
        double q = (lo + hi) / 2;
        if (0.5 * erfc(q / M_SQRT2) > target) lo = q; else hi = q;
    }
    return lo;
}
int apiReadEye(Board *b, int c, double *x, double *y, double *berv)
{
    if (!okMod(b, c) || !lock(b, c)) return 0;
    for (int i = 0; i < 129; i++)
        for (int j = 0; j < 256; j++) {
            int k = i * 256 + j;
            double r = ber(b, c, i, (j - 127.5) * MV_LEVEL);
            x[k] = i; y[k] = j; berv[k] = r < SCAN_BER ? 0 : r;
        }
    return 1;
}
int apiReadBathtub(Board *b, int c, double *x, double *berv)
{
    if (!okMod(b, c) || !lock(b, c)) return 0;
    for (int i = 0; i < 129; i++) { x[i] = i; berv[i] = ber(b, c, i, 0); }
    return 1;
}
int apiCalculateJitter(Board *b, int c, int vertical, double target, double *result)
{
    if (!okMod(b, c) || target <= 0 || target >= 0.5) return 0;
    double q = qOf(target);
    *result = vertical ? 2 * q * NOISE : (2 * DJ + 2 * q * sigT(b, c)) * UI_PS;
    return 1;
}
int apiFastDiamond(Board *b, int c, double *width, double *height)
{
    if (!okMod(b, c)) return 0;
    double q = qOf(1e-12), w = (1 - 2 * DJ - 2 * q * sigT(b, c)) * UI_PS, h = b->reg[c][AMPL] - 2 * q * NOISE;
    *width = w > 0 ? w : 0;
    *height = h > 0 ? h : 0;
    return 1;
}
