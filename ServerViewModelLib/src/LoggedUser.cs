namespace ServerViewModelLib
{
    /// <summary>
    /// The user signed in to the server; the host sets it after login.
    /// </summary>
    public static class LoggedUser
    {
        public static User User { get; set; }
    }
}
