/*
 * States of a transaction, numbered 0 to 5 from CREATED to NOT_A_TRANSACTION.
 */
namespace pclibCS.External
{
    public enum ELnDpTransactionStatus
    {
        CREATED,
        RUNNING,
        FINISHED,
        ERROR,
        CANCELED,
        NOT_A_TRANSACTION,
    }
}
