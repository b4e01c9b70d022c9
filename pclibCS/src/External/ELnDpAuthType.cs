/*
 * Authentication methods: plain text is 0 and MD5 is 1.
 */
namespace pclibCS.External
{
    public enum ELnDpAuthType
    {
        PLAIN_TEXT,
        MD5
    }
}
