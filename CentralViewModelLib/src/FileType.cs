/*
 * Kinds of file, with Unknown as zero, the enum's default value.
 */
namespace CentralViewModelLib
{
    public enum FileType
    {
        Unknown = 0,
        Firmware = 1,
        Magic = 2,
        Bootloader = 3,
        VoiceMenu = 4,

    }
}
