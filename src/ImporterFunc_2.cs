/// <summary>
/// Converts a value of type TJson into a value of type TValue.
/// </summary>
public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
