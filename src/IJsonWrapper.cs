/*
 * Declares a JSON value that can serve as a list, a dictionary, an ordered dictionary or a single
 * scalar. Callers check its kind through the Is properties or GetJsonType, read it with the Get
 * methods, and set it with the Set methods. ToJson writes the value either as a string or through
 * a LitJson JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;
using LitJson;

public interface IJsonWrapper : IList, ICollection, IDictionary, IEnumerable, IOrderedDictionary
{
	bool IsArray { get; }
	
	bool IsBoolean { get; }
	
	bool IsDouble { get; }
	
	bool IsInt { get; }
	
	bool IsLong { get; }
	
	bool IsObject { get; }
	
	bool IsString { get; }
	
	bool GetBoolean();
	
	double GetDouble();
	
	int GetInt();
	
	JsonType GetJsonType();
	
	long GetLong();
	
	string GetString();
	
	void SetBoolean(bool val);
	
	void SetDouble(double val);
	
	void SetInt(int val);
	
	void SetJsonType(JsonType type);
	
	void SetLong(long val);
	
	void SetString(string val);
	
	string ToJson();
	
	void ToJson(JsonWriter writer);
}
