/*
 * Counts references to a user id, starting at one when created. Del never lowers the count below
 * zero and returns false once it is zero. For example, after one Add, successive Del calls return
 * true, then false.
 */
namespace ServerViewModelLib
{
    /// <summary>
    /// reference counter for a user
    /// </summary>
    public class UserCount
    {
        private uint _count;

        public uint Id { get; set; }

        public UserCount(uint id)
        {
            Id = id;
            _count = 1;
        }

        public void Add()
        {
            _count++;
        }

        public bool Del()
        {
            if (_count > 0) _count--;
            return _count != 0;
        }
    }
}
