/// <summary>
/// Names the kind of value a JSON node holds; None is zero.
/// </summary>
public enum JsonType
{
	None,
	Object,
	Array,
	String,
	Int,
	Long,
	Double,
	Boolean
}
