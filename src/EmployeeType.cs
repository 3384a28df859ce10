/// <summary>
/// An employee's job. The first four are passive and each adds to one PC skill; the last four are
/// active and take tasks (see EmployeeTypeMethods).
/// </summary>
public enum EmployeeType
{
    CLERK,
    LUCK,
    ANALYST,
    PROFILER,
    EXPERT,
    RESTORER,
    BRAINWASHER,
    FORGER
}
