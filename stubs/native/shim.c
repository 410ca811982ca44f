/*
 * Stand-in for the host's native DLLs (tile0.dll, Record.dll, _sedinv.dll, _sedsi.dll,
 * _sedso.dll). The build compiles this one file under each of those names. Every export only
 * forwards to a managed function that the host stand-in (stubs/Host/NativeShims.cs) registers
 * through shim_register, so the work is done on the stand-in's in-memory record store.
 */
#include <stdint.h>

static void *slots[32];

void shim_register(int slot, void *fn) { slots[slot] = fn; }

#define CALL(slot, type) ((type)slots[slot])

void outprobe(const char *message) { CALL(0, void (*)(const char *))(message); }

uint64_t ixexac(uint16_t db, void *ix, uint8_t *key) { return CALL(1, uint64_t (*)(uint16_t, void *, uint8_t *, int16_t, int))(db, ix, key, 0, 0); }
uint64_t ixbest(uint16_t db, void *ix, uint8_t *key) { return CALL(1, uint64_t (*)(uint16_t, void *, uint8_t *, int16_t, int))(db, ix, key, 0, 1); }
uint64_t ixstep(uint16_t db, void *ix, uint8_t *key, int16_t step) { return CALL(1, uint64_t (*)(uint16_t, void *, uint8_t *, int16_t, int))(db, ix, key, step, 2); }
uint8_t *sumin(uint16_t db, uint64_t pos, uint32_t bytes, uint8_t *buffer) { CALL(2, void (*)(uint16_t, uint64_t, uint32_t, uint8_t *))(db, pos, bytes, buffer); return buffer; }

void get_lot_committedf(uint64_t lotDMA, void *lotMMD, double *committed, double *expected, int8_t *tu, int8_t *howpak,
	int8_t *howpakArray, double *howpakQty, int8_t *expHowpakArray, double *expHowpakQty, double *rejected, double *nosale, uint8_t *expLocation)
{
	CALL(3, void (*)(uint64_t, void *, double *))(lotDMA, lotMMD, committed);
}

double FromLotUOMf(double *units, uint8_t *tum, double *cost, uint64_t lotDMA, void *lotMMD, uint8_t *howpak)
{
	return CALL(4, double (*)(double *, uint8_t *, double *, uint64_t, void *, uint8_t *))(units, tum, cost, lotDMA, lotMMD, howpak);
}

int AddLotsToWebSalesorder(uint64_t soDMA, void *results) { return CALL(5, int (*)(uint64_t, void *))(soDMA, results); }
int dealer_finalize_salesorder(uint64_t orderDMA, int flag) { return CALL(6, int (*)(uint64_t, int))(orderDMA, flag); }

/* The dealer calls that take one record handle share slot 7, told apart by an operation number. */
static int dealer(int op, void *mmd) { return CALL(7, int (*)(int, void *))(op, mmd); }
int dealer_create_salesorder2(void *mmd) { return dealer(0, mmd); }
int dealer_get_salesorder(void *mmd) { return dealer(1, mmd); }
int dealer_update_salesorder(void *mmd) { return dealer(2, mmd); }
int dealer_void_salesorder(void *mmd) { return dealer(3, mmd); }
int dealer_add_line_items(void *mmd) { return dealer(4, mmd); }
int dealer_list_all(void *mmd) { return dealer(5, mmd); }
int dealer_list_endusers(void *mmd) { return dealer(6, mmd); }
int dealer_list_salesorders(void *mmd) { return dealer(7, mmd); }
int web_list_shipto(void *mmd) { return dealer(8, mmd); }
