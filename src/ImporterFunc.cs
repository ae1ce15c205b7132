/// <summary>
/// Converts one input object into another, both typed only as object.
/// </summary>
internal delegate object ImporterFunc(object input);
