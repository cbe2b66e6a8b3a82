/*
 * Searches a decoded tree of ArrayList and Hashtable nodes depth-first for the first value stored
 * under a key. The object overload dispatches by runtime type, and the list and table overloads
 * feed each child back through it.
 */
using System.Collections;
using UnityEngine;

public class JSONReader : MonoBehaviour
{
	public static object SearchValueForKey (object o, string key)
	{
		if (o is ArrayList) {
			return SearchValueForKey (o as ArrayList, key);
		}
		else if (o is Hashtable) {
			return SearchValueForKey (o as Hashtable, key);
		}
		else if (o is DictionaryEntry) {
			DictionaryEntry entry = (DictionaryEntry)o;
			// Keys compare by their string form, so an int key 1 matches "1". A matching key whose
			// value is null counts as not found, and the search goes on.
			if (entry.Key.ToString () == key) {
				return entry.Value;
			}
			else {
				return SearchValueForKey (entry.Value, key);
			}
		}
		return null;
	}
	
	public static object SearchValueForKey (ArrayList al, string key)
	{
		foreach (object o in al) {
			object value = SearchValueForKey (o, key);
			if (value != null) {
				return value;
			}			
		}
		return null;
	}
	
	public static object SearchValueForKey (Hashtable ht, string key)
	{
		foreach (DictionaryEntry entry in ht) {
			object value = SearchValueForKey (entry, key);
			if (value != null) {
				return value;
			}
		}
		return null;
	}
}
