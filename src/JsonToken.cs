/// <summary>
/// Names each kind of JSON token, including property names and object and array bounds.
/// </summary>
public enum JsonToken
{
	None,
	ObjectStart,
	PropertyName,
	ObjectEnd,
	ArrayStart,
	ArrayEnd,
	Int,
	Long,
	Double,
	String,
	Boolean,
	Null
}
