/*
 * Reads typed values out of a Hashtable by key, as extension methods. Each method looks up the key
 * and converts the stored object, by cast, by parsing its text, or element by element for
 * ArrayList values.
 */
using UnityEngine;
using System.Collections;

public static class HashtableExtensions {

    public static System.Enum GetEnum( this Hashtable hash, string key )
    {
        return (System.Enum) System.Enum.Parse(typeof(PBEMGameCreatedBy), (string)hash[key]);

    }
    public static int GetInt( this Hashtable hash, string key )
    {
        return int.Parse( hash[key].ToString() );

    }

    public static string GetString(this  Hashtable hash, string key)
    {
        return (string)hash[key];
    }

    public static bool GetBool( this Hashtable hash, string key )
    {
        // The value's text is lowercased and compared with "true", so "True" and "TRUE" give true
        // and any other text gives false.
        return hash[key].ToString().ToLower() == "true";

    }
    public static T[] GetArray<T>( this Hashtable hash, string key )
    {
        // The value must be an ArrayList; each element is cast to T one at a time into a new array
        // of the same length.
        ArrayList list = hash[key] as ArrayList;
        T[] ret = new T[list.Count];
        for( int i = 0 ; i < list.Count ; i++ )
        {
            ret[i] = (T)(list[i]);
        }

        return ret;

    }

    
    
}
