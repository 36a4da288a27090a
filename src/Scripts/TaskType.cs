public enum TaskType
{
    None,
    Steal,
    Liberate,
    Boss,
    Break,
    KillPolice,
    KnockoutCustomer,
    Leave,
    Rob
}
