/*
 * Stand-in for the USB PXI chassis' native library IngIO (a device). It keeps the state of one
 * attached chassis in memory and answers from it with the library's status codes: 0 for
 * success, a negative code of ingIOLib.IngotInterface.Error otherwise. Text is written into the
 * caller's buffers within the capacities ingIOLib gives them. The chassis reports the model that
 * the environment variable INGIO_CHASSIS_MODEL names, else P6001A.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

enum
{
    NONE = 0, CHASSIS_NOT_FOUND = -1, BAD_DATA = -4, PXI_MODULE_NOT_FOUND = -6, BAD_ADC = -7,
    DATA_NOT_FOUND = -12, TRIG_NOT_FOUND = -14
};

#define CHASSIS_ID "CH0001"
#define SLOTS 4
#define MODULES 3
#define FANS 4
#define TRIGGER_IN 10
#define TRIGGER_OUT 11

static const unsigned supported_pids[] = { 0x1F01, 0x1F00, 0x1F02 }; /* entry 1: uninitialised chassis */
static const char *const module_models[MODULES] = { "M9164A", "M9165A", "M9164A" };
static const char *const fw_revisions[] = { "2.1.0", "3.4.2", "5.0.7", "5.0.1" }; /* EZUSB, NIOS, FPGA, backup */

static int fw_up_to_date = 1;
static int fan_auto = 1;
static unsigned fan_level = 1;
static int ref10_input = 0, ref10_output = 1, ref100_output = 1;
static unsigned ref_dac = 2048;
static int boot_on_power_up = 0;
static int identify_on = 0;
static unsigned trigger_direction[2] = { TRIGGER_IN, TRIGGER_IN };
static unsigned trigger_line[2] = { 0, 0 };
static int trigger_inverted[2] = { 0, 0 };
/* A bit set is an alarm: bit 2 is Fan3, whose alarm this chassis has latched. */
static uint64_t hardware_status = 1u << 2;
static double minimum_supply_volts = 11.4;

static int known(const char *id)
{
    return id != NULL && strcmp(id, CHASSIS_ID) == 0;
}

#define CHECK_ID(id) do { if (!known(id)) return CHASSIS_NOT_FOUND; } while (0)

static void put(char *buffer, size_t capacity, const char *text)
{
    if (buffer != NULL)
        snprintf(buffer, capacity, "%s", text);
}

EXPORT int ingGetDLLVersion(unsigned *major, unsigned *minor, unsigned *build, unsigned *revision)
{
    *major = 0; *minor = 2; *build = 5; *revision = 1;
    return NONE;
}

EXPORT int ingGetNumSupportedChassis(unsigned *count)
{
    *count = sizeof supported_pids / sizeof supported_pids[0];
    return NONE;
}

EXPORT int ingGetSupportedChassisPID(unsigned index, unsigned *pid)
{
    if (index >= sizeof supported_pids / sizeof supported_pids[0])
        return BAD_DATA;
    *pid = supported_pids[index];
    return NONE;
}

EXPORT int ingSearchForAttachedChassis(unsigned *count)
{
    *count = 1;
    return NONE;
}

EXPORT int ingGetChassisUniqueID(unsigned index, char *id)
{
    if (index != 0)
        return CHASSIS_NOT_FOUND;
    put(id, 17, CHASSIS_ID);
    return NONE;
}

EXPORT int ingGetChassisInfo(const char *id, char *serial, char *vendor, char *model, unsigned *vid, unsigned *pid)
{
    CHECK_ID(id);
    put(serial, 32, "MY56001234");
    put(vendor, 256, "Keysight Technologies");
    put(model, 32, getenv("INGIO_CHASSIS_MODEL") ? getenv("INGIO_CHASSIS_MODEL") : "P6001A");
    *vid = 0x2A8D;
    *pid = supported_pids[0];
    return NONE;
}

EXPORT int ingInitializeDataStructures(const char *id)
{
    CHECK_ID(id);
    return NONE;
}

EXPORT int ingGetNumPXIModules(const char *id, unsigned *count)
{
    CHECK_ID(id);
    *count = MODULES;
    return NONE;
}

/* Slots are one-based; a slot with no module answers DATA_NOT_FOUND. */
EXPORT int ingGetModuleIdentifier(const char *id, unsigned slot, char *model, char *manufacturing, char *board_serial, uint16_t *pid)
{
    char text[32];
    CHECK_ID(id);
    if (slot < 1 || slot > SLOTS)
        return PXI_MODULE_NOT_FOUND;
    if (slot > MODULES)
        return DATA_NOT_FOUND;
    put(model, 32, module_models[slot - 1]);
    snprintf(text, sizeof text, "%.5s-6000%u", module_models[slot - 1], slot);
    put(manufacturing, 32, text);
    snprintf(text, sizeof text, "MY5600%04u", 100 + slot);
    put(board_serial, 32, text);
    *pid = (uint16_t)(0x3000 + slot);
    return NONE;
}

EXPORT int ingGetHardwareFWRevision(const char *id, unsigned type, char *revision)
{
    CHECK_ID(id);
    if (type > 3)
        return BAD_DATA;
    put(revision, 16, fw_revisions[type]);
    return NONE;
}

EXPORT int ingGetFileFWRevision(unsigned type, char *revision)
{
    if (type > 3)
        return BAD_DATA;
    put(revision, 16, fw_revisions[type]);
    return NONE;
}

EXPORT int ingFWUpToDate(const char *id, int *up_to_date)
{
    CHECK_ID(id);
    *up_to_date = fw_up_to_date;
    return NONE;
}

EXPORT int ingUpdateFW(const char *id)
{
    CHECK_ID(id);
    fw_up_to_date = 1;
    return NONE;
}

EXPORT int ingForceUpdateFW(const char *id)
{
    return ingUpdateFW(id);
}

EXPORT int ingGetFanCount(const char *id, unsigned *count)
{
    CHECK_ID(id);
    *count = FANS;
    return NONE;
}

/* Fans are numbered from 0; in auto mode they turn at a speed of their own. */
EXPORT int ingGetFanSpeed(const char *id, unsigned fan, double *rpm)
{
    CHECK_ID(id);
    if (fan >= FANS)
        return BAD_DATA;
    *rpm = (fan_auto ? 2400.0 : 1200.0 * fan_level) + 15.0 * (fan + 1);
    return NONE;
}

EXPORT int ingSetFanSpeed(const char *id, int automatic, unsigned level)
{
    CHECK_ID(id);
    fan_auto = automatic != 0;
    fan_level = level;
    return NONE;
}

EXPORT int ingGetFanSpeedSettings(const char *id, int *automatic, double *speed)
{
    CHECK_ID(id);
    *automatic = fan_auto;
    *speed = fan_level;
    return NONE;
}

/* ADC channels follow ingIOLib.IngotInterface.ADC; the rails read close to their nominal voltage. */
EXPORT int ingGetADCValue(const char *id, unsigned slot, unsigned adc, double *value)
{
    static const double nominal[] = { 0, 1.52, 0.84, 12.04, 3.297, 3.305, 4.998, 1.248, 1.002, 10.5, 0.0, 28.25, 35.5, 1.65 };
    CHECK_ID(id);
    if (slot < 1 || slot > MODULES)
        return PXI_MODULE_NOT_FOUND;
    if (adc < 1 || adc > 13)
        return BAD_ADC;
    *value = nominal[adc] + (adc < 11 ? 0.001 * (slot - 1) : 0.0);
    return NONE;
}

EXPORT int ingGetHardwareStatus(const char *id, uint64_t *status)
{
    CHECK_ID(id);
    *status = hardware_status;
    return NONE;
}

EXPORT int ingGetPowerSupplyStatus(const char *id, unsigned *status)
{
    CHECK_ID(id);
    *status = 0;
    return NONE;
}

#define BOOL_PAIR(name, field) \
    EXPORT int ingSet##name(const char *id, int state) { CHECK_ID(id); field = state != 0; return NONE; } \
    EXPORT int ingGet##name(const char *id, int *state) { CHECK_ID(id); *state = field; return NONE; }

BOOL_PAIR(Ext10MHzRefInputState, ref10_input)
BOOL_PAIR(Ext10MHzRefOutputState, ref10_output)
BOOL_PAIR(Ext100MHzRefOutputState, ref100_output)
BOOL_PAIR(ChassisBootOnPowerUp, boot_on_power_up)

EXPORT int ingSet10MHzRefDAC(const char *id, unsigned value)
{
    CHECK_ID(id);
    ref_dac = value;
    return NONE;
}

/* The reference is locked unless the external input is selected, where nothing drives it. */
EXPORT int ingGet10MHzReferenceStatus(const char *id, int *locked)
{
    CHECK_ID(id);
    *locked = !ref10_input;
    return NONE;
}

EXPORT int ingSetChassisIdentify(const char *id, int on)
{
    CHECK_ID(id);
    identify_on = on != 0;
    return NONE;
}

/* External triggers 8 and 9 (TRIG_1, TRIG_2); direction 10 in, 11 out; lines PXI_TRIG0 to 7. */
EXPORT int ingSetTrigger(const char *id, unsigned trigger, unsigned direction, unsigned line, int inverted)
{
    CHECK_ID(id);
    if (trigger != 8 && trigger != 9)
        return TRIG_NOT_FOUND;
    if ((direction != TRIGGER_IN && direction != TRIGGER_OUT) || line > 7)
        return BAD_DATA;
    trigger_direction[trigger - 8] = direction;
    trigger_line[trigger - 8] = line;
    trigger_inverted[trigger - 8] = inverted != 0;
    return NONE;
}

EXPORT int ingGetTriggerSettings(const char *id, unsigned trigger, unsigned *direction, unsigned *line, int *inverted)
{
    CHECK_ID(id);
    if (trigger != 8 && trigger != 9)
        return TRIG_NOT_FOUND;
    *direction = trigger_direction[trigger - 8];
    *line = trigger_line[trigger - 8];
    *inverted = trigger_inverted[trigger - 8];
    return NONE;
}

EXPORT int ingGetInternalTriggerStatus(const char *id, unsigned *status)
{
    CHECK_ID(id);
    *status = 0;
    return NONE;
}

EXPORT int ingSetChassisMinimumPowerSupplyVoltage(const char *id, double volts)
{
    CHECK_ID(id);
    minimum_supply_volts = volts;
    return NONE;
}

EXPORT int ingGetChassisMinimumPowerSupplyVoltage(const char *id, double *volts)
{
    CHECK_ID(id);
    *volts = minimum_supply_volts;
    return NONE;
}

/* Exports nothing in ingIOLib calls: they answer for the chassis and change nothing. */
#define UNUSED(name, ...) EXPORT int name(const char *id, __VA_ARGS__) { CHECK_ID(id); return NONE; }
#define UNUSED_ID(name) EXPORT int name(const char *id) { CHECK_ID(id); return NONE; }

UNUSED(ingGetPXIModuleInfo, unsigned slot, char *info)
UNUSED(ingWriteAddress, unsigned address, unsigned data)
UNUSED(ingReadAddress, unsigned address, unsigned *data)
UNUSED(ingGetChassisModelNumber, char *model)
UNUSED(ingSetChassisModelNumber, const char *model)
UNUSED(ingGetChassisSerialNumber, char *serial)
UNUSED(ingSetChassisSerialNumber, const char *serial)
UNUSED(ingGetInstrumentModelNumber, char *model)
UNUSED(ingSetInstrumentModelNumber, const char *model)
UNUSED(ingGetInstrumentSerialNumber, char *serial)
UNUSED(ingSetInstrumentSerialNumber, const char *serial)
UNUSED(ingSetModuleIdentifier, unsigned slot, const char *model, const char *manufacturing, const char *board_serial, uint16_t pid)
UNUSED(ingGetModuleAndSlotCount, unsigned *modules, unsigned *slots)
UNUSED(ingSetModuleAndSlotCount, unsigned modules, unsigned slots)
UNUSED_ID(ingSaveChassisIdentifiers)
UNUSED_ID(ingReBootChassis)
UNUSED(ingStoreLicenseData, const uint8_t *data, unsigned length)
UNUSED(ingGetLicenseData, uint8_t *data, unsigned length)
UNUSED(ingSetFanPositionRegister, unsigned value)
UNUSED(ingGetFanPositionRegister, unsigned *value)
UNUSED(ingChassisFx, unsigned fx, unsigned argument)
UNUSED(ingGetTempLog, double *log, unsigned length)
UNUSED_ID(ingResetTempLog)
UNUSED(ingGetFPGAVersion, char *version)
UNUSED(ingGetChassisVersion, unsigned *version)

EXPORT int ingSetFWFileNames(const char *ezusb, const char *nios, const char *fpga, const char *backup)
{
    return NONE;
}

EXPORT int ingGetFWFileNames(char *ezusb, char *nios, char *fpga, char *backup)
{
    return NONE;
}
