using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Lets a saved game name only the types a saved game holds: the game's own classes, plain values,
/// and lists, queues and arrays of them. A saved game can come from the other player by e-mail, so
/// any other type named in the file is refused before it is made.
/// </summary>
public class SaveGameBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		Type type = Type.GetType(typeName + ", " + assemblyName, true);
		if (!IsSaveGameType(type))
			throw new SerializationException("A saved game can't hold " + typeName);
		return type;
	}

	static bool IsSaveGameType(Type type)
	{
		if (type.IsArray)
			return IsSaveGameType(type.GetElementType());
		if (type.IsGenericType)
		{
			Type definition = type.GetGenericTypeDefinition();
			return (definition == typeof(List<>) || definition == typeof(Queue<>)) && Array.TrueForAll(type.GetGenericArguments(), IsSaveGameType);
		}
		return type.Assembly == typeof(Data).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(DateTime);
	}
}
