/*
 * Wraps the dictionaries and lists that MiniJSON parses in typed accessors. JSONObject and
 * JSONArray keep a reference to the raw Dictionary or List they are given, not a copy. Setting a
 * nested object or array stores its raw root, so later edits through that wrapper also show in the
 * parent. Types deriving from JSONSupport convert themselves through toJSON and fromJSON, and the
 * static read and toArray helpers map lists of them to and from arrays. A missing key or an index
 * past the end yields a default (null, 0, false or an empty string).
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.MiniJSON;

[Serializable]
public class JSONSupport
{
	public virtual JSONObject toJSON()
	{
		return new JSONObject();
	}

	public virtual void fromJSON(JSONObject obj)
	{

	}
}

public class JSONType{
	/// <summary>
	/// Holds any parsed value as-is, so toObject and toArray return null when it is not the
	/// matching container type.
	/// </summary>
	object _root;
	
	public JSONType(object obj)
	{
		_root = obj;
	}
	
	public JSONObject toObject(){
		return toObject(_root);
	}
	
	public JSONArray toArray(){
		return toArray(_root);
	}
	
	public static JSONObject toObject(object obj)
	{
		if (obj is Dictionary<string, object>){
			return new JSONObject( obj as Dictionary<string, object> );
		}
		return null;
	}
	
	public static JSONArray toArray(object obj)
	{
		if (obj is List<object>){
			return new JSONArray( obj as List<object> );
		}
		return null;
	}

	/// <summary>
	/// Wraps a fresh empty dictionary, so toObject on the result succeeds with no keys.
	/// </summary>
	public static JSONType createEmptyObject(){
		return new JSONType(new JSONObject().root);
	}
}

public class JSONObject{
	IDictionary<string, object> _root;
	
	public JSONObject(){
		this._root = new Dictionary<string, object>();
	}
	
	public JSONObject(IDictionary<string, object> obj)
	{
		_root = obj;
	}
	
	public JSONObject(string json)
	{
		// Any result that is not a Dictionary, such as a top-level array or a scalar, makes the
		// cast yield null, and the check below substitutes an empty object, so this constructor
		// never leaves _root null.
		_root = Json.Deserialize(json) as Dictionary<string, object>;
		if (_root == null){
			_root = new Dictionary<string, object>();
		}
	}
	
	public bool hasKey(string key)
	{
		return _root.ContainsKey(key);
	}
	
	public ICollection<string> Keys {
		get {
			return _root.Keys;
		}
	}
	
	/// <summary>
	/// Only an absent key gives null; a key stored with a null value still gives a JSONType, whose
	/// conversions then return null.
	/// </summary>
	public JSONType get(string key)
	{
		if (_root.ContainsKey(key)){
			return new JSONType( _root[key] );
		}else{
			return null;
		}
	}
	
	public JSONObject getObject(string key)
	{
		object obj = null;
		if (_root.TryGetValue(key, out obj))
		{
			return JSONType.toObject(obj);
		}
		return null;
	}
	
	public void set(string key, JSONObject obj)
	{
		// Stores the nested wrapper's own dictionary, so later changes made through obj also
		// appear under this key.
		_root[key] = obj.root;
	}
	
	public string getString(string key)
	{
		if (this.hasKey(key))
		{
			// A non-string value, such as a number, gives null rather than its text.
			return _root[key] as string;
		}
		return null;
	}
	
	public void set (string key, string val)
	{
		_root[key] = val;
	}
	
	public int getInt(string key)
	{
		if (this.hasKey(key))
		{
			// Convert accepts any boxed number or numeric string: a stored 3.7 becomes 4, while a
			// non-numeric string throws FormatException.
			return Convert.ToInt32(_root[key]);
		}
		return 0;
	}

	public float getFloat(string key)
	{
		if (this.hasKey(key))
		{
			return Convert.ToSingle(_root[key]);
		}
		return 0;
	}
	
	
	public void set(string key, int val)
	{
		_root[key] = val;
	}
	
	public long getLong(string key)
	{
		if (this.hasKey(key))
		{
			return Convert.ToInt64(_root[key]);
		}
		return 0;
	}
	
	public void set(string key, long val)
	{
		_root[key] = val;
	}
	
	public bool getBool(string key)
	{
		if (this.hasKey(key))
		{
			// Convert.ToBoolean treats a nonzero number as true and parses the strings "True" and
			// "False".
			return Convert.ToBoolean(_root[key]);
		}
		return false;
	}
	
	public void set(string key, bool val)
	{
		_root[key] = val;
	}
	
	public JSONArray getArray(string key)
	{
		object obj = null;
		if (_root.TryGetValue(key, out obj))
		{
			return JSONType.toArray(obj);
		}
		return null;
	}
	
	public void set(string key, JSONArray obj)
	{
		_root[key] = obj.root;
	}

	/// <summary>
	/// Serialises each item with its toJSON and stores the resulting list under key.
	/// </summary>
	public void set<T>(string key, List<T> obj) where T: JSONSupport
	{
		set(key, JSONArray.toArray<T>(obj));
	}
	
	public override string ToString()
	{
		return Json.Serialize(this._root);
	}
	
	public static JSONObject createEmpty(){
		return new JSONObject();
	}
	
	public static JSONObject createFromString(string json){
		return new JSONObject(json);
	}
	
	public IDictionary<string, object> root {
		get {
			return this._root;
		}
	}

	/// <summary>
	/// Needs a parameterless constructor; fromJSON fills the new instance, and a null obj is passed
	/// on to it unchanged.
	/// </summary>
	public static T read<T>(JSONObject obj) where T : JSONSupport, new()
	{
		T item = new T();
		item.fromJSON(obj);
		return item;
	}
}

public class JSONArray{
	List<object> _root;
	
	public JSONArray ()
	{
		_root = new List<object>();
	}
	
	public JSONArray (List<object> list)
	{
		_root = list;
	}
	
	public JSONArray(string json)
	{
		_root = Json.Deserialize(json) as List<object>;
		if (_root == null){
			_root = new List<object>();
		}
	}
	
	public List<object> root {
		get {
			return this._root;
		}
	}
	
	public int Count {
		get {
			return this._root.Count;
		}
	}
	
	public int  getInt(int index)
	{
		// Only the upper bound is checked, so index 5 on a three-item array gives 0.
		if (index < Count){
			return Convert.ToInt32( _root[index] );
		}else{
			return 0;
		}
	}
	
	public string getString(int index)
	{
		if (index < Count){
			return _root[index] as string;
		}else{
			return "";
		}
	}
	
	public JSONObject getObject(int index)
	{
		if (index < Count){
			// An element that is not a dictionary, such as a number or a nested list, yields null.
			Dictionary<string, object> d = _root[index] as Dictionary<string, object>;
			if (d != null){
				return new JSONObject (d);
			}
		}
		return null;
	}
	
	public JSONArray getArray(int index)
	{
		if (index < Count){
			object d = _root[index];
			return JSONType.toArray(d);
		}
		return null;
	}
	
	public static List<T> read<T>(JSONArray arr) where T: JSONSupport, new()
	{
		List<T> items = new List<T>();
		
		int count = arr.Count;
		for(int i = 0; i < count; i++){
			// getObject gives null for an element that is not an object, and that null reaches the
			// item's fromJSON.
			items.Add( JSONObject.read<T>(arr.getObject(i)) );
		}
		return items;
	}
	
	public static List<int> readInt(JSONArray arr)
	{
		List<int> rs = new List<int>();
		
		int count = arr.Count;
		for(int i = 0; i < count; i++){
			rs.Add( arr.getInt(i) );
		}
		return rs;
	}
	
	public static List<string> readString(JSONArray arr)
	{
		List<string> rs = new List<string>();
		
		int count = arr.Count;
		for(int i = 0; i < count; i++){
			rs.Add( arr.getString(i) );
		}
		return rs;
	}
	
	/// <summary>
	/// Each item's toJSON result is unwrapped to its raw dictionary, so the list holds only plain
	/// values the serializer can write.
	/// </summary>
	public static JSONArray toArray<T>(List<T> arr) where T: JSONSupport
	{
		JSONArray rs = new JSONArray();
		
		foreach(T item in arr){
			JSONObject ob = item.toJSON();
			rs._root.Add(ob.root);
		}
		return rs;
	}
	
	/// <summary>
	/// Adds values as-is, which suits types the serializer writes directly, such as strings and
	/// ints.
	/// </summary>
	private static JSONArray toArraySimple<T>(List<T> arr)
	{
		JSONArray rs = new JSONArray();
		List<object> list = rs._root;
		
		foreach(T item in arr){
			list.Add(item);
		}
		return rs;
	}
	
	public static JSONArray toArray(List<string> arr)
	{
		return toArraySimple<string>(arr);
	}
	
	public static JSONArray toArray(List<int> arr)
	{
		return toArraySimple<int>(arr);
	}
	
	public override string ToString()
	{
		return Json.Serialize(this._root);
	}
}
