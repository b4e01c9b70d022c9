/*
 * Lists serial baud rates from 110 to 115200; members take implicit values 0 to 10, so
 * BAUD_RATE_9600 is 6.
 */
namespace pclibCS.External
{
    public enum ELibwrapComBaudRate
    {
        BAUD_RATE_110,
        BAUD_RATE_300,
        BAUD_RATE_600,
        BAUD_RATE_1200,
        BAUD_RATE_2400,
        BAUD_RATE_4800,
        BAUD_RATE_9600,
        BAUD_RATE_19200,
        BAUD_RATE_38400,
        BAUD_RATE_57600,
        BAUD_RATE_115200,
    }
}
