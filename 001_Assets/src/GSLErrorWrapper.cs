/// <summary>
/// Declares no members, so it holds no state or behavior.
/// </summary>
public class GSLErrorWrapper {
}
