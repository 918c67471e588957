/// <summary>
/// KBN._Global under its bare name for the files that call `_Global.X` without `using KBN;`
/// (their imports were lost when they were turned into C#). It adds nothing.
/// </summary>
public class _Global : KBN._Global
{
}
