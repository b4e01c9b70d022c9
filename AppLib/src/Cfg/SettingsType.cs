namespace AppLib.Cfg
{
    /// <summary>
    /// Value type of a configuration item, as the settings schema names it. Names of one meaning
    /// share one value (the schema reader uses the *Type names, the view model the short ones).
    /// </summary>
    public enum SettingsType
    {
        UnknownType,
        StringType,
        MaskedStringType,
        PasswordType,
        TelephoneNrType,
        Ipv4Type,
        Ipv6Type,
        IntegerType,
        Integer = IntegerType,
        UnsignedInteger,
        LongIntegerType,
        EnumType,
        IntegerEnum = EnumType,
        DateTimeType,
        DateTime = DateTimeType,
        DateType,
        Date = DateType,
        TimeType,
        Time = TimeType,
        TimeIntervalType,
        TimeInterval = TimeIntervalType,
    }
}
