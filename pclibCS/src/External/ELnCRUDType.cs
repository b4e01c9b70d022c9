/*
 * Kinds of row action, numbered Delete 0, Update 1, Create 2, Read 3.
 */
namespace pclibCS.External
{
    public enum ELnCRUDType
    {
        Delete,
        Update,
        Create,
        Read
    }
}
